/*
 * Holds one behaviour or achievement record as attribute objects, built empty, loaded from a
 * DataRow or copied from another record, with change flags cleared during construction so it
 * starts unchanged. Derived classes supply the type and location attributes, the document code and
 * the outcome messages. Valid collects attribute, link and duplicate checks into ValidationErrors,
 * while Changed, UndoChanges and ClearChangeFlag walk the same attributes, nested entities and
 * link collections. GenerateBehaviourXML and GenerateFollowupLogXML append save rows in the order
 * of the column name arrays. The follow-up log text comes from change flags, so it must be built
 * before those flags are cleared.
 */
using System;
using SYMETRO.Entities;
using System.Data;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for Behaviour.
    /// </summary>
	public abstract class Behaviour : IIDEntity, IDocumentLinkedEntity
	{
        ///<summary>EntityLoadLevelEnum</summary>
        public EntityLoadLevelEnum LoadLevel;
        /// <summary>
        /// Upper bound for the event date check; InitialiseAttributes resets it to today, so an
        /// event date after the day the object was set up fails checkEventDate.
        /// </summary>
        private DateTime mCurrentDate=DateTime.Today;
        /// <summary>
        /// Set on the follow-up date attribute when some student is flagged for follow-up but no
        /// follow-up date is given.
        /// </summary>
        const string REQUIRED_FOLLOWUP_DATE_MESSAGE = "Follow Up Date is required.";
        /// <summary>
        /// Set on the follow-up date attribute when that date is earlier than the event date; the
        /// same day is allowed.
        /// </summary>
        const string FOLLOWUP_DATE_MESSAGE = "Follow Up Date should be on or after event date.";
        /// <summary>
        /// Set on the send-reminder attribute, not on a referral field, when follow-up is flagged
        /// but the referred-to summary's ID is 0.
        /// </summary>
        const string REFERRED_TO_MESSAGE = "Please select Referred To staff.";

        /// <summary>ValidationErrors</summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();
        ///<summary>
        /// Documents
        ///</summary>
        protected Documents documents = new Documents();

        ///<summary>LocationSubjectAttribute</summary>
        public abstract EntityAttribute LocationSubjectAttribute { get; }

        ///<summary>BullyingModeAttribute</summary>
        public virtual EntityAttribute BullyingModeAttribute { get { return null; } }

        #region IDocumentLinkedEntity Implementation
        ///<summary>Documents</summary>
        public Documents Documents { get { return documents; } }

        ///<summary>DocumentEntityType</summary>
        public abstract string DocumentEntityType { get; }

        /// <summary>
        /// Resolves the linked entity type by looking up the DocumentEntityType code in the
        /// document management cache, so derived classes only have to supply the code.
        /// </summary>
        DocumentLinkedEntityType IDocumentLinkedEntity.EntityType
        {
            get
            {
                return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType(DocumentEntityType);
            }
        }

        /// <summary>
        /// Builds a new document linked to this record's student as a PERSON entity, in the
        /// behaviour information domain. Its document type is found by the same code as
        /// DocumentEntityType, so StudentId must already be set for the link to point at the right
        /// person.
        /// </summary>
        Document IDocumentLinkedEntity.CreateNewDocument()
        {
            DocumentLinkedEntity docLinkedEntity = new DocumentLinkedEntity(StudentId, "PERSON");
            DocumentLinkedEntitys docLinkedEntities = new DocumentLinkedEntitys(docLinkedEntity, this);
            Document document = new Document(docLinkedEntities, InformationDomainEnum.DomainBehaviour);
            // The as cast gives null when the cached item for the code is not a DocumentType.
            document.DocumentType = DocManagementCache.DocumentTypes.ItemByCode(DocumentEntityType) as DocumentType;

            return document;
        }
        #endregion

        /// <summary>
        /// Database ID. GenerateBehaviourXML writes this attribute in slot 0 for both live and
        /// deleted rows, and the AssignBehaviourId methods copy it into the link rows.
        /// </summary>
        protected IntegerAttribute id = new IntegerAttribute();
        ///<summary>IdAttribute</summary>
        public IntegerAttribute IdAttribute {	get{return id;}	}

        /// <summary>
        /// The int constructors set this and then clear its flag, so a preset student ID does not
        /// count as a user change.
        /// </summary>
        protected IntegerAttribute studentId = new IntegerAttribute();
        ///<summary>StudentIdAttribute</summary>
        public IntegerAttribute StudentIdAttribute {	get{return studentId;}	}

        /// <summary>
        /// Required, and checked by checkEventDate; it is also the lower bound for the outcome
        /// record date and follow-up date checks.
        /// </summary>
        protected DateAttribute eventDate = new DateAttribute();
        ///<summary>EventDateAttribute</summary>
		public DateAttribute EventDateAttribute	{get{return eventDate;}}

        /// <summary>
        /// Checked by checkOutcomeRecordDate so that, when both dates are set, it cannot precede
        /// the event date.
        /// </summary>
        protected DateAttribute outcomeRecordDate = new DateAttribute();
        ///<summary>OutcomeRecordDateAttribute</summary>
        public DateAttribute OutcomeRecordDateAttribute { get { return outcomeRecordDate; } }

        /// <summary>
        /// Valid values come from StudentCache.GetEventTimes through the collection reference; the
        /// EventTime property reads it back with an as cast.
        /// </summary>
        protected EntityAttribute eventTime = new EntityAttribute(new AbstractCollectionReference(StudentCache.GetEventTimes));
        ///<summary>EventTimeIdAttribute</summary>
        public EntityAttribute EventTimeAttibute { get { return eventTime; } }

        /// <summary>
        /// Constructed with bounds 0 and 500; Description and the notification body both read it.
        /// </summary>
        protected StringAttribute comments = new StringAttribute(0, 500);
        ///<summary>CommentsAttribute</summary>
        public StringAttribute CommentsAttribute { get { return comments; } }
        
        /// <summary>
        /// Valid values come from StudentCache.GetEventStatuss; the Status property reads it back
        /// as an EventStatus.
        /// </summary>
        protected EntityAttribute status = new EntityAttribute(new AbstractCollectionReference(StudentCache.GetEventStatuss));
        ///<summary>StatusIdAttribute</summary>
        public EntityAttribute StatusAttribute { get { return status; } }

        /// <summary>
        /// Constructed with bounds 0 and 999.
        /// </summary>
        protected IntegerAttribute eventPoints = new IntegerAttribute(0, 999);
        ///<summary>EventPointsAttribute</summary>
        public IntegerAttribute EventPointsAttribute { get { return eventPoints; } }

        /// <summary>
        /// Stays null until initialiseObjects or the copy constructor creates it around this
        /// instance. Changed, Valid, UndoChanges and ClearChangeFlag iterate it, so one of those
        /// set-up paths must run first.
        /// </summary>
        protected AttributesCollection attributes = null;
        public AttributesCollection Attributes { get { return attributes; } }

        /// <summary>
        /// Set from StaffLinks.Count in initialiseObjects, right after the collection is created
        /// empty, so it starts at 0.
        /// </summary>
        protected IntegerAttribute staffCount = new IntegerAttribute();
        ///<summary>StaffCountAttribute</summary>
        public IntegerAttribute StaffCountAttribute { get { return staffCount; } }
        
        /// <summary>
        /// Unlike eventTime and status, this gets no collection reference here; the ActivityType
        /// property reads it back as an EventSubject.
        /// </summary>
        protected EntityAttribute activitytype = new EntityAttribute();
        ///<summary>ActivityTypeAttribute</summary>
        public EntityAttribute ActivityTypeAttribute { get { return activitytype; } }

        ///<summary>ActivityType</summary>
        public EventSubject ActivityType
        {
            get { return activitytype.Value as EventSubject; }
            set { activitytype.Value = value; }
        }

        protected IntegerAttribute academicyear = new IntegerAttribute();
        /// <summary>
        /// Valid values come from BehaviourCache.GetBehaviourCommunications. The Communication
        /// property wraps it with an as cast, so a value of another type reads back as null.
        /// </summary>
        protected EntityAttribute communication = new EntityAttribute(new AbstractCollectionReference(BehaviourCache.GetBehaviourCommunications));
        ///<summary>CommunicationAttribute</summary>
        public EntityAttribute CommunicationAttribute { get { return communication; } }

        ///<summary>Communication</summary>
        public BehaviourCommunication Communication
        {
            get { return communication.Value as BehaviourCommunication; }
            set { communication.Value = value; }
        }

        ///<summary>BehaviourTypeAttribute</summary>
        public abstract EntityAttribute BehaviourTypeAttribute { get; }
        ///<summary>PositiveEventType</summary>
        public abstract string PosEventFlag { get; }
        /// <summary>
        /// Called from InitialiseAttributes, which runs inside the base constructors. A derived
        /// override therefore executes before the derived constructor body and cannot rely on
        /// fields that body sets.
        /// </summary>
        protected abstract void getActivityTypeValidValues();

        /// <summary>
        /// The constructor
        /// </summary>
        public Behaviour()
		{
			// Attributes and collections are created first, because ClearChangeFlag iterates them
			// and would fail on a null collection.
			initialiseObjects();
            // Marks the freshly built empty record as unchanged, so Changed reports false until a
            // value is edited.
            ClearChangeFlag();
        }

        /// <summary>
        /// Constructor to create a behaviour
        /// </summary>
        /// <param name="studentLinkType">StudentLinkType</param>
        public Behaviour(bool studentLinkType) : this()
        {
            if (studentLinkType)
            {
                // Replaces the empty current link created in initialiseObjects with one built from
                // the flag; when the flag is false, the empty link is kept.
                currentStudentLink = new BehaviourStudentLink(studentLinkType);
            }
        }

        /// <summary>
        /// Constructor with StudentId
        /// </summary>
        /// <param name="studId">StudentID</param>
        public Behaviour(int studId) : this()
        {
            // Presets the student and clears only this flag, so a new record started for a known
            // student still reads as unchanged.
            studentId.Value = studId;
            studentId.ClearChangeFlag();
        }

        /// <summary>
        /// Constructor to create a behaviour
        /// </summary>
        /// <param name="studId">StudentId</param>
        /// <param name="studentLinkType">StudentLinkType</param>
        public Behaviour(int studId, bool studentLinkType) : this(studId)
        {
            if (studentLinkType)
            {
                // Same replacement of the current link as in the bool-only constructor, done after
                // the student ID has been preset.
                currentStudentLink = new BehaviourStudentLink(studentLinkType);
            }
        }

        /// <summary>
        /// The constructor for a new entity  :- loaded from a data row
        /// </summary>
        public Behaviour(DataRow row)
        {
            // This constructor does not chain to the parameterless one. It sets up the objects
            // itself and relies on the ClearChangeFlags call at the end of Populate, instead of
            // ClearChangeFlag.
            initialiseObjects();
            // Marks the record as fully loaded from the row; PopulateFurther later raises this to
            // Further once the documents are read.
            LoadLevel = EntityLoadLevelEnum.Full;
            this.Populate(row, row.Table.Columns);
        }

        /// <summary>
        /// The constructor for Behaviour  loaded from the data row
        /// </summary>
        /// <param name="row">Data Row</param>
        /// <param name="studentLinkType">StudenLink Type</param>
        public Behaviour(DataRow row, bool studentLinkType) : this(row)
        {
            if (studentLinkType)
            {
                // Replaces the empty current link only after the row has been bound.
                currentStudentLink = new BehaviourStudentLink(studentLinkType);
            }
        }

        
        /// <summary>
        /// Copy constructor
        /// </summary>
        public Behaviour(Behaviour copyThis)
        {
            // Here the collection is created before InitialiseAttributes, the reverse of
            // initialiseObjects. The link collections are not created here because Assign replaces
            // them with copies of the source's collections.
            attributes = new AttributesCollection(this);
            InitialiseAttributes();
            // Assign needs attributes to be non-null, because it clones the source's values into
            // Attributes.
            this.Assign(copyThis);
            // Clears the flags after copying, so the copy starts unchanged even where the cloned
            // values differ from the defaults.
            ClearChangeFlag();
        }

		#region	Attribute Membership Methods

        #region Assign / Populate
        /// <summary>
        /// Binds each column into its attribute by column name. It then builds the nested event
        /// instance, class group, referred-to and recorded-by summaries from the same row, and
        /// finally clears every change flag so a loaded record reads as unchanged. Derived classes
        /// can override this to bind extra columns.
        /// </summary>
        protected virtual void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            //mandatoyr column BINDING
            SqlBinding.BindAttribute(dataRow, "id", id);
            SqlBinding.BindAttribute(dataRow, "student_id", studentId);
            SqlBinding.BindAttribute(dataRow, "event_date", eventDate);
            // Event time and status are bound with an extra CodeDescriptionEntity of ID -1, whose
            // code and description are the adaptive ALL dropdown strings.
            SqlBinding.BindAttribute(dataRow, "event_time_id", eventTime, new CodeDescriptionEntity(-1, StudentCache.Messages.getAdaptiveString(StringResourcesKeys.dropDown.ALL), StudentCache.Messages.getAdaptiveString(StringResourcesKeys.dropDown.ALL_DESC)));
            SqlBinding.BindAttribute(dataRow, "comments", comments);
            SqlBinding.BindAttribute(dataRow, "status_id", status, new CodeDescriptionEntity(-1, StudentCache.Messages.getAdaptiveString(StringResourcesKeys.dropDown.ALL), StudentCache.Messages.getAdaptiveString(StringResourcesKeys.dropDown.ALL_DESC)));
            SqlBinding.BindAttribute(dataRow, "event_points", eventPoints);

            //Non mandatory columns (optional) (BINDING METHODS)
            SqlBinding.BindAttribute(dataRow, "outcome_record_date", outcomeRecordDate);
            // The columns from here on are listed as optional; how a missing column is handled is
            // left to SqlBinding.
            SqlBinding.BindAttribute(dataRow, "activity_type", activitytype);
            //End of BINDING
            SqlBinding.BindAttribute(dataRow, "subject", subject);
            SqlBinding.BindAttribute(dataRow, "followup_date", followup_Date);
            SqlBinding.BindAttribute(dataRow, "followup_comments", followup_Comments);
            SqlBinding.BindAttribute(dataRow, "referred_to_user_id", referredTo_UserId);

            ////Populte the nested entities
            eventInstance = new EventInstance(dataRow);
            // The class group and the referred-to summary fill themselves from the same row,
            // rather than being bound column by column here.
            classGroup.Populate(dataRow);
            referred_To.Populate(dataRow);
            // Replaces the recorded-by summary, which InitialiseAttributes set to the current
            // user, with the staff columns of the row.
            populateIncidentRecordingPersonSummary(dataRow);

            // The reminder flag is never loaded from the row. It starts false on every load, and
            // only a later edit sets it, which FollowupLogOutcome then reports.
            sendReminder.Value = false;

            // Must come last, so that every binding above, including the reminder reset, counts as
            // the loaded state.
            ClearChangeFlags();
        }

        /// <summary>
        /// Builds a fresh summary rather than writing into the existing one, so nothing assigned to
        /// recorded_By earlier survives. The staff_ columns map onto the summary's ID, name, title,
        /// gender and role attributes.
        /// </summary>
        private void populateIncidentRecordingPersonSummary(DataRow dataRow)
        {
            this.recorded_By = new PersonSummary();

            SqlBinding.BindAttribute(dataRow, "staff_id", this.recorded_By.PersonIDAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_surname", this.recorded_By.SurnameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_forename", this.recorded_By.ForenameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_midname", this.recorded_By.MiddleNameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_chosen_forename", this.recorded_By.ChosenNameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_legal_surname", this.recorded_By.LegalSurnameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_title_id", this.recorded_By.TitleAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_gender", this.recorded_By.GenderAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_aggregate_role", this.recorded_By.RoleAttribute);
        }
        /// <summary>
        /// Clear the change flag on all the attributes.
        /// </summary>
        public void ClearChangeFlags()
        {
            // Delegates to the shared AbstractAttribute helper for this entity. Populate uses this
            // form, while the constructors and the copy constructor use ClearChangeFlag below.
            AbstractAttribute.ClearChangeFlags(this);
        }

        /// <summary>
        /// call the change flag on all the attributes
        /// </summary>
        public virtual void ClearChangeFlag()
        {
            // Resets every attribute, the nested entities and each link collection in turn, so
            // afterwards Changed sees only edits made later.
            foreach (AbstractAttribute attribute in attributes)
            {
                attribute.ClearChangeFlag();
            }
            eventInstance.ClearChangeFlags();
            classGroup.ClearChangeFlags();
            foreach (BehaviourStaffLink link in this.staffLinks)
            {
                // Links whose status is New, or has the numeric value 0, are skipped, so their
                // pending change state is kept.
                if (link.Status != StaffLinkStatus.New && (int)link.Status != 0)
                {
                    link.ClearChangeFlag();
                }
            }

            studentLinks.ClearChangeFlag();
            conductTypes.ClearChangeFlag();
            foreach (Document document in this.documents)
            {
                document.ClearChangeFlags();
            }
            followuplogs.ClearChangeFlag();
            referred_To.ClearChangeFlags();
            sendReminder.ClearChangeFlag();
        }

        /// <summary>
        /// returns message subject for notification when behaviour is saved
        /// </summary>
        public string GetBehaviourMessageSubject()
        {
            // Starts empty. With no event date the result begins with ' | ' before the type, and
            // with neither value set it stays empty.
            string messageSubject = "";
            if (!this.EventDateAttribute.IsNull)
            {
                // In .NET custom formats the '/' is replaced by the current culture's date
                // separator.
                messageSubject = this.EventDate.ToString("dd/MM/yyyy");
            }
            if (!this.BehaviourTypeAttribute.IsNull)
            {
                // Uses the type value's ToString, so the text shown is whatever that lookup's
                // string form is.
                messageSubject = messageSubject + " | " + this.BehaviourTypeAttribute.Value.ToString();
            }

            return messageSubject;
        }

        /// <summary>
        /// returns message body for notification when behaviour is saved
        /// </summary>
        /// <param name="students">StudentLink</param>
        /// <returns></returns>
        public string GetBehaviourMessageText(BehaviourStudentLinks students)
        {
            // Collects the chosen full name of each linked student that has a summary, each one
            // followed by ' | '.
            string messageText = "";
            foreach (BehaviourStudentLink student in students.Value)
            {
                if (student.StudentSummary != null)
                {
                    messageText = messageText + student.StudentSummary.ChosenFullName + " | ";
                }
            }

            //ReplaceLast of '|'
            if (messageText.LastIndexOf("|") > 1)
            {
                // Cuts at the last separator and trims, e.g. 'Name A | Name B | ' becomes 'Name A
                // | Name B'. With no students the check fails and the empty text is kept.
                messageText = messageText.Substring(0, messageText.LastIndexOf("|")).Trim();
            }

            // The label is always written, even with no students; the comments text follows only
            // when comments is not null.
            messageText = "Students Involved  : " + messageText + "\n\nComments : ";

            //Add comments in notification message
            if (!comments.IsNull)
            {
                messageText += Comments + Environment.NewLine;
            }

            return messageText;
        }
        /// <summary>
        /// Show Behaviour Lesson Details
        /// </summary>
        /// <returns></returns>
        public string GetBehaviourLessonInformation()
        {
            // Joins the subject, the class group description and the event instance description
            // with ' - ', adding a separator only when text is already present and the next part
            // is non-empty. E.g. subject 'Maths', class '7A' and an empty instance give 'Maths -
            // 7A', while an empty subject and class with instance 'P1' give just 'P1'.
            System.Text.StringBuilder lessonsDetails = new System.Text.StringBuilder();
            
            string eventInstanceDescription =  this.eventInstance.Description;
            string classGroupDescription = this.classGroup.Description;
            
            // The subject attribute is appended through StringBuilder.Append(object), so the text
            // is the attribute's ToString result.
            lessonsDetails.Append(this.subject);
            if (lessonsDetails.ToString() != string.Empty && classGroupDescription != string.Empty)
            {
                lessonsDetails.Append(" - ");
            }
            lessonsDetails.Append(classGroupDescription);
            if (lessonsDetails.ToString() != string.Empty && eventInstanceDescription != string.Empty)
            {
                lessonsDetails.Append(" - ");
            }
            lessonsDetails.Append(eventInstanceDescription);

            return lessonsDetails.ToString();
        }
        /// <summary>
        /// Get Behaviour Lesson Details based on Subject, Activity and Class in Behaviour recording screen.
        /// </summary>
        /// <returns></returns>
        public string GetBehaviourLessonInformation(EventInstance newevtInstance, ClassGroup newclassgroup, StringAttribute newsubject)
        {
            // Same joining rule as the parameterless overload, but applied to values passed in
            // from the recording screen instead of this record's own fields.
            System.Text.StringBuilder lessonsDetails = new System.Text.StringBuilder();

            string eventInstanceDescription = newevtInstance.Description;
            string currentclassGroupDescription = newclassgroup.Description;

            lessonsDetails.Append(newsubject);
            if (lessonsDetails.ToString() != string.Empty && currentclassGroupDescription != string.Empty)
            {
                lessonsDetails.Append(" - ");
            }
            lessonsDetails.Append(currentclassGroupDescription);
            if (lessonsDetails.ToString() != string.Empty && eventInstanceDescription != string.Empty)
            {
                lessonsDetails.Append(" - ");
            }
            lessonsDetails.Append(eventInstanceDescription);

            return lessonsDetails.ToString();
        }
        /// <summary>
		/// Call the change on attributes on all the attributes.
		/// </summary>
        /// <returns></returns>
		public virtual bool Changed()
		{
            // Stops at the first changed source. The attribute loop breaks, and each later check
            // runs only while nothing has changed yet, so the '| changed' parts never alter the
            // outcome.
            bool changed = false;
			foreach(AbstractAttribute attribute in attributes)
			{
				changed = (attribute.Changed() | changed);
				if(changed) break;
			}
            if (!changed) changed = eventInstance.Changed() | changed;
            if (!changed) changed = classGroup.Changed() | changed;
            if (!changed) changed = staffLinks.Changed() | changed;

            if (!changed) changed = studentLinks.Changed() | changed;
            if (!changed) changed = conductTypes.Changed() | changed;
            if (!changed) changed = documents.Changed() | changed;
            if (!changed) changed = followuplogs.Changed() | changed;
            // Only the referred-to person ID counts here, not the rest of that summary.
            if (!changed) changed = referred_To.PersonIDAttribute.Changed() | changed;

            return changed;
		}

        /// <summary>
        /// To do DataValidation on all the attributes.
        /// </summary>
        /// <returns></returns>
        public virtual bool Valid()
        {
            // Errors from any earlier call are removed first, so the list holds only this run's
            // errors.
            this.ValidationErrors.Clear();
            bool valid = true;
            attributes.Valid(this.ValidationErrors);
            // Only the attribute errors decide this first value; the link collection checks below
            // are ANDed in afterwards.
            valid = (this.ValidationErrors.Count == 0);

            // Only the first error is inspected. If its message contains 'behaviourType', that
            // token is replaced with a readable label chosen by DocumentEntityType, where
            // 'ACHIEVE' gives 'Achievement type' and any other code gives 'Behaviour type'.
            if (this.ValidationErrors.Count > 0 && ValidationErrors.Item(0).Message.Contains("behaviourType"))
            {
                if (DocumentEntityType == "ACHIEVE")
                {
                    ValidationErrors.Item(0).Message = ValidationErrors.Item(0).Message.Replace("behaviourType", "Achievement type");
                }
                else
                {
                    ValidationErrors.Item(0).Message = ValidationErrors.Item(0).Message.Replace("behaviourType", "Behaviour type");
                }
            }
            // The non-short-circuit & runs every collection check even after an earlier failure,
            // so all problems are reported in one pass.
            valid = (staffLinks.Valid() & valid);
            valid = (conductTypes.Valid() & valid);
            valid = (studentLinks.Valid() & valid);
            // Both duplicate checks run whatever the result so far, and add their errors to the
            // same list.
            bool validStaff = isValidStaff(this.ValidationErrors);
            bool validStudent = isValidStudent(this.ValidationErrors);

            foreach (Document document in this.documents)
            {
                valid = (document.Valid() & valid);
            }
            return (valid & validStudent & validStaff);
        }

        /// <summary>
        /// Undo Changes on all the attributes.
        /// </summary>
        public virtual void UndoChanges()
        {
            // Reverts the attributes, the nested event instance and class group, and the link and
            // document collections to their stored values.
            foreach(AbstractAttribute attribute in attributes)
            {
                attribute.UndoChanges();
            }
            eventInstance.UndoChanges();
            classGroup.UndoChanges();
            staffLinks.UndoChanges();
            studentLinks.UndoChanges();
            conductTypes.UndoChanges();
            documents.UndoChanges();
        }

        /// <summary>
        /// To get Staff Involved List
        /// </summary>
        /// <param name="staffLinks">Staff Links</param>
        public virtual void AssignStaffInvolved(BehaviourStaffLinks staffLinks)
        {
            // Adds only the links whose BehaviourId equals this record's ID, so a single loaded
            // list covering many records can be handed to each record in turn.
            foreach (BehaviourStaffLink link in staffLinks)
            {
                if (this.ID == link.BehaviourId)
                {
                    this.staffLinks.Add(link);
                }
            }
        }

        /// <summary>
        /// To get Behaviour Type List
        /// </summary>
        /// <param name="conductTypeLinks"> Behaviour Link</param>
        public virtual void AssignConducttypeInvolved(ConductTypes conductTypeLinks)
        {
            // Keeps the conduct types whose EntityId matches this ID, and attaches both the
            // negative and the positive cached lookup for the same ID. Either as cast yields null
            // when the cached item is not an ExtendedDataLookup.
            foreach (ConductType link in conductTypeLinks)
            {
                if (ID == link.EntityId)
                {
                    this.conductTypes.Add(link);
                    link.NegativeBehaviourtype = StudentCache.GetNegBehaviourTypes().ItemByID(link.ID) as ExtendedDataLookup;
                    link.PositiveBehaviourtype = StudentCache.GetPosBehaviourTypes().ItemByID(link.ID) as ExtendedDataLookup;
                }
            }
        }

        /// <summary>
        /// update staff links behaviour id with behaviour entity id.
        /// </summary>
        public virtual void AssignBehaviourIdToStaffLink()
        {
            // Used once the record has its ID, e.g. after an insert. It copies the ID into each
            // staff link and clears that flag, so the ID change itself is not seen as an edit.
            foreach (BehaviourStaffLink link in staffLinks)
            {
                link.BehaviourId = this.ID ;
                link.BehaviourIdAttribute.ClearChangeFlag();
            }
        }

        /// <summary>
        /// Update conduct type behaviour id with behaviour entity id.
        /// </summary>
        public virtual void AssignBehaviourIdToConductType()
        {
            // Same ID propagation for conduct types, through EntityId.
            foreach (ConductType link in conductTypes)
            {
                link.EntityId = this.ID;
                link.EntityIdAttribute.ClearChangeFlag();
            }
        }

        /// <summary>
        /// To get Students Involved List
        /// </summary>
        /// <param name="studentLinks">Student Links</param>
        public virtual void AssignStudentInvolved(BehaviourStudentLinks studentLinks)
        {
            // Filters by BehaviourId in the same way as AssignStaffInvolved, but iterates the
            // collection's Value list.
            foreach (BehaviourStudentLink link in studentLinks.Value)
            {
                if (this.ID == link.BehaviourId)
                {
                    this.studentLinks.Add(link);
                }
            }
        }

        /// <summary>
        /// update student links behaviour id with behaviour entity id.
        /// </summary>
        public virtual void AssignBehaviourIdToStudentLink()
        {
            // Besides the link's own ID, this also pushes the record ID into each link's linked
            // detention.
            foreach (BehaviourStudentLink link in studentLinks.Value)
            {
                link.BehaviourId = this.ID;
                link.BehaviourIdAttribute.ClearChangeFlag();
                link.LinkedDetention.BehaviourID = this.ID;
            }
        }

        /// <summary>
        /// Copy the values of another behaviour into this one.
        /// </summary>
        /// <param name="copyThis">Behaviour to copy</param>
        public virtual void Assign(Behaviour copyThis)
        {
            // Attribute values are cloned into this object's own attributes, while the nested
            // entities and link collections are rebuilt through their copy constructors.
            Attributes.CloneValues(copyThis.Attributes);
            eventInstance = new EventInstance(copyThis.EventInstance, true);
            classGroup = new ClassGroup(copyThis.classGroup);
            StaffLinks = new BehaviourStaffLinks(copyThis.StaffLinks);
            studentLinks = new BehaviourStudentLinks(copyThis.StudentLinks);
            // Picks the current link from the copied collection, using the source's student ID and
            // record ID.
            currentStudentLink = studentLinks.GetStudent(copyThis.StudentId, copyThis.ID);
            conductTypes = new ConductTypes(copyThis.ConductTypes);
            // The documents themselves are not copied: the same Document objects from the source
            // are added to this list.
            this.Documents.Clear();
            foreach (Document document in copyThis.Documents)
            {
                this.Documents.Add(document);
            }
            // The recorded-by and referred-to summaries are assigned into the existing objects
            // rather than replaced.
            RecordedByAttribute.Assign(copyThis.recorded_By);
            ReferredToAttribute.Assign(copyThis.referred_To);
            LoadLevel = copyThis.LoadLevel;
        }

        /// <summary>
        /// Populate the linked documents from the data set.
        /// </summary>
        /// <param name="data">DataSet</param>
        public void PopulateFurther(DataSet data)
        {
            // Only the first table is read, as the documents table. LoadLevel becomes Further even
            // when the set has no tables.
            if (data.Tables.Count > 0)
            {
                this.Documents.Populate(data.Tables[0]);
            }
            LoadLevel = EntityLoadLevelEnum.Further;
        }

        ///<summary>StudentLinks</summary>
        public BehaviourStudentLinks StudentLinks
        {
            get { return studentLinks; }
            set { studentLinks = value; }
        }

        ///<summary>CurrentStudentLink</summary>
        public BehaviourStudentLink CurrentStudentLink
        {
            get { return currentStudentLink; }
            set { currentStudentLink = value; }
        }

		///
		///<summary>
		///ConductTypes - Conduct Type List
		///</summary>  UserVisible false
        public ConductTypes ConductTypes
		{
			get {return conductTypes;}
			set {conductTypes = value;}
		}

        ///<summary>StaffLinks</summary>
        public BehaviourStaffLinks StaffLinks
        {
            get { return staffLinks; }
            set { staffLinks = value; }
        }

        ///<summary>StaffCount</summary>
        public int StaffCount
        {
            get { return staffCount.Value; }
            set { staffCount.Value = value; }
        }

        /// <summary>
        /// Created by initialiseObjects or replaced by Assign; Changed, Valid and ClearChangeFlag
        /// iterate these without null checks.
        /// </summary>
        protected BehaviourStaffLinks staffLinks ;
        protected BehaviourStudentLinks studentLinks;
        /// <summary>
        /// Link for the student in focus. It starts empty and is replaced by the bool constructors
        /// and by Assign.
        /// </summary>
        protected BehaviourStudentLink currentStudentLink;
        protected ConductTypes conductTypes;
        		
		///
		///<summary>
		///ID -
        ///Unique autogenerated identification number used by the database for MUST BE POSITIVE IF PASSED
		///</summary>  UserVisible false
		public int ID {
			get {return id.Value;}
			set {id.Value = value;}
		}
		
		///
		///<summary>
		///Description - display after event date in the staff behaviour list
		///</summary>  UserVisible false
		public string Description {
			// Gives the first line of the comments, shortened for lists. The text is cut at the
			// first newline, then to 99 characters if it is longer than 100, and '...' is added
			// whenever anything was cut. E.g. a 150-character single line gives its first 99
			// characters plus '...', and null comments give an empty string.
			get {
                string description = "";

                if(!comments.IsNull)
                {
                    description = comments.Value;
                
                    if (description.IndexOf("\n") != -1)
                    {
                        description = description.Substring(0,description.IndexOf("\n"));
                    }

                    if (description.Length > 100)
                    {
                        description = description.Substring(0, 99);
                    }

                    if (description.Length != comments.Value.Length)
                    {
                        description = description + "...";
                    }
                }

                return description;
			}
		}
		
		///
		///<summary>
		///StudentId - The database id of Person EntityType associated with the entity
		///</summary>  UserVisible false
		public int StudentId {
			get {return studentId.Value;}
			set {studentId.Value = value;}
		}
		
		///
		///<summary>
		///EventDate - The date on which the event occurred.
		///</summary>  UserVisible false
		public DateTime EventDate {
			get {return eventDate.Value;}
			set {eventDate.Value = value;}
		}

        ///<summary>OutcomeRecordDate</summary>
        public DateTime OutcomeRecordDate
        {
            get { return outcomeRecordDate.Value; }
            set { outcomeRecordDate.Value = value; }
        }

		///
		///<summary>
		///EventTime - A key to the incident_type table which determines the validity of the points
		///</summary>  UserVisible false
        public EventTime EventTime
        {
            get { return eventTime.Value as EventTime; }
            set { eventTime.Value = value; }
        }
		
		///
		///<summary>
		///Comments - Optional field
		///</summary>  UserVisible false
		public string Comments {
			get {return comments.Value;}
			set {comments.Value = value;}
		}
		
		///
		///<summary>
		///Status - The key to the incident_status table
		///</summary>  UserVisible false
        public EventStatus Status
        {
            get { return status.Value as EventStatus; }
            set { status.Value = value; }
        }
		
		///
		///<summary>
		///EventPoints - Number used to calculate the total commendation or concern points a student has
		///</summary>  UserVisible false
		public int EventPoints {
			get {return eventPoints.Value;}
			set {eventPoints.Value = value;}
		}

        ///<summary>EventInstance</summary>
        public EventInstance EventInstance
        {
            get { return eventInstance; }
            set { eventInstance = value; }
        }
        /// <summary>
        /// Replaced by Populate and Assign. ClearChangeFlag, Changed, GetBehaviourLessonInformation
        /// and GenerateBehaviourXML use it without null checks.
        /// </summary>
        protected EventInstance eventInstance = new EventInstance();

        ///<summary>ClassGroup</summary>
        public ClassGroup ClassGroup
        {
            get { return classGroup; }
            set { classGroup = value; }
        }
        protected ClassGroup classGroup = new ClassGroup();

        /// <summary>
        /// Bound from the subject column; the lesson information text starts with it.
        /// </summary>
        protected StringAttribute subject = new StringAttribute();

        ///<summary>Subject</summary>
        public string Subject
        {
            get { return subject.Value; }
            set { subject.Value = value; }
        }

        /// <summary>
        /// Checked by checkFollowupDate only when some student is flagged for follow-up.
        /// </summary>
        protected DateAttribute followup_Date = new DateAttribute();
        ///<summary>Followup_Date</summary>
        public DateTime Followup_Date
        {
            get { return followup_Date.Value; }
            set { followup_Date.Value = value; }
        }

        /// <summary>
        /// InitialiseAttributes fills this from the current user's summary; Populate replaces it
        /// with the row's staff columns.
        /// </summary>
        protected PersonSummary recorded_By = new PersonSummary();
        /// <summary>
        /// Its ID decides the referral check in checkSymetroUser, and its PersonID is written to
        /// the save row only when it is positive.
        /// </summary>
        protected PersonSummary referred_To = new PersonSummary();
        ///<summary>ReferredTo</summary>
        public PersonSummary ReferredTo
        {
            get { return referred_To; }
            set { referred_To = value; }
        }

        ///<summary>RecordedBy</summary>
        public PersonSummary RecordedBy
        {
            get { return recorded_By; }
            set { recorded_By = value; }
        }

        protected StringAttribute followup_Comments = new StringAttribute();
        ///<summary>Followup_Comments</summary>
        public string Followup_Comments
        {
            get { return followup_Comments.Value; }
            set { followup_Comments.Value = value; }
        }

        /// <summary>
        /// Reset to false by Populate. Its validation delegate carries the referral check, so
        /// errors about the referred person appear on this attribute.
        /// </summary>
        protected BoolAttribute sendReminder = new BoolAttribute();
        ///<summary>SendReminder</summary>
        public bool SendReminder
        {
            get { return sendReminder.Value; }
            set { sendReminder.Value = value; }
        }

        /// <summary>
        /// Cleared by ClearChangeFlag and counted by Changed, but not bound from the row here.
        /// </summary>
        protected BehaviourFollowupLogs followuplogs = new BehaviourFollowupLogs();
        ///<summary>FollowupLogs</summary>
        public BehaviourFollowupLogs FollowupLogs
        {
            get { return followuplogs; }
            set { followuplogs = value; }
        }

        ///<summary>FollowupDateAttribute</summary>
        public DateAttribute FollowupDateAttribute
        {
            get { return followup_Date; }
        }

        ///<summary>RecordedByAttribute</summary>
        public PersonSummary RecordedByAttribute
        {
            get { return recorded_By; }
        }

        ///<summary>ReferredToAttribute</summary>
        public PersonSummary ReferredToAttribute
        {
            get { return referred_To; }
        }

        ///<summary>FollowupCommentsAttribute</summary>
        public StringAttribute FollowupCommentsAttribute
        {
            get { return followup_Comments; }
        }

        ///<summary>SendReminderAttribute</summary>
        public BoolAttribute SendReminderAttribute
        {
            get { return sendReminder; }
        }

        ///<summary>FollowupLogsAttribute</summary>
        public BehaviourFollowupLogs FollowupLogsAttribute
        {
            get { return followuplogs; }
        }

        /// <summary>
        /// Bound from referred_to_user_id; GenerateBehaviourXML does not write it.
        /// </summary>
        protected IntegerAttribute referredTo_UserId = new IntegerAttribute();
        ///<summary>ReferredTo_UserId</summary>
        public int ReferredTo_UserId
        {
            get { return referredTo_UserId.Value; }
            set { referredTo_UserId.Value = value; }
        }

        ///<summary>ReferredToUserIdAttribute</summary>
        public IntegerAttribute ReferredToUserIdAttribute
        {
            get { return referredTo_UserId; }
        }

        ///<summary>GenerateBehaviourXML</summary>
        public void GenerateBehaviourXML(DatabaseXMLParameter xmlParameter, bool deleted)
        {
            // Slots follow GetBehaviourXMLColumnsNames, 19 entries in all. Attributes are placed
            // as objects, so AppendData decides how each one is written.
            object[] dataArray = new object[19];

            dataArray[0] = this.id;

            // A live row fills slots 1 to 18. A deleted row leaves them null and carries only the
            // ID, plus the 'T' deleted flag in slot 11.
            if (deleted == false)
            {                
                dataArray[1] = this.BehaviourTypeAttribute;              
                dataArray[2] = this.LocationSubjectAttribute;
                dataArray[3] = this.eventDate;
                dataArray[4] = this.eventTime;
                dataArray[5] = this.comments;
                dataArray[6] = this.status;                
                dataArray[7] = this.PosEventFlag;
                dataArray[8] = this.eventPoints;
                dataArray[9] = this.outcomeRecordDate;
                dataArray[10] = this.activitytype;
                dataArray[11] = "F";
                // Non-positive IDs for the event instance and class group are written as 0, not
                // DBNull, unlike the person IDs below.
                dataArray[12] = (this.eventInstance.ID > 0) ? this.eventInstance.ID : 0;
                dataArray[13] = (this.classGroup.ID > 0) ? this.classGroup.ID : 0;
                dataArray[14] = this.BullyingModeAttribute;
                // Person IDs of 0 or less are written as DBNull.Value.
                if (this.recorded_By.PersonID > 0)
                {
                    dataArray[15] = this.recorded_By.PersonID;
                }
                else
                {
                    dataArray[15] = DBNull.Value;
                }

                //Followup changes
                dataArray[16] = this.FollowupDateAttribute;
                if (this.referred_To.PersonID > 0)
                {
                    dataArray[17] = this.referred_To.PersonID;
                }
                else
                {
                    dataArray[17] = DBNull.Value;
                }
                dataArray[18] = this.FollowupCommentsAttribute;
            }
            else
            {
                dataArray[11] = "T";
            }//Endif

            xmlParameter.AppendData( dataArray );
        }
        ///<summary>GenerateFollowupLogXML</summary>
        public void GenerateFollowupLogXML(DatabaseXMLParameter xmlParameter)
        {
            // Writes a log row only when FollowupLogOutcome returns text. That text is built from
            // change flags, so this must run before those flags are cleared.
            string log;
            log = this.FollowupLogOutcome();
            if (log != "")
            {
                object[] dataArray = new object[5];

                dataArray[0] = this.id;
                // The recorded date is today, and recorded-by is the signed-in user from
                // Cache.CurrentUser, not the record's recorded_By.
                dataArray[1] = System.DateTime.Today.Date;
                dataArray[2] = Cache.CurrentUser.PersonID;
                dataArray[3] = this.followup_Date;
                dataArray[4] = log;

                xmlParameter.AppendData(dataArray);
            }
        }
        ///<summary>GetBehaviourXMLColumns</summary>
        public static string[] GetBehaviourXMLColumnsNames()
        {
            // The order must match the dataArray slots in GenerateBehaviourXML, e.g. 'deleted' is
            // index 11, where 'F' or 'T' is written.
            string[] Columns = {"id", "type", "locationSubject", "eventDate", "eventTime", "comments", "status", "posEvent", 
                                   "eventPoints","outcomerecorddate", "activitytype", "deleted", "eventInstance", "classGroup", "bullyingMode", 
                                   "recorded_by_person_id", "followup_date", "referred_to_person_id", "followup_comments"
                               };
            return Columns;
        }
        ///<summary>GetFollowupLogXMLColumnNames</summary>
        public static string[] GetFollowupLogXMLColumnNames()
        {
            // The order matches the five slots filled by GenerateFollowupLogXML.
            string[] Columns = {"behaviour_id", "recorded_date", "recorded_by_person_id", "followup_date", 
                                   "outcome"
                               };
            return Columns;
        }
        /// <summary>
        /// Shared setup for the parameterless and DataRow constructors. The validation handlers and
        /// the recorded-by default come first, then the attribute collection and the empty link
        /// collections.
        /// </summary>
        private void initialiseObjects()
        {
            this.InitialiseAttributes();
            attributes = new AttributesCollection(this);
            conductTypes = new ConductTypes();
            studentLinks = new BehaviourStudentLinks();
            currentStudentLink = new BehaviourStudentLink();
            staffLinks = new BehaviourStaffLinks();
            staffCount.Value = this.StaffLinks.Count;
        }

        /// <summary>
        /// Codes compared against DocumentEntityType; Valid tests for the 'ACHIEVE' code.
        /// </summary>
        public static string BehaviourDocumentEntity { get { return "BEHAVIOUR"; } }
        public static string AchievementDocumentEntity { get { return "ACHIEVE"; } }

        /// <summary>
        /// Calls the derived getActivityTypeValidValues, resets the date bound to today and marks
        /// the event date required. It then attaches the four validation handlers and defaults
        /// recorded-by to the current user. Handlers are added with +=, so each call attaches
        /// another copy.
        /// </summary>
        public virtual void  InitialiseAttributes()
        {
 	            getActivityTypeValidValues();
                mCurrentDate = System.DateTime.Today;
        
            eventDate.Required = true;
            eventDate.ValidationDelegate += new Valid(checkEventDate);
            outcomeRecordDate.ValidationDelegate += new Valid(checkOutcomeRecordDate);
          
            followup_Date.ValidationDelegate += new Valid(checkFollowupDate);
            sendReminder.ValidationDelegate += new Valid(checkSymetroUser);

            recorded_By.Assign(BehaviourCache.CurrentUserPersonSummary);//Display current user in Recorded By attribute.
        }

        /// <summary>
        /// Event Date should not be a future date
        /// </summary>
        /// <returns></returns>
        private bool checkEventDate()
        {
            // Fails when the event date is after mCurrentDate. A null date passes here and is left
            // to the Required flag.
            bool valid = true;
            if (!eventDate.IsNull && eventDate.Value > mCurrentDate)
            {
                eventDate.ValidationFailureDescription = Behaviour.EVENT_DATE_ERR_MESSAGE;
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Static, so the label is looked up once when the class is first initialised and is shared
        /// by all instances.
        /// </summary>
        private static string EVENT_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Event date can not be a future date");
        //errormessage
        private bool checkOutcomeRecordDate()
        {
            // Passes when either date is null. It fails only when the outcome record date is
            // strictly earlier than the event date, so the same day is allowed.
            bool valid = true;
            if (!outcomeRecordDate.IsNull && !eventDate.IsNull && (outcomeRecordDate.Value < eventDate.Value))
            {
                outcomeRecordDate.ValidationFailureDescription = "Recorded on cannot be earlier than the event date";
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// returns message subject for notification when behaviour is saved
        /// </summary>
        public string GetFollowUpAlertSubject()
        {
            // Just the behaviour type's string form.
            return this.BehaviourTypeAttribute.Value.ToString();
        }

        /// <summary>
        /// returns message body for notification when behaviour students are added to follow up.
        /// </summary>
        /// <returns></returns>
        public string GetFollowUpAlertText()
        {
            string messageText = "";
            // Names the type and the follow-up date as dd/MM/yyyy, then lists each student flagged
            // for follow-up on its own line.
            messageText = "The students involved in " + BehaviourTypeAttribute.Value.ToString() + " have been referred to you for following up by " + followup_Date.Value.ToString("dd/MM/yyyy") + "." + "\n\n";
            messageText +="Following student(s) are involved.";
            foreach (BehaviourStudentLink student in this.StudentLinks.Value)
            {
                if (student.Followup)
                {
                    messageText = messageText + "\n" + student.StudentSummary.ChosenFullName;
                }
            }

            return messageText;
        }

        /// <summary>
        /// Follow Up Date validation
        /// </summary>
        /// <returns></returns>
        private bool checkFollowupDate()
        {
            // Runs its checks only when a student is flagged and the event date is set. A missing
            // follow-up date fails first, then a date earlier than the event date; the same day is
            // allowed.
            bool valid = true;
            if (AddedFollowup() && !eventDate.IsNull)
            {
                if (followup_Date.IsNull)
                {
                    followup_Date.ValidationFailureDescription = Behaviour.REQUIRED_FOLLOWUP_DATE_MESSAGE;
                    valid = false;
                }
                else if (followup_Date.Value < eventDate.Value)
                {
                    followup_Date.ValidationFailureDescription = Behaviour.FOLLOWUP_DATE_MESSAGE;
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// SYMETRO user validation
        /// </summary>
        /// <returns></returns>
        private bool checkSymetroUser()
        {
            bool valid = true;
            // Fails when a student is flagged for follow-up and the referred-to summary's ID is 0.
            if (AddedFollowup() && referred_To.ID == 0)
            {
                this.sendReminder.ValidationFailureDescription = Behaviour.REFERRED_TO_MESSAGE;
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Checks whether any student is marked for Followup or not
        /// </summary>
        /// <returns></returns>
        public Boolean AddedFollowup()
        {
            // Returns true at the first student link with Followup set; an empty link list gives
            // false.
            foreach (BehaviourStudentLink student in studentLinks.Value)
            {
                if (student.Followup)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// checks whether any Followup attributes (Date, Comments, ReffTo, sendmail) have been changed or not
        /// </summary>
        /// <returns></returns>
        public Boolean FollowUpDetailsChanged()
        {
            // Reports true when the follow-up date is set, a positive referred-to person exists,
            // and either of those has changed. Otherwise it reports true when any student is newly
            // flagged, meaning Followup is true and its flag has changed.
            if (!FollowupDateAttribute.IsNull && !ReferredToAttribute.PersonIDAttribute.IsNull && ReferredToAttribute.PersonIDAttribute.Value > 0)
            {
                if (FollowupDateAttribute.Changed() || ReferredToAttribute.PersonIDAttribute.Changed())
                {
                    return true;
                }
            }

            foreach (BehaviourStudentLink student in StudentLinks.Value)
            {
                if (student.FollowupAttribute.Value && student.FollowupAttribute.Changed())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// returns followuplog message according to the changes made in the behaviour record
        /// </summary>
        public virtual string FollowupLogOutcome()
        {
            // Builds the log text by appending sentences in a fixed order. E.g. a first follow-up
            // date, a new referral and a new comment give 'Follow Up Created. Referred To X.
            // Message sent to X. Comments added.', where X is the referred person's chosen full
            // name. With no flagged student the result is empty.
            string LogOutcome="";
            //if followup has been added only then prepare followup log outcome.
            if (AddedFollowup())
            {
                if (FollowupDateAttribute.Changed())
                {
                    if (FollowupDateAttribute.PreviousIsNull)
                    {
                        LogOutcome = "Follow Up Created.";
                    }
                    else
                    {
                        LogOutcome = "Followup date changed.";
                    }
                }

                if (ReferredToAttribute.Changed())
                {
                    // Only this sentence and the ones after it start with a space, so when the
                    // date has not changed the text begins with a leading space.
                    LogOutcome = LogOutcome + " Referred To " + referred_To.ChosenFullName + ".";
                }

                //check followup details changed
                if (FollowUpDetailsChanged())
                {
                    LogOutcome = LogOutcome + " Message sent to " + referred_To.ChosenFullName + ".";
                }

                // Added whenever the reminder flag is true, whether or not it has changed.
                if (SendReminderAttribute.Value)
                {
                    LogOutcome = LogOutcome + " Reminder sent to " + referred_To.ChosenFullName + ".";
                }

                if (FollowupCommentsAttribute.Changed())
                {
                    if (FollowupCommentsAttribute.PreviousIsNull)
                    {
                        LogOutcome = LogOutcome + " Comments added.";
                    }
                    else
                    {
                        LogOutcome = LogOutcome + " Comments Updated.";
                    }
                }
            }
            return LogOutcome;
        }

        #endregion
        #endregion

        /// <summary>
        /// Check whether any behaviour links to one student,
        /// which is already linked to another behaviour/ same one.
        /// isValidStudent() runs when behaviour is valid only.
        /// </summary>
        /// <param name="validationErrors">ValidationErrors</param>
        public bool isValidStudent(ValidationErrors validationErrors)
        {
            // Compares each pair of links i < j, skipping null entries. The first pair for which
            // HasSameStudent returns false adds one error against the later link and ends both
            // loops, so at most one error is added.
            bool isvalid = true;
            if (isvalid)
            {
                for (int i = 0; (isvalid && (i < this.StudentLinks.Value.Count)); i++)
                {
                    BehaviourStudentLink current_student = this.StudentLinks[i];
                    if (current_student != null)
                    {
                        {
                            for (int j = i + 1; (isvalid && (j < this.StudentLinks.Value.Count)); j++)
                            {
                                BehaviourStudentLink current_student_op = this.StudentLinks[j];
                                if (current_student_op != null)
                                {
                                    {
                                        if (!current_student.HasSameStudent(current_student_op))
                                        {
                                            isvalid = false;
                                            validationErrors.Add(new ValidationError("The student has been already linked to the same Behaviour", "Behaviour", current_student_op));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isvalid;
        }

        /// <summary>
        /// Check whether any staff link should not be duplicated and has a valid behaviour link
        /// </summary>
        /// <param name="validationErrors">ValidationErrors</param>
        public bool isValidStaff(ValidationErrors validationErrors)
        {
            // Same pairwise scan as isValidStudent, but over StaffLinks and using the staff link's
            // HasSameStudent; at most one error is added.
            bool isvalid = true;
            if (isvalid)
            {
                for (int i = 0; (isvalid && (i < this.StaffLinks.Count)); i++)
                {
                    BehaviourStaffLink current_staff = this.StaffLinks[i];
                    if (current_staff != null)
                    {
                        {
                            for (int j = i + 1; (isvalid && (j < this.StaffLinks.Count)); j++)
                            {
                                BehaviourStaffLink current_staff_op = this.StaffLinks[j];
                                if (current_staff_op != null)
                                {
                                    {
                                        if (!current_staff.HasSameStudent(current_staff_op))
                                        {
                                            isvalid = false;
                                            validationErrors.Add(new ValidationError("The staff has been already linked to the same Behaviour", "Behaviour", current_staff_op));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isvalid;
        }

        ///<summary>OutcomeValidate</summary>
        public ValidationErrors OutcomeValidate(bool outcomePresent, DateAttribute outcomeDate)
        {
            // Builds a separate list rather than using the ValidationErrors field, so callers must
            // read the returned errors.
            ValidationErrors validationErrors = new ValidationErrors();
            // An outcome date earlier than the event date adds the derived class's outcome error
            // message.
            if (!outcomeDate.IsNull && outcomeDate.Value < this.eventDate.Value)
            {
                ValidationError ve = new ValidationError();
                ve.Message = getOutcomeErrorMessage();
                validationErrors.Add(ve);
            }

            // A date given without an outcome adds a second error, so both errors can be returned
            // together.
            if (!outcomePresent && !outcomeDate.IsNull)
            {
                ValidationError ve1 = new ValidationError();
                ve1.Message = getOutcomeRequiredForRespectiveDateMessage();
                validationErrors.Add(ve1);
            }
            return validationErrors;
        }

        /// <summary>
        /// Derived classes supply the wording of the outcome messages; only this one and the
        /// required-for-date message are used here.
        /// </summary>
        protected abstract string getOutcomeErrorMessage();
        protected abstract string getOutcomeBlankMessage();
        protected abstract string getOutcomeRecordDateBlankMessage();
        protected abstract string getOutcomeRewardedBlankMessage();
        protected abstract string getOutcomeRequiredForRespectiveDateMessage();
	}
}
