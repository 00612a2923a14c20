using System;
using System.Data;



namespace SYMETRO.Entities
{
    /// <summary>
    /// An agency associated with a Student.
    /// </summary>
    public class StudentLinkedAgency : IBehaviourReviewParticipant
    {
        #region Private variables
        private BehaviourReviewParticipantStatus m_ChangeStatus = BehaviourReviewParticipantStatus.Unchanged;

        /// <summary>
        /// Stores validation errors.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

        private IntegerAttribute m_AgencyId = new IntegerAttribute(InformationDomainEnum.DocumentReview);
        private StringAttribute m_Name = new StringAttribute(0, 60, InformationDomainEnum.DocumentReview);
        private IntegerAttribute m_ReviewID = new IntegerAttribute(InformationDomainEnum.DocumentReview);
        private BoolAttribute attended = new BoolAttribute(InformationDomainEnum.DocumentReview);
        private StringAttribute m_StudentLinkType = new StringAttribute(0, 32, InformationDomainEnum.DocumentReview);

        #endregion

        #region Attributes

        /// <summary>
        /// Returns the attribute for the review id.
        /// </summary>
        public IntegerAttribute ReviewIDAttribute
        {
            get { return m_ReviewID; }
        }

        /// <summary>
        /// Returns the attribute for the attended.
        /// </summary>
        public BoolAttribute AttendedAttribute
        {
            get { return attended; }
        }

        /// <summary>
        /// Returns the attribute for the student link type.
        /// </summary>
        public StringAttribute StudentLinkTypeAttribute
        {
            get { return m_StudentLinkType; }
        }

        /// <summary>
        /// Return the attribute for the agency's name
        /// </summary>
        public StringAttribute NameAttribute
        {
            get { return m_Name; }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Returns the review id.
        /// </summary>
        public int ReviewID
        {
            get { return m_ReviewID.Value; }
        }

        /// <summary>
        /// Returns the student link type.
        /// </summary>
        public string StudentLinkType
        {
            get { return m_StudentLinkType.Value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construct an instance with no default.
        /// </summary>
        public StudentLinkedAgency(int reviewID)
        {
            m_ReviewID.Value = reviewID;
            attended.Value = false;
        }

        /// <summary>
        /// Construct an instance from a DataRow with initialised values
        /// </summary>
        /// <param name="dataRow">A DataRow containing values with which to intialise the objects attributes</param>
        public StudentLinkedAgency(int reviewID, DataRow dataRow)
            : this(reviewID)
        {
            Load(dataRow);
        }

        /// <summary>
        /// Construct an instance from another instance.
        /// </summary>
        public StudentLinkedAgency(StudentLinkedAgency reviewParticipant)
        {
            // Only works with another StudentLinkedAgency; for any other type agency is null and
            // Assign throws.
            Assign(reviewParticipant);
        }

        #endregion

        #region IBehaviourReviewParticipant implementation

        /// <summary>
        /// Returns the identifier of the associated agency.
        /// </summary>
        public int Id
        {
            get { return m_AgencyId.Value; }
        }

        /// <summary>
        /// Returns the name associated with the agency.
        /// </summary>
        public string Name
        {
            get { return m_Name.Value; }
        }

        /// <summary>
        /// Returns the type of agency associated with the row.
        /// </summary>
        public string Type
        {
            get { return m_StudentLinkType.Value; }
        }

        /// <summary>
        /// Gets or sets the status of the record that represents the participants meeting role and whether or not they attended
        /// </summary>
        public BehaviourReviewParticipantStatus Status
        {
            get { return m_ChangeStatus; }
            set { m_ChangeStatus = value; }
        }

        /// <summary>
        /// Returns whether or not the participant attended the meeting to review the behaviour
        /// </summary>
        public bool Attended
        {
            get { return attended.Value; }
            set { attended.Value = value; }
        }

        /// <summary>
        /// Assigns the values from the specified object of implementing the IBehaviourReviewParticipant interface
        /// </summary>
        /// <param name="participant">An object of implementing the IBehaviourReviewParticipant interface</param>
        public void Assign(IBehaviourReviewParticipant participant)
        {
            StudentLinkedAgency agency = participant as StudentLinkedAgency;

            m_AgencyId.Value = agency.m_AgencyId.Value;
            m_Name.Value = agency.m_Name.Value;
            m_ReviewID.Value = agency.m_ReviewID.Value;
            attended.Value = agency.attended.Value;
            m_StudentLinkType.Value = agency.m_StudentLinkType.Value;
            m_ChangeStatus = agency.m_ChangeStatus;

            ClearChangeFlags();
        }

        /// <summary>
        /// Method that will check the object is valid and return a collection of validation errors if it is not. None
        /// mandatory attributes are excluded from the test.
        /// </summary>
        /// <returns>True if valid otherwise false.</returns>
        public bool Valid()
        {
            string validationRequiredMessage = Cache.UserInterfaceLabel("{0} is required.");

            ValidationErrors.Clear();

            AbstractAttribute.Valid(this, ValidationErrors);
            return (ValidationErrors.Count == 0);
        }

        /// <summary>
        /// Method to determine if the object has changed state since it has been loaded..
        /// </summary>
        public bool Changed()
        {
            return AbstractAttribute.Changed(this);
        }

        /// <summary>
        /// Method to clear the object's change flags
        /// </summary>
        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
        }
        #endregion

        /// <summary>
        /// Load data from a database query.
        /// </summary>
        /// <param name="dataRow">Row containing the data.</param>
        public void Load(DataRow dataRow)
        {
            SqlBinding.BindAttribute(dataRow, "id", m_AgencyId);
            SqlBinding.BindAttribute(dataRow, "attended", this.AttendedAttribute);
            SqlBinding.BindAttribute(dataRow, "link_type", this.StudentLinkTypeAttribute);
            SqlBinding.BindAttribute(dataRow, "agency_name", this.NameAttribute);

            // A freshly loaded row is the saved state, whatever the bound values did to the flags.
            m_ChangeStatus = BehaviourReviewParticipantStatus.Unchanged;

            ClearChangeFlags();
        }

        /// <summary>
        /// Build the XML document for a save operation.
        /// </summary>
        public void BuildReviewParticipantSaveXML(DatabaseXMLParameter xmlParameter)
        {
            // Unchanged agencies are left out of the save XML, so no row is sent for them.
            if (Status == BehaviourReviewParticipantStatus.Unchanged)
                return;

            object[] Values = new object[]
                {
                    m_AgencyId,
                    m_ReviewID,
                    attended,
                    m_StudentLinkType,
                    (int)Status
                };

            xmlParameter.AppendData(Values);
        }
    } 
}
