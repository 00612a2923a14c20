/*
 * Holds one student's persistent-absence figures read from a row. These are personal details,
 * sessions missed, possible sessions, the threshold and the term, plus pupil premium, SEN,
 * looked-after and ethnicity values kept as text. Each value sits in an attribute tagged with an
 * information domain, and all are marked required except the house. The constructor binds every
 * column at once, and CompareTo orders records by name.
 */
using System;
using System.Data;

namespace SYMETRO.Entities {
  public class PersistentAbsence : IComparable {

    /// <summary>
    /// The fields are readonly and created inline, so every attribute exists before the
    /// constructor's Populate binds into it.
    /// </summary>
    readonly StringAttribute _name = new StringAttribute(InformationDomainEnum.PersonalDetails) { Required = true };
    public string Name {
      get { return _name.Value; }
    }

    readonly StringAttribute _gender = new StringAttribute(InformationDomainEnum.PersonalDetails) { Required = true };
    public string Gender {
      get { return _gender.Value; }
    }

    readonly DateAttribute _dateOfBirth = new DateAttribute(InformationDomainEnum.PersonalDetails) { Required = true };
    public DateTime DateOfBirth {
      get { return _dateOfBirth.Value; }
    }

    readonly StringAttribute _currentYearGroup = new StringAttribute(InformationDomainEnum.PersonalDetails) { Required = true };
    public string CurrentYearGroup {
      get { return _currentYearGroup.Value; }
    }

    readonly StringAttribute _currentRegGroup = new StringAttribute(InformationDomainEnum.PersonalDetails) { Required = true };
    public string CurrentRegGroup {
      get { return _currentRegGroup.Value; }
    }

    /// <summary>
    /// Required is false here, unlike every other attribute in the class.
    /// </summary>
    readonly StringAttribute _currentHouse = new StringAttribute(InformationDomainEnum.PersonalDetails) { Required = false };
    public string CurrentHouse {
      get { return _currentHouse.Value; }
    }

    /// <summary>
    /// The percentage and the session counts come straight from the row; none is derived from
    /// another here.
    /// </summary>
    readonly DoubleAttribute _percentSessionsMissed =
            new DoubleAttribute(InformationDomainEnum.Attendance) { Required = true };
    public double PercentSessionsMissed {
      get { return _percentSessionsMissed.Value; }
    }

    private readonly IntegerAttribute _numberSessionsMissed =
        new IntegerAttribute(InformationDomainEnum.Attendance) { Required = true };
    public int NumberSessionsMissed {
      get { return _numberSessionsMissed.Value; }
    }

    private readonly IntegerAttribute _thresholdSessions =
        new IntegerAttribute(InformationDomainEnum.Attendance) { Required = true };
    public int ThresholdSessions {
      get { return _thresholdSessions.Value; }
    }

    private readonly IntegerAttribute _possibleSessions =
        new IntegerAttribute(InformationDomainEnum.Attendance) { Required = true };
    public int PossibleSessions {
      get { return _possibleSessions.Value; }
    }

    private readonly IntegerAttribute _termid = new IntegerAttribute(InformationDomainEnum.Attendance) { Required = true };
    public int TermId {
      get { return _termid.Value; }
    }

    /// <summary>
    /// Pupil premium, SEN, looked-after and ethnicity are kept as strings, and each uses its own
    /// information domain, apart from the personal and attendance fields.
    /// </summary>
    readonly StringAttribute _pupilPremium = new StringAttribute(InformationDomainEnum.ExternalReport) { Required = true };
    public string PupilPremium {
      get { return _pupilPremium.Value; }
    }

    readonly StringAttribute _sen = new StringAttribute(InformationDomainEnum.NationalDataCollection) { Required = true };
    public string SEN {
      get { return _sen.Value; }
    }

    readonly StringAttribute _lookedAfter = new StringAttribute(InformationDomainEnum.InCare) { Required = true };
    public string LookedAfter {
      get { return _lookedAfter.Value; }
    }

    readonly StringAttribute _ethinicity = new StringAttribute(InformationDomainEnum.Ethnicity) { Required = true };
    public string Ethinicity {
      get { return _ethinicity.Value; }
    }

    /// <summary>
    /// A null row throws ArgumentNullException before any binding.
    /// </summary>
    public PersistentAbsence(DataRow row) {
      if (row == null) {
        throw new ArgumentNullException("row");
      }
      Populate(row);
    }

    /// <summary>
    /// Column names mix styles and must match the row exactly, e.g. "dob", "YearGroup" and
    /// "percent_missed".
    /// </summary>
    void Populate(DataRow row) {
      SqlBinding.BindAttribute(row, "Name", this._name);
      SqlBinding.BindAttribute(row, "gender", this._gender);
      SqlBinding.BindAttribute(row, "dob", this._dateOfBirth);
      SqlBinding.BindAttribute(row, "YearGroup", this._currentYearGroup);
      SqlBinding.BindAttribute(row, "RegGroup", this._currentRegGroup);
      SqlBinding.BindAttribute(row, "House", this._currentHouse);
      SqlBinding.BindAttribute(row, "percent_missed", this._percentSessionsMissed);
      SqlBinding.BindAttribute(row, "sessions_missed", this._numberSessionsMissed);
      SqlBinding.BindAttribute(row, "absence_threshold", this._thresholdSessions);
      SqlBinding.BindAttribute(row, "possible_sessions", this._possibleSessions);
      SqlBinding.BindAttribute(row, "term_id", this._termid);
      SqlBinding.BindAttribute(row, "is_pupil_premium_present", this._pupilPremium);
      SqlBinding.BindAttribute(row, "SEN_Status", this._sen);
      SqlBinding.BindAttribute(row, "is_looked_after", this._lookedAfter);
      SqlBinding.BindAttribute(row, "ethinicity", this._ethinicity);
    }

    /// <summary>
    /// obj must be a PersistentAbsence or the cast throws. The ordinal comparison goes by character
    /// codes, so "Bell" sorts before "abbot" because 'B' (66) comes before 'a' (97).
    /// </summary>
    public int CompareTo(object obj) {
      PersistentAbsence compareTarget = (PersistentAbsence)obj;
      return string.CompareOrdinal(this.Name, compareTarget.Name);
    }
  }

}
