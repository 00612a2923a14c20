using System;
using System.Collections.Generic;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// A behaviour review meeting for one student link, with its organiser, venue, agreed actions,
    /// participants and attached documents. Unsaved reviews carry negative IDs so they never clash
    /// with stored ones.
    /// </summary>
    public class BehaviourReview : IDocumentLinkedEntity, IValidateable
    {
        #region Private constants

        /// <summary>
        /// Table positions in the DataSet passed to PopulateFurther; the result sets must arrive in
        /// this order.
        /// </summary>
        private const int TABLE_STUDENT_ADULT_LINKS = 0;
        private const int TABLE_STUDENT_AGENCY_LINKS = 1;
        private const int TABLE_REVIEW_DOCUMENTS = 2;
        private const string REVIEW_MEETING_CODE_PLANNED = "PLND";

        #endregion

        #region Private variables

        protected AttributesCollection attributes;
        private Documents documents = new Documents();

        #endregion
        #region IDocumentLinkedEntity

        /// <summary>
        /// Used as the link key for documents, so a review that has not been saved yet hands out
        /// its negative temporary ID.
        /// </summary>
        int IDocumentLinkedEntity.ID
        {
            get { return m_ReviewID.Value; }
        }

        DocumentLinkedEntityType IDocumentLinkedEntity.EntityType
        {
            get { return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType("BEHREVW"); }
        }

        /// <summary>
        /// Return the documents associated with the behaviour review entity
        /// </summary>
        public Documents Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// A new document is linked to both the student (as a person) and this review, so it shows
        /// under either one.
        /// </summary>
        Document IDocumentLinkedEntity.CreateNewDocument()
        {
            DocumentLinkedEntity studentObject = new DocumentLinkedEntity(this.StudentID, "PERSON");
            DocumentLinkedEntitys linkedEntities = new DocumentLinkedEntitys(studentObject, this);
            Document document = new Document(linkedEntities, InformationDomainEnum.DocumentReview);
            document.DocumentType = DocManagementCache.DocumentTypes.ItemByCode("GENERAL") as DocumentType;
            return document;
        }
        #endregion

        #region External properties

        /// <summary>
        /// Returns next new identity for the next new entity.
        /// </summary>
        private static int lastNewID;
        /// <summary>
        /// Each read decrements the shared counter, so temporary IDs run -1, -2, -3 and so on
        /// across all instances. The counter is static and not locked, so instances built at the
        /// same time on different threads may get the same ID.
        /// </summary>
        private static int nextNewID
        {
            get { return lastNewID = lastNewID - 1; }
        }

        /// <summary>
        /// Attributes that pertain to all behaviour review entities during validation
        /// </summary>
        public AttributesCollection Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Returns the attribute for the review ID.
        /// </summary>
        public IntegerAttribute ReviewIDAttribute
        {
            get { return m_ReviewID; }
        }

        /// <summary>
        /// Returns the attribute for the student ID.
        /// </summary>
        public IntegerAttribute StudentIDAttribute
        {
            get { return m_StudentID; }
        }

        /// <summary>
        /// Returns the attribute for the student link ID.
        /// </summary>
        public IntegerAttribute StudentLiknIDAttribute
        {
            get { return m_StudentLinkID; }
        }

        /// <summary>
        /// Returns the attribute for the review status.
        /// </summary>
        public EntityAttribute ReviewStatusAttribute
        {
            get { return m_ReviewStatus; }
        }

        /// <summary>
        /// Returns the attribute for the review date.
        /// </summary>
        public DateTimeAttribute ReviewDateTimeAttribute
        {
            get { return m_ReviewDateTime; }
        }

        /// <summary>
        /// Returns the attribute for the venue of the review
        /// </summary>
        public StringAttribute VenueAttribute
        {
            get { return m_Venue; }
        }

        /// <summary>
        /// Returns the attribute for the actions required by the review for the student.
        /// </summary>
        public StringAttribute StudentActionsAttribute
        {
            get { return m_StudentActions; }
        }

        /// <summary>
        /// Returns the attribute for the actions required by the review for the parents.
        /// </summary>
        public StringAttribute PrentsActionsAttribute
        {
            get { return m_ParentsActions; }
        }

        /// <summary>
        /// Returns the attribute for the actions required by the review for senior management.
        /// </summary>
        public StringAttribute SeniorManagementActionsAttribute
        {
            get { return m_SeniorManagementActions; }
        }

        #endregion

        #region External fields

        /// <summary>
        /// Indicates whether the record has been changed.
        /// Need a to be able to determine is review has been deleted - do not want added then deleted behaviours to affect the comments associated with
        /// the statement.
        /// </summary>
        public BehaviourReviewSaveStatus Status = BehaviourReviewSaveStatus.Unchanged;

        /// <summary>
        /// Contains the validation errors raised when validating the record.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

        #endregion

        #region Public properties

        public int ReviewID
        {
            get { return m_ReviewID.Value; }
        }

        public SENReviewStatus ReviewStatus
        {
            get { return m_ReviewStatus.Value as SENReviewStatus; }
            set { m_ReviewStatus.Value = value; }
        }

        public DateTime ReviewDateTime
        {
            get { return m_ReviewDateTime.Value; }
            set { m_ReviewDateTime.Value = value; }
        }

        public string Venue
        {
            get { return m_Venue.Value; }
            set { m_Venue.Value = value; }
        }

        public PersonSummary Organiser
        {
            get { return m_Organiser; }
            set { m_Organiser = value; }
        }

        public int StudentID
        {
            get { return m_StudentID.Value; }
            set { m_StudentID.Value = value; }
        }

        public int StudentLinkID
        {
            get { return m_StudentLinkID.Value; }
            set { m_StudentLinkID.Value = value; }
        }

        public BehaviourReviewParticipants ReviewParticipants
        {
            get { return m_ReviewParticipants; }
            set { m_ReviewParticipants = value; }
        }

        public string StudentActions
        {
            get { return m_StudentActions.Value; }
            set { m_StudentActions.Value = value; }
        }

        public string ParentsActions
        {
            get { return m_ParentsActions.Value; }
            set { m_ParentsActions.Value = value; }
        }

        public string SeniorManagementActions
        {
            get { return m_SeniorManagementActions.Value; }
            set { m_SeniorManagementActions.Value = value; }
        }

        #endregion

        #region Private fields

        private PersonSummary m_Organiser = new PersonSummary();

        /// <summary>
        /// Not part of the attributes collection, so Changed and ClearChangeFlags handle it
        /// separately.
        /// </summary>
        private BehaviourReviewParticipants m_ReviewParticipants = new BehaviourReviewParticipants(InformationDomainEnum.DocumentReview);

        private IntegerAttribute m_ReviewID = new IntegerAttribute(InformationDomainEnum.DocumentReview);

        private IntegerAttribute m_StudentID = new IntegerAttribute(InformationDomainEnum.DocumentReview);

        private IntegerAttribute m_StudentLinkID = new IntegerAttribute(InformationDomainEnum.DocumentReview);

        /// <summary>
        /// Limited to the statuses held in the SEN review status cache.
        /// </summary>
        private EntityAttribute m_ReviewStatus = new EntityAttribute(InformationDomainEnum.DocumentReview, new AbstractCollectionReference(SENCache.GetSENReviewStatuses), true);

        /// <summary>
        /// Bounded by the dates the database can hold.
        /// </summary>
        private DateTimeAttribute m_ReviewDateTime = new DateTimeAttribute(Cache.DBMinDate, Cache.DBMaxDate, InformationDomainEnum.DocumentReview);

        /// <summary>
        /// Lengths run from 0 to the column size. An empty string passes, so these fields are
        /// optional.
        /// </summary>
        private StringAttribute m_Venue = new StringAttribute(0, 200, InformationDomainEnum.DocumentReview);
        
        private StringAttribute m_StudentActions = new StringAttribute(0, 5000, InformationDomainEnum.DocumentReview);

        private StringAttribute m_ParentsActions = new StringAttribute(0, 5000, InformationDomainEnum.DocumentReview);

        private StringAttribute m_SeniorManagementActions = new StringAttribute(0, 5000, InformationDomainEnum.DocumentReview);

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an instance of a behaviour review entity
        /// </summary>
        public BehaviourReview(int studentLinkID, int studentID)
        {
            // Must run first: it builds the attributes collection and sets the defaults that the
            // following lines then overwrite.
            initialiseAttributes();

            m_StudentLinkID.Value = studentLinkID;
            m_StudentID.Value = studentID;

            // Set the organiser to the currently logged on user
            m_Organiser = new PersonSummary(BehaviourCache.CurrentUserPersonSummary);
        }

        /// <summary>
        /// Constructs an instance of a behaviour review entity
        /// </summary>
        public BehaviourReview(BehaviourReview review)
        {
            initialiseAttributes();
            Assign(review);
        }

        /// <summary>
        /// Construct an instance from a DataRow with initialised values
        /// </summary>
        /// <param name="dataRow">A DataRow containing values with which to intialise the objects attributes</param>
        public BehaviourReview(DataRow dataRow)
        {
            // The defaults, including a fresh negative ID, are applied first; a column bound from
            // the row then overwrites its default.
            initialiseAttributes();

            SqlBinding.BindAttribute(dataRow, "review_id", m_ReviewID);
            SqlBinding.BindAttribute(dataRow, "student_link_id", m_StudentLinkID);
            SqlBinding.BindAttribute(dataRow, "student_id", m_StudentID);
            SqlBinding.BindAttribute(dataRow, "review_status_id", m_ReviewStatus);
            SqlBinding.BindAttribute(dataRow, "review_date", m_ReviewDateTime);
            SqlBinding.BindAttribute(dataRow, "venue", m_Venue);
            SqlBinding.BindAttribute(dataRow, "student_actions", m_StudentActions);
            SqlBinding.BindAttribute(dataRow, "parents_actions", m_ParentsActions);
            SqlBinding.BindAttribute(dataRow, "senior_management_actions", m_SeniorManagementActions);

            m_Organiser.Populate(dataRow);
            
            // A row from the database is the saved state, so the defaults set by
            // initialiseAttributes must not count as edits.
            Status = BehaviourReviewSaveStatus.Unchanged;
            ClearChangeFlags();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Perform common attribute initialisations.
        /// </summary>
        private void initialiseAttributes()
        {
            attributes = new AttributesCollection(this);

            // This consumes a temporary ID even when the constructor overwrites it at once from a
            // row or from another review.
            m_ReviewID.Value = nextNewID;

            m_ReviewDateTime.Required = true;

            m_ReviewDateTime.Value = DateTime.Today;
            m_Venue.Value = Cache.CurrentSchool.SchoolName;

            // New reviews start as planned meetings; the code must exist in the SEN review status
            // cache.
            this.ReviewStatus = SENCache.SENReviewStatuses.ItemByCode(REVIEW_MEETING_CODE_PLANNED) as SENReviewStatus;
        }

        /// <summary>
        /// Locks every attribute in the collection and the documents. The attributes kept outside
        /// the collection, such as the organiser and participants, are not covered by this loop.
        /// </summary>
        public virtual void SetReadOnly()
        {
            foreach (AbstractAttribute attribute in attributes)
            {
                attribute.ReadOnly = true;
            }

            documents.SetReadOnly(true);
        }
        
        #endregion

        #region Public methods

        /// <summary>
        /// Assigns values from another instance of a behaviour review. All values apart from the identifier are
        /// copied. 
        /// </summary>
        /// <param name="review">The object from which to assign values</param>
        public void Assign(BehaviourReview review)
        {
            // The summary says the identifier is not copied, but the code below copies it along
            // with every other value.
            m_ReviewID.Value = review.m_ReviewID.Value;
            m_ReviewID.IsNull = review.m_ReviewID.IsNull;

            m_StudentLinkID.Value = review.m_StudentLinkID.Value;
            m_StudentLinkID.IsNull = review.m_StudentLinkID.IsNull;

            // Unlike the other pairs, the null flag is set before the value here; if setting Value
            // clears IsNull, this order can lose a null.
            m_StudentID.IsNull = review.m_StudentID.IsNull;
            m_StudentID.Value = review.m_StudentID.Value;

            m_ReviewStatus.Value = review.m_ReviewStatus.Value;
            m_ReviewStatus.IsNull = review.m_ReviewStatus.IsNull;

            m_ReviewDateTime.Value = review.m_ReviewDateTime.Value;
            m_ReviewDateTime.IsNull = review.m_ReviewDateTime.IsNull;

            m_Venue.Value = review.m_Venue.Value;
            m_Venue.IsNull = review.m_Venue.IsNull;

            m_StudentActions.Value = review.m_StudentActions.Value;
            m_StudentActions.IsNull = review.m_StudentActions.IsNull;

            m_ParentsActions.Value = review.m_ParentsActions.Value;
            m_ParentsActions.IsNull = review.m_ParentsActions.IsNull;

            m_SeniorManagementActions.Value = review.m_SeniorManagementActions.Value;
            m_SeniorManagementActions.IsNull = review.m_SeniorManagementActions.IsNull;

            m_Organiser.Assign(review.m_Organiser);
            
            // assign the linked entities
            documents.Assign(review.documents);

            // The save status is copied as well, so a copy of a deleted review is still saved as
            // deleted.
            Status = review.Status;
            // Participant objects are shared with the source review rather than cloned.
            ReviewParticipants.Value.Clear();
            ReviewParticipants.AddRange(review.ReviewParticipants);

            // Makes the copy start out unchanged, whatever the source's flags were.
            ClearChangeFlags();
        }

        /// <summary>
        /// Method that will find all other attributes. This is used in conjunction with doing a part load
        /// for the record.
        /// </summary>
        public void PopulateFurther(DataSet data)
        {
            // Not populated with part load so need to do it since a part load populates most attributes
            BehaviourReviewParticipants studentAdults = new BehaviourReviewParticipants(InformationDomainEnum.DocumentReview, ReviewID, data.Tables[TABLE_STUDENT_ADULT_LINKS]);
            // Both tables go through the same Populate, which tells agencies and adults apart by
            // each row's link type.
            BehaviourReviewParticipants studentAgencies = new BehaviourReviewParticipants(InformationDomainEnum.DocumentReview, ReviewID, data.Tables[TABLE_STUDENT_AGENCY_LINKS]);

            // Participants already populated if review already exists so clear and add again reutilising data
            ReviewParticipants.Value.Clear();
            ReviewParticipants.AddRange(studentAdults);
            ReviewParticipants.AddRange(studentAgencies);
            
            // Need to cache any existing documents since they have been associated with the review before the review exists
            Documents existingDocuments = new Documents();
            existingDocuments.AddRange(documents);
            documents.Clear();

            // Loads the documents already stored against this review.
            documents.Populate(data.Tables[TABLE_REVIEW_DOCUMENTS]);

            // Now add the cached documents
            documents.AddRange(existingDocuments);

            // Child object which are constructed with change flags marked need to clear
            m_Organiser.ClearChangeFlags();
            ((AbstractAttribute)m_ReviewParticipants).ClearChangeFlag();
        }

        /// <summary>
        /// Uses the attribute's description if it has one, and otherwise the name the attributes
        /// collection gives it for its owner.
        /// </summary>
        private string attributeDisplayName(AbstractAttribute attribute, object owner)
        {
            if (attribute.Description.Length > 0) return attribute.Description;

            AttributesCollection attributes = new AttributesCollection(owner);
            return attributes.GetName(attribute);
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

            // Checks the required, range and length rules that each attribute declares on this
            // object.
            AbstractAttribute.Valid(this, ValidationErrors);

            // Organiser
            if (null == m_Organiser || m_Organiser.PersonID == 0)
            {
                string formattedMessage = String.Format(validationRequiredMessage, Cache.UserInterfaceLabel("Organiser"));
                // Not tied to any attribute, so the error has an empty name and a null source.
                ValidationErrors.Add(new ValidationError(formattedMessage, "", null));
            }

            return (ValidationErrors.Count == 0);
        }

        /// <summary>
        /// Method to test is the instance has been changed since load.
        /// </summary>
        /// <returns>True if changed otherwise false.</returns>
        public bool Changed()
        {
            bool change = false;

            foreach (AbstractAttribute attribute in attributes)
            {
                // Stops at the first changed attribute; the remaining checks are then skipped.
                change = attribute.Changed() || change;

                if (change) break;
            }

            // Not in standard attributes collection since MAY be populated seperately
            if (!change) change = change || m_ReviewStatus.Changed();
            if (!change) change = change || m_ReviewDateTime.Changed();
            if (!change) change = change || m_Venue.Changed();

            if (!change) change = change || m_ReviewParticipants.Changed();
            // Only a change of organiser person is counted; edits to other organiser fields are
            // ignored.
            if (!change) change = change || m_Organiser.PersonIDAttribute.Changed();

            if (!change) change = change || m_StudentActions.Changed();
            if (!change) change = change || m_ParentsActions.Changed();
            if (!change) change = change || m_SeniorManagementActions.Changed();

            if (!change) change = change || documents.Changed();

            return change;
        }

        /// <summary>
        /// Method to clear change flag.
        /// </summary>
        public void ClearChangeFlags()
        {
            foreach (AbstractAttribute attribute in attributes)
            {
                attribute.ClearChangeFlag();
            }

            // The participants, organiser and documents keep their own flags and must be cleared
            // on their own.
            m_ReviewParticipants.ClearChangeFlag();
            m_Organiser.ClearChangeFlags();
            documents.ClearChangeFlags();
        }

        #endregion

        /// <summary>
        /// Build the XML document for a save operation.
        /// </summary>
        public void BuildReviewParticipantsSaveXML(DatabaseXMLParameter xmlParameter)
        {
            ReviewParticipants.GetReviewParticipantsSaveXMLContent(xmlParameter);
        }

        /// <summary>
        /// Build the XML document for a save operation.
        /// </summary>
        public void BuildReviewSaveXML(DatabaseXMLParameter xmlParameter)
        {

            // Values must line up one for one with GetSaveXMLColumnNames. For a deleted review
            // only the ID and status are sent and every other column is null.
            object[] Values = new object[]
                {
                    m_ReviewID,
					Status != BehaviourReviewSaveStatus.Deleted ? m_StudentLinkID : null,
					Status != BehaviourReviewSaveStatus.Deleted ? m_StudentID : null,
					Status != BehaviourReviewSaveStatus.Deleted ? m_ReviewStatus : null,
                    Status != BehaviourReviewSaveStatus.Deleted ? m_ReviewDateTime : null,
                    Status != BehaviourReviewSaveStatus.Deleted ? m_Venue : null,
                    Status != BehaviourReviewSaveStatus.Deleted ? m_Organiser.PersonIDAttribute : null,
					Status != BehaviourReviewSaveStatus.Deleted ? m_StudentActions : null,
					Status != BehaviourReviewSaveStatus.Deleted ? m_ParentsActions : null,
					Status != BehaviourReviewSaveStatus.Deleted ? m_SeniorManagementActions : null,
                    (int)Status
                };
            
            xmlParameter.AppendData(Values);
        }

        /// <summary>
        /// Get the column names for the Save XML
        /// </summary>
        public static string[] GetSaveXMLColumnNames()
        {
            // Column order must match the array built in BuildReviewSaveXML.
            return new string[] { "review_id", 
									"student_link_id", 
									"student_id",
									"review_status_id", 
									"review_date", 
									"venue",
									"organiser_id", 
									"student_actions", 
									"parents_actions", 
									"senior_management_actions", 
									"status" };
        }
    }
}
