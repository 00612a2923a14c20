/*
 * Holds one detention type record as a set of attribute objects that track value, change and
 * validation state. Populate binds either one row or a three-table result into the attributes and
 * then clears change flags, which sets the baseline that Changed and UndoChanges work against.
 * Valid empties the shared ValidationErrors list, hooks the end-time check onto endTime for the
 * length of the call, and runs attribute validation. GetSaveXML turns the saved attributes into
 * key-value XML using a separate list of column names paired by position. The linked user groups
 * are kept in their own collection attribute beside the scalar fields.
 */
using System;
using System.Data;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// DetentionType Class.  Represents a Detention Type Record. 
	/// </summary>
	public class DetentionType:IIDEntity,IIDCodeDescriptionInactiveEntity,IIDCodeDescriptionEntity
	{
		/// <summary>
		/// Room picked for this type. It is held only in memory, since neither Populate nor
		/// GetSaveXML touches it.
		/// </summary>
		RoomSummary selectedRoom = null;

		#region Database attributes

		protected IntegerAttribute iD=new IntegerAttribute(1, InformationDomainEnum.UserCannotUpdate);
		protected StringAttribute description=new StringAttribute(1,100,InformationDomainEnum.UserCanAmend);
		protected StringAttribute code=new StringAttribute(1,10,InformationDomainEnum.UserCanAmend);
		protected IntegerAttribute locationID=new IntegerAttribute(0,InformationDomainEnum.UserCanAmend);
		protected StringAttribute locationName=new StringAttribute(0,100,InformationDomainEnum.UserCanAmend);
		/// <summary>
		/// Staff name and staff ID can be set, but Populate does not bind them and GetSaveXML does
		/// not write them.
		/// </summary>
		protected StringAttribute staffName=new StringAttribute(0,100,InformationDomainEnum.UserCanAmend);
		protected IntegerAttribute staffID=new IntegerAttribute(0,InformationDomainEnum.UserCanAmend);


		/// <summary>
		/// Frequency, day and year group store looked-up entity objects. Each getter casts back
		/// with as, so a stored value of another type reads as null.
		/// </summary>
		protected EntityAttribute frequency=
			new EntityAttribute(InformationDomainEnum.UserCanAmend,
			new AbstractCollectionReference(BehaviourCache.GetDetentionFrequencies));
		protected DateTimeAttribute startTime=new DateTimeAttribute(Cache.DBMinDate,Cache.DBMaxDate,
			InformationDomainEnum.UserCanAmendAndTempstable);
		protected DateTimeAttribute endTime=new DateTimeAttribute(Cache.DBMinDate,Cache.DBMaxDate,
			InformationDomainEnum.UserCanAmendAndTempstable);

		protected EntityAttribute day=
			new EntityAttribute(InformationDomainEnum.UserCanAmend,
			new AbstractCollectionReference(BehaviourCache.GetDaysOfWeek));

		protected EntityAttribute yearGroup=
			new EntityAttribute(InformationDomainEnum.UserCanAmend,
			new AbstractCollectionReference(GroupCache.GetYearGroups));

		protected BoolAttribute active=new BoolAttribute(InformationDomainEnum.UserCanAmend);
		protected BoolAttribute holidays=new BoolAttribute(InformationDomainEnum.UserCanAmend);
		protected DateAttribute startDate=new DateAttribute(Cache.DBMinDate,Cache.DBMaxDate,InformationDomainEnum.UserCanAmend);
		protected DateAttribute endDate=new DateAttribute(Cache.DBMinDate,Cache.DBMaxDate,InformationDomainEnum.UserCanAmend);
		protected IntegerAttribute recurrence=new IntegerAttribute(0,366,InformationDomainEnum.UserCanAmend);
		#endregion

		private IntegerAttribute maxGroupSize=new IntegerAttribute(0, 999, InformationDomainEnum.UserCanAmend);

		/// <summary>
		/// Public list that Valid fills. It is cleared at the start of each call, so it holds only
		/// the errors from the latest validation. The time validators add to it directly, as well
		/// as the attribute validation.
		/// </summary>
		public ValidationErrors ValidationErrors=new ValidationErrors();
	
		public DetentionType()
		{
			// An empty collection is created here so DetentionTypeUserGroups has a value before
			// any load. The row constructor does not create one and does not mark any field as
			// required.
			this.DetentionTypeUserGroups = new DetentionTypeUserGroups();
			initialiseAttributes();
		}

		public DetentionType(DataRow dataRow)
		{
			Populate(dataRow);
		}

		private void initialiseAttributes()
		{
			code.Required=true;
			description.Required=true;
		}

		/// <summary>
		/// Set up this DetentionType with the values in the DS table collection
		/// </summary>
		/// <param name="tabs"></param>
		public void Populate(DataTableCollection tabs)
		{
			doPopulate(tabs);
		}

		protected void doPopulate(DataTableCollection tabs)
		{
			// The result set is read as three tables: table 0 holds the detention type row and
			// table 2 the linked user groups, while table 1 is not read. With any other table
			// count nothing is loaded, but the change flags are still cleared.
			if(tabs.Count==3)
			{
				// An empty first table leaves the scalar attributes as they were, but the
				// user-group collection is still replaced from table 2.
				if(tabs[0].Rows.Count>0)
					Populate(tabs[0].Rows[0]);
				//Add the linked records 
                this.DetentionTypeUserGroups =  new DetentionTypeUserGroups(tabs[2]);
			}
			// The flags are cleared after the user groups are replaced, so assigning the new
			// collection is not reported by Changed.
			ClearChangeFlags();
		}

		public void Populate(DataRow dataRow)
		{
			// Each call copies one named column into its attribute. The staff fields and the two
			// optimum-detainee attributes have no binding here, so a loaded record keeps their
			// initial values.
			SqlBinding.BindAttribute(dataRow,"ID",iD);
			SqlBinding.BindAttribute(dataRow,"Code",code);
			SqlBinding.BindAttribute(dataRow,"Description",description);
			SqlBinding.BindAttribute(dataRow,"location_id",locationID);
			SqlBinding.BindAttribute(dataRow,"location_name",locationName);
			SqlBinding.BindAttribute(dataRow,"max_group_size",maxGroupSize);
			SqlBinding.BindAttribute(dataRow,"frequency_id",frequency);
			SqlBinding.BindAttribute(dataRow,"start_time",startTime);
			SqlBinding.BindAttribute(dataRow,"end_time",endTime);
			SqlBinding.BindAttribute(dataRow,"day_of_week_id",day);
			SqlBinding.BindAttribute(dataRow,"year_group_id",yearGroup);
			SqlBinding.BindAttribute(dataRow,"Active",active);
			SqlBinding.BindAttribute(dataRow,"start_date",startDate);
			SqlBinding.BindAttribute(dataRow,"end_date",endDate);
			SqlBinding.BindAttribute(dataRow,"recurrence",recurrence);
			SqlBinding.BindAttribute(dataRow,"include_holidays",holidays);
			SqlBinding.BindAttribute(dataRow,"restrict_user_groups",restrictusergroups);
			
			// Makes the values just loaded the baseline, so a fresh record reports Changed as
			// false and UndoChanges comes back to these values.
			ClearChangeFlags();
		}


		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public bool Valid()
		{
			ValidationErrors.Clear();
			// The end-time check is attached only for this call and detached straight after. Other
			// validation of endTime runs it only if assignEndTimeDelegate has attached it.
			endTime.ValidationDelegate += new Valid(validateEndDate);
			AbstractAttribute.Valid(this, ValidationErrors);
			endTime.ValidationDelegate -= new Valid(validateEndDate);
			// Passes only when neither the attributes nor the time check added an error.
			return ValidationErrors.Count==0;
		}

		/// <summary>
		/// Accepts both times empty. It fails when a start time has no end time, or when the end is
		/// not after the start, for example start 15:30 with end 15:30 or 15:00. Each failure sets
		/// the failure text on endTime and adds one error tagged "Detention". An end time without a
		/// start time passes here and is left to validateStartDate.
		/// </summary>
		private bool validateEndDate()
		{
			bool valid = true;
			if(startTime.IsNull && endTime.IsNull)
				return valid;
			if(!startTime.IsNull && endTime.IsNull)
			{
				valid = false;
				endTime.ValidationFailureDescription = "Please enter End Time for the detention";
				ValidationErrors.Add(new ValidationError("Please enter End Time for the detention",
					"Detention",endTime));
				return valid;
			}
			if((!startTime.IsNull&&!endTime.IsNull)	&& (startTime.Value>=endTime.Value))
			{
				valid = false;
				endTime.ValidationFailureDescription = "End Time should be greater than Start Time";
				ValidationErrors.Add(new ValidationError("End Time should be greater than Start Time",
					"Detention",endTime));
				return valid;
			}
			return valid;
		}

		/// <summary>
		/// Catches only an end time with no start time. The order of the two times is checked in
		/// validateEndDate.
		/// </summary>
		private bool validateStartDate()
		{
			bool valid = true;
			if(startTime.IsNull && endTime.IsNull)
				return valid;
			if(startTime.IsNull && !endTime.IsNull)
			{
				valid = false;
				startTime.ValidationFailureDescription = "Please enter data in Start time";
				ValidationErrors.Add(new ValidationError("Please enter data in Start time",
					"Detention",startTime));
			}
			return valid;
		}

		public void assignEndTimeDelegate(bool assign)
		{
			// Both handlers are removed first, so repeated calls never attach them twice. Removing
			// a delegate that is not attached has no effect. With assign false the call only
			// detaches both.
			startTime.ValidationDelegate -= new Valid(validateStartDate);
			endTime.ValidationDelegate -= new Valid(validateEndDate);
			if(assign)
			{
				startTime.ValidationDelegate += new Valid(validateStartDate);
				endTime.ValidationDelegate += new Valid(validateEndDate);
			}
		}

		public bool Changed()
		{
			bool changed = false;

			// True when any attribute differs from the baseline set by the last ClearChangeFlags.
			changed = AbstractAttribute.Changed(this);
			return changed;
		}

		public void UndoChanges()
		{
			// Returns the attributes to the baseline set by the last ClearChangeFlags, which is
			// normally the last Populate.
			AbstractAttribute.UndoChanges(this);
		}

		public int ID 
		{
			get
			{
				return iD.Value;
			}
			set
			{
				iD.Value=value;
			}
		}

		public string Code 
		{
			get
			{
				return code.Value;
			}
			set
			{
				code.Value=value;
			}
		}

		public string Description 
		{
			get
			{
				return description.Value;
			}
			set
			{
				description.Value=value;
			}
		}

		public int DetentionLocationID 
		{
			get
			{
				return locationID.Value;
			}
			set
			{
				locationID.Value=value;
			}
		}

		public int StaffID 
		{
			get
			{
				return staffID.Value;
			}
			set
			{
				staffID.Value=value;
			}
		}

		public string StaffName 
		{
			get
			{
				return staffName.Value;
			}
			set
			{
				staffName.Value=value;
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
				locationName.Value=value;
			}
		}

		public DetentionFrequency Frequency 
		{
			get
			{
				return frequency.Value as DetentionFrequency;
			}
			set
			{
				frequency.Value=value;
			}
		}

		public DateTime StartTime 
		{
			get
			{
				return startTime.Value;
			}
			set
			{
				startTime.Value=value;
			}
		}

		public DateTime EndTime 
		{
			get
			{
				return endTime.Value;
			}
			set
			{
				endTime.Value=value;
			}
		}

		public DayOfWeek Day 
		{
			get
			{
				return day.Value as DayOfWeek;
			}
			set
			{
				day.Value=value;
			}
		}

		public YearGroup YearGroup 
		{
			get
			{
				return yearGroup.Value as YearGroup;
			}
			set
			{
				yearGroup.Value=value;
			}
		}

		public int Recurrence 
		{
			get
			{
				return recurrence.Value;
			}
			set
			{
				recurrence.Value=value;
			}
		}

		public DateTime StartDate 
		{
			get
			{
				return startDate.Value;
			}
			set
			{
				startDate.Value=value;
			}
		}

		public DateTime EndDate 
		{
			get
			{
				return endDate.Value;
			}
			set
			{
				endDate.Value=value;
			}
		}

		public bool Active 
		{
			get
			{
				return active.Value;
			}
			set
			{
				active.Value=value;
			}
		}


		public bool Holidays 
		{
			get
			{
				return holidays.Value;
			}
			set
			{
				holidays.Value=value;
			}
		}

		public int MaxGroupSize
		{
			get
			{
				return maxGroupSize.Value;
			}
			set
			{
				maxGroupSize.Value=value;
			}
		}


		#region Attribute Accessors
		public IntegerAttribute IDAttribute
		{
			get
			{
				return iD;
			}
		}

		public StringAttribute CodeAttribute
		{
			get
			{
				return code;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return description;
			}
		}

		public IntegerAttribute DetentionLocationIDAttribute
		{
			get
			{
				return locationID;
			}
		}

		public IntegerAttribute StaffIDAttribute
		{
			get
			{
				return staffID;
			}
		}

		public StringAttribute StaffNameAttribute
		{
			get
			{
				return staffName;
			}
		}

		public StringAttribute DetentionLocationNameAttribute
		{
			get
			{
				return locationName;
			}
		}

		public EntityAttribute FrequencyAttribute
		{
			get
			{
				return frequency;
			}
		}

		public DateTimeAttribute StartTimeAttribute
		{
			get
			{
				return startTime;
			}
		}

		public DateTimeAttribute EndTimeAttribute
		{
			get
			{
				return endTime;
			}
		}

		public EntityAttribute DayAttribute
		{
			get
			{
				return day;
			}
		}

		public EntityAttribute YearGroupAttribute
		{
			get
			{
				return yearGroup;
			}
		}

		public DateAttribute StartDateAttribute
		{
			get
			{
				return startDate;
			}
		}

		public DateAttribute EndDateAttribute
		{
			get
			{
				return endDate;
			}
		}

		public IntegerAttribute RecurrenceAttribute
		{
			get
			{
				return recurrence;
			}
		}

		public BoolAttribute ActiveAttribute
		{
			get
			{
				return active;
			}
		}

		public BoolAttribute HolidaysAttribute
		{
			get
			{
				return holidays;
			}
		}

		public IntegerAttribute MaxGroupSizeAttribute
		{
			get
			{
				return maxGroupSize;
			}
		}


		#endregion
		
		#region DetentionTypeUserGroups
		/// <summary>
		/// Gets or sets the group if user groups associated with this detentiontype.
		/// </summary>

		public DetentionTypeUserGroups DetentionTypeUserGroups
		{
			get 
			{ 
				// Reads as null if the stored value is not a DetentionTypeUserGroups.
				return detentionTypeUserGroups.Value as DetentionTypeUserGroups;
			}
			set 
			{ 
				detentionTypeUserGroups.Value = value;
			}
		}

		/// <summary>
		/// This field is declared after its property, but field initializers run before any
		/// constructor body, so the parameterless constructor can assign the property.
		/// </summary>
		protected EntityCollectionAttribute detentionTypeUserGroups = new EntityCollectionAttribute(
			InformationDomainEnum.UserCanAmendAndTempstable,
			new AbstractCollectionReference(BehaviourCache.GetDetentionTypeUserGroups));


		public bool RestrictUserGroups
		{
			get 
			{
				return restrictusergroups.Value;
			}
			set 
			{
				restrictusergroups.Value=value;
			}
		}
		/// <summary>
		/// Bound from restrict_user_groups and saved as 1 or 0.
		/// </summary>
		protected BoolAttribute restrictusergroups = new BoolAttribute(InformationDomainEnum.UserCanAmend);

		public BoolAttribute RestrictUserGroupsAttribute
		{
			get
			{
				return restrictusergroups;
			}
		}

		/// <summary>
		/// Gets the AttributeCollection for the DetentionTypeUserGroup collection in this detentiontype
		/// </summary>
		public EntityCollectionAttribute DetentionTypeUserGroupsAttribute
		{
			get
			{
				return detentionTypeUserGroups;
			}
		}
		#endregion

		public int OptimumNumOfDetainees
		{
			get
			{
				return optimumNumOfDetainees.Value;
			}
			set
			{
				optimumNumOfDetainees.Value = value;
			}
		}
		/// <summary>
		/// The optimum-detainee values have attributes and accessors, but they are neither bound
		/// from a row nor included in the save XML.
		/// </summary>
		protected IntegerAttribute optimumNumOfDetainees = 
			new IntegerAttribute(0,999, 
			InformationDomainEnum.UserCanAmendAndTempstable);


		public bool IsFixedOptimumNumOfDetainees
		{
			get
			{
				return isFixedOptimumNumOfDetainees.Value;
			}
			set
			{
				isFixedOptimumNumOfDetainees.Value =value;
			}
		}
		protected BoolAttribute isFixedOptimumNumOfDetainees = 
			new BoolAttribute(InformationDomainEnum.UserCanAmendAndTempstable);

		/// <summary>
		/// Gets and Sets Selected Room 
		/// </summary>
		public RoomSummary SelectedRoom
		{
			// Plain field storage with no change tracking, unlike the attribute-backed properties.
			set { selectedRoom = value; }
			get { return selectedRoom; }
		}
	

		/// <summary>
		/// Attribute Accessor for the Optimum Number Of Detainee Attribute 
		/// </summary>
		public IntegerAttribute OptimumNumOfDetaineesAttribute
		{
			get { return optimumNumOfDetainees; }
		}

		/// <summary>
		/// Attribute Accessor for the Is Fixed Optimum Number Of Attendees Attribute 
		/// </summary>
		public BoolAttribute IsFixedOptimumNumOfAttendeesAttribute
		{
			get { return isFixedOptimumNumOfDetainees; }
		}

		/// <summary>
		/// Converts the Detention Type to an KeyValue Pair Xml File
		/// </summary>
		/// <returns></returns>
		public string GetSaveXML()
		{
			DatabaseXMLParameter constraints = new DatabaseXMLParameter();
			// Values are paired with the names from GetXMLColumnNames by position, sixteen of
			// each. The three flags are sent as 1 or 0, so an active record gives active = 1. A
			// new saved field must go at the same position in both lists.
			constraints.AppendData(iD, code, description, locationID, maxGroupSize,
				frequency,startTime, endTime, day, yearGroup, active.Value?1:0, 
				startDate, endDate, recurrence, holidays.Value?1:0, 
				restrictusergroups.Value?1:0);
			return constraints.XMLContent(GetXMLColumnNames());
		}

		/// <summary>
        /// Column names for the KeyValue Pair XMLFile
		/// </summary>
		/// <returns></returns>
		static private string[] GetXMLColumnNames()
		{
			// The ID is saved under "lookup_value_id", while Populate reads it from "ID". Staff,
			// location name and the optimum settings have no entry here.
			return new string[] {"lookup_value_id","code","description","location_id","max_group_size",
									"frequency_id","start_time","end_time",
									"day_of_week_id","year_group_id", "active",
									"start_date","end_date","recurrence","include_holidays",
									"restrict_user_groups"};
		}

		/// <summary>
		/// Converts the Detention Type record to a string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Text conversions show the description, not the code.
			return this.Description ;
		}

		#region Constants
		/// <summary>
		/// These match the table positions that doPopulate reads by literal index.
		/// </summary>
		private const int TABLE_DETENTION_TYPE = 0;
		private const int TABLE_DETENTION_TYPE_GROUPS = 2;

		#endregion Constants
	}
}
