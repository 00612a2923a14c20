/*
 * Report parameters for the persistent absence report that add an academic year instance id and a
 * description, both created in the createAttributes override and exposed as attributes and as
 * plain values.
 */
namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2308
    /// </summary>
    public class PersistentAbsenceReportParams : ATWReportParams
    {
        private IntegerAttribute acadYearInstanceId;
        private StringAttribute description;

        public PersistentAbsenceReportParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
        }

        public IntegerAttribute AcadYearInstanceIdAttribute
        {
            get
            {
                return acadYearInstanceId;
            }
        }

        public StringAttribute DescriptionAttribute
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Reads and writes pass straight to the attribute, so this property and
        /// AcadYearInstanceIdAttribute share one value.
        /// </summary>
        public int AcadYearInstanceId
        {
            get
            {
                return acadYearInstanceId.Value;
            }
            set
            {
                acadYearInstanceId.Value = value;
            }
        }

        public string Description
        {
            get
            {
                return description.Value;
            }
            set
            {
                description.Value = value;
            }
        }

        /// <summary>
        /// Base attributes are created first; the constructor body is empty, so acadYearInstanceId
        /// and description stay unassigned until this override runs.
        /// </summary>
        protected override void createAttributes(InformationDomainEnum informationDomain)
        {
            base.createAttributes(informationDomain);
            acadYearInstanceId = new IntegerAttribute(informationDomain);
            description = new StringAttribute(informationDomain);
        }

    }//end of class PersistentAbsenceReportParams

}
