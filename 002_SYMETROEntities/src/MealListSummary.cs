/*
 * Extends an attendee with meal-list columns: group id, meal code, attendance mark and free school
 * meal eligibility. Each is held as an attribute, with plain value properties that read and write
 * it. The row constructor passes the row to the attendee base, then creates the four attributes
 * and binds them from that same row, so they must be created before populate runs.
 */
#region using

using System.Data;
using SYMETRO.Entities;

#endregion

namespace SYMETRO.Entities {
  public class MealListSummary : ATWAttendee {
    private IntegerAttribute m_GroupID;
    private StringAttribute m_MealCode;
    private StringAttribute m_AttendanceMark;
    private BoolAttribute m_FreeSchoolMealEligibility;

    /// <summary>
    /// Creates empty attributes in the MainEntityLayer domain, with no row bound.
    /// </summary>
    public MealListSummary()
      : base() {
        createAttributes(InformationDomainEnum.MainEntityLayer);
    }

    public MealListSummary(InformationDomainEnum informationDomain, DataRow row):
            base (row, informationDomain) 
    {
      createAttributes(informationDomain);
      populate(row);
    }
   
    private void createAttributes(InformationDomainEnum informationDomain) {
      m_GroupID = new IntegerAttribute(informationDomain);
      m_MealCode = new StringAttribute(informationDomain);
      m_AttendanceMark = new StringAttribute(informationDomain);
      m_FreeSchoolMealEligibility = new BoolAttribute(informationDomain);
    }

    /// <summary>
    /// The snake_case column names must match the row's columns exactly.
    /// </summary>
    private void populate(DataRow row) {
      SqlBinding.BindAttribute(row, "group_id", m_GroupID);
      SqlBinding.BindAttribute(row, "meal_code", m_MealCode);
      SqlBinding.BindAttribute(row, "attendance_mark", m_AttendanceMark);
      SqlBinding.BindAttribute(row, "free_school_meal_eligibility", m_FreeSchoolMealEligibility);
    }

    public IntegerAttribute GroupIdAttribute {
      get { return m_GroupID; }
    }

    public StringAttribute MealCodeAttribute {
      get { return m_MealCode; }
    }

    public StringAttribute AttendanceMarkAttribute {
      get { return m_AttendanceMark; }
    }

    public BoolAttribute FreeSchoolMealAttribute {
      get { return m_FreeSchoolMealEligibility; }
    }

    /// <summary>
    /// Each setter writes straight to the attribute, so the value is the same one the matching
    /// attribute property returns.
    /// </summary>
    public int GroupID {
        get { return m_GroupID.Value; }
        set { m_GroupID.Value = value; }
    }

    public string MealCode {
        get { return m_MealCode.Value; }
        set { m_MealCode.Value = value; }
    }

    public string AttendanceMark {
        get { return m_AttendanceMark.Value; }
        set { m_AttendanceMark.Value = value; }
    }

    public bool FreeSchoolMealEligibility {
        get { return m_FreeSchoolMealEligibility.Value; }
        set { m_FreeSchoolMealEligibility.Value = value; }
    }
  }


}
