/*
 * Models a positive behaviour, an achievement, as a Behaviour subclass. It has its own type and
 * subject lists, a positive-event flag defaulting to "T", and award-worded validation messages.
 * Every constructor except the copy constructor runs initialiseAttributes before any data is
 * bound, and the loading constructors call ClearChangeFlag at the end. It carries no reviews,
 * bullying modes or change log, so EntryStatus depends only on the inherited Changed result.
 * PositiveBehaviours loads a list of these from a single table.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class PositiveBehaviour : Behaviour
    {
        /// <summary>
        /// Positions of the tables in the DataSet read by the DataSet constructor; TABLE_STUDENT is
        /// not read there.
        /// </summary>
        private const Int32 TABLE_STUDENT = 0;
        private const Int32 TABLE_ACH_DETAILS = 1;
        private const Int32 TABLE_ACH_STAFF_LINKS = 2;
        private const Int32 TABLE_ACH_STUDENT_LINKS = 3;
        private const Int32 TABLE_POS_CONDUCT_TYPE_LINKS = 4;

      
        /// <summary>
        /// Sets the positive defaults and domain tags, then calls ClearChangeFlag. Loading
        /// constructors call it before Populate, so values bound from the row, such as pos_event,
        /// are set after these defaults.
        /// </summary>
        private void initialiseAttributes()
        {
            posEvent.Value = "T";
            behaviourType.Required = true;

			eventInstance.IDAttribute.InformationDomain = InformationDomainEnum.PositiveBehaviour;
			eventInstance.StartDateAttribute.InformationDomain = InformationDomainEnum.PositiveBehaviour;
			eventInstance.EndDateAttribute.InformationDomain = InformationDomainEnum.PositiveBehaviour;
			eventInstance.DescriptionAttribute.InformationDomain = InformationDomainEnum.PositiveBehaviour;

            ClearChangeFlag();
        }

        private EntityAttribute behaviourType = new EntityAttribute(InformationDomainEnum.PositiveBehaviour,
            new AbstractCollectionReference(StudentCache.GetPosBehaviourTypes), true);
        private EntityAttribute location_subject = new EntityAttribute(InformationDomainEnum.PositiveBehaviour,
                                                                       new AbstractCollectionReference(
                                                                           StudentCache.GetEventSubjects));
        private StringAttribute posEvent = new StringAttribute(true, InformationDomainEnum.PositiveBehaviour);
        /// <summary>
        /// Stored status behind EntryStatus, starting as Unchanged.
        /// </summary>
        private EntityStatusEnum entrystatus = EntityStatusEnum.Unchanged;

        #region Constructors
        public PositiveBehaviour()
            : base(true)
        {
            initialiseAttributes();
        }

        public PositiveBehaviour(Int32 studId)
            : base(studId, true)
        {
            initialiseAttributes();
        }


		/// <summary>
		/// This constructor passes true to the base constructor, like the other constructors,
		/// so the base is set up as positive behaviour.
		/// </summary>
		public PositiveBehaviour(DataSet dataSet)
            : base(true)
        {
            // Details come from Rows[0] of table 1, followed by staff links, student links and
            // conduct types; ClearChangeFlag runs last.
            initialiseAttributes();
            Populate(dataSet.Tables[TABLE_ACH_DETAILS].Rows[0], dataSet.Tables[TABLE_ACH_DETAILS].Columns);
            StaffLinks = new BehaviourStaffLinks(dataSet.Tables[TABLE_ACH_STAFF_LINKS]);
            // BehaviourType is set to true on the student-link collection before Load, so the flag
            // is already in place while its rows are read.
            BehaviourStudentLinks bs = new BehaviourStudentLinks();
            bs.BehaviourType = true;
            bs.Load(dataSet.Tables[TABLE_ACH_STUDENT_LINKS]);
            StudentLinks = bs;
            ConductTypes = new ConductTypes(dataSet.Tables[TABLE_POS_CONDUCT_TYPE_LINKS],
                ConductTypeEnum.PositiveBehaviour);
            ClearChangeFlag();

        }
	    /// <summary>
	    /// Builds from one row with defaults applied first; no links or conduct types are loaded
	    /// here.
	    /// </summary>
	    public PositiveBehaviour(DataRow row)
            : base(row, true)
        {
            initialiseAttributes();
            Populate(row, row.Table.Columns);

            ClearChangeFlag();
        }

        #region EntryStatus
        /// <summary>
        /// New and Deleted are returned as stored; any other stored status reads as Updated
        /// whenever Changed reports a change.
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
                // A zero value does not override New; all other values are stored as given.
                if (value == 0 && EntityStatusEnum.New == entrystatus)
                    return;

                entrystatus = value;
            }
        }
        #endregion

        /// <summary>
        /// Unlike the other constructors, this skips initialiseAttributes and only marks the type
        /// as required again; the rest comes from the base copy.
        /// </summary>
        public PositiveBehaviour(PositiveBehaviour copyThis) : base(copyThis)
        {

			behaviourType.Required = true;

		}
        #endregion

        #region override abstract messages
        /// <summary>
        /// Supplies award-worded texts, taken from the labels in the constants region, to the base
        /// outcome checks.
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
        #endregion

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


        #endregion
        #region Exposed Properties

        new public PosBehaviourType BehaviourType
		{
			get { return behaviourType.Value as PosBehaviourType; }
			set { behaviourType.Value = value; }
		}

        new public EventSubject LocationSubject
		{
			get { return location_subject.Value as EventSubject; }
			set { location_subject.Value = value; }
		}

		/// <summary>
		/// Readable and writable here, unlike PosEventFlag, which only has a getter.
		/// </summary>
		public string PosEventFalg
		{
			get { return posEvent.Value; }
			set { posEvent.Value = value; }
		}

		public override string PosEventFlag
		{
			get { return posEvent.Value; }
		}

		public override string DocumentEntityType
		{
			get { return Behaviour.AchievementDocumentEntity; }
		}

		#endregion


		/// <summary>
		/// After the base columns, binds type, subject and flag. The location_subject_id column is
		/// bound to both activitytype and location_subject, so both start from the same stored ID.
		/// </summary>
		protected override void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
			base.Populate(dataRow, dataColumns);
			
            SqlBinding.BindAttribute(dataRow, "type_id", behaviourType,
                new CodeDescriptionEntity(-1, "***", "**********"));
            SqlBinding.BindAttribute(dataRow, "location_subject_id", activitytype,
                new CodeDescriptionEntity(-1, "***", "**********"));
            SqlBinding.BindAttribute(dataRow, "location_subject_id", location_subject,
                new CodeDescriptionEntity(-1, "***", "**********"));
            SqlBinding.BindAttribute(dataRow, "pos_event", posEvent);


			ClearChangeFlags();
		}

        /// <summary>
        /// Activity types draw their valid values from the same event-subject list that
        /// location_subject uses; each call adds another handler through +=.
        /// </summary>
        protected override void getActivityTypeValidValues()
        {
            activitytype.ValidValuesDelegate += new AbstractCollectionReference(StudentCache.GetEventSubjects);
        }


        #region Save Acheivement
       
        /// <summary>
        /// Emits the behaviour XML unless changedOnly is true and Changed reports nothing; Changed
        /// is evaluated in both cases.
        /// </summary>
        public virtual void GetSaveXMLContent(bool changedOnly, DatabaseXMLParameter xmlParameter)
        {
            bool isChanged = Changed();

            if ((changedOnly && isChanged) || (!changedOnly))
                GenerateBehaviourXML(xmlParameter, false);
        }

        
        #endregion

        #region CONSTANTS
        // error messages for outcome date
        private static readonly string OUTCOME_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Award Date can not be earlier than the Event Date");
        private static readonly string OUTCOME_BLANK_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Date of Award can not be Blank");
        private static readonly string OUTCOME_RECORD_BLANK_DATE_ERR_MESSAGE = Cache.UserInterfaceLabel("Award Recorded Date can not be Blank");
        private static readonly string OUTCOME_REWARDED_ERR_MESSAGE = Cache.UserInterfaceLabel("Please select the Award");
        private static readonly string OUTCOME_REQUIRED_FOR_RESPECTIVE_DATE__ERR_MESSAGE = Cache.UserInterfaceLabel("Please select the Award before selecting the Award Date.");
       #endregion CONSTANTS
    }

    /// <summary>
    /// List of PositiveBehaviour entities, loaded from a single table only.
    /// </summary>
    public class PositiveBehaviours : Behaviours
    {
        public PositiveBehaviours()
            : base()
        {
        }

        public PositiveBehaviours(DataTable table)
            : base(table)
        {
        }
        /// <summary>
        /// Clears the list and removedList first, so a reload replaces the entries and forgets
        /// earlier removals; each row becomes one PositiveBehaviour.
        /// </summary>
        public override void Load(DataTable table)
        {
            Clear();
            removedList.Clear();

            foreach (DataRow row in table.Rows)
                this.Add(new PositiveBehaviour(row));
        }

        
    }

   
}
