/*
 * Wraps one row of attendance mark-change history in typed attribute objects bound to the row's
 * columns, so the row can be shown, given a reason for the change and written back as XML. Built
 * from a row alone it only reads values. Built with a report attendee it also makes the attendee's
 * and the history's display attributes read-only, labels them, and flags the reason for change as
 * required. Changed, ClearChangeFlag, UndoChanges and ToXML act only on that reason, and ToXML
 * writes a record only once the reason has changed. The IGetAttributes implementation builds grid
 * columns from the history and the attendee together, so it needs an attendee.
 */
using System;
using System.Data;
using EntityDataSetMapper;
namespace SYMETRO.Entities
{
	public class HistoryOfChange : IGetAttributes
	{
		#region Constructor
		/// <summary>
		/// Used by HistoryOfChanges.Populate; an instance made here has no attendee, so
		/// IGetAttributes.Attributes throws until the Attendee property is assigned.
		/// </summary>
		public HistoryOfChange(DataRow row, InformationDomainEnum informationDomain)
		{
			if(row == null)
			{
				throw new ArgumentNullException("row");
			}
			
			// Create the attributes
			this.historyID = new IntegerAttribute(informationDomain);
			this.personID = new IntegerAttribute(informationDomain);
			this.baseGroupID = new IntegerAttribute(informationDomain);
			this.historyDate = new DateAttribute(informationDomain);
			this.periodAMPM = new StringAttribute(0, 4, informationDomain);
			this.classOrReg = new StringAttribute(0, 10, informationDomain);
			this.teacher = new StringAttribute(0, 200, informationDomain);
			this.oldMark = new StringAttribute(0, 10, informationDomain);
			this.newMark = new StringAttribute(0,10, informationDomain);
			this.dateOfChange = new DateAttribute(informationDomain);
			this.dateAndTimeOfChange = new DateTimeAttribute(informationDomain);
			this.changedByUser = new StringAttribute(0, 200, informationDomain);
			this.method = new StringAttribute(0, 200, informationDomain);
			this.isLesson = new BoolAttribute(informationDomain);
			this.m_RecordedBy = new StringAttribute(0, 200, informationDomain);

			// Bind the attributes to the ORM layer
			SqlBinding.BindAttribute(row, "HistoryID", this.historyID);
			SqlBinding.BindAttribute(row, "PersonID", this.personID);
			SqlBinding.BindAttribute(row, "BaseGroupID", this.baseGroupID);
			SqlBinding.BindAttribute(row, "HistoryDate", this.historyDate);
			SqlBinding.BindAttribute(row, "PeriodOrAMPM", this.periodAMPM);
			SqlBinding.BindAttribute(row, "Class", this.classOrReg);
			SqlBinding.BindAttribute(row, "Teacher", this.teacher);
			SqlBinding.BindAttribute(row, "OldMark", this.oldMark);
			SqlBinding.BindAttribute(row, "NewMark", this.newMark);
			SqlBinding.BindAttribute(row, "DateOfChange", this.dateOfChange);
			// dateOfChange and dateAndTimeOfChange both read the same DateOfChange column, one as
			// a date and one as a date and time; Attributes uses the second so the time of the
			// change can be shown too.
			SqlBinding.BindAttribute(row, "DateOfChange", this.dateAndTimeOfChange);
			SqlBinding.BindAttribute(row, "ChangedByUser", this.changedByUser);
			SqlBinding.BindAttribute(row, "RecordedBy", this.m_RecordedBy);
			SqlBinding.BindAttribute(row, "Method", this.method);
			// reasonForChange is not created in this constructor; its field initializer has
			// already run before the body, so it exists by the time it is bound here.
			SqlBinding.BindAttribute(row, "ReasonForChange", this.reasonForChange);
			SqlBinding.BindAttribute(row, "IsLesson", this.isLesson);
		}
		/// <summary>
		/// Used by HistoryOfChanges.PopulateWithAttendee, which looks the attendee up by the row's
		/// PersonID. Creation and binding repeat the other constructor step for step, so a column
		/// change has to be made in both. The attendee is dereferenced straight after it is stored,
		/// so a null attendee raises NullReferenceException here.
		/// </summary>
		public HistoryOfChange(DataRow row, InformationDomainEnum informationDomain, ATWReportAttendee attendee)
		{
			if(row == null)
			{
				throw new ArgumentNullException("row");
			}
			
			// Create the attributes
			this.historyID = new IntegerAttribute(informationDomain);
			this.personID = new IntegerAttribute(informationDomain);
			this.baseGroupID = new IntegerAttribute(informationDomain);
			this.historyDate = new DateAttribute(informationDomain);
			this.periodAMPM = new StringAttribute(0, 4, informationDomain);
			this.classOrReg = new StringAttribute(0, 10, informationDomain);
			this.teacher = new StringAttribute(0, 200, informationDomain);
			this.oldMark = new StringAttribute(0, 10, informationDomain);
			this.newMark = new StringAttribute(0,10, informationDomain);
			this.dateOfChange = new DateAttribute(informationDomain);
			this.dateAndTimeOfChange = new DateTimeAttribute(informationDomain);
			this.changedByUser = new StringAttribute(0, 200, informationDomain);
			this.method = new StringAttribute(0, 200, informationDomain);
			this.isLesson = new BoolAttribute(informationDomain);
			this.m_RecordedBy = new StringAttribute(0, 200, informationDomain);
			
			// Bind the attributes to the ORM layer
			SqlBinding.BindAttribute(row, "HistoryID", this.historyID);
			SqlBinding.BindAttribute(row, "PersonID", this.personID);
			SqlBinding.BindAttribute(row, "BaseGroupID", this.baseGroupID);
			SqlBinding.BindAttribute(row, "HistoryDate", this.historyDate);
			SqlBinding.BindAttribute(row, "PeriodOrAMPM", this.periodAMPM);
			SqlBinding.BindAttribute(row, "Class", this.classOrReg);
			SqlBinding.BindAttribute(row, "Teacher", this.teacher);
			SqlBinding.BindAttribute(row, "OldMark", this.oldMark);
			SqlBinding.BindAttribute(row, "NewMark", this.newMark);
			SqlBinding.BindAttribute(row, "DateOfChange", this.dateOfChange);
			SqlBinding.BindAttribute(row, "DateOfChange", this.dateAndTimeOfChange);
			SqlBinding.BindAttribute(row, "ChangedByUser", this.changedByUser);
			SqlBinding.BindAttribute(row, "RecordedBy", this.m_RecordedBy);
			SqlBinding.BindAttribute(row, "Method", this.method);
			SqlBinding.BindAttribute(row, "ReasonForChange", this.reasonForChange);
			SqlBinding.BindAttribute(row, "IsLesson", this.isLesson);

			// store the Attendee for later use
			this.attendee = attendee;

			//set student attributes to read only
			this.attendee.DisplayNameAttribute.ReadOnly = true;
			this.attendee.CurrentRegistrationGroupAttribute.ReadOnly = true;
			this.attendee.CurrentYearGroupAttribute.ReadOnly = true;
			this.attendee.UDFAttribute.ReadOnly = true;
			this.attendee.uDFDateAttribute.ReadOnly = true;
			this.attendee.uDFNumberAttribute.ReadOnly = true;
			this.attendee.DateOFBirthAttribute.ReadOnly = true;
			this.attendee.GenderAttribute.ReadOnly = true;
			this.attendee.AdmissionNumberAttribute.ReadOnly = true;
			this.attendee.HouseAttribute.ReadOnly = true;
			this.attendee.SENAttribute.ReadOnly = true;
			this.attendee.BehaviourAttribute.ReadOnly = true;
			this.attendee.GiftedTalentedAttribute.ReadOnly = true;
			this.attendee.AchievementAttribute.ReadOnly = true;
			this.attendee.QuickNoteIndicatorAttribute.ReadOnly = true;
			this.attendee.QuickNoteAttribute.ReadOnly = true;
			this.attendee.BoarderAttribute.ReadOnly = true;
			this.attendee.MedicalConditionIndicatorAttribute.ReadOnly = true;
			this.attendee.InterventionsAttribute.ReadOnly = true;

			// Set history attributes to read only
			this.historyDate.ReadOnly = true;
			this.periodAMPM.ReadOnly = true;
			this.classOrReg.ReadOnly = true;
			this.teacher.ReadOnly = true;
			this.oldMark.ReadOnly = true;
			this.newMark.ReadOnly = true;
			this.dateOfChange.ReadOnly = true;
			this.dateAndTimeOfChange.ReadOnly = true;
			this.changedByUser.ReadOnly = true;
			this.method.ReadOnly = true;
			this.m_RecordedBy.ReadOnly = true;

			// set up descriptions for attributes
			this.periodAMPM.Description = "Period";
			this.classOrReg.Description = "Class";
			this.teacher.Description = "Teacher";
			this.oldMark.Description = "Previous Mark";
			this.newMark.Description = "New Mark";
			this.dateOfChange.Description = "Date of change";
			this.dateAndTimeOfChange.Description = "Date & time of change";
			this.changedByUser.Description = "Changed by";
			this.m_RecordedBy.Description = "Recorded by";
			this.method.Description = "Method";
			this.reasonForChange.Description = "Reason for change";
			// Of the history values that Attributes lists, the reason is the only one this
			// constructor leaves writable, and it is also the only one flagged Required.
			this.reasonForChange.Required = true;
		}
		#endregion

		#region Fields
		/// <summary>
		/// historyID, personID and isLesson are the keys that ToXML writes beside the chosen
		/// reason, so they identify which history row each XML record updates.
		/// </summary>
		private IntegerAttribute historyID;
		private IntegerAttribute personID;
		private IntegerAttribute baseGroupID;
		private DateAttribute historyDate;
		private StringAttribute periodAMPM;
		private StringAttribute classOrReg;
		private StringAttribute teacher;
		private StringAttribute oldMark;
		private StringAttribute newMark;
		private DateAttribute dateOfChange;
		private DateTimeAttribute dateAndTimeOfChange;
		private StringAttribute changedByUser;
		private StringAttribute method;
		/// <summary>
		/// Created by a field initializer, so it exists under both constructors; its domain is
		/// default(InformationDomainEnum) rather than the constructor argument, and its list of
		/// choices comes from AttendanceCache.GetReasonForChanges.
		/// </summary>
		private EntityAttribute reasonForChange = new EntityAttribute(default(InformationDomainEnum), new AbstractCollectionReference(AttendanceCache.GetReasonForChanges));
		private BoolAttribute isLesson;
		/// <summary>
		/// Declared as ATWAttendee although the second constructor takes an ATWReportAttendee; it
		/// is null unless that constructor or the Attendee setter fills it.
		/// </summary>
		private ATWAttendee attendee;
		private StringAttribute m_RecordedBy;
		#endregion

		#region Attributes
		/// <summary>
		/// These expose the attribute objects themselves, so the descriptions, read-only flags and
		/// Required flag set in the second constructor travel with them to whoever reads them.
		/// </summary>
		public IntegerAttribute HistoryIDAttribute
		{
			get
			{
				return this.historyID;
			}
		}
		public IntegerAttribute PersonIDAttribute
		{
			get
			{
				return this.personID;
			}
		}
		public IntegerAttribute BaseGroupIDAttribute
		{
			get
			{
				return this.baseGroupID;
			}
		}
		public DateAttribute HistoryDateAttribute
		{
			get
			{
				return this.historyDate;
			}
		}
		public StringAttribute PeriodAMPMAttribute
		{
			get
			{
				return this.periodAMPM;
			}
		}
		public StringAttribute ClassOrRegAttribute
		{
			get
			{
				return this.classOrReg;
			}
		}
		public StringAttribute TeacherAttribute
		{
			get
			{
				return this.teacher;
			}
		}
		public StringAttribute OldMarkAttribute
		{
			get
			{
				return this.oldMark;
			}
		}
		public StringAttribute NewMarkAttribute
		{
			get
			{
				return this.newMark;
			}
		}
		public DateAttribute DateOfChangeAttribute
		{
			get
			{
				return this.dateOfChange;
			}
		}
		public DateTimeAttribute DateAndTimeOfChangeAttribute
		{
			get
			{
				return this.dateAndTimeOfChange;
			}
		}
		public StringAttribute ChangedByUserAttribute
		{
			get
			{
				return this.changedByUser;
			}
		}
		public StringAttribute RecordedByAttribute
		{
			get
			{
				return this.m_RecordedBy;
			}
		}
		public StringAttribute MethodAttribute
		{
			get
			{
				return this.method;
			}
		}
		public EntityAttribute ReasonForChangeAttribute
		{
			get
			{
				return this.reasonForChange;
			}
		}
		public BoolAttribute IsLessonAttribute
		{
			get
			{
				return this.isLesson;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Each getter returns the bound attribute's Value; none of these has a setter, which
		/// leaves ReasonForChange and Attendee as the only values callers can assign.
		/// </summary>
		public int HistoryID
		{
			get
			{
				return this.historyID.Value;
			}
		}
		public int PersonID
		{
			get
			{
				return this.personID.Value;
			}
		}
		public int BaseGroupID
		{
			get
			{
				return this.baseGroupID.Value;
			}
		}
		public DateTime HistoryDate
		{
			get
			{
				return this.historyDate.Value;
			}
		}
		public string PeriodAMPM
		{
			get
			{
				return this.periodAMPM.Value;
			}
		}
		public string ClassOrReg
		{
			get
			{
				return this.classOrReg.Value;
			}
		}
		public string Teacher
		{
			get
			{
				return this.teacher.Value;
			}
		}
		public string OldMark
		{
			get
			{
				return this.oldMark.Value;
			}
		}
		public string NewMark
		{
			get
			{
				return this.newMark.Value;
			}
		}
		public DateTime DateOfChange
		{
			get
			{
				return this.dateOfChange.Value;
			}
		}
		public DateTime DateAndTimeOfChange
		{
			get
			{
				return this.dateAndTimeOfChange.Value;
			}
		}
		public string ChangedByUser
		{
			get
			{
				return this.changedByUser.Value;
			}
		}
		public string RecordedBy
		{
			get
			{
				return this.m_RecordedBy.Value;
			}
		}
		public string Method
		{
			get
			{
				return this.method.Value;
			}
		}

		public ReasonForChange ReasonForChange
		{
			get
			{
				// The as cast yields null when no reason has been chosen or the stored value is
				// not a ReasonForChange.
				return this.reasonForChange.Value as ReasonForChange;
			}

			set
			{
				this.reasonForChange.Value = value;
			}
		}

		/// <summary>
		/// Setting an attendee here lets Attributes run on a record made by the row-only
		/// constructor, but on this path none of the attendee's attributes are made read-only.
		/// </summary>
		public ATWAttendee Attendee
		{
			get
			{
				return this.attendee;
			}
			set
			{
				this.attendee = value;
			}
		}

		/// <summary>
		/// Is this history from a lesson (true) or a session (false)?
		/// </summary>
		public bool IsLesson
		{
			get
			{
				return this.isLesson.Value;
			}
		}
		#endregion

		#region Methods
		#region Undo functionality
		/// <summary>
		/// HistoryOfChanges.HasChanges calls this for each record, ClearChangedFlags calls
		/// ClearChangeFlag and Undo calls UndoChanges; all three look only at the reason, as it is
		/// the one history value that can be set.
		/// </summary>
		public bool Changed()
		{
			return this.reasonForChange.Changed();
		}
		public virtual void ClearChangeFlag()
		{
			this.reasonForChange.ClearChangeFlag();
		}
		public void UndoChanges()
		{
			this.reasonForChange.UndoChanges();
		}
		#endregion
		#region Serialisation
		/// <summary>
		/// Unchanged records return early, so the shared parameter collects only rows whose reason
		/// was edited. The four values are appended in the same order as GetIDXMLColumnNames, whose
		/// names HistoryOfChanges.ToXML passes to XMLContent.
		/// </summary>
		public void ToXML(DatabaseXMLParameter xmlParameter)
		{
			if(!this.reasonForChange.Changed())
			{
				return;
			}

			xmlParameter.AppendData(
				this.historyID,
				this.personID,
				this.isLesson,
				this.reasonForChange.Value.ID);
		}

		/// <summary>
		/// The names must stay in step with the AppendData order in ToXML; a new array is returned
		/// on each call.
		/// </summary>
		public static string[] GetIDXMLColumnNames()
		{
			string[] idXMLColumnNames = 
				{
					"HistoryID", 
					"PersonID", 
					"IsLesson", 
					"ReasonForChange"
				};
			return idXMLColumnNames;
		}
		#endregion
		#endregion

		#region Implementation of IGetAttributes
		/// <summary>
		/// Builds one grid row: four attendee columns, an optional UDF column, then the history
		/// columns mixed with the remaining attendee columns. Three of them are read-only string
		/// attributes made on each call to hold formatted dates.
		/// </summary>
		AbstractAttribute[] IGetAttributes.Attributes()
		{
			// Reached when the record came from the row-only constructor and Attendee was never
			// set.
			if(this.attendee == null)
			{
				throw new ArgumentNullException("attendee is null");
			}

			AbstractAttribute[] attributes;
			StringAttribute stuDOB = new StringAttribute(InformationDomainEnum.lowGeneral);
			// ToShortDateString formats with the current culture, so the text of this column
			// depends on the machine's regional settings.
			stuDOB.Value = this.attendee.DateOFBirth.ToShortDateString();
			stuDOB.Description = "DOB";
			stuDOB.ReadOnly = true;

			StringAttribute tmpRegDate = new StringAttribute(InformationDomainEnum.lowGeneral);
			// Joins the short register date, a space and the period text, e.g. the short date of
			// the history date followed by " AM".
			tmpRegDate.Value = this.HistoryDate.ToShortDateString() + " " + this.PeriodAMPM.ToString();
			tmpRegDate.Description = "Register Date";
			tmpRegDate.ReadOnly = true;

			StringAttribute tmpDateChanged = new StringAttribute(InformationDomainEnum.lowGeneral);

			// Takes the date and the short time from the date-time reading of the DateOfChange
			// column.
			tmpDateChanged.Value = this.dateAndTimeOfChange.Value.ToShortDateString() + " " + this.dateAndTimeOfChange.Value.ToShortTimeString();
			tmpDateChanged.Description = "Date & time of change";
			tmpDateChanged.ReadOnly = true;

			// Array length follows whether any UDFs are set up. With UDFs, offset becomes 4 and
			// the last index is 4 + 23 = 27, needing 28 slots; without, offset stays 3 and the
			// last index is 3 + 23 = 26, needing 27. This test and the one below must agree.
			if(AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
			{
				attributes = new AbstractAttribute[28];
			}
			else
			{
				attributes = new AbstractAttribute[27];
			}

			int offset = 0;


			// Indices 0 to 3 are fixed: student ID, display name, house and registration group.
			attributes[0] = this.attendee.StudentIDAttribute;
			attributes[1] = this.attendee.DisplayNameAttribute;
			attributes[2] = this.attendee.HouseAttribute;
			attributes[3] = this.attendee.CurrentRegistrationGroupAttribute;
			offset = 3;

			if(AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
			{
				offset = 4;

				// DATE picks the date attribute, the numeric types pick the number attribute and
				// any other type the text attribute; the numeric test is a substring search in the
				// comma-joined text, so INTEGER, DOUBLE and DOUBLE2 all match it.
				if(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType == "DATE")
				{
					attributes[4] = this.attendee.uDFDateAttribute;
				}
				else if("INTEGER,DOUBLE,DOUBLE2".Contains(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType))
				{
					attributes[4] = this.attendee.uDFNumberAttribute;
				}
				else
				{
					attributes[4] = this.attendee.UDFAttribute;
				}
			}
			// From here indices are relative to offset, so offset + 1 is the first slot after the
			// registration group (index 3) or after the UDF (index 4).
			attributes[offset + 1] = tmpRegDate;
			attributes[offset + 2] = this.ClassOrRegAttribute;
			attributes[offset + 3] = this.RecordedByAttribute;
			attributes[offset + 4] = this.OldMarkAttribute;
			attributes[offset + 5] = this.NewMarkAttribute;
			attributes[offset + 6] = this.ChangedByUserAttribute;
			attributes[offset + 7] = tmpDateChanged;
			attributes[offset+8] = this.MethodAttribute;
			attributes[offset+9] = this.ReasonForChangeAttribute;
			attributes[offset + 10] = stuDOB;
			attributes[offset + 11] = this.attendee.GenderAttribute;
			attributes[offset + 12] = this.attendee.CurrentYearGroupAttribute;
			attributes[offset + 13] = this.attendee.AdmissionNumberAttribute;
			attributes[offset + 14] = this.attendee.SENAttribute;
			attributes[offset + 15] = this.attendee.BehaviourAttribute;
			attributes[offset + 16] = this.attendee.GiftedTalentedAttribute;
			attributes[offset + 17] = this.attendee.AchievementAttribute;
			attributes[offset + 18] = this.attendee.QuickNoteIndicatorAttribute;
			attributes[offset + 19] = this.attendee.QuickNoteAttribute;
			attributes[offset + 20] = this.attendee.BoarderAttribute;
			attributes[offset + 21] = this.attendee.MedicalConditionIndicatorAttribute;
			attributes[offset + 22] = this.attendee.InterventionsAttribute;
			attributes[offset + 23] = this.TeacherAttribute;

			return attributes;
		}
		#endregion
	}
}
