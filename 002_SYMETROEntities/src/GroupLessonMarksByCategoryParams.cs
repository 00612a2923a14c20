using System;
using SYMETRO.Entities;


namespace SYMETRO.Entities {
    public class GroupLessonMarksByCategoryParams : ATWReportParams
    {
        private BoolAttribute countAEAAsPresent;
        private BoolAttribute showDataAsNumbers;
        private BoolAttribute m_ShowBoysGirlsSeparate;

        /// <summary>
        /// A plain enum field, not an attribute, so it starts at the enum's zero value.
        /// </summary>
        private ViewTypeEnum m_ViewTypeEnum;
        private BoolAttribute m_RestrictByDOBRange;
        private DateAttribute m_StartDateOfBirth;
        private DateAttribute m_EndDateOfBirth;
        /// <summary>
        /// Valid refills this on every call, so it holds only the errors from the latest check.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();
        #region constructors

        /// <summary>
        /// Constructor creates attributes with the given information domain.
        /// </summary>
        /// <param name="informationDomain">The information domain we wish to load the attributes of this class with.</param>
        public GroupLessonMarksByCategoryParams(InformationDomainEnum informationDomain): base(informationDomain)
        {
            base.createAttributes(informationDomain);
            this.countAEAAsPresent = new BoolAttribute(informationDomain);
            this.showDataAsNumbers = new BoolAttribute(informationDomain);
            this.m_ShowBoysGirlsSeparate = new BoolAttribute(informationDomain);
            m_RestrictByDOBRange = new BoolAttribute(informationDomain);
            // Both birth dates are limited to the database date range from Cache. Both are
            // required, even when RestrictByDOBRange is false.
            m_StartDateOfBirth = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, informationDomain);
            m_EndDateOfBirth = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, informationDomain);
            m_StartDateOfBirth.Required = true;
            m_EndDateOfBirth.Required = true;
        }

        #endregion

        #region properties
        public BoolAttribute RestrictByDOBRangeAttribute
        {
            get { return m_RestrictByDOBRange; }
        }
        public DateAttribute StartDateOfBirthAttribute
        {
            get { return m_StartDateOfBirth; }
        }
        public DateAttribute EndDateOfBirthAttribute
        {
            get { return m_EndDateOfBirth; }
        }

        /// <summary>
        /// Gets or sets a value that indicates if AEA codes should be counted as 'present' or not.
        /// </summary>
        public bool CountAEAAsPresent
        {
            get
            {
                return this.countAEAAsPresent.Value;
            }
            set
            {
                this.countAEAAsPresent.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates if data should be displayed as numbers or not.
        /// </summary>
        public bool ShowDataAsNumbers
        {
            get
            {
                return this.showDataAsNumbers.Value;
            }
            set
            {
                this.showDataAsNumbers.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates if boys and girls should be displayed separately or not.
        /// </summary>
        public bool ShowBoysGirlsSeparate
        {
            get
            {
                return this.m_ShowBoysGirlsSeparate.Value;
            }
            set
            {
                this.m_ShowBoysGirlsSeparate.Value = value;
            }
        }


        public ViewTypeEnum ViewType
        {
            get { return this.m_ViewTypeEnum; }
            set { this.m_ViewTypeEnum = value; }
        }

        public bool RestrictByDOBRange
        {
            get { return this.m_RestrictByDOBRange.Value; }
            set { this.m_RestrictByDOBRange.Value = value; }
        }
        public DateTime StartDateOfBirth
        {
            get { return this.m_StartDateOfBirth.Value; }
            set { this.m_StartDateOfBirth.Value = value; }
        }
        public DateTime EndDateOfBirth
        {
            get { return this.m_EndDateOfBirth.Value; }
            set { this.m_EndDateOfBirth.Value = value; }
        }
        #endregion
        /// <summary>
        /// Clears earlier errors, then adds one if the end birth date falls before the start. Equal
        /// dates pass; an end one day before the start gives one error and false. The check runs
        /// whether or not RestrictByDOBRange is set.
        /// </summary>
        public bool Valid()
        {
            this.ValidationErrors.Clear();
            if (this.EndDateOfBirth < this.StartDateOfBirth)
            {
                this.ValidationErrors.Add(new ValidationError("The date of birth [Start Date] can't be before the date of birth [End Date] .", "", null));
            }
           
            // True only when the check above added nothing.
            return (this.ValidationErrors.Count == 0);
        }

    }
}
