
/*
 * Adds a required flag for showing boys and girls separately to the session-in-week parameters
 * inherited from PupilAnalysisBySessionInWeekParams.
 */
namespace SYMETRO.Entities {
    public class GroupAnalysisbySessioninWeekParams : PupilAnalysisBySessionInWeekParams 
    {
        private BoolAttribute m_ShowBoysandGirlsSeperately;

       
        public bool ShowBoysandGirlsSeperately
        {
            get
            {
                return this.m_ShowBoysandGirlsSeperately.Value;
            }
            set
            {
                this.m_ShowBoysandGirlsSeperately.Value = value;
            }
        }

        public BoolAttribute ShowBoysandGirlsSeperatelyAttribute
        {
            get
            {
                return m_ShowBoysandGirlsSeperately;
            }
        }

        /// <summary>
        /// The base constructor runs first and createAttributes runs second. The flag attribute is
        /// null until then, so the properties cannot be used by the base constructor.
        /// </summary>
        public GroupAnalysisbySessioninWeekParams(InformationDomainEnum informationDomain):base(informationDomain)
	    {
            createAttributes(informationDomain);
        }

        private void createAttributes(InformationDomainEnum informationDomain)
        {
            this.m_ShowBoysandGirlsSeperately = new BoolAttribute(informationDomain);            
            // Marked Required, the same setting ExceptionalCircumstance uses for its mandatory
            // fields.
            this.m_ShowBoysandGirlsSeperately.Required = true;            
        }
    
    }
}
