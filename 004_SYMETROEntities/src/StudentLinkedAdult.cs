using System;
using System.Data;



namespace SYMETRO.Entities
{
    /// <summary>
    /// A person associated with a Student.
    /// </summary>
    public class StudentLinkedAdult : PersonSummary, IValidateable, IBehaviourReviewParticipant
    {
        #region Private variables
        private BehaviourReviewParticipantStatus m_ChangeStatus = BehaviourReviewParticipantStatus.Unchanged;

        /// <summary>
        /// Stores validation errors.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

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
        public StudentLinkedAdult(int reviewID)
        {
            attended.Value = false;
            m_ReviewID.Value = reviewID;
        }

        /// <summary>
        /// Construct an instance from a DataRow with initialised values
        /// </summary>
        /// <param name="dataRow">A DataRow containing values with which to intialise the objects attributes</param>
        public StudentLinkedAdult(int reviewID, DataRow dataRow)
            : base(dataRow)
        {
            attended.Value = false;
            m_ReviewID.Value = reviewID;

            // The base constructor has already been given the row, and Load fills the person
            // fields from it again.
            Load(dataRow);
        }

        /// <summary>
        /// Construct an instance from another instance.
        /// </summary>
        public StudentLinkedAdult(StudentLinkedAdult reviewParticipant)
        {
            // No constructor chaining, so the review ID and the attended default come only from
            // the source object.
            Assign(reviewParticipant);
        }
        #endregion

        #region IBehaviourReviewParticipant implementation

        /// <summary>
        /// Returns the person identifier of the associated person.
        /// </summary>
        public int Id
        {
            get { return PersonID; }
        }

        /// <summary>
        /// Returns the name associated with the row.
        /// </summary>
        public string Name
        {
            get { return ChosenFullName; }
        }

        /// <summary>
        /// Returns the type of adult associated with the row.
        /// </summary>
        public string Type
        {
            get { return m_StudentLinkType.Value; }
        }

        /// <summary>
        /// Returns the judgement change status of the participant
        /// </summary>
        public BehaviourReviewParticipantStatus Status
        {
            get { return m_ChangeStatus; }
            set { m_ChangeStatus = value; }
        }

        /// <summary>
        /// Returns whether or not the participant attended the meeting
        /// </summary>
        public bool Attended
        {
            get { return attended.Value; }
            set { attended.Value = value; }
        }

        /// <summary>
        /// Assigns the values from the specified BehaviourReviewParticipant
        /// </summary>
        public new void Assign(IBehaviourReviewParticipant participant)
        {
            // Only works with another StudentLinkedAdult; for any other type data is null and the
            // next line throws.
            StudentLinkedAdult data = participant as StudentLinkedAdult;

            base.Assign(data);

            m_ReviewID.Value = data.m_ReviewID.Value;
            attended.Value = data.attended.Value;
            m_StudentLinkType.Value = data.m_StudentLinkType.Value;

            m_ChangeStatus = data.Status;

            ClearChangeFlags();
        }

        /// <summary>
        /// Method that will check the object is valid and return a collection of validation errors if it is not. None
        /// mandatory attributes are excluded from the test.
        /// </summary>
        /// <returns>True if valid otherwise false.</returns>
        public override bool Valid()
        {
            // The result of the base check is dropped, and the ValidationErrors list is then
            // cleared.
            base.Valid();

            string validationRequiredMessage = Cache.UserInterfaceLabel("{0} is required.");

            ValidationErrors.Clear();

            AbstractAttribute.Valid(this, ValidationErrors);
            return (ValidationErrors.Count == 0);
        }

        /// <summary>
        /// Method to determine if the object has changed state since it has been loaded..
        /// </summary>
        public override bool Changed()
        {
            // Reports a change when either the base or this object's attributes have changed.
            return base.Changed() || AbstractAttribute.Changed(this);
        }

        /// <summary>
        /// Method to clear the object's change flags
        /// </summary>
        public override void ClearChangeFlags()
        {
            // Clears the base person flags as well as this object's attribute flags.
            base.ClearChangeFlags();
            AbstractAttribute.ClearChangeFlags(this);
        }
        #endregion

        /// <summary>
        /// Load data from a database query.
        /// </summary>
        /// <param name="dataRow">Row containing the data.</param>
        public void Load(DataRow dataRow)
        {
            Populate(dataRow);
            SqlBinding.BindAttribute(dataRow, "attended", this.AttendedAttribute);
            SqlBinding.BindAttribute(dataRow, "link_type", this.StudentLinkTypeAttribute);

            // A freshly loaded row is the saved state.
            m_ChangeStatus = BehaviourReviewParticipantStatus.Unchanged;

            ClearChangeFlags();
        }

        /// <summary>
        /// Build the XML document for a save operation.
        /// </summary>
        public void BuildReviewParticipantSaveXML(DatabaseXMLParameter xmlParameter)
        {
            // Sends a row for every adult, whatever its status, unlike agencies, which skip
            // unchanged rows. The order must match the participant column names.
            object[] Values = new object[]
                {
                    personID,
                    m_ReviewID,
                    attended,
                    m_StudentLinkType,
                    (int)Status
                };

            xmlParameter.AppendData(Values);
        }
    } 
}
