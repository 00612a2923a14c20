using System;
using System.Resources;

namespace SYMETRO.Entities
{
    /// <summary>
    /// This class provides the report parameters required for the Group Based Reports.  
    /// It allows you to specify additional parameters such as should you show percentages,
    /// DOB Restriction, And gender sorting.
    /// </summary>
	public class GroupReportParams : ATWReportParams
    {
        private BoolAttribute m_ShowGirlsandBoysSeperately;
        private BoolAttribute m_ShowPercentages;
        private BoolAttribute m_RestrictByDOBRange;
        private DateAttribute m_StartDateOfBirth;
        private DateAttribute m_EndDateOfBirth;
		/// <summary>
		/// Validation Response object holding any errors regarding the fields in this class.
		/// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

        /// <summary>
        /// Constructs a new <see cref="GroupReportParams"/> object.
        /// </summary>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
        public GroupReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
        { 
            m_ShowGirlsandBoysSeperately = new  BoolAttribute(informationDomain);
            m_ShowPercentages   = new BoolAttribute(informationDomain);
            m_RestrictByDOBRange = new BoolAttribute(informationDomain);
            // Both date attributes take the same Cache.DBMinDate and Cache.DBMaxDate arguments, so
            // start and end share one permitted span.
            m_StartDateOfBirth  = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, informationDomain);
            m_EndDateOfBirth    = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, informationDomain);
            // Both dates are marked required whatever RestrictByDOBRange holds; no shown code
            // links the flag to these settings.
            this.m_StartDateOfBirth.Required = true;
            this.m_EndDateOfBirth.Required = true;
		}

		/// <summary>
		/// Gets the <see cref="ShowGirlsandBoysSeperately" /> attribute. This is a reference to the
		/// <c>BoolAttribute</c> that stores the returned value.
		/// </summary>
		public BoolAttribute ShowGirlsandBoysSeperatelyAttribute
		{
			get { return m_ShowGirlsandBoysSeperately; }
		}

		/// <summary>
		/// Gets the <see cref="ShowPercentages" /> attribute. This is a reference to the
		/// <c>BoolAttribute</c> that stores the returned value.
		/// </summary>
		public BoolAttribute ShowPercentagesAttribute
		{
			get { return m_ShowPercentages; }
		}

		/// <summary>
		/// Gets the <see cref="RestrictByDOBRange" /> attribute. This is a reference to the
		/// <c>BoolAttribute</c> that stores the returned value.
		/// </summary>
		public BoolAttribute RestrictByDOBRangeAttribute
		{
			get { return m_RestrictByDOBRange; }
		}

		/// <summary>
		/// Gets the <see cref="StartDateOfBirth" /> attribute. This is a reference to the
		/// <c>DateAttribute</c> that stores the returned value.
		/// </summary>
		public DateAttribute StartDateOfBirthAttribute
		{
			get { return m_StartDateOfBirth; }
		}

		/// <summary>
		/// Gets the <see cref="EndDateOfBirth" /> attribute. This is a reference to the
		/// <c>DateAttribute</c> that stores the returned value.
		/// </summary>
		public DateAttribute EndDateOfBirthAttribute
		{
			get { return m_EndDateOfBirth; }
		}

		/// <summary>
		/// Gets or sets the show girlsand boys seperately.
		/// </summary>
		/// <value>The show girlsand boys seperately.</value>
		public bool ShowGirlsandBoysSeperately
		{
            get { return m_ShowGirlsandBoysSeperately.Value; }
			set { m_ShowGirlsandBoysSeperately.Value = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show percentages].
		/// </summary>
		/// <value><c>true</c> if [show percentages]; otherwise, <c>false</c>.</value>
		public bool ShowPercentages
		{
            get { return m_ShowPercentages.Value; }
			set { m_ShowPercentages.Value = value; }
		}
       
		/// <summary>
		/// Gets or sets a value indicating whether [restrict by dob range].
		/// </summary>
		/// <value><c>true</c> if [restrict by dob range]; otherwise, <c>false</c>.</value>
        public bool RestrictByDOBRange
		{
            get { return m_RestrictByDOBRange.Value; }
			set { m_RestrictByDOBRange.Value = value; }
		}

		/// <summary>
		/// Gets or sets the start date of birth.
		/// </summary>
		/// <value>The start date of birth.</value>
        public DateTime StartDateOfBirth
		{
            get { return m_StartDateOfBirth.Value; }
			set { m_StartDateOfBirth.Value = value; }
		}

		/// <summary>
		/// Gets or sets the end date of birth.
		/// </summary>
		/// <value>The end date of birth.</value>
        public DateTime EndDateOfBirth
		{
            get { return m_EndDateOfBirth.Value; }
			set { m_EndDateOfBirth.Value = value; }
		}

        /// <summary>
		/// Checks the fields in this Object ( ie the filters used in the group based reports).
        /// </summary>
		/// <returns>
		/// A true if the object passes all its filter restrictions false if it does not/
		/// </returns>
        public bool Valid()
        {
             // Errors from an earlier call are cleared first, so the result reflects only the
             // current values.
             this.ValidationErrors.Clear();
             // This check runs even when RestrictByDOBRange is false. Equal dates pass, but an end
             // date one day before the start adds one error.
             if (this.EndDateOfBirth < this.StartDateOfBirth)
             {
                 this.ValidationErrors.Add(new ValidationError("The date of birth [Start Date] can't be before the date of birth [End Date] .",string.Empty, null));
             }
             // The result is true only when no error was added during this call.
             return (this.ValidationErrors.Count == 0) ? true : false;
        }
	}
}
