/*
 * Holds one detention as a set of tracked attributes plus linked students, activities, documents
 * and staff links. Data comes in through Populate, either as a six-table set (detention row,
 * students, activities, documents, staff links, detention type groups) or as a single row, and
 * change flags are then cleared so the loaded values count as the baseline. Changed and Status
 * compare the current state with that baseline across the attributes and child collections. Valid
 * attaches the start/end time cross-checks only for the length of the attribute sweep. GetSaveXML
 * writes the values in the order that GetXMLColumnNames lists.
 */
using System;
using System.Data;
using Database;
using System.Linq;

namespace SYMETRO.Entities
{
	public class Detention : IDocumentLinkedEntity
    {
		#region Fields

		/// <summary>
		/// Positions of the tables in the set that doPopulate reads; TABLE_COUNT is the exact table
		/// count the full load path requires.
		/// </summary>
		const int TABLE_DETENTION = 0;
		const int TABLE_LINKEDSTUDENTS = 1;
		const int TABLE_DETENTION_ACTIVITIES = 2;
		const int TABLE_DOCUMENTS = 3;
		const int TABLE_DETN_STAFF_LINKS = 4;
        const int TABLE_DETENTION_TYPE_GROUPS = 5;
		const int TABLE_COUNT = 6;
        /// <summary>
        /// Messages that validateStartDate and validateEndDate put on the time attributes and into
        /// ValidationErrors.
        /// </summary>
        private const string ERRMSG_ENTER_END_TIME = "Please enter the end time for the detention";
        private const string ERRMSG_ENTER_START_TIME = "Please enter the start time for the detention";
        private const string ERRMSG_START_TIME_GREATER_END_TIME = "End Time should be greater than Start Time";

		/// <summary>
		/// GetRecurringSaveXML only writes a detention whose ID here is 0.
		/// </summary>
		protected IntegerAttribute detentionID = new IntegerAttribute( AttributeRequired.MustAlwaysHaveValue, BehaviourInformationDomainEnum.BehaviourDetention );
		/// <summary>
		/// Resolved against the BehaviourCache.GetDetentionTypes collection; the DetentionType
		/// property casts its value back.
		/// </summary>
		protected EntityAttribute detentionType = new EntityAttribute( BehaviourInformationDomainEnum.BehaviourDetention, new AbstractCollectionReference( BehaviourCache.GetDetentionTypes ), false );
		
		protected DateAttribute detentionDate = new DateAttribute( Cache.DBMinDate, Cache.DBMaxDate, BehaviourInformationDomainEnum.BehaviourDetention );
		
		/// <summary>
		/// Staff ID and name are bound from the row; the name is made read-only in
		/// initialiseAttributes.
		/// </summary>
		protected IntegerAttribute detentionStaffID = new IntegerAttribute( AttributeRequired.CanHaveValue, BehaviourInformationDomainEnum.BehaviourDetention );
		protected StringAttribute detentionStaffName = new StringAttribute( AttributeRequired.CanHaveValue, 100, BehaviourInformationDomainEnum.BehaviourDetention );
		/// <summary>
		/// Start and end times are bounded by Cache.DBMinDate..DBMaxDate, and are checked against
		/// each other only while Valid runs.
		/// </summary>
		protected DateTimeAttribute startTime = new DateTimeAttribute( Cache.DBMinDate, Cache.DBMaxDate, BehaviourInformationDomainEnum.BehaviourDetention );
		protected DateTimeAttribute endTime = new DateTimeAttribute( Cache.DBMinDate, Cache.DBMaxDate, BehaviourInformationDomainEnum.BehaviourDetention );
		
		protected IntegerAttribute locationID = new IntegerAttribute( AttributeRequired.MustAlwaysHaveValue, BehaviourInformationDomainEnum.BehaviourDetention );
		protected StringAttribute locationName = new StringAttribute( AttributeRequired.MustAlwaysHaveValue, 100, 
			BehaviourInformationDomainEnum.BehaviourDetention );
		
		/// <summary>
		/// Accepts values from 0 to 9999.
		/// </summary>
		protected IntegerAttribute optimumNumOfAttendees = new IntegerAttribute( 0, 9999, BehaviourInformationDomainEnum.BehaviourDetention);

        protected BoolAttribute isFixedOptimumNumOfAttendees = new BoolAttribute(BehaviourInformationDomainEnum.BehaviourDetention);
		
		protected DetentionLinkedStudents students = new DetentionLinkedStudents( BehaviourInformationDomainEnum.BehaviourDetention );
        protected DetentionLinkedActivities detentionActivities = new DetentionLinkedActivities( BehaviourInformationDomainEnum.BehaviourDetention );
		
		//documents are handled separately
		private Documents documents = new Documents();
		/// <summary>
		/// Not set at declaration: each constructor assigns an empty collection so that Changed and
		/// UndoChanges have one to call, and doPopulate replaces it with the loaded links.
		/// </summary>
		protected BehaviourStaffLinks staffLinks;
		
		/// <summary>
		/// The stored status; the Status getter keeps New and Deleted as they are, and
		/// ClearChangeFlags resets this to Unchanged.
		/// </summary>
		private EntityStatusEnum status = EntityStatusEnum.Unchanged;

		/// <summary>
		/// Not bound by Populate; only the default constructor and the StaffCount setter give it a
		/// value.
		/// </summary>
		protected IntegerAttribute staffCount = new IntegerAttribute(BehaviourInformationDomainEnum.BehaviourCancelDetentions);

		protected PersonSummary recorded_By = new PersonSummary();

		protected DateAttribute detentionRecordedDate = new DateAttribute( BehaviourInformationDomainEnum.BehaviourDetention );

		/// <summary>
		/// Cleared at the start of each Valid call and filled by the attribute sweep and the time
		/// checks.
		/// </summary>
		public ValidationErrors ValidationErrors = new ValidationErrors();
		#endregion

        #region constructors

		/// <summary>
		/// Builds an empty detention that reports itself unchanged.
		/// </summary>
		public Detention() 
		{
			initialiseAttributes();
			
			//initialise staffLinks property to an empty collection
			staffLinks = new BehaviourStaffLinks();
			// Set before ClearChangeFlags so that the count of the empty link collection, 0,
			// becomes the baseline rather than a change.
			staffCount.Value = this.StaffLinks.Count;
			ClearChangeFlags();
		}

		/// <summary>
		/// Builds a detention from one row only; Populate(DataRow) clears the change flags itself,
		/// and students, activities and documents stay empty.
		/// </summary>
		public Detention( DataRow dataRow, DataColumnCollection dataColumns ) 
		{
			initialiseAttributes();
			staffLinks = new BehaviourStaffLinks();
			Populate( dataRow );
		}
		#endregion
        #region setup
		/// <summary>
		/// Sets the required and read-only flags, and attaches checkDetentionRecordedDate for the
		/// object's whole life, unlike the time checks that Valid attaches and detaches.
		/// </summary>
		private void initialiseAttributes()
		{
			#region default value & Attribute flags.
			//setting Attribute flags
			detentionDate.Required = true;
			locationID.Required = true;
			// Goes through the property, which returns the same detentionType field.
			DetentionTypeAttribute.Required = false;
			
			locationName.ReadOnly = true;
			locationName.Required = true;
			detentionStaffName.ReadOnly = true;

			this.detentionRecordedDate.ValidationDelegate += new Valid(checkDetentionRecordedDate);	
			#endregion
		}
        #endregion
        #region populate methods

        /// <summary>
		/// This convenience method populate all tables at once
		/// </summary>
		/// <param name="tabs"></param>
		public void Populate( DataTableCollection tabs )
		{
			// Loads the detention and all of its child collections from one call.
			doPopulate( tabs );
		}

		//for convenience of testing, a standard populate method that takes a data row
		//is still used but is less efficient as it will not get documents
		protected void doPopulate( DataTableCollection tabs )
		{
			// Exactly six tables take the full path and one table takes the row-only path; any
			// other count loads nothing but still clears the flags.
			if ( TABLE_COUNT == tabs.Count )
			{
				// If the detention table has no row, the attributes keep their defaults while the
				// child tables are still loaded.
				if ( tabs[TABLE_DETENTION].Rows.Count > 0) 
				{
					Populate( tabs[TABLE_DETENTION].Rows[ 0 ] );
				}
			
				students.Populate( tabs[TABLE_LINKEDSTUDENTS] );

                detentionActivities.Populate(tabs[TABLE_DETENTION_ACTIVITIES]);
			
				documents.Populate( tabs[TABLE_DOCUMENTS] );

                // Replaces the staff links collection instead of filling the existing one.
                staffLinks = new BehaviourStaffLinks(tabs[TABLE_DETN_STAFF_LINKS]);
                // The type comes from the row binding above, so it is null when that row was
                // absent or the type did not resolve, and the type-groups table is then ignored.
                if (this.DetentionType != null)
                {
                    DetentionType.DetentionTypeUserGroups = new DetentionTypeUserGroups(tabs[TABLE_DETENTION_TYPE_GROUPS]);
                }
            
			}
			else if ( 1 == tabs.Count )
			{
				// Requires at least one row; with an empty table, Rows[0] throws.
				Populate( tabs[TABLE_DETENTION].Rows[ 0 ] );
			}

            // Runs after every child table is loaded so the attributes, documents and status all
            // start from the loaded state.
            ClearChangeFlags();
		}



		/// <summary>
		/// Binds each named column to its attribute, then clears the flags so the loaded values are
		/// not reported as edits.
		/// </summary>
		public void Populate( DataRow dataRow )
		{			
			SqlBinding.BindAttribute(dataRow, "detention_id", detentionID);
			SqlBinding.BindAttribute(dataRow, "detention_type_id", detentionType);
			SqlBinding.BindAttribute(dataRow, "detention_date", detentionDate);

			SqlBinding.BindAttribute(dataRow, "staff_id", detentionStaffID);
			SqlBinding.BindAttribute(dataRow, "staff_name", detentionStaffName);
			
			SqlBinding.BindAttribute(dataRow, "start_time", startTime);
			SqlBinding.BindAttribute(dataRow, "end_time", endTime);
			
			SqlBinding.BindAttribute(dataRow, "location_id", locationID);
			SqlBinding.BindAttribute(dataRow, "location_name", locationName);
			SqlBinding.BindAttribute(dataRow, "optimum_num_of_attendees", optimumNumOfAttendees);
			SqlBinding.BindAttribute(dataRow, "is_fixed_optimum_num_of_attendees", isFixedOptimumNumOfAttendees);

			SqlBinding.BindAttribute(dataRow, "detention_recorded_date", detentionRecordedDate);
			

			// The recorded-by person comes from the recorded_by_staff_* columns of the same row.
			populateDetentionRecordingPersonSummary( dataRow );

			ClearChangeFlags();
		}

		
		/// <summary>
		/// A fresh PersonSummary is created on each call so values from an earlier load do not
		/// carry over.
		/// </summary>
		private void populateDetentionRecordingPersonSummary( DataRow dataRow )
		{
			//forname, surname, etc
			recorded_By = new PersonSummary();
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_id", recorded_By.PersonIDAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_surname", recorded_By.SurnameAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_forename", recorded_By.ForenameAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_midname", recorded_By.MiddleNameAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_chosen_forename", recorded_By.ChosenNameAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_legal_surname", recorded_By.LegalSurnameAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_title_id", recorded_By.TitleAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_gender", recorded_By.GenderAttribute);
			SqlBinding.BindAttribute(dataRow, "recorded_by_staff_aggregate_role", recorded_By.RoleAttribute);

		}

        #endregion
        #region Change tracking, validation and Save XML construction methods
		/// <summary>
		/// Resets the attribute flags, the documents and the status; students, activities and staff
		/// links are not reset here.
		/// </summary>
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags( this );
			documents.ClearChangeFlags();
			// Writes the field directly, so even a New or Deleted status goes back to Unchanged,
			// bypassing the guard in the Status setter.
			status = EntityStatusEnum.Unchanged;

		}

		/// <summary>
		/// Returns true only when the attribute sweep and the time checks add no errors.
		/// </summary>
		public bool Valid()
		{
			ValidationErrors.Clear();


			// Attach, sweep, detach: the time checks run only inside this call, and because
			// assignEndTimeDelegate removes the handlers before adding them, repeated calls never
			// stack handlers.
			assignEndTimeDelegate(true);
			AbstractAttribute.Valid( this, ValidationErrors );
			assignEndTimeDelegate(false);


			return ValidationErrors.Count == 0;

		}

		/// <summary>
		/// Start and end both null passes; a start with no end fails; when both are set, start must
		/// be earlier than end, so 10:00 to 10:00 fails. An end with no start passes here because
		/// validateStartDate reports that case.
		/// </summary>
		private bool validateEndDate()
		{
			bool isValid = true;
			if (startTime.IsNull && endTime.IsNull)
			{
				isValid = true;
            }
			else if (!startTime.IsNull && endTime.IsNull)
			{
				isValid = false;
				endTime.ValidationFailureDescription = ERRMSG_ENTER_END_TIME;
				ValidationErrors.Add(new ValidationError(ERRMSG_ENTER_END_TIME, this.ToString(), endTime));
			}
			else if (!startTime.IsNull && !endTime.IsNull)
			{
				// Equal times also fail, because the test is >=.
				if (this.startTime.Value >= this.endTime.Value)
				{
					isValid = false;
					endTime.ValidationFailureDescription = ERRMSG_START_TIME_GREATER_END_TIME;
					ValidationErrors.Add(new ValidationError(ERRMSG_START_TIME_GREATER_END_TIME, this.ToString(), endTime));
				}
				else
				{
					isValid = true;
				}
			}

            
            return isValid;
            
		}

		/// <summary>
		/// Compared with DateTime.Today, so a value at midnight today passes and any later value
		/// fails; a null value passes.
		/// </summary>
		private bool checkDetentionRecordedDate()
		{
			bool valid = true;

			if ((! detentionRecordedDate.IsNull) && (detentionRecordedDate.Value > System.DateTime.Today))
			{
				detentionRecordedDate.ValidationFailureDescription = "Recorded on cannot be later than the System date";
				valid = false;
			}

			return valid;
		}
		/// <summary>
		/// Fails only when an end time is set without a start time; every other combination passes
		/// here.
		/// </summary>
		private bool validateStartDate()
		{
			bool isValid = true;



			if (this.startTime.IsNull && endTime.IsNull)
			{
				isValid = true;
			}
			else if (this.startTime.IsNull && !endTime.IsNull)
			{
				isValid = false;
				startTime.ValidationFailureDescription = ERRMSG_ENTER_START_TIME;
				ValidationErrors.Add(new ValidationError(ERRMSG_ENTER_START_TIME, this.ToString(), startTime));
			}

			return isValid;
		}

		/// <summary>
		/// Always removes both handlers first, so passing false just detaches them and passing true
		/// never attaches them twice.
		/// </summary>
		public void assignEndTimeDelegate(bool assign)
		{
			this.startTime.ValidationDelegate -= new Valid(this.validateStartDate);
			this.endTime.ValidationDelegate -= new Valid(this.validateEndDate);
			if (assign)
			{
				this.startTime.ValidationDelegate += new Valid(this.validateStartDate);
				this.endTime.ValidationDelegate += new Valid(this.validateEndDate);
			}
		}

		/// <summary>
		/// The || stops at the first part that reports a change, so later collections are not
		/// asked.
		/// </summary>
		public bool Changed()
		{
			bool changed = false;

			changed = AbstractAttribute.Changed( this )   
				|| this.DetentionStudents.Changed()
                || this.DetentionActivities.Changed() 
				|| staffLinks.Changed()
				|| documents.Changed()
				;
			
			return changed;
		}

		/// <summary>
		/// Reverts the attributes, documents and staff links; students, activities and the stored
		/// status are left as they are.
		/// </summary>
		public void UndoChanges()
		{		
			AbstractAttribute.UndoChanges( this );
			documents.UndoChanges();
			staffLinks.UndoChanges();		
		}

		public EntityStatusEnum Status
		{
			get
			{
				if (EntityStatusEnum.New == status)
				{
					return status;
				}
				else if ( EntityStatusEnum.Deleted == status )
				{
					return status;
				}

				// A status that is neither New nor Deleted is returned as stored when nothing has
				// changed; once any change is found the result is Updated, whatever was stored.
				if ( ! Changed() )
				{
					return status;
				}
			
				return EntityStatusEnum.Updated;
			}

			set
			{
				// A New entity ignores being set to Unchanged; every other value overwrites the
				// stored status.
				if ( EntityStatusEnum.Unchanged == value && EntityStatusEnum.New == status)
				{
					return;
				}
				status = value;
			}
		}

		/// <summary>
		/// Builds the save XML for one detention from eleven values that line up with the eleven
		/// names in GetXMLColumnNames.
		/// </summary>
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			object recordedByPersonID;
			// A recorded-by ID of 0 or less is written as DBNull.
			if (recorded_By.PersonID > 0)
			{
				recordedByPersonID = recorded_By.PersonID;
			}
			else
			{
				recordedByPersonID = DBNull.Value;
			}

			xmlParameter.AppendData( detentionID
				, detentionType
				, detentionDate
				, detentionStaffID
				, startTime
				, endTime
				, locationID
				, optimumNumOfAttendees
				, isFixedOptimumNumOfAttendees.Value ? 1:0
				, detentionRecordedDate
				, recordedByPersonID
				);

            return xmlParameter.XMLContent( GetXMLColumnNames() );
		}

		/// <summary>
		/// Appends a row only for an unsaved detention (ID 0); the type supplies the type ID,
		/// staff, times and location, while this detention supplies its date and attendee settings.
		/// </summary>
		public void GetRecurringSaveXML(DatabaseXMLParameter xmlParameter, DetentionType type)
		{

            // Nine values, matching the first nine names in GetXMLColumnNames; the recorded date
            // and recorded-by ID are left out.
            object[] detentionData = new object[9];
			if (detentionID.Value == 0)
			{
                detentionData[0] = detentionID;
                detentionData[1] = type.ID;
                // .Date drops the time part, so the saved date is midnight of the detention day.
                detentionData[2] = detentionDate.Value.Date;
                detentionData[3] = type.StaffID;
                detentionData[4] = type.StartTime;
                detentionData[5] = type.EndTime;
                detentionData[6] = type.DetentionLocationID;
                detentionData[7] = OptimumNumOfAttendees;
                detentionData[8] = IsFixedOptimumNumOfAttendees ? 1 : 0;
                xmlParameter.AppendData(detentionData);
			}
		}

		/// <summary>
		/// The order here must match the AppendData order in GetSaveXML, because values are matched
		/// to names by position.
		/// </summary>
		public static string[] GetXMLColumnNames()
		{
			return new string[] 
			{
				"detention_id"
				, "detention_type_id"
				, "detention_date"
				, "staff_id"
				, "start_time"
				, "end_time"
				, "location_id"
				,"optimum_num_of_attendees"
				, "is_fixed_optimum_num_of_attendees"
				, "detention_recorded_date"
				, "recorded_by_person_id"
			};
		}
		#endregion
		#region Document methods

		/// <summary>
		/// Links a new document to this detention through its ID and the "DETN" entity code, with
		/// its type set to the "NOTSPEC" item from the document type cache.
		/// </summary>
		public Document CreateNewDocument() 
		{
            DocumentLinkedEntity parentLinkedEntity = new DocumentLinkedEntity(detentionID.Value, "DETN");
            DocumentLinkedEntitys documentLinkedEntities = new DocumentLinkedEntitys(parentLinkedEntity, this);
            Document doc = new Document(documentLinkedEntities, TradingCardInformationDomainEnum.InformationEditable);
            doc.DocumentType = DocManagementCache.DocumentTypes.ItemByCode("NOTSPEC") as DocumentType;
            return doc;
		}

		#region IDocumentLinkedEntity Members
		/// <summary>
		/// Gives IDocumentLinkedEntity the detention ID.
		/// </summary>
		int IDocumentLinkedEntity.ID
		{
			get
			{
				return detentionID.Value;
			}
		}
	
		#endregion
		#endregion

		#region Attributes	
		public int DetentionID
		{	
			get 
			{
				return this.detentionID.Value;
			}
			set
			{
				detentionID.Value = value;
			}
		}
		
		/// <summary>
		/// Returns null when the attribute's value is not a DetentionType.
		/// </summary>
		public DetentionType DetentionType 
		{	
			get 
			{
				return detentionType.Value as DetentionType;
			}
			set
			{
				detentionType.Value = value;
			}
		}
	
		public int DetentionLocationID
		{	
			get 
			{
				return this.locationID.Value;
			}
			set
			{
				locationID.Value = value;
			}
		}

		public string DetentionLocationName
		{
			get 
			{
				return locationName.Value;
			}
			set
			{
				locationName.Value = value;
			}
		}

		public DateTime DetentionDate
		{
			get
			{
				return detentionDate.Value;
			}
			set
			{
				detentionDate.Value = value;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return this.startTime.Value;
			}
			set
			{
				this.startTime.Value = value;
			}
		}
	
		public DateTime EndTime
		{
			get
			{
				return this.endTime.Value;
			}
			set
			{
				this.endTime.Value = value;
			}
		}

		public int DetentionStaffID
		{
			get
			{
				return this.detentionStaffID.Value;
			}
			set
			{
				this.detentionStaffID.Value = value;
			}
		}

		public string DetentionStaffName
		{
			get
			{
				return this.detentionStaffName.Value;
			}
			set
			{
				this.detentionStaffName.Value = value;
			}
		}
	
		public int OptimumNumOfAttendees
		{
			get
			{
                return optimumNumOfAttendees.Value;
            }
			set
			{
                optimumNumOfAttendees.Value = value;
            }
		}


        public bool IsFixedOptimumNumOfAttendees
        {
            get
            {
                return isFixedOptimumNumOfAttendees.Value;
            }
            set
            {
                isFixedOptimumNumOfAttendees.Value = value;
            }
        }

		/// <summary>
		/// The setter replaces the collection that Changed and UndoChanges then work on.
		/// </summary>
		public BehaviourStaffLinks StaffLinks 
		{
			get
			{   
				return staffLinks; 
			}
			set
			{
				staffLinks = value; 
			}
		}

		/// <summary>
		/// Holds whatever the default constructor or this setter last put in; loading from a row
		/// does not set it.
		/// </summary>
		public int StaffCount 
		{
			get
			{   
				return staffCount.Value; 
			}
			set
			{
				staffCount.Value = value; 
			}
		}


		public DateTime DetentionRecordedDate
		{
			get
			{
				return detentionRecordedDate.Value;
			}
			set
			{
				detentionRecordedDate.Value = value;
			}
		}


		/// <summary>
		/// The setter replaces the person object that GetSaveXML reads PersonID from.
		/// </summary>
		public PersonSummary RecordedBy
		{
			get
			{
				return recorded_By;
			}
			set
			{
				recorded_By = value;
			}
		}

		public DetentionLinkedStudents DetentionStudents
		{
			get
			{
				return this.students;
			}
			set
			{
				this.students = value;
			}
		}

		public DetentionLinkedActivities DetentionActivities
		{
			get
			{
				return detentionActivities;
			}
			set
			{
				detentionActivities = value;
			}
		}
        #endregion
        #region attribute properties
        public IntegerAttribute DetentionIDAttribute
		{
			get
			{
				return this.detentionID;
			}
		}

		public IntegerAttribute StaffCountAttribute 
		{	
			get 
			{ return staffCount; }
		}

		public DateAttribute DetentionRecordedDateAttribute
		{	
			get 
			{ 
				return detentionRecordedDate; 
			}
		}

		/// <summary>
		/// The setter replaces the attribute object itself, so Populate, GetSaveXML and the
		/// DetentionType property all use the new one.
		/// </summary>
		public EntityAttribute DetentionTypeAttribute
		{	
			get 
			{ return detentionType; }
			set
			{ detentionType = value; }
		}
	
		public IntegerAttribute DetentionLocationIDAttribute
		{	
			get 
			{ return locationID; }
		}

		public StringAttribute DetentionLocationNameAttribute
		{	
			get 
			{ return locationName; }
		}
		
		public DateAttribute DetentionDateAttribute
		{	
			get 
			{ return detentionDate; }
		}

		public DateTimeAttribute StartTimeAttribute
		{	
			get 
			{ return startTime; }
		}

		public DateTimeAttribute EndTimeAttribute
		{	
			get 
			{ return endTime; }
		}

		public IntegerAttribute DetentionStaffIDAttribute
		{	
			get 
			{ return detentionStaffID; }
		}

		public StringAttribute DetentionStaffNameAttribute
		{	
			get 
			{ return detentionStaffName; }
		}
		
		public IntegerAttribute OptimumNumOfAttendeesAttribute
		{
			get
			{
				return optimumNumOfAttendees;
			}
		}

        public BoolAttribute IsFixedOptimumNumOfAttendeesAttribute
        {
            get
            {
                return isFixedOptimumNumOfAttendees;
            }
        }

		/// <summary>
		/// Returns the same PersonSummary object as RecordedBy.
		/// </summary>
		public PersonSummary RecordedByAttribute
		{
			get
			{
				return recorded_By;
			}
		}


		public DetentionLinkedStudents DetentionStudentsAttribute
		{
			get
			{
				return students;
			}
		}

		public DetentionLinkedActivities DetentionActivitesAttribute
		{
			get
			{
				return detentionActivities;
			}
		}

		#endregion





        #region IDocumentLinkedEntity Members


        public Documents Documents
        {
            get
            {
                return documents;
            }
        }

        /// <summary>
        /// Looks up the "DETN" entity type on each call; CreateNewDocument uses the same code.
        /// </summary>
        public DocumentLinkedEntityType EntityType
        {
            get
            {
                return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType("DETN");
            }
        }
        #endregion
    }
}
