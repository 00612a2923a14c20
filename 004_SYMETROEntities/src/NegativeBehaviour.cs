/*
 * Models a negative behaviour incident as a Behaviour subclass. It adds bullying modes, review
 * meetings and a change log on top of the shared event data. Instances are built empty, for a
 * student, from a DataSet whose tables sit at fixed positions, or from a row plus an optional
 * bullying-mode table. Each loading constructor ends by calling ClearChangeFlag. Changed and
 * EntryStatus fold the state of bullying modes and reviews into the entity's status, and the save
 * methods use that to decide whether to emit XML. NegativeBehaviours loads whole lists, attaching
 * each incident's follow-up logs and reviews from shared tables by ID.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class NegativeBehaviour : Behaviour
    {
        /// <summary>
        /// Positions of the tables inside the DataSet read by the DataSet constructor; table 0 is
        /// not read there.
        /// </summary>
        private const Int32 TABLE_BEH_DETAILS = 1;
        private const Int32 TABLE_NEG_STAFF_LINKS = 2;
        private const Int32 TABLE_NEG_STUDENT_LINKS = 3;
        private const Int32 TABLE_NEG_CONDUCT_TYPE_LINKS = 4;
        private const Int32 TABLE_FOLLOWUP_LOG_DETAILS = 5;
        private const Int32 TABLE_BEHAVIOUR_REVIEWS = 6;
		private const Int32 TABLE_BEH_DOCUMENTS = 7;
		private const int TABLE_BULLYING_TYPES = 8;


        /// <summary>
        /// Sets the negative defaults after the base ones: the positive-event flag becomes "F", and
        /// type, event date and status become required. The event instance attributes are tagged
        /// with the SchoolBehaviour domain, and the reviews are replaced with a fresh empty
        /// collection.
        /// </summary>
        public override void InitialiseAttributes()
        {
            base.InitialiseAttributes();

            posEvent.Value = "F";
            behaviourType.Required = true;
            eventDate.Required = true;
            status.Required = true;

            
            eventInstance.IDAttribute.InformationDomain = InformationDomainEnum.SchoolBehaviour;
            eventInstance.StartDateAttribute.InformationDomain = InformationDomainEnum.SchoolBehaviour;
            eventInstance.EndDateAttribute.InformationDomain = InformationDomainEnum.SchoolBehaviour;
            eventInstance.DescriptionAttribute.InformationDomain = InformationDomainEnum.SchoolBehaviour;

            reviews = new BehaviourReviews(InformationDomainEnum.SchoolBehaviour);

        }



        private readonly EntityAttribute behaviourType = new EntityAttribute(InformationDomainEnum.SchoolBehaviour,
            new AbstractCollectionReference(StudentCache.GetNegBehaviourTypes), true);
        private readonly EntityAttribute location_subject = new EntityAttribute(InformationDomainEnum.SchoolBehaviour,
                                                                        new AbstractCollectionReference(
                                                                            StudentCache.GetEventLocations));
        private readonly StringAttribute posEvent = new StringAttribute(true, InformationDomainEnum.SchoolBehaviour);
        /// <summary>
        /// Stored status behind EntryStatus, starting as Unchanged; the getter can report Updated
        /// without ever storing it.
        /// </summary>
        private EntityStatusEnum entrystatus = EntityStatusEnum.Unchanged;
		private readonly EntityAttribute bullyingMode = new EntityAttribute(InformationDomainEnum.SchoolBehaviour, new AbstractCollectionReference(BehaviourCache.GetBullyingModes));
		/// <summary>
		/// All bullying modes attached to this incident, unlike bullyingMode, which holds a single
		/// selected value; their statuses are checked first in Changed.
		/// </summary>
		private readonly BullyingModes bullyingModeCollection = new BullyingModes();
		private BehaviourReviews reviews = new BehaviourReviews(InformationDomainEnum.SchoolBehaviour);

            

        public NegativeBehaviour()
            : base(false)
        {
        }

        public NegativeBehaviour(Int32 studId)
            : base(studId, false)
        {
        }

		/// <summary>
		/// Tables are read by fixed position. The details come from Rows[0] of table 1, so that
		/// table must hold at least one row, and its bullying modes come from table 8. Staff,
		/// student, conduct type, follow-up log, review and document tables follow in turn, and
		/// ClearChangeFlag runs last.
		/// </summary>
		public NegativeBehaviour(DataSet dataSet)
			: base(false)
        {
			Populate(dataSet.Tables[TABLE_BEH_DETAILS].Rows[0], dataSet.Tables[TABLE_BEH_DETAILS].Columns, dataSet.Tables[TABLE_BULLYING_TYPES]);
			StaffLinks = new BehaviourStaffLinks(dataSet.Tables[TABLE_NEG_STAFF_LINKS]);
			StudentLinks = new BehaviourStudentLinks(dataSet.Tables[TABLE_NEG_STUDENT_LINKS]);
			ConductTypes = new ConductTypes(dataSet.Tables[TABLE_NEG_CONDUCT_TYPE_LINKS], ConductTypeEnum.NegativeBehaviour);
			followuplogs = new BehaviourFollowupLogs(InformationDomainEnum.SchoolBehaviour, dataSet.Tables[TABLE_FOLLOWUP_LOG_DETAILS]);
			reviews = new BehaviourReviews(InformationDomainEnum.SchoolBehaviour, dataSet.Tables[TABLE_BEHAVIOUR_REVIEWS]);
            Documents.Populate(dataSet.Tables[TABLE_BEH_DOCUMENTS]);
	    
			ClearChangeFlag();
        }

        /// <summary>
        /// Builds the change log from the first table of the given DataSet; no constructor sets it,
        /// so ChangeLogCollection stays null until this is called.
        /// </summary>
        public void PopulateChangeLog(DataSet dataSet)
        {
            ChangeLogCollection = new BehaviourChangeLogCollection(InformationDomainEnum.SchoolBehaviour, dataSet.Tables[0]);

        }
			
		/// <summary>
		/// Builds from a single row without a bullying-mode table, so the bullying-mode collection
		/// stays empty.
		/// </summary>
		public NegativeBehaviour(DataRow row)
			: base(row, false)
        {
            Populate(row, row.Table.Columns);
            ClearChangeFlag();
        }

		public NegativeBehaviour(DataRow row, DataTable tableBullyingModes)
			: base(row, false)
        {
			Populate(row, row.Table.Columns, tableBullyingModes);
			ClearChangeFlag();
        }

        /// <summary>
        /// After the base copy, adds the source's BullyingMode objects themselves, not copies, to
        /// this collection. It then re-applies the Required flags on type, event date and status.
        /// </summary>
        public NegativeBehaviour(NegativeBehaviour copyThis) : base(copyThis)
        {
	        bullyingModeCollection.Clear();
	        foreach (BullyingMode bm in copyThis.bullyingModeCollection)
	        {
		        ((IIDCodeDescriptionEntityCollection)bullyingModeCollection).Add(bm);
	        }

			behaviourType.Required = true;
			eventDate.Required = true;
			status.Required = true;

		}

        #region EntryStatus
        /// <summary>
        /// New and Deleted are returned as stored. Any other stored status reads as Updated
        /// whenever Changed reports a change. For example, an Unchanged entry with one edited
        /// review reads as Updated while entrystatus stays Unchanged.
        /// </summary>
        public EntityStatusEnum EntryStatus
        {
            get
            {
                if (EntityStatusEnum.New == entrystatus)
                    return entrystatus;

                if (EntityStatusEnum.Deleted == entrystatus)
                    return entrystatus;

                if (Changed())
                    return EntityStatusEnum.Updated;

                return entrystatus;

            }
            set
            {
                // A zero value does not override New, so a new entry keeps its New status; every
                // other assignment is stored as given.
                if (value == 0 && EntityStatusEnum.New == entrystatus)
                    return;

                entrystatus = value;
            }
        }
        #endregion

        #region override abstract messages
        /// <summary>
        /// Supplies action-worded texts, taken from the labels in the constants region, to the base
        /// outcome validation.
        /// </summary>
        protected override String getOutcomeErrorMessage()
        {
            return OUTCOME_DATE_ERR_MESSAGE;
        }

        protected override String getOutcomeBlankMessage()
        {
            return OUTCOME_BLANK_DATE_ERR_MESSAGE;
        }

        protected override String getOutcomeRecordDateBlankMessage()
        {
            return OUTCOME_RECORD_BLANK_DATE_ERR_MESSAGE;
        }

        protected override String getOutcomeRewardedBlankMessage()
        {
            return OUTCOME_REWARDED_ERR_MESSAGE;
        }

        protected override String getOutcomeRequiredForRespectiveDateMessage()
        {
            return OUTCOME_REQUIRED_FOR_RESPECTIVE_DATE__ERR_MESSAGE;
        }
        #endregion override abstract messages

		#region Attributes
        public override EntityAttribute BehaviourTypeAttribute
        {
            get { return behaviourType; }
        }

        public override EntityAttribute LocationSubjectAttribute
        {
            get { return location_subject; }
        }

        public StringAttribute PositiveEventFlagAttribute
        {
            get { return posEvent; }
        }

		public override EntityAttribute BullyingModeAttribute
		{
			get { return bullyingMode; }
		}

		/// <summary>
		/// Returns the same collection object as BullyingModeCollection.
		/// </summary>
		public AbstractCollection BullyingModeCollectionAttribute
		{
			get { return bullyingModeCollection; }
		}

        public BehaviourReviews ReviewsAttribute
        {
            get { return reviews; }
        }
        #endregion



		#region Exposed Properties
        new public NegBehaviourType BehaviourType
		{
			get { return behaviourType.Value as NegBehaviourType; }
			set { behaviourType.Value = value; }
		}

        new public EventLocation LocationSubject
		{
			get { return location_subject.Value as EventLocation; }
			set { location_subject.Value = value; }
		}

		/// <summary>
		/// Returns the same value as PosEventFlag; it has no setter in this class.
		/// </summary>
		public string PosEventFalg
		{
			get { return posEvent.Value; }
		}

		public override string PosEventFlag
		{
			get { return posEvent.Value; }
		}

		public override string DocumentEntityType
		{
			get { return Behaviour.BehaviourDocumentEntity; }
		}

		public BullyingMode BullyingMode
		{
			get { return bullyingMode.Value as BullyingMode; }
			set { bullyingMode.Value = value; }
		}

		public AbstractCollection BullyingModeCollection
		{
			get { return bullyingModeCollection; }
		}

		/// <summary>
		/// The setter swaps the whole collection, so Changed, ClearChangeFlag and
		/// FollowupLogOutcome then work on the new object.
		/// </summary>
		public BehaviourReviews Reviews
		{
			get { return reviews; }
			set { reviews = value; }
		}

        public BehaviourChangeLogCollection ChangeLogCollection { get; private set; }
        #endregion

		/// <summary>
		/// Copies the base state, then always empties this incident's reviews. Only when the source
		/// is also a NegativeBehaviour are its reviews re-added as new BehaviourReview copies and
		/// its bullying modes added as the same objects. From another Behaviour subtype, the result
		/// has no reviews and keeps its own bullying modes.
		/// </summary>
		public override void Assign(Behaviour copyThis)
		{
			base.Assign(copyThis);

			reviews.Value.Clear();
			NegativeBehaviour negative = copyThis as NegativeBehaviour;

			if (negative != null)
			{
				foreach (BehaviourReview review in negative.reviews.Value)
				{
					reviews.Add(new BehaviourReview(review));
				}

				BullyingModeCollection.Clear();
				foreach (BullyingMode bm in negative.BullyingModeCollection)
				{
					((IIDCodeDescriptionEntityCollection)BullyingModeCollection).Add(bm);
				}
			}
		}

		/// <summary>
		/// Binds the negative-specific columns after the base columns. Each entity-valued column
		/// passes a CodeDescriptionEntity with ID -1 as the extra BindAttribute argument.
		/// </summary>
		protected override void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
			base.Populate(dataRow, dataColumns);

            SqlBinding.BindAttribute(dataRow, "type_id", behaviourType, 
                new CodeDescriptionEntity(-1, "***", "**********"));
            SqlBinding.BindAttribute(dataRow, "location_subject_id", location_subject,
                new CodeDescriptionEntity(-1, "***", "**********"));
            SqlBinding.BindAttribute(dataRow, "pos_event", posEvent);
            SqlBinding.BindAttribute(dataRow, "activity_type_id", activitytype,
                new CodeDescriptionEntity(-1, "***", "**********"));
			SqlBinding.BindAttribute(dataRow, "bullying_mode_id", bullyingMode,
				new CodeDescriptionEntity(-1, "***", "**********"));

			ClearChangeFlags();
		}

		/// <summary>
		/// Binds the row first, and only then loads bullying modes from the given table with this
		/// behaviour's ID, so ID is read after the row has been bound.
		/// </summary>
		protected void Populate(DataRow dataRow, DataColumnCollection dataColumns, DataTable tableBullyingModes)
		{
			Populate(dataRow, dataColumns);

			bullyingModeCollection.Populate(tableBullyingModes, ID);

			ClearChangeFlags();
		}

        /// <summary>
        /// Uses the behaviour activity list from BehaviourCache as the source of valid activity
        /// types; because of +=, each call adds another handler to the delegate.
        /// </summary>
        protected override void getActivityTypeValidValues()
        {
            activitytype.ValidValuesDelegate += new AbstractCollectionReference(BehaviourCache.GetBehaviourActivitys);
        }

        /// <summary>
        /// Returns true as soon as any bullying mode has a status other than Unchanged, without
        /// asking the base. Otherwise the base is checked, and only if it reports no change are the
        /// reviews checked. For example, an untouched incident with one deleted review is reported
        /// as changed by the last step.
        /// </summary>
        public override bool Changed()
        {
			foreach (BullyingMode changedBullyingMode in bullyingModeCollection)
			{
				if (changedBullyingMode.Status != EntityStatusEnum.Unchanged)
				{
					return true;
				}
			}

			bool changed = base.Changed();

            if (!changed)
                changed = reviews.Changed();

            return changed;
        }
        /// <summary>
        /// After restoring the base state, drops all reviews by swapping in an empty collection
        /// rather than restoring the loaded ones. It then clears follow-up data through
        /// DeleteFollowUp.
        /// </summary>
        public override void UndoChanges()
        {
            base.UndoChanges();
            reviews = new BehaviourReviews(InformationDomainEnum.SchoolBehaviour);
            DeleteFollowUp();
        }

	    /// <summary>
	    /// Clears the base flags, then each entry in attributes, then the reviews; bullying-mode
	    /// statuses are not touched here.
	    /// </summary>
	    public override void ClearChangeFlag()
		{
			base.ClearChangeFlag();

		    foreach (AbstractAttribute attr in attributes)
			    attr.ClearChangeFlag();

            reviews.ClearChangeFlag();
		}

        /// <summary>
        /// Scans the linked students in order and returns the first ChosenFullName whose summary ID
        /// matches, or an empty string when none does.
        /// </summary>
        public string GetStudentName(Int32 studentID)
        {
            foreach (BehaviourStudentLink stud in studentLinks.Value)
            {
                if (stud.StudentSummary.ID == studentID)
                    return stud.StudentSummary.ChosenFullName;
            }


            return "";
        }

		#region Save Behaviour

        /// <summary>
        /// Extends the base log text only when a follow-up date is set and the reviews report
        /// changes. It adds one sentence per review marked Changed, New or Deleted, and nothing for
        /// others. For example, base text "Detention." plus one New review gives "Detention. Review
        /// meeting has been organised for " followed by that student's chosen name and "."; an
        /// unlinked student yields an empty name.
        /// </summary>
        public override string FollowupLogOutcome()
        {
            string logEntry = base.FollowupLogOutcome();
         
            if(!FollowupDateAttribute.IsNull && reviews.Changed())
            {
                foreach (BehaviourReview review in reviews.Value)
                {
                    if (review.Status == BehaviourReviewSaveStatus.Changed)
                        logEntry += ((" Review for " + GetStudentName(review.StudentID) + " has been updated."));
                    else if (review.Status == BehaviourReviewSaveStatus.New)
                        logEntry += ((" Review meeting has been organised for " + GetStudentName(review.StudentID) + "."));
                    else if (review.Status == BehaviourReviewSaveStatus.Deleted)

                        logEntry += ((" Review for " + GetStudentName(review.StudentID) + " has been deleted."));
                }
            }
            return logEntry;

        }

        /// <summary>
        /// Replaces follow-up date, referral, comments and reminder with new objects rather than
        /// clearing the existing ones, then empties the follow-up log list.
        /// </summary>
        public void DeleteFollowUp()
        {
            followup_Date = new DateAttribute(InformationDomainEnum.SchoolBehaviour);
            referred_To = new PersonSummary();
            followup_Comments = new StringAttribute(InformationDomainEnum.SchoolBehaviour);
            sendReminder = new BoolAttribute(InformationDomainEnum.SchoolBehaviour);
            followuplogs.Value.Clear();
           
        }
        
        /// <summary>
        /// Emits the behaviour XML when changedOnly is false, or when it is true and Changed
        /// reports a change; Changed is evaluated in both cases.
        /// </summary>
        public virtual void GetSaveXMLContent(bool changedOnly, DatabaseXMLParameter xmlParameter)
        {
			bool isChanged = Changed();

			if ((changedOnly && isChanged) || (!changedOnly))
                GenerateBehaviourXML(xmlParameter, false);
        }

		/// <summary>
		/// Does nothing for an Unchanged entry. Otherwise BehaviourType must be set, because its
		/// bullying flag is read: a type that is not a bullying type makes the collection's XML
		/// generator run with deleteAll true.
		/// </summary>
		public void GetSaveXMLContentForBullyingModes(DatabaseXMLParameter xmlParameter)
		{
			if (EntryStatus == EntityStatusEnum.Unchanged)
				return;

			bool deleteAll = !BehaviourType.IsBullyingTypeAttribute.Value;

			bullyingModeCollection.GenerateBullyingModesXML(xmlParameter, ID, deleteAll);
		}
		#endregion


        #region CONSTANTS
        // error messages for outcome date
        private static readonly string OUTCOME_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Action Date can not be earlier than the Event Date");
        private static readonly string OUTCOME_BLANK_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Date of Action can not be Blank");
        private static readonly string OUTCOME_RECORD_BLANK_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Recorded Date can not be Blank");
        private static readonly string OUTCOME_REWARDED_ERR_MESSAGE = Cache.UserInterfaceLabel("Please select the Action taken");
        private static readonly string OUTCOME_REQUIRED_FOR_RESPECTIVE_DATE__ERR_MESSAGE = 
            Cache.UserInterfaceLabel("Please select the Action Taken before selecting the Action Taken Date.");
        #endregion CONSTANTS
    }


    /// <summary>
    /// List of NegativeBehaviour entities. Every Load overload first clears the list and
    /// removedList, so a reload replaces the contents and forgets earlier removals.
    /// </summary>
    public class NegativeBehaviours : Behaviours
    {
        public NegativeBehaviours()
            : base()
        {
        }

        public NegativeBehaviours(DataTable table)
            : base(table)
        {
        }

        public NegativeBehaviours(DataTable tableBehaviours, DataTable tableFollowUpLog, DataTable tableReviews) :
            base(tableBehaviours, tableFollowUpLog, tableReviews)
        {
        }

		public NegativeBehaviours(DataTable tableBehaviours, DataTable tableFollowUpLog, DataTable tableReviews,
			DataTable tableBullyingModes) :
			base(tableBehaviours, tableFollowUpLog, tableReviews, tableBullyingModes)
		{
		}


		/// <summary>
		/// Each entity is built from its row alone, so no follow-up logs, reviews or bullying modes
		/// are attached.
		/// </summary>
		public override void Load(DataTable table)
		{
			Clear();
			removedList.Clear();

			foreach (DataRow row in table.Rows)
				Add(new NegativeBehaviour(row));
		}

        /// <summary>
        /// Each incident is added to the list before its follow-up logs and reviews are populated
        /// from the shared tables using its ID; this overload loads no bullying modes.
        /// </summary>
        public override void Load(DataTable tableIncidentDetails,DataTable tableFollowUpLog, DataTable tableReviewDetails)
        {
            Clear();
            removedList.Clear();

            foreach (DataRow row in tableIncidentDetails.Rows)
            {
                NegativeBehaviour behaviour = new NegativeBehaviour(row);
                Add(behaviour);

                behaviour.FollowupLogs.Populate(behaviour.ID,
                                           tableFollowUpLog,
                                           InformationDomainEnum.SchoolBehaviour);


                behaviour.Reviews.Populate(behaviour.ID, tableReviewDetails);
                
                
            }
        }

		/// <summary>
		/// Same steps as the three-table overload, except that each incident also receives the
		/// bullying-mode table through its constructor.
		/// </summary>
		public override void Load(DataTable tableIncidentDetails, DataTable tableFollowUpLog, DataTable tableReviewDetails,
			DataTable tableBullyingModes)
		{
			Clear();
			removedList.Clear();

			foreach (DataRow row in tableIncidentDetails.Rows)
			{
				NegativeBehaviour behaviour = new NegativeBehaviour(row, tableBullyingModes);
				Add(behaviour);

				behaviour.FollowupLogs.Populate(behaviour.ID,
										   tableFollowUpLog,
										   InformationDomainEnum.SchoolBehaviour);


				behaviour.Reviews.Populate(behaviour.ID, tableReviewDetails);


			}
		}
	}
}
