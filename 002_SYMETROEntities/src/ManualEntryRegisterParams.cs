/*
 * Report parameters for a manual-entry register that add one yes/no option, whether existing marks
 * are included, held in a BoolAttribute created by the createAttributes override.
 */
namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2338
    /// </summary>
    public class ManualEntryRegisterParams : ATWReportParams
    {
        private BoolAttribute includeExistingMarks;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualEntryRegisterParams"/> class.
        /// </summary>
        /// <param name="informationDomain">The information domain.</param>
        public ManualEntryRegisterParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
        }

        /// <summary>
        /// Base attributes are created first, then the option; the empty constructor leaves the
        /// field unassigned until this override runs.
        /// </summary>
        protected override void createAttributes(InformationDomainEnum informationDomain)
        {
            base.createAttributes(informationDomain);
            this.includeExistingMarks = new BoolAttribute(informationDomain);
        }

        public bool IncludeExistingMarks
        {
            get
            {
                return this.includeExistingMarks.Value;
            }
            set
            {
                this.includeExistingMarks.Value = value;
            }
        }
        /// <summary>
        /// Returns the same attribute that IncludeExistingMarks reads and writes.
        /// </summary>
        public BoolAttribute IncludeExistingMarksAttribute
        {
            get
            {
                return this.includeExistingMarks;
            }
        }

    }//end of class ManualEntryRegisterParams
}
