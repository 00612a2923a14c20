/*
 * Report parameters that add one order-by text setting, defaulting to "Student", on top of the
 * shared report parameters.
 */
namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2365
    /// </summary>
    public class LettersReportParams : ATWReportParams
    {
        private StringAttribute orderBy;

        public LettersReportParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
            // The attribute is created after the base constructor has run, so its default is in
            // place before any caller can read OrderBy.
            this.orderBy = new StringAttribute(informationDomain);
            this.orderBy.Value = "Student";
        }

        public StringAttribute OrderByAttribute
        {
            get
            {
                return orderBy;
            }
        }

        public string OrderBy
        {
            get
            {
                return orderBy.Value;
            }
            set
            {
                orderBy.Value = value;
            }
        }

    }//end of class LettersReportParams
}
