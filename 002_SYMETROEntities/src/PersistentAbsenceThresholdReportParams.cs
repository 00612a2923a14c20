/*
 * Extends the attendance report parameters with a threshold, two exclusion options and the report
 * type for the persistent absence threshold report.
 */
#region using
#endregion

namespace SYMETRO.Entities {
  public class PersistentAbsenceThresholdReportParams : ATWReportParams {

    private const string YEAR_OUT_OF_BOUNDS = "Date range should not span more than one academic year.";
    /// <summary>
    /// The value placed in threshold when the attributes are created.
    /// </summary>
    private const int defaultThresholdValue = 10;

    BoolAttribute excludeLastTermForYear11;
    BoolAttribute excludeLastHalfTermEnrolledStudents;
    IntegerAttribute threshold;

    public IntegerAttribute ThresholdAttribute {
      get { return threshold; }
    }

    public BoolAttribute ExcludeLastTermForYear11Attribute {
      get { return excludeLastTermForYear11; }
    }

    public BoolAttribute ExcludeLastHalfTermEnrolledStudentsAttribute {
      get { return excludeLastHalfTermEnrolledStudents; }
    }

    public int Threshold {
      get { return threshold.Value; }
      set { threshold.Value = value; }
    }

    public bool ExcludeLastTermForYear11 {
      get { return excludeLastTermForYear11.Value; }
      set { excludeLastTermForYear11.Value = value; }
    }

    public bool ExcludeLastHalfTermEnrolledStudents {
      get { return excludeLastHalfTermEnrolledStudents.Value; }
      set { excludeLastHalfTermEnrolledStudents.Value = value; }
    }

    public PersistentAbsenceThresholdReportTypeEnum TypeOfReport { get; set; }

    public PersistentAbsenceThresholdReportParams(InformationDomainEnum informationDomain)
      : base(informationDomain) {
    }

    /// <summary>
    /// Calls the base first so the inherited report attributes exist. It then adds the two
    /// exclusion flags and the threshold in the MainEntityLayer domain, whatever domain is passed
    /// in.
    /// </summary>
    protected override void createAttributes(InformationDomainEnum informationDomain) {
      base.createAttributes(informationDomain);

      this.excludeLastTermForYear11 = new BoolAttribute(InformationDomainEnum.MainEntityLayer);
      this.excludeLastHalfTermEnrolledStudents = new BoolAttribute(InformationDomainEnum.MainEntityLayer);

      // The threshold is created with 0 and 100 as its constructor arguments, starts at 10 and is
      // marked required.
      this.threshold = new IntegerAttribute(0, 100, InformationDomainEnum.MainEntityLayer);
      this.threshold.Value = defaultThresholdValue;
      this.threshold.Required = true;

    }

  }

}
