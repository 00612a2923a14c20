/*
 * Represents one student linked to a behaviour record or, when the type flag is true, an
 * achievement record, with role, points, communication, outcome, follow-up, actioned-by person, a
 * linked detention and attached documents. initialiseAttributes builds each attribute for the
 * chosen domain and the AttributesCollection over them, and the achievement path swaps in
 * positive-outcome attributes and rebuilds that collection. Change tracking combines attribute
 * flags with a StudentLinkStatus, the detention's state and the documents. Populate loads from a
 * row, PopulateFurther loads documents later, and GenerateStudentLinkXML writes one row whose
 * value order must match GetStudentLinkXMLColumnNames.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// BehaviourStudentLink class
	/// </summary>
	public class BehaviourStudentLink : IDocumentLinkedEntity, EntityDataSetMapper.IGetAttributes
	{
		/// <summary>
		/// Populate sets NotLoaded; PopulateFurther moves it to FullyLoaded after loading
		/// documents, and Assign copies it.
		/// </summary>
		private EntityLoadLevelEnum loadLevel;

		public EntityLoadLevelEnum Loadlevel
		{
			get { return this.loadLevel; }
			set { this.loadLevel = value; }
		}

		/// <summary>
		/// Type of information domain (Behaviour or Achievement)
		/// </summary>
		private bool bType;

		/// <summary>
		/// Defaults to a behaviour link.
		/// </summary>
		public BehaviourStudentLink()
			: this(false)
		{ }

		/// <summary>
		/// Combined with the attribute flags: Changed treats any value other than Unchanged as a
		/// change, and ClearChangeFlag only clears flags while it is Unchanged.
		/// </summary>
		private StudentLinkStatus status = StudentLinkStatus.Unchanged;

		protected IntegerAttribute id;

		protected IntegerAttribute behaviourId;

		protected EntityAttribute Roles;

		protected EntityAttribute communication;

		protected IntegerAttribute eventPoints;

		protected ObjectAttribute studentSummary;

		/// <summary>
		/// holds attribute for delete detention should be true if we want to delete associated detention
		/// </summary>
		protected BoolAttribute deleteDetention;

		/// <summary>
		/// holds the linked detention object if there are any
		/// </summary>
		private ObjectAttribute linkedDetention;

		private readonly Documents documents = new Documents();

		protected AttributesCollection attributes;

		private IntegerAttribute reportCardId;

		public ValidationErrors ValidationErrors = new ValidationErrors();

		private StringAttribute m_StudentFullName;

		private EntityAttribute m_outcome;

		private DateAttribute m_outcomeDate;

		private IntegerAttribute exclusionId;

		/// <summary>
		/// Other students involved.
		/// </summary>
		private BoolAttribute otherStudentsInvolved;

		/// <summary>
		/// Followup
		/// </summary>
		private BoolAttribute followup;

		/// <summary>
		/// Other students added to follow-up
		/// </summary>
		private BoolAttribute otherStudentsAddedToFollowUp;

		/// <summary>
		/// Actioned By
		/// </summary>
		private ObjectAttribute actioned_by;

		public BehaviourStudentLink(bool pType)
		{
			// Must be set before initialiseAttributes, which picks each attribute's information
			// domain from it.
			bType = pType;
			initialiseAttributes();
			studentSummary.Value = new StudentSummary();
			// Both the summary and the detention get empty objects so later calls that read them
			// have something to read before any data is loaded.
			linkedDetention.Value = new DetentionLinkedStudent();

			//if type is Achievement then initializing these extra attributes
			if (pType)
				InitializeAttributesForAchievements();

			// With status still Unchanged this clears every attribute flag, so a new link starts
			// unchanged.
			ClearChangeFlag();
		}

		public BehaviourStudentLink(DataRow row)
			: this()
		{
			this.Populate(row);
			ClearChangeFlag();
		}

		public BehaviourStudentLink(DataRow row, bool behaviourType)
			: this(behaviourType)
		{
			this.Populate(row);
			ClearChangeFlag();
		}

		public BehaviourStudentLink(BehaviourStudentLink copy)
			: this(copy.BehaviourType)
		{
			this.Assign(copy);
		}

		public BehaviourStudentLink(StudentSummary studentSummary, bool behaviourType)
			: this(behaviourType)
		{
			this.StudentSummary = studentSummary;
			// These assignments come after the chained constructor cleared the flags, so they are
			// not cleared here.
			m_StudentFullName.Value = studentSummary.ChosenFullName;
		}

		private void initialiseAttributes()
		{
			id = new IntegerAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			behaviourId = new IntegerAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			Roles = new EntityAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour,
										new AbstractCollectionReference(BehaviourCache.GetBehaviourIncidentRole));
			this.communication = new EntityAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour,
				new AbstractCollectionReference(BehaviourCache.GetBehaviourCommunications));
			// Points must lie between 0 and 999; the field is also made required below.
			eventPoints = new IntegerAttribute(0, 999, bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			studentSummary = new ObjectAttribute(InformationDomainEnum.StudentNameSelect);
			deleteDetention = new BoolAttribute(InformationDomainEnum.DeleteDetention);
			linkedDetention = new ObjectAttribute(InformationDomainEnum.DeleteDetention, false);
			// Cleared first and rebuilt last, once every attribute field exists.
			attributes = null;
			this.reportCardId = new IntegerAttribute(int.MinValue, int.MaxValue, InformationDomainEnum.ReportCardIdInBehaviourStudentLink);

			//New Fields for Achievements & Behaviour link
			//BEGIN
			m_StudentFullName = new StringAttribute(0, 121, bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			m_outcome = new EntityAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour, new AbstractCollectionReference(StudentCache.GetNegOutcomes));
			m_outcomeDate = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			exclusionId = new IntegerAttribute(int.MinValue, int.MaxValue, InformationDomainEnum.BehaviourStudentLinkExclusion);
			otherStudentsInvolved = new BoolAttribute(InformationDomainEnum.Generic);
			followup = new BoolAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			otherStudentsAddedToFollowUp = new BoolAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			actioned_by = new ObjectAttribute(bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);

			// Built after every field above is assigned; InitializeAttributesForAchievements
			// builds it again after replacing the outcome fields.
			attributes = new AttributesCollection(this);
			//END
			//eventPoints should be a required field
			eventPoints.Required = true;
		}

		public StudentLinkStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		public bool BehaviourType
		{
			get { return bType; }
			// Changing this after construction does not rebuild the attributes; it only affects
			// later readers of bType, such as CreateNewDocument, the entity type and the attribute
			// descriptions.
			set { bType = value; }
		}

		public IntegerAttribute IdAttribute
		{
			get { return id; }
		}

		/// <summary>
		/// Gets the behaviour ID attribute.
		/// </summary>
		public IntegerAttribute BehaviourIdAttribute
		{
			get { return behaviourId; }
		}

		public EntityAttribute RoleAttribute
		{
			get { return Roles; }
		}

		public EntityAttribute CommunicationAttribute
		{
			get { return communication; }
		}

		public ObjectAttribute StudentSummaryAttribute
		{
			get { return studentSummary; }
		}

		public BoolAttribute DeleteDetentionattribute
		{
			get { return deleteDetention; }
		}

		public IntegerAttribute EventPointsAttribute
		{
			get { return eventPoints; }
		}

		public ObjectAttribute LinkedDetentionAttribute
		{
			get { return linkedDetention; }
		}

		public IntegerAttribute ReportCardIdAttribute
		{
			get { return this.reportCardId; }
		}

		public StringAttribute StudentFullNameAttribute
		{
			get { return this.m_StudentFullName; }
		}

		public EntityAttribute OutcomeAttribute
		{
			get { return this.m_outcome; }
		}

		public DateAttribute OutcomeDateAttribute
		{
			get { return this.m_outcomeDate; }
		}

		public IntegerAttribute ExclusionIdAttribute
		{
			get { return this.exclusionId; }
		}

		/// <summary>
		/// Gets attribute for Followup
		/// </summary>
		public BoolAttribute FollowupAttribute
		{
			get
			{
				return this.followup;
			}
		}

		/// <summary>
		/// Gets attribute for other students added to follow-up
		/// </summary>
		public BoolAttribute OtherStudentsAddedToFollowUpAttribute
		{
			get
			{
				return otherStudentsAddedToFollowUp;
			}
		}

		/// <summary>
		/// Actioned By
		/// </summary>
		public ObjectAttribute ActionedByAttribute
		{
			get
			{
				return actioned_by;
			}
		}

		public int ID
		{
			get { return id.Value; }
			set { id.Value = value; }
		}

		/// <summary>
		/// Gets or sets the behaviour ID.
		/// </summary>
		public int BehaviourId
		{
			get { return behaviourId.Value; }
			set { behaviourId.Value = value; }
		}

		public BehaviourIncidentRole Role
		{
			get { return Roles.Value as BehaviourIncidentRole; }
			set { Roles.Value = value; }
		}

		public BehaviourCommunication Communication
		{
			get { return this.communication.Value as BehaviourCommunication; }
			set { this.communication.Value = value; }
		}

		public int EventPoints
		{
			get { return this.eventPoints.Value; }
			set { this.eventPoints.Value = value; }
		}

		public bool DeleteDetention
		{
			get { return this.deleteDetention.Value; }
			set { this.deleteDetention.Value = value; }
		}

		public StudentSummary StudentSummary
		{
			get { return this.studentSummary.Value as StudentSummary; }
			set { this.studentSummary.Value = value; }
		}

		public DetentionLinkedStudent LinkedDetention
		{
			get { return this.linkedDetention.Value as DetentionLinkedStudent; }
			set { this.linkedDetention.Value = value; }
		}

		public int ReportCardId
		{
			get { return this.reportCardId.Value; }
			set { this.reportCardId.Value = value; }
		}

		public DateTime OutcomeDate
		{
			get { return this.m_outcomeDate.Value; }
			set { this.m_outcomeDate.Value = value; }
		}

		public ExtendedDataLookup Outcome
		{
			get { return this.m_outcome.Value as ExtendedDataLookup; }
			set { this.m_outcome.Value = value; }
		}

		public int ExclusionId
		{
			get { return this.exclusionId.Value; }
			set { this.exclusionId.Value = value; }
		}

		/// <summary>
		/// Gets a value indicating whether other students involved.
		/// </summary>
		public bool OtherStudentsInvolved
		{
			get
			{
				return this.otherStudentsInvolved.Value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to add to follow-up group.
		/// </summary>
		public bool Followup
		{
			get
			{
				return this.followup.Value;
			}

			set
			{
				this.followup.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether other students are to be followed-up.
		/// </summary>
		public bool OtherStudentsAddedToFollowUp
		{
			get
			{
				return this.otherStudentsAddedToFollowUp.Value;
			}

			set
			{
				this.otherStudentsAddedToFollowUp.Value = value;
			}
		}

		/// <summary>
		/// Actioned By
		/// </summary>
		public PersonSummary ActionedBy
		{
			get
			{
				return this.actioned_by.Value as PersonSummary;
			}

			set
			{
				this.actioned_by.Value = value;
			}
		}

		public void Assign(BehaviourStudentLink copyFrom)
		{
			// Values are cloned between the two AttributesCollections; the summary, name,
			// documents, status, load level and actioned-by person are then copied one by one.
			attributes.CloneValues(copyFrom.attributes);
			studentSummary.Assign(copyFrom.studentSummary);
			// The full name is taken from the copy's student summary, not from its name attribute.
			m_StudentFullName.Value = (copyFrom.studentSummary.Value as StudentSummary).ChosenFullName;
			this.Documents.Assign(copyFrom.Documents);
			this.status = copyFrom.status;

			this.loadLevel = copyFrom.loadLevel;

			actioned_by.Assign(copyFrom.actioned_by);

			// Flags are cleared only when the source had no changes; since status was copied
			// above, a source whose status is not Unchanged counts as changed and this copy stays
			// changed too.
			if (!copyFrom.Changed())
			{
				ClearChangeFlag();
			}
		}

		public virtual void ClearChangeFlag()
		{
			// Links with New, Updated or Deleted status keep their flags, so pending edits survive
			// until the status is reset, for example by UndoChanges.
			if (status == StudentLinkStatus.Unchanged)
			{
				foreach (AbstractAttribute attribute in attributes)
				{
					attribute.ClearChangeFlag();
				}

				// The detention attribute is cleared explicitly as well, under the same status
				// condition.
				linkedDetention.ClearChangeFlag();

				status = StudentLinkStatus.Unchanged;
			}
		}

		public virtual bool Changed()
		{
			bool changed = false;
			foreach (AbstractAttribute attribute in attributes)
			{
				// Once one attribute reports a change, short-circuiting skips Changed on the rest.
				changed = changed || attribute.Changed();
			}
			changed = changed || !(status == StudentLinkStatus.Unchanged);
			// The detention counts as changed either through its attribute flag or through its own
			// entity status.
			changed = changed || linkedDetention.Changed() || !(this.LinkedDetention.Status == EntityStatusEnum.Unchanged);
			changed = changed || documents.Changed();
			return changed;
		}

		public virtual bool Valid()
		{
			this.ValidationErrors.Clear();
			AbstractAttribute.Valid(this, this.ValidationErrors);
			// A summary with PersonID 0 means no student was picked; the message starts with the
			// summary's chosen full name.
			if (StudentSummary.PersonID == 0)
			{
				ValidationError chosenStudent = new ValidationError();
				chosenStudent.Message = Cache.UserInterfaceLabel(string.Format("{0} Please select an student", this.StudentSummary.ChosenFullName));
				ValidationErrors.Add(chosenStudent);
			}
			return (this.ValidationErrors.Count == 0);
		}

		public virtual void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
			linkedDetention.UndoChanges();
			documents.UndoChanges();
			// Unlike ClearChangeFlag, this resets status unconditionally, so a New or Updated link
			// returns to Unchanged.
			this.status = StudentLinkStatus.Unchanged;
		}

		public void PopulateFurther(DataSet data)
		{
			// Runs once: after documents load from the first table the level is FullyLoaded and
			// later calls do nothing; a data set with no tables leaves it unchanged.
			if (this.loadLevel == EntityLoadLevelEnum.NotLoaded && data.Tables.Count > 0)
			{
				this.Documents.Populate(data.Tables[0]);
				this.loadLevel = EntityLoadLevelEnum.FullyLoaded;
			}
		}

		/// <summary>
		/// sets up the necessary attributes for outcome selection
		/// </summary>
		public void InitializeAttributesForAchievements()
		{
			m_outcome = new EntityAttribute(InformationDomainEnum.Achievement, new AbstractCollectionReference(StudentCache.GetPosOutcomes));
			m_outcomeDate = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, InformationDomainEnum.Achievement);
			// Rebuilt after the two outcome fields are replaced, in the same way
			// initialiseAttributes builds it last.
			attributes = new AttributesCollection(this);
		}

		public void Populate(DataRow row)
		{
			// link_id is this link's own ID, and behaviourid is the record it belongs to.
			SqlBinding.BindAttribute(row, "link_id", id);
			SqlBinding.BindAttribute(row, "behaviourid", behaviourId);
			SqlBinding.BindAttribute(row, "communication", this.communication);
			SqlBinding.BindAttribute(row, "points", this.eventPoints);
			SqlBinding.BindAttribute(row, "report_card_id", this.reportCardId);
			SqlBinding.BindAttribute(row, "role_id", this.Roles);
			SqlBinding.BindAttribute(row, "outcome_id", this.m_outcome);
			SqlBinding.BindAttribute(row, "outcome_date", this.m_outcomeDate);
			SqlBinding.BindAttribute(row, "exclusionid", this.exclusionId);
			SqlBinding.BindAttribute(row, "other_students_involved", this.otherStudentsInvolved);
			SqlBinding.BindAttribute(row, "followup", this.followup);
			SqlBinding.BindAttribute(row, "other_students_added_to_follow_up", otherStudentsAddedToFollowUp);

			this.studentSummary.Value = new StudentSummary(row);
			LinkedDetention.Populate(row);
			// Marks documents as not yet loaded, so PopulateFurther will load them.
			this.loadLevel = EntityLoadLevelEnum.NotLoaded;

			this.populatePersonSummary(row);

			// Only clears flags if status is Unchanged.
			ClearChangeFlag();
		}

		/// <summary>
		/// Populates the person summary from datarow
		/// </summary>
		/// <param name="dataRow"></param>
		private void populatePersonSummary(DataRow dataRow)
		{
			// A fresh PersonSummary is created on every populate and filled from the row's person
			// columns.
			actioned_by.Value = new PersonSummary();
			SqlBinding.BindAttribute(dataRow, "person_id", ActionedBy.PersonIDAttribute);
			SqlBinding.BindAttribute(dataRow, "per_surname", ActionedBy.SurnameAttribute);
			SqlBinding.BindAttribute(dataRow, "per_forename", ActionedBy.ForenameAttribute);
			SqlBinding.BindAttribute(dataRow, "per_midname", ActionedBy.MiddleNameAttribute);
			SqlBinding.BindAttribute(dataRow, "per_chosen_forename", ActionedBy.ChosenNameAttribute);
			SqlBinding.BindAttribute(dataRow, "per_legal_surname", ActionedBy.LegalSurnameAttribute);
			SqlBinding.BindAttribute(dataRow, "per_title_id", ActionedBy.TitleAttribute);
			SqlBinding.BindAttribute(dataRow, "per_gender", ActionedBy.GenderAttribute);
			SqlBinding.BindAttribute(dataRow, "per_aggregate_role", ActionedBy.RoleAttribute);			
		}

		public void GenerateStudentLinkXML(DatabaseXMLParameter xmlParameter, bool deleted)
		{
			// Promotes an Unchanged link with edits to Updated, changing the stored status itself,
			// so the status column shows Updated rather than Unchanged.
			if (this.Changed())
			{
				if (this.status == StudentLinkStatus.Unchanged)
				{
					this.status = StudentLinkStatus.Updated;
				}
			}

			var Data = new System.Collections.ArrayList();
			// Fourteen values in the order of GetStudentLinkXMLColumnNames; some are attribute
			// objects and others plain values, all passed as given to AppendData.
			Data.Add(id);
			Data.Add(behaviourId);
			Data.Add(this.StudentSummary.PersonID);
			Data.Add(communication);
			Data.Add(eventPoints);
			// The delete-detention and follow-up flags are written as 1 or 0.
			Data.Add(deleteDetention.Value ? 1 : 0);
			// Deleted overrides the stored status when the caller marks the link as removed.
			Data.Add(deleted ? (int)StudentLinkStatus.Deleted : (int)this.Status);
			Data.Add(reportCardId);
			Data.Add(Roles);
			Data.Add(this.OutcomeAttribute);
			Data.Add(this.OutcomeDateAttribute);
			Data.Add(exclusionId);
			Data.Add(followup.Value ? 1 : 0);
			// A link whose actioned-by person was never set or populated holds null here, and
			// DBNull is sent instead.
			if (this.ActionedBy != null)
			{
				Data.Add(this.ActionedBy.PersonID);
			}
			else
			{
				Data.Add(System.DBNull.Value);
			}
			xmlParameter.AppendData((object[])Data.ToArray(typeof(object)));
		}

		public void BuildStudentXML(DatabaseXMLParameter xmlParameter)
		{
			var Data = new System.Collections.ArrayList();
			// Writes only the student's PersonID, one value per row.
			Data.Add(this.StudentSummary.PersonID);
			xmlParameter.AppendData((object[])Data.ToArray(typeof(object)));
		}

		/// <summary>
		/// Gets column names for StudentLink table used for XML
		/// </summary>
		/// <returns></returns>
		public static string[] GetStudentLinkXMLColumnNames()
		{
			String[] ColumnsNames;
			// Fourteen names matching the values GenerateStudentLinkXML adds, in the same order;
			// changing one list means changing the other.
			ColumnsNames = new String[] {
				"linkId",
				"id",
				"studentId",
				"communicationId",
				"eventPoints",
				"deleteDetention",
				"status",
                "reportCardId",
				"roleId",
				"outcome",
				"outcomedate",
				"exclusionId",
				"followup",
				"actioned_by_person_id"
			};

			return ColumnsNames;
		}

		public Document CreateNewDocument()
		{
			DocumentType selectedDocumentType = null;

			// Default the document type to 'GENERAL'.
			selectedDocumentType = DocManagementCache.DocumentTypes.ItemByCode("GENERAL") as DocumentType;


			// The document is linked both to the student as a PERSON entity and to this link, and
			// takes the achievement or behaviour domain from bType.
			DocumentLinkedEntity personDocumentLinkedEntity = new DocumentLinkedEntity(this.StudentSummary.PersonID, "PERSON");
			DocumentLinkedEntitys newDocumentLinkedEntities = new DocumentLinkedEntitys(personDocumentLinkedEntity, this);
			Document newDocument = new Document(newDocumentLinkedEntities, bType ? InformationDomainEnum.Achievement : InformationDomainEnum.Behaviour);
			newDocument.DocumentType = selectedDocumentType;

			return newDocument;
		}

		#region IDocumentLinkedEntity Members

		int IDocumentLinkedEntity.ID
		{
			// Documents are linked by the behaviour ID, not by this link's own ID.
			get { return this.behaviourId.Value;}
		}

		public Documents Documents
		{
			get { return this.documents; }
		}

		DocumentLinkedEntityType IDocumentLinkedEntity.EntityType
		{
			get
			{
				// The entity type code follows bType: ACHIEVE for achievements, BEHAVIOUR
				// otherwise.
				if (bType == true)
				{
					return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType("ACHIEVE");
				}
				else
				{
					return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType("BEHAVIOUR");
				}
			}
		}
		#endregion

		public bool HasSameStudent(BehaviourStudentLink newStudent)
		{
			// Returns false only when student ID, behaviour ID and detention ID all match the
			// other link; any difference gives true.
			bool result = true;

			if ((StudentSummary.ID == newStudent.StudentSummary.ID) && (BehaviourIdAttribute.Value == newStudent.BehaviourIdAttribute.Value) && (this.LinkedDetention.DetentionID == newStudent.LinkedDetention.DetentionID))
			{
				result = false;
			}

			return result;
		}

		#region EntityDataSetMapper.IGetAttributes Members

		public AbstractAttribute[] Attributes()
		{
			// Sets each Description on every call, writing onto the student summary's own
			// attributes as well; for achievements three labels are then overwritten.
			this.StudentSummary.PersonIDAttribute.Description = "Student_ID";
			this.StudentFullNameAttribute.Description = "Name";
			this.StudentSummary.GenderAttribute.Description = "Gender";
			this.EventPointsAttribute.Description = "Points";
			this.RoleAttribute.Description = "Role";
			this.CommunicationAttribute.Description = "Parents / Carers Informed";
			this.OutcomeAttribute.Description = "Action Taken";
			this.OutcomeDateAttribute.Description = "Action Date";
			this.ActionedByAttribute.Description = "Actioned By";
			if (bType) // For achievements
			{
				this.OutcomeAttribute.Description = "Award Given";
				this.OutcomeDateAttribute.Description = "Award Date";
				this.ActionedByAttribute.Description = "Awarded By";
			}
			// Nine attributes in a fixed order, each carrying the description set above.
			return new AbstractAttribute[] {this.StudentSummary.PersonIDAttribute, this.StudentFullNameAttribute, this.StudentSummary.GenderAttribute, this.EventPointsAttribute, this.RoleAttribute, this.CommunicationAttribute, this.OutcomeAttribute, this.OutcomeDateAttribute, this.ActionedByAttribute };
		}

		#endregion
	}
}
