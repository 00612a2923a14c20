/*
 * Holds the options passed as parameters to the lesson marks by category report. It adds two
 * true/false flags and a view type to the shared report parameters.
 */
namespace SYMETRO.Entities
{
	/// <summary>
    /// Parameters to the GetLessonMarksbyCategory stored procedure
	/// </summary>
	public class LessonMarksbyCategoryParams : ATWReportParams
	{
        #region Private Data

        private BoolAttribute countAEAAsPresent; //Treat AEA as present
        private BoolAttribute showDataAsNumbers;
        /// <summary>
        /// Unlike the two flags, the view type is a plain enum field rather than an attribute
        /// object, so it takes no information domain.
        /// </summary>
        private ViewTypeEnum m_ViewType;

        #endregion

        
        #region Constructor
        public LessonMarksbyCategoryParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			base.createAttributes(informationDomain);
            // The view type stays viewSessions until a caller sets ViewType.
            m_ViewType = ViewTypeEnum.viewSessions; // default
            this.countAEAAsPresent = new BoolAttribute(informationDomain);
            this.showDataAsNumbers = new BoolAttribute(informationDomain);
		}
        #endregion

        #region Public Properties

        /// <summary>
        /// Both flag properties read and write straight through to the wrapped attribute's Value.
        /// </summary>
        public bool CountAEAAsPresent
        {
            get { return this.countAEAAsPresent.Value; }
            set { this.countAEAAsPresent.Value = value; }
        }


        public bool ShowDataAsNumbers
        {
            get { return this.showDataAsNumbers.Value; }
            set { this.showDataAsNumbers.Value = value; }
        }


        public ViewTypeEnum ViewType
        {
            get { return m_ViewType; }
            set { m_ViewType = value; }
        }
		#endregion
	}
}
