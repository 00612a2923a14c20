/*
 * Holds one term's persistent-absence totals read from a row. These are the term id and dates, how
 * many cohort students meet the threshold and what percentage that is, and counts with percentages
 * for the pupil premium, SEN and in-care groups. All binding happens in the constructor, and the
 * properties are read-only. The two term dates are exposed as DateAttribute objects, while every
 * other figure is exposed as its plain value.
 */
using System.Data;

namespace SYMETRO.Entities {
  public class PersistentAbsenceTotals {

    /// <summary>
    /// The fields are created inline, so they exist before the constructor binds into them.
    /// </summary>
    private readonly DoubleAttribute _percentMeetingThreshold =
        new DoubleAttribute(InformationDomainEnum.MainEntityLayer);

    public double PercentMeetingThreshold {
      get { return _percentMeetingThreshold.Value; }
    }

    private readonly IntegerAttribute _studentsMeetingThreshold =
        new IntegerAttribute(InformationDomainEnum.MainEntityLayer);

    public int StudentsMeetingThreshold {
      get { return _studentsMeetingThreshold.Value; }
    }

    private readonly IntegerAttribute _studentsInCohort = new IntegerAttribute(InformationDomainEnum.MainEntityLayer);

    public int StudentsInCohort {
      get { return _studentsInCohort.Value; }
    }

    private readonly IntegerAttribute _termId = new IntegerAttribute(InformationDomainEnum.MainEntityLayer);

    public int TermId {
      get { return _termId.Value; }
    }

    /// <summary>
    /// Callers get the attribute object itself here, not only a DateTime value.
    /// </summary>
    private readonly DateAttribute _termStartDate = new DateAttribute(InformationDomainEnum.MainEntityLayer);

    public DateAttribute TermStartDate {
      get { return _termStartDate; }
    }

    private readonly DateAttribute _termEndDate = new DateAttribute(InformationDomainEnum.MainEntityLayer);

    public DateAttribute EndDate {
      get { return _termEndDate; }
    }

    /// <summary>
    /// The group figures use the ExternalReport, NationalDataCollection and InCare domains rather
    /// than MainEntityLayer.
    /// </summary>
    private readonly IntegerAttribute _studentsInPupilPremium =
        new IntegerAttribute(InformationDomainEnum.ExternalReport);

    public int StudentsInPupilPremium {
      get { return _studentsInPupilPremium.Value; }
    }

    readonly DoubleAttribute _percentStudentsInPupilPremium =
        new DoubleAttribute(InformationDomainEnum.ExternalReport);

    public double PercentStudentsInPupilPremium {
      get { return _percentStudentsInPupilPremium.Value; }
    }

    private readonly IntegerAttribute _studentsSENStatusCount =
        new IntegerAttribute(InformationDomainEnum.NationalDataCollection);

    public int StudentsSENStatusCount {
      get { return _studentsSENStatusCount.Value; }
    }

    private readonly DoubleAttribute _percentStudentsSENStatusCount =
        new DoubleAttribute(InformationDomainEnum.NationalDataCollection);

    public double PercentStudentsSENStatusCount {
      get { return _percentStudentsSENStatusCount.Value; }
    }

    private readonly IntegerAttribute _studentsInIncare = new IntegerAttribute(InformationDomainEnum.InCare);

    public int StudentsInIncare {
      get { return _studentsInIncare.Value; }
    }

    readonly DoubleAttribute _percentStudentsInIncare = new DoubleAttribute(InformationDomainEnum.InCare);

    public double PercentStudentsInIncare {
      get { return _percentStudentsInIncare.Value; }
    }

    /// <summary>
    /// Column names are matched exactly, e.g. "Id" for the term id and
    /// "percent_student_SEN_Status_count" for the SEN percentage. Every percentage comes from the
    /// row, and none is computed here.
    /// </summary>
    public PersistentAbsenceTotals(DataRow row) {
      SqlBinding.BindAttribute(row, "startDate", this._termStartDate);
      SqlBinding.BindAttribute(row, "endDate", this._termEndDate);
      SqlBinding.BindAttribute(row, "Id", this._termId);
      SqlBinding.BindAttribute(row, "percent_meeting_threshold", this._percentMeetingThreshold);
      SqlBinding.BindAttribute(row, "students_meeting_threshold", this._studentsMeetingThreshold);
      SqlBinding.BindAttribute(row, "students_in_cohort", this._studentsInCohort);
      SqlBinding.BindAttribute(row, "students_in_pupil_premium", this._studentsInPupilPremium);
      SqlBinding.BindAttribute(row, "percent_students_in_pupil_premium", this._percentStudentsInPupilPremium);
      SqlBinding.BindAttribute(row, "students_SEN_Status_Count", this._studentsSENStatusCount);
      SqlBinding.BindAttribute(row, "percent_student_SEN_Status_count", this._percentStudentsSENStatusCount);
      SqlBinding.BindAttribute(row, "students_in_incare", this._studentsInIncare);
      SqlBinding.BindAttribute(row, "percent_students_in_incare", this._percentStudentsInIncare);
    } 
 }
}
