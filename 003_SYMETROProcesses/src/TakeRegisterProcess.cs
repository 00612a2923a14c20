namespace SYMETRO.Processes
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;


	using SYMETRO.Entities;
	using SYMETRO.Entities.DinnerMoney;
	using SYMETRO.Entities.InTouch;
	using SYMETRO.Processes.DinnerMoney;

	using Cache = SYMETRO.Entities.Cache;

	/// <summary>
	/// Takes the registers for lessons, sessions, gets attendees on request.
	/// </summary>
	public sealed class TakeRegisterProcess : ProcessBase
	{

		#region Consts

		/// <summary>
		/// This SYMETRO process checks if user has access to Lesson registers.
		/// </summary>
		public const string CONST_LESSON_PROCESSNAME = "TakeRegisterLessonProcess";

		/// <summary>
		/// This SYMETRO process checks if user has access to take session registers.
		/// </summary>
		public const string CONST_SESSION_PROCESSNAME = "TakeRegisterSessionProcess";

		/// <summary>
		/// This SYMETRO process checks if user has access to take DinnerMoney.
		/// </summary>
		public const string CONST_DINNER_MONEY_PROCESSNAME = "TakeDinnerRegister";

		private const string COLUMN_CONFIGURE_XML = "configurationXML";
		private const string COLUMN_VIRTUAL_CLASS_ID = "virtual_base_group_id";
		private const string COLUMN_TIER_ID = "tier_base_group_id";
		private const int TABLE_USER_CONFIGURATION = 0;
		private const int TABLE_VIRTUAL_CLASS = 1;
		private const int TABLE_MY_LIST_ENTRY = 2;
		private const int TABLE_LESSON_PLAN = 3;
		private const int TABLE_MARKSHEET = 4;

		#endregion

		#region Constructor setup

		/// <summary>
		/// Registers the overflow exception type once per process so the database layer can raise
		/// it during saves.
		/// </summary>
		static TakeRegisterProcess()
		{
			// Extra SYMETRO specific exceptions we need to handle.
			SYMETRO.Entities.DatabaseException.RegisteredDatabaseExceptions.Add(typeof(DataBaseExceptionArithmeticOverflow));
		}

		#endregion

		#region Members

		/// <summary>
		/// If this is false then the user does not have a Lesson Monitor licence and therefore we should not show any class that is not a session.
		/// </summary>
		private bool lessonMonitorLicence;

		private SYMETRO.Entities.AttendeeReportCardLinks reportCardLinks;

		private StudentMealTakens mealTakens;

		private ATWAttendees guestStudents = new ATWAttendees();

		private bool showDinnerMoney;

		private AttendanceUserSetupProcess atwUserSetupProcess;

		/// <summary>
		/// A cached copy of the symbol used to indicate that no students are represented in the withdrawal list.
		/// </summary>
		private char noWithdrawalSymbol;

		/// <summary>
		/// Symbol used to mark a student as withdrawn.
		/// </summary>
		private char withdrawalSymbol;

		/// <summary>
		/// A Attribute (virtual) marksheet returned from a SQL call
		/// </summary>
		private GroupMarksheets m_GroupMarksheetDetails;

		private CLPLessonPlanDeliverySummary m_LessonPlanSummary;

		/// <summary>
		/// The virtual Class_ID of the type of user options we are fetching. Neccessary if we are asking for Options based off of a tier/faction's base group ID
		/// </summary>
		private int m_Virtual_Class_ID;

		private int m_Tier_ID;

		/// <summary>
		/// Controls the enabling/disabling of "List" tabs on the take register dialogue
		/// </summary>
		private bool m_AvailableListEntryData;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the Attribute marksheet data that we can show on the take register form.
		/// </summary>
		public GroupMarksheets GroupMarksheetDetails
		{
			get
			{
				return this.m_GroupMarksheetDetails;
			}
		}

		/// <summary>
		/// Gets the Attribute marksheet data that we can show on the take register form.
		/// </summary>
		public CLPLessonPlanDeliverySummary LessonPlanDeliverySummary
		{
			get
			{
				return this.m_LessonPlanSummary;
			}
		}

		/// <summary>
		/// To get the virtual class ID or Faction virtual ID associated with a particular class or tier
		/// </summary>
		public int VirtualClassID
		{
			get
			{
				return this.m_Virtual_Class_ID;
			}
		}

		/// <summary>
		/// Controls the enabling/disabling of "List" tabs on the take register dialogue
		/// </summary>
		public bool AvailableListEntryData
		{
			get
			{
				return this.m_AvailableListEntryData;
			}
		}

		/// <summary>
		/// Gets/sets the delegate that handles write operation.
		/// </summary>
		public Action<string> UIErrorDelegate
		{
			get;
			set;
		}

		/// <summary>
		/// Gets/sets a delegate to display a question to the user.
		/// </summary>
		public Func<string, bool> UIQuestionDelegate
		{
			get;
			set;
		}

		#endregion

		#region Methods

		#region Setup

		/// <summary>
		/// Constructor to create instance of TakeRegisterProcess.
		/// </summary>
		/// <exception cref="ProcessUnavailableException">
		/// If the user does not have the rights to either the lesson process or session process, then a process unavailable
		/// exception is thrown.
		/// </exception>
		public TakeRegisterProcess()
		{
			// If the user does not have the rights to access either the lesson or the session takeregister processes
			// we cannot continue to process this method, as they do not have the rights to be using it.
			if (!SYMETRO.Entities.Cache.ProcessAvailable(CONST_LESSON_PROCESSNAME) && !SYMETRO.Entities.Cache.ProcessAvailable(CONST_SESSION_PROCESSNAME))
			{
				// Either the lesson or the session right is enough; the lesson right alone decides
				// whether lessons appear later.
				throw new ProcessUnavailableException("You do not have rights for this process");
			}

			// Caches are filled before any register load, since attendee attributes read from the
			// group, performance and dinner money caches.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			SYMETRO.Entities.GroupCache.Populate();

			// The next two passes ensure that the current cache for both the group and performance modules
			// are populated.  Certain attributes e.g. Marksheetable or ListEntryAvailable do call outside
			// the Attendance cache so cannot retrieved without the relevant Module Caches being populated.
			SYMETRO.Entities.PerformanceUserOptionsCache.Populate();

			PerformanceCache.Populate(false);

			// Dinner money attributes.
			showDinnerMoney = SYMETRO.Entities.Cache.ProcessVisible(CONST_DINNER_MONEY_PROCESSNAME);
			// The dinner money cache is only filled when that process is visible to the user.
			if (this.showDinnerMoney)
			{
				SYMETRO.Processes.DinnerMoney.Cache.Populate();
			}

			AttendanceCodesProcess.Instance.PopulateValidCodes();

			// Licence for lesson monitor, if the user does not have this then we need to limit the take register to only take
			// Sessions.
			this.lessonMonitorLicence = SYMETRO.Entities.Cache.ProcessAvailable(CONST_LESSON_PROCESSNAME);
		}
		#endregion

		#region DataGrabbing/Saving

		/// <summary>
		/// Gets the list of events for the day together with the default selected event and returns as a datatable
		/// </summary>
		/// <param name="timelineEvent">The event to be default chosen to show attendees for.</param>
		/// <returns>A datatable of events for that day, with the default chosen event first.</returns>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_GetEventsForDay")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private DataTable GetEventsForDay(ATWPeriod timelineEvent)
		{
			if (timelineEvent == null)
			{
				throw new ArgumentNullException("timelineEvent");
			}

			DataTable teachingEvents;
			using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@EventInstanceID", timelineEvent.ID);
				// Without the lesson licence the procedure is asked for sessions only.
				addCommandParameter(dbCommand, "@display_only_sessions", (this.lessonMonitorLicence ? 0 : 1));

				// The initial query made uses the current tier's base group ID in order to find the events, but if the user has only changed the CurrentClass or Tier
				// we are not changing the base groupID in order to ensure that the register comes straight up.
				// As a result we cannot use the current base group ID to find the events for the current tier, we need to have a stored variable that holds
				// the virtual class id and tier id for the result of the cache group, so that we cannot have to call another lookup to find out what the
				// virtual class id/tier id is for the current group, as this was obtained on loading the information for the take register last time.
				if (GroupCache.CurrentTier != null)
				{
					// A tier ID stored by the last configuration load takes precedence so the
					// events match that tier even when the current tier's base group ID was left
					// unchanged; zero means none was stored.
					int tierToCompareTo = this.m_Tier_ID;
					if (tierToCompareTo == 0)
					{
						tierToCompareTo = ((AbstractGroup)GroupCache.CurrentTier).BaseGroupID;
					}

					addCommandParameter(dbCommand, "@tier_id", tierToCompareTo);
				}

				teachingEvents = Cache.CurrentDatabase.RetrieveDataTable(dbCommand);
			}

			// The table is detached from its DataSet so it can be added to the attendee DataSet by
			// the callers; a table cannot belong to two DataSets.
			if (teachingEvents.DataSet != null)
			{
				teachingEvents.DataSet.Tables.Remove(teachingEvents);
			}

			// The name is cleared so adding it to another DataSet does not clash with an existing
			// table name.
			teachingEvents.TableName = string.Empty;

			return teachingEvents;
		}

		/// <summary>
		/// Gets the register data for either a period or a session.
		/// </summary>
		/// <param name="timelineEvent">The timeeline event you want the register data for.</param>
		/// <param name="teacher">The teacher you want the register data for.</param>
		/// <returns>The register data for the specified event and teacher.</returns>
		public IRegisterData GetRegisterData(ATWPeriod timelineEvent, EventTeacher teacher)
		{
			this.setUDFCache();

			// The AttendanceUserOptions are either per tier, or per group. The AttendanceCacheProcess (specifically a method within it
			// that uses the stored procedure above) first fetched the Config.XML, after this we need to check what class_id this should be applied
			// to, so that we can get the right paxarams for the marksheet and list_entry.
			if (timelineEvent == null)
			{
				throw new ArgumentNullException("timelineEvent");
			}

			IRegisterData returnData;
			switch (timelineEvent.EventType)
			{
				case PeriodEventType.Lesson:
					returnData = new PeriodRegisterData(teacher, timelineEvent);
					this.GetPeriodRegisterData(returnData as PeriodRegisterData);
					break;
				case PeriodEventType.Session:
					returnData = new SessionRegisterData(teacher, timelineEvent);
					this.GetSessionRegisterData(returnData as SessionRegisterData);
					break;
				default:
					throw new ArgumentException("Invalid event type.", "timelineEvent");
			}

			return returnData;
		}

		/// <summary>
		/// Takes the passed in data and gets the attendee data for the period.
		/// </summary>
		/// <param name="periodRegisterData">The register data for a period session.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_GetAttendeesForPeriod")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void GetPeriodRegisterData(PeriodRegisterData periodRegisterData)
		{
			using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@EventInstanceID", periodRegisterData.TimelineEvent.ID);
				addCommandParameter(dbCommand, "@BaseGroupID", periodRegisterData.TimelineEvent.BaseGroupID);
				// For an available class the selected teacher is sent, or zero when none is given;
				// otherwise the scheduled person is used.
				int teacherId = periodRegisterData.TimelineEvent.EventActivityType == TimeLineEventTypeEnum.AvailableClass
					? (periodRegisterData.Teacher != null) ? periodRegisterData.Teacher.PersonID : 0
					: periodRegisterData.TimelineEvent.ScheduledPersonID;
				addCommandParameter(dbCommand, "@TeacherID", teacherId);

				// The withdrawal character is only passed when it differs from the cached
				// no-withdrawal symbol, so the procedure's own default applies otherwise.
				if (this.withdrawalSymbol != this.noWithdrawalSymbol)
				{
					addCommandParameter(dbCommand, "@WithdrawalChar", this.withdrawalSymbol);
				}

				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);

				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(dbCommand))
				{
					// The attendee result set ends with four trailing tables; the report card
					// links are the fourth from last, so adding or removing a trailing result set
					// in the procedure shifts this index.
					DataTable link = dataSet.Tables[dataSet.Tables.Count - 4];
					dataSet.Tables.Remove(link);
					this.reportCardLinks = new SYMETRO.Entities.AttendeeReportCardLinks(link, SYMETRO.Entities.InformationDomainEnum.ATTENDANCE_TAKE_REGISTER);

					// Now add back the transform columns
					dataSet.Tables.Add(this.GetEventsForDay(periodRegisterData.TimelineEvent));
					periodRegisterData.Populate(dataSet, true);

					int myGroupStudentColumnFlags = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
					bool showHouseName = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;
					foreach (ATWAttendee attendee in periodRegisterData.Attendees)
					{
						attendee.HouseAttribute.Visible = showHouseName;
						// Each bit of the user's student column flags shows one column: 0x01
						// admission number through 0x1000 interventions; for example a value of
						// 0x05 shows admission number and gender only.
						attendee.AdmissionNumberAttribute.Visible = ((myGroupStudentColumnFlags & 0x01) == 0x01);
						attendee.CurrentYearGroupAttribute.Visible = ((myGroupStudentColumnFlags & 0x02) == 0x02);
						attendee.GenderAttribute.Visible = ((myGroupStudentColumnFlags & 0x04) == 0x04);
						attendee.DateOFBirthAttribute.Visible = ((myGroupStudentColumnFlags & 0x08) == 0x08);
						attendee.SENAttribute.Visible = ((myGroupStudentColumnFlags & 0x10) == 0x10);
						attendee.BehaviourAttribute.Visible = ((myGroupStudentColumnFlags & 0x20) == 0x20);
						attendee.GiftedTalentedAttribute.Visible = ((myGroupStudentColumnFlags & 0x40) == 0x40);
						attendee.AchievementAttribute.Visible = ((myGroupStudentColumnFlags & 0x80) == 0x80);
						attendee.QuickNoteIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x100) == 0x100);
						attendee.BoarderAttribute.Visible = ((myGroupStudentColumnFlags & 0x200) == 0x200);
						attendee.MedicalConditionIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x400) == 0x400);
						// Pupil premium needs both its flag bit and a school region of England;
						// the region is compared by its string form.
						attendee.PupilPremiumIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x800) == 0x800) & (Cache.CurrentSchool.Region.ToString() == RegionEnum.England.ToString());
						attendee.InterventionsAttribute.Visible = ((myGroupStudentColumnFlags & 0x1000) == 0x1000);
					}
				}
			}
		}

		/// <summary>
		/// Takes the passed in data and gets the attendee data for the session.
		/// </summary>
		/// <param name="sessionRegisterData">The register data for a session.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_GetAttendeesForSession")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void GetSessionRegisterData(SessionRegisterData sessionRegisterData)
		{
			using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@EventInstanceID", sessionRegisterData.TimelineEvent.ID);
				addCommandParameter(dbCommand, "@BaseGroupID", sessionRegisterData.TimelineEvent.BaseGroupID);
				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);

				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(dbCommand))
				{
					// The session result set is consumed from the end: guests last, then meal
					// options, then meals taken, each removed before the next read, so the order
					// here must match the procedure's output order.
					DataTable guests = dataSet.Tables[dataSet.Tables.Count - 1];
					dataSet.Tables.Remove(guests);
					this.guestStudents.Clear();
					this.guestStudents.Populate(guests, SYMETRO.Entities.InformationDomainEnum.ATTENDANCE_TAKE_REGISTER);

					DataTable dinnerMealOptions = dataSet.Tables[dataSet.Tables.Count - 1];
					dataSet.Tables.Remove(dinnerMealOptions);

					if (this.showDinnerMoney)
					{
						// Update the data in the cache (which in the case will add a meal that this particular LastXML doesn't expect).
						SYMETRO.Entities.DinnerMoney.Cache.MealOptions.AddOrUpdate(dinnerMealOptions);
					}

					DataTable dinnerMealTaken = dataSet.Tables[dataSet.Tables.Count - 1];
					dataSet.Tables.Remove(dinnerMealTaken);
					// Without dinner money the meals-taken table is still removed so the indexes
					// that follow stay aligned, but an empty collection is kept instead.
					this.mealTakens = this.showDinnerMoney ? new StudentMealTakens(dinnerMealTaken) : new StudentMealTakens();

					// After the three trailing tables above are removed, the report card links sit
					// third from the end of what remains.
					DataTable link = dataSet.Tables[dataSet.Tables.Count - 3];
					dataSet.Tables.Remove(link);
					this.reportCardLinks = new SYMETRO.Entities.AttendeeReportCardLinks(link, SYMETRO.Entities.InformationDomainEnum.ATTENDANCE_TAKE_REGISTER);

					// Now add back the transform columns
					dataSet.Tables.Add(this.GetEventsForDay(sessionRegisterData.TimelineEvent));
					sessionRegisterData.Populate(dataSet, true);

					// Attendees need to be sorted...
					ArrayList sortAttributes = new ArrayList();
					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
					{
						// Use the current year group of a student as the first sort criteria.
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_YEAR_GROUP);
					}

					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
					{
						// Useful for pastoral XV by gender tutor groups.
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_GENDER);
					}

					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
					{
						// We have a Date of Birth column so a good sort might be on DOB rather than name...
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_DATE_OF_BIRTH);
					}

					// Now for the name matching criteria
					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)
					{
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_PREFERRED_SURNAME);
					}

					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)
					{
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_SURNAME);
					}

					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)
					{
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_PREFERRED_FORENAME);
					}

					if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)
					{
						sortAttributes.Add(AttendeeOrderComparer.OrderStudents.ORDER_BY_FORENAME);
					}

					AttendeeOrderComparer attendeeOrderComparer = new AttendeeOrderComparer(sortAttributes);
					sessionRegisterData.Attendees.Sort(attendeeOrderComparer);
					this.guestStudents.Sort(attendeeOrderComparer);

					int myGroupStudentColumnFlags = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
					bool showHouseName = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;

					// Write access to the register is now controlled with column security by passing UD-SIMSPIX-ATTENDANCE-TAKE_REGISTER
					// from the client context
					foreach (ATWAttendee attendee in sessionRegisterData.Attendees)
					{
						attendee.HouseAttribute.Visible = showHouseName;
						attendee.AdmissionNumberAttribute.Visible = ((myGroupStudentColumnFlags & 0x01) == 0x01);
						attendee.CurrentYearGroupAttribute.Visible = ((myGroupStudentColumnFlags & 0x02) == 0x02);
						attendee.GenderAttribute.Visible = ((myGroupStudentColumnFlags & 0x04) == 0x04);
						attendee.DateOFBirthAttribute.Visible = ((myGroupStudentColumnFlags & 0x08) == 0x08);
						attendee.SENAttribute.Visible = ((myGroupStudentColumnFlags & 0x10) == 0x10);
						attendee.BehaviourAttribute.Visible = ((myGroupStudentColumnFlags & 0x20) == 0x20);
						attendee.GiftedTalentedAttribute.Visible = ((myGroupStudentColumnFlags & 0x40) == 0x40);
						attendee.AchievementAttribute.Visible = ((myGroupStudentColumnFlags & 0x80) == 0x80);
						attendee.QuickNoteIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x100) == 0x100);
						attendee.BoarderAttribute.Visible = ((myGroupStudentColumnFlags & 0x200) == 0x200);
						attendee.MedicalConditionIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x400) == 0x400);
						attendee.PupilPremiumIndicatorAttribute.Visible = ((myGroupStudentColumnFlags & 0x800) == 0x800) & (Cache.CurrentSchool.Region.ToString() == RegionEnum.England.ToString());
						attendee.InterventionsAttribute.Visible = ((myGroupStudentColumnFlags & 0x1000) == 0x1000);
					}
				}
			}
		}

		/// <summary>
		/// Save the register data to the timelineevent to the teacher.
		/// </summary>
		/// <param name="data">The data to be saved.</param>
		/// <param name="saveEnum">An enum indicating whether this save was triggered by SYMETRO or an external caller.</param>
		/// <returns>True if we do save the data, false if there is no data to save.</returns>
		public bool SaveRegisterData(IRegisterData data, TakeRegisterSaveEnum saveEnum)
		{
			return this.SaveRegisterData(data, null, saveEnum);
		}

		/// <summary>
		/// Save the register data to the timelineevent to the teacher.
		/// </summary>
		/// <param name="data">The data to be saved.</param>
		/// <returns>True if we do save the data, false if there is no data to save.</returns>
		public bool SaveRegisterData(IRegisterData data)
		{
			return this.SaveRegisterData(data, null, TakeRegisterSaveEnum.SYMETRO);
		}

		/// <summary>
		/// Save the register data to the timelineevent to the teacher.
		/// </summary>
		/// <param name="data">The data to be saved.</param>
		/// <param name="mealData">The meal data attached to the register, for the session only.</param>
		/// <returns>True if we do save the data, false if there is no data to save.</returns>
		public bool SaveRegisterData(IRegisterData data, StudentMealTakens mealData)
		{
			return this.SaveRegisterData(data, mealData, TakeRegisterSaveEnum.SYMETRO);
		}

		/// <summary>
		/// Save the register data to the timelineevent to the teacher.
		/// </summary>
		/// <param name="data">The data to be saved.</param>
		/// <param name="mealData">The meal data attached to the register, for the session only.</param>
		/// <param name="saveEnum">An enum indicating whether this save was triggered by SYMETRO or an external caller.</param>
		/// <returns>True if we do save the data, false if there is no data to save.</returns>
		/// <exception cref="ArgumentNullException">
		/// If the data parameter is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// If the data parameter contains a mark set to blank.
		/// </exception>
		/// <exception cref="DataBaseExceptionArithmeticOverflow">
		/// If the differences in the xml resulted in a value that is too high or too low for a data column.
		/// </exception>
		public bool SaveRegisterData(IRegisterData data, StudentMealTakens mealData, TakeRegisterSaveEnum saveEnum)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			// Blank marks are rejected before any XML is built, so nothing is written for such
			// data.
			if (data.ContainsBlankMarks == true)
			{
				throw new ArgumentException("Can not save a data which contains blank marks.", "data");
			}

			// There might be changes in the data, when you call this method. In that either of them or both can have changes
			// So, we have to check what to update in the database.
			SYMETROXmlDocument lessonChangesXmlDocument = new SYMETROXmlDocument();
			SYMETROXmlDocument sessionChangesXmlDocument = new SYMETROXmlDocument();
			string mealXML = (mealData == null) ? null : mealData.GetStudentMealTakenSaveXMLContent();

			// SerializeChanges fills both documents; a false result means no changes, and the
			// method returns false without touching the database even if meal data was given.
			if (data.SerializeChanges(lessonChangesXmlDocument, sessionChangesXmlDocument) == true)
			{
				try
				{
					using (DatabaseTransaction dbTrans = new DatabaseTransaction(Cache.CurrentDatabase))
					{
						// Lesson marks are changed
						if ((lessonChangesXmlDocument.DocumentElement != null && lessonChangesXmlDocument.DocumentElement.ChildNodes.Count > 0))
						{
							this.SaveLessonMarks(lessonChangesXmlDocument, saveEnum);
						}
						
						// Session marks are changed
						if ((sessionChangesXmlDocument.DocumentElement != null && sessionChangesXmlDocument.DocumentElement.ChildNodes.Count > 0) || mealXML != null)
						{
							this.SaveSessionMarks(sessionChangesXmlDocument, mealXML, saveEnum);
						}

						// Both saves share this transaction; leaving the using block without
						// reaching Commit discards lesson and session changes together.
						dbTrans.Commit();
					}
				}
				catch (DataBaseExceptionArithmeticOverflow)
				{
					// Passed up the line, changes never committed due to using statement.
					throw;
				}

				// After a successful save the UDF cache and register data are reloaded so the
				// caller sees the stored state.
				this.setUDFCache();

				// Update the current register data with the saved xml.
				if (data is PeriodRegisterData)
				{
					this.GetPeriodRegisterData((PeriodRegisterData)data);
				}
				else if (data is SessionRegisterData)
				{
					this.GetSessionRegisterData((SessionRegisterData)data);
				}

				return true;
			}
			else
			{
				// No changes
				return false;
			}
		}

		/// <summary>
		/// Saves the attendee changes only to the database.
		/// </summary>
		/// <param name="lessonMarks">The changes that need saving.</param>
		/// <param name="saveEnum">An enum indicating whether this save was triggered by SYMETRO or an external caller.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_SaveLessonMarks")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SaveLessonMarks(SYMETROXmlDocument lessonMarks, TakeRegisterSaveEnum saveEnum)
		{
			using (System.Data.IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@LessonMarks", lessonMarks.OuterXml);
				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);
				// The enum value is sent as 0 for the application and 1 for an external caller.
				addCommandParameter(dbCommand, "@CalledBy3rdParty", Convert.ToInt32(saveEnum));
				SYMETRO.Entities.Cache.CurrentDatabase.ExecuteNoResult(dbCommand);
			}
		}

		/// <summary>
		/// Saves the session changes only to the database.
		/// </summary>
		/// <param name="sessionMarks">The changes that need saving.</param>
		/// <param name="mealsXml">The meal changes that need saving.</param>
		/// <param name="saveEnum">An enum indicating whether this save was triggered by SYMETRO or an external caller.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_SaveSessionMarks")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SaveSessionMarks(SYMETROXmlDocument sessionMarks, string mealsXml,TakeRegisterSaveEnum saveEnum)
		{
			using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@MarksXML", sessionMarks.OuterXml);
				addCommandParameter(dbCommand, "@MealsXML", mealsXml);
				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);
				addCommandParameter(dbCommand, "@CalledBy3rdParty", Convert.ToInt32(saveEnum));
				Cache.CurrentDatabase.ExecuteNoResult(dbCommand);
			}
		}

		/// <summary>
		/// Adds a student to the passed in register data.
		/// </summary>
		/// <param name="registerData">The base group to pass to the database.</param>
		/// <param name="studentToAdd">The student to be added.</param>
		/// <exception cref="ArgumentNullException">
		/// Either the registerData or the studentToAdd parameters are null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The registerData is an invalid type.
		/// </exception>
		public void AddStudent(IRegisterData registerData, StudentSummary studentToAdd)
		{
			if (registerData == null)
			{
				throw new ArgumentNullException("registerData");
			}

			if (studentToAdd == null)
			{
				throw new ArgumentNullException("studentToAdd");
			}

			if (registerData is PeriodRegisterData)
			{
				this.AddPeriodStudent((PeriodRegisterData)registerData, studentToAdd);
			}
			else if (registerData is SessionRegisterData)
			{
				// The session overload is picked by the argument's static type, despite the shared
				// method name.
				this.AddPeriodStudent((SessionRegisterData)registerData, studentToAdd);
			}
			else
			{
				throw new ArgumentException("Invalid register data kind.");
			}
		}

		/// <summary>
		/// Takes the passed in register data and the passed in student and adds the student to the period.
		/// </summary>
		/// <param name="registerData">The register data to add the student to.</param>
		/// <param name="studentToAdd">The student data to add to the register.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_GetExtraNameInfoForPeriod")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddPeriodStudent(PeriodRegisterData registerData, StudentSummary studentToAdd)
		{
			using (System.Data.IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@EventInstanceID", registerData.TimelineEvent.ID);
				addCommandParameter(dbCommand, "@TeacherID", (registerData.Teacher != null) ? registerData.Teacher.PersonID : 0);
				addCommandParameter(dbCommand, "@BaseGroupID", registerData.TimelineEvent.BaseGroupID);
				addCommandParameter(dbCommand, "@StudentID", studentToAdd.ID);
				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);

				DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				registerData.Populate(dataSet, false);
			}
		}

		/// <summary>
		/// Takes the passed in register data and the passed in student and adds the student to the session.
		/// </summary>
		/// <param name="registerData">The register data to add the student to.</param>
		/// <param name="studentToAdd">The student data to add to the register.</param>
		[DatabaseCommandAttribute("symetro.att_pix_TakeRegister_GetExtraNameInfoForSession")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddPeriodStudent(SessionRegisterData registerData, StudentSummary studentToAdd)
		{
			using (System.Data.IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@EventInstanceID", registerData.TimelineEvent.ID);
				addCommandParameter(dbCommand, "@BaseGroupID", registerData.TimelineEvent.BaseGroupID);
				addCommandParameter(dbCommand, "@StudentID", studentToAdd.ID);
				addCommandParameter(dbCommand, "@UserID", Cache.CurrentUser.UserID);

				DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(dbCommand);

				// The meals-taken table comes last and must be removed before Populate, whether or
				// not dinner money is shown.
				DataTable mealTaken = dataSet.Tables[dataSet.Tables.Count - 1];
				dataSet.Tables.Remove(mealTaken);

				if (this.showDinnerMoney)
				{
					// This adds to the collection loaded by the last session fetch, so a session
					// register must have been loaded first.
					this.mealTakens.Add(mealTaken, false);
				}

				registerData.Populate(dataSet, false);
			}
		}

		/// <summary>
		/// Get the configuration xml for the passed in group.
		/// </summary>
		/// <param name="userID">The user's ID to check the attendance permissions for.</param>
		/// <param name="baseGroupID">The base group's ID to check the attendance permissions for.</param>
		/// <param name="groupXML">The xml containing the teams/class/tiers.</param>
		/// <param name="categoryXML">The xml containing the categories.</param>
		/// <param name="effectiveDate">The effective date of the attendance permissions.</param>
		/// <returns>The permissions for the attendance created.</returns>
		[DatabaseCommandAttribute("symetro.att_pix_Get_Group_Configuration")]
		public string GetUserGroupConfiguration(int userID, int baseGroupID, string groupXML, string categoryXML, DateTime effectiveDate)
		{
			string configurationXML = "";
			// With no performance module ID the module defaults to zero, the same value used for
			// exams below.
			int moduleID = (SYMETRO.Entities.PerformanceCache.AMModule.IDAttribute.IsNull == false) ? SYMETRO.Entities.PerformanceCache.AMModule.IDAttribute.Value : 0;

			SYMETRO.Entities.UserOption userOption = SYMETRO.Entities.PerformanceUserOptionsCache.UserOption;

			if (userOption.ViewExams.Value && userOption.ExamsAvailable.Value)
			{
				// 0 is the "Exam" module on the A&M options table.
				moduleID = 0;
			}

			using (System.Data.IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@user_id", userID);
				addCommandParameter(dbCommand, "@base_group_id", baseGroupID);
				addCommandParameter(dbCommand, "@groupXML", groupXML);
				addCommandParameter(dbCommand, "@category_XML", categoryXML);
				addCommandParameter(dbCommand, "@effective_date", effectiveDate.Date);
				addCommandParameter(dbCommand, "@moduleID", moduleID);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(dbCommand))
				{
					// Result sets are read by fixed position: configuration, virtual class, list
					// entry count, lesson plan, marksheet; each is read only when present.
					if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[TABLE_USER_CONFIGURATION].Rows.Count > 0))
					{
						configurationXML = ds.Tables[TABLE_USER_CONFIGURATION].Rows[0][COLUMN_CONFIGURE_XML].ToString();
					}

					if ((ds != null) && (ds.Tables.Count > TABLE_VIRTUAL_CLASS))
					{
						// The first row is read without a row-count check, so this table must hold
						// at least one row whenever it is returned.
						this.m_Virtual_Class_ID = (int)ds.Tables[TABLE_VIRTUAL_CLASS].Rows[0][COLUMN_VIRTUAL_CLASS_ID];
						this.m_Tier_ID = (int)ds.Tables[TABLE_VIRTUAL_CLASS].Rows[0][COLUMN_TIER_ID];

						// A virtual class ID of zero falls back to the requested base group ID.
						if (this.m_Virtual_Class_ID == 0)
						{
							this.m_Virtual_Class_ID = baseGroupID;
						}
					}

					// The list tabs flag keeps its previous value when this table is missing or
					// empty.
					if ((ds != null) && (ds.Tables.Count > TABLE_MY_LIST_ENTRY) && (ds.Tables[TABLE_MY_LIST_ENTRY].Rows.Count > 0))
					{
						int readersAtMyGroup = (int)ds.Tables[TABLE_MY_LIST_ENTRY].Rows[0][0];
						this.m_AvailableListEntryData = readersAtMyGroup > 0;
					}

					// The lesson plan and marksheet are reset on every call so stale values from a
					// prior group are not kept.
					this.m_LessonPlanSummary = null;
					if ((ds != null) && (ds.Tables.Count > TABLE_LESSON_PLAN) && (ds.Tables[TABLE_LESSON_PLAN].Rows.Count > 0))
					{
						this.m_LessonPlanSummary = new CLPLessonPlanDeliverySummary(ds.Tables[TABLE_LESSON_PLAN].Rows[0]);
					}

					this.m_GroupMarksheetDetails = new GroupMarksheets();

					if ((ds != null) && (ds.Tables.Count > TABLE_MARKSHEET))
					{
						this.m_GroupMarksheetDetails.Populate(ds.Tables[TABLE_MARKSHEET], SYMETRO.Entities.InformationDomainEnum.READ_ONLY);
					}
				}
			}

			return configurationXML;
		}

		/// <summary>
		/// Get the lesson plan for a class for a given date and return the first lesson found.
		/// </summary>
		/// <param name="classID">The base group ID of the class for which we want the lesson plan delivery.</param>
		/// <param name="effectiveDate">The date we want the lesson plan for.</param>
		/// <returns>CLPLessonPlanDeliverySummary item containing details of the lesson, or null.</returns>
		[DatabaseCommandAttribute("symetro.clp_pix_CLPLessonPlanBrowser_Browse")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CLPLessonPlanDeliverySummary GetLessonPlan(int classID, DateTime effectiveDate)
		{
			using (IDbCommand dbCommand = this.createDatabaseCommandFromAttribute())
			{
				dbCommand.CommandType = CommandType.StoredProcedure;

				addCommandParameter(dbCommand, "@person_id", Cache.CurrentUser.PersonID);
				addCommandParameter(dbCommand, "@class_id", classID);
				// The wildcard values leave subject and planning cohort unfiltered; only the first
				// row returned is used.
				addCommandParameter(dbCommand, "@subject", "%");
				addCommandParameter(dbCommand, "@planning_cohort", "%");
				addCommandParameter(dbCommand, "@effective_date", effectiveDate);

				using (DataTable lessonPlan = Cache.CurrentDatabase.RetrieveDataTable(dbCommand))
				{
					if ((lessonPlan != null) && (lessonPlan.Rows.Count > 0))
					{
						return new CLPLessonPlanDeliverySummary(lessonPlan.Rows[0]);
					}
					else
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Gets the report card link for a specific attendee.
		/// </summary>
		/// <param name="attendee">The attendee to get the report card link for.</param>
		/// <returns>Returns an <see cref="AttendeeReportCardLink">Attendee Report Card Link</see> for the attendee specified.</returns>
		public SYMETRO.Entities.AttendeeReportCardLink GetReportCardForAttendee(ATWAttendee attendee)
		{
			// Report card links are set only by a register load, so this needs a prior
			// GetRegisterData or ReloadData call.
			return this.reportCardLinks.AttendeeReportCardLink(attendee.ID);
		}

		/// <summary>
		/// Gets the <see cref="SYMETRO.Entities.DinnerMoney.StudentMealTakens">collection</see> of the meals taken during the session.
		/// </summary>
		/// <value>Collection of meals taken during the register.</value>
		public StudentMealTakens GetMealTakens
		{
			get
			{
				return this.mealTakens;
			}
		}
		/// <summary>
		/// Gets the <see cref="SYMETRO.Entities.ATWAttendees">collection</see> of guest students invited to the daily session.
		/// </summary>
		/// <value>Collection of guest students invited to the daily session.</value>
		public ATWAttendees GetGuestStudents
		{
			get
			{
				return this.guestStudents;
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Gets/sets the withdrawal symbol.
		/// </summary>
		/// <value>A <see cref="char">char</see> representing a symbol for withdrawal.</value>
		public char WithdrawalSymbol
		{
			get
			{
				return this.withdrawalSymbol;
			}
			set
			{
				this.withdrawalSymbol = value;
			}
		}

		/// <summary>
		/// Toggles the mark to the next state.  It will not toggle if the mark is read only.
		/// </summary>
		/// <param name="mark">The mark to toggle.</param>
		public void ToggleMarks(SYMETRO.Entities.MarkBase mark)
		{
			if (mark.ReadOnly == false)
			{
				// Toggles between a present and an absent.
				if ((mark.Mark == "/") || (mark.Mark == "\\"))
				{
					mark.Mark = "N";
				}
				else
				{
					if (mark.Mark == "N")
					{
						mark.Mark = "-";
					}
					else
					{
						mark.Mark = "/";
					}
				}
			}
		}
		#endregion
		#region Behaviour/achievement managerial methods

		/// <summary>
		/// Save the behaviour data coming in from the period take register form.
		/// </summary>
		/// <param name="behaviourXml">The behaviour data xml for saving.</param>
		/// <param name="behaviourStudentXml">The behaviour student data xml for saving.</param>
		/// <param name="behaviourStaffXml">The behaviour staff data xml for saving.</param>
		/// <returns>The behaviour id created after saving the data.</returns>
		[DatabaseCommandAttribute("symetro.sta_pix_BehaviourIncidentDetail_save")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int SaveBehaviourForPeriod(string behaviourXml, string behaviourStudentXml, string behaviourStaffXml)
		{
			int behaviourID = 0;
			// The procedure is run and committed before the result is read; the ID is only taken
			// from the second table when more than two tables come back.
			using (DatabaseTransaction dbTransaction = new DatabaseTransaction())
			{
				IDbCommand dbCommand = this.createDatabaseCommandFromAttribute();

				dbCommand.CommandType = CommandType.StoredProcedure;
				addCommandParameter(dbCommand, "@behaviour_data", behaviourXml);
				addCommandParameter(dbCommand, "@staff_data", behaviourStaffXml);
				addCommandParameter(dbCommand, "@student_data", behaviourStudentXml);

				DataSet resultset = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				dbTransaction.Commit();

				// Returns zero when the expected ID row is missing.
				if ((resultset.Tables.Count > 2) && (resultset.Tables[1].Rows.Count > 0))
				{
					IntegerAttribute behaviourIdAttribute = new IntegerAttribute(InformationDomainEnum.READ_ONLY);
					SYMETRO.Entities.SqlBinding.BindAttribute(resultset.Tables[1].Rows[0], "id", behaviourIdAttribute);

					behaviourID = behaviourIdAttribute.Value;
				}
			}

			return behaviourID;
		}

		/// <summary>
		/// Save the achievement data coming in from the period take register form.
		/// </summary>
		/// <param name="achievementXml">The achievement data xml for saving.</param>
		/// <param name="achievementStudentXml">The achievement student data xml for saving.</param>
		/// <param name="achievementStaffXml">The achievement staff data xml for saving.</param>
		/// <returns>The achievement id created after saving the data.</returns>
		[DatabaseCommandAttribute("symetro.sta_pix_save_achievement_details")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int SaveAchievementForPeriod(string achievementXml, string achievementStudentXml, string achievementStaffXml)
		{
			int achievementID = 0;
			using (DatabaseTransaction dbTransaction = new DatabaseTransaction())
			{
				IDbCommand dbCommand = this.createDatabaseCommandFromAttribute();

				dbCommand.CommandType = CommandType.StoredProcedure;
				addCommandParameter(dbCommand, "@achievement_data", achievementXml);
				addCommandParameter(dbCommand, "@staff_data", achievementStaffXml);
				addCommandParameter(dbCommand, "@student_data", achievementStudentXml);

				DataSet resultset = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(dbCommand);
				dbTransaction.Commit();

				// Unlike the behaviour save, two tables are enough here for the ID to be read.
				if ((resultset.Tables.Count > 1) && (resultset.Tables[1].Rows.Count > 0))
				{
					IntegerAttribute achievementIdAttribute = new IntegerAttribute(InformationDomainEnum.READ_ONLY);
					SYMETRO.Entities.SqlBinding.BindAttribute(resultset.Tables[1].Rows[0], "id", achievementIdAttribute);

					achievementID = achievementIdAttribute.Value;
				}
			}

			return achievementID;
		}

		/// <summary>
		/// Check and process the behaviour for In Touch.
		/// </summary>
		/// <param name="behaviourID">The behaviour ID to check for alert type.</param>
		public void ProcessInTouchBehaviourAlerts(int behaviourID)
		{
			// Alerts are only sent when the setting is exactly "T".
			if (Cache.Settings["InTouchLicensed"] != "T")
			{
				return;
			}

			if (SYMETRO.Entities.AttendanceCache.InstantiateSendBehaviourAlertMessages != null)
			{
				using (ISendBehaviourAlertMessages sendBehaviourAlertMessages = SYMETRO.Entities.AttendanceCache.InstantiateSendBehaviourAlertMessages())
				{
					sendBehaviourAlertMessages.UIErrorDelegate = this.UIErrorDelegate;
					sendBehaviourAlertMessages.UIQuestionDelegate = this.UIQuestionDelegate;

					// Parameter1 is the behavior incident ID, Parameter2 is for In Touch message sending (for debug) enabled/disabled per behavior incident.
					Dictionary<int, bool> achievementIDs = new Dictionary<int, bool>() { { behaviourID, false } };
					sendBehaviourAlertMessages.SendMessagesByInTouch(achievementIDs);
				}
			}
		}

		/// <summary>
		/// Check and process the achievement for In Touch.  This needs to include self-perpetuating alerts for cumulative
		/// high point total alerts.
		/// </summary>
		/// <param name="achievementID">The behaviour ID to check for alert type.</param>
		/// <param name="studentIDs">The collection student IDs of attendees.</param>
		public void ProcessInTouchAchievementAlerts(int achievementID, int[] studentIDs)
		{
			if (Cache.Settings["InTouchLicensed"] != "T")
			{
				return;
			}

			if (SYMETRO.Entities.AttendanceCache.InstantiateSendAchievementAlertMessages != null)
			{
				using (ISendAchievementAlertMessages sendAchievementAlertMessages = SYMETRO.Entities.AttendanceCache.InstantiateSendAchievementAlertMessages())
				{
					sendAchievementAlertMessages.UIErrorDelegate = this.UIErrorDelegate;
					sendAchievementAlertMessages.UIQuestionDelegate = this.UIQuestionDelegate;

					// The parameter2 below is set to false as we can not let the message sending debugging form appear mid flow.
					// Parameter1 is the achievement ID, Parameter2 is for In Touch message sending (for debug) enabled/disabled per achievement.
					Dictionary<int, bool> achievementIDs = new Dictionary<int, bool>() { { achievementID, false } };
					sendAchievementAlertMessages.SendMessagesByInTouch(achievementIDs);
				}
			}

			// Cumulative alerts are checked separately for the given students, even when the
			// single achievement alert factory is absent.
			if (SYMETRO.Entities.AttendanceCache.InstantiateSendCumulativeAchievementAlertMessages != null)
			{
				using (SYMETRO.Entities.InTouch.ISendCumulativeAchievementAlertMessages message = SYMETRO.Entities.AttendanceCache.InstantiateSendCumulativeAchievementAlertMessages())
				{
					message.UIErrorDelegate = this.UIErrorDelegate;
					message.CheckAndSendFor(studentIDs);
				}
			}
		}
		#endregion

		/// <summary>
		/// Reloads the passed in iregisterdata.
		/// </summary>
		/// <param name="data">The iregisterdata.</param>
		public void ReloadData(IRegisterData data)
		{
			this.setUDFCache();

			// Update the current register data with the saved xml.
			if (data is PeriodRegisterData)
			{
				this.GetPeriodRegisterData((PeriodRegisterData)data);
				return;
			}

			if (data is SessionRegisterData)
			{
				this.GetSessionRegisterData((SessionRegisterData)data);
			}
		}

		/// <summary>
		/// Clears old and adds current columns to the AttendanceCache UDF collection.
		/// </summary>
		private void setUDFCache()
		{
			// A fresh setup process is built and populated each time, so UDF columns reflect the
			// current settings on every load.
			this.atwUserSetupProcess = new AttendanceUserSetupProcess();
			this.atwUserSetupProcess.Populate();

			AttendanceCache.Instance.AtwUserSetup.UDFs = this.atwUserSetupProcess.ATWUserSetup.UDFs;
		}
		#endregion

		/// <summary>
		/// Specifies the overriding calling behaviour of the Save process that we are operating under.  If this value is left at the default
		/// of 0, then the Save process is default SYMETRO behaviour - if a value is set as 1, then we are operating as a third party library and
		/// as such we will not use in database logging for catching exceptions and passing messages up to that third party library.
		/// </summary>
		public enum TakeRegisterSaveEnum
		{
			/// <summary>
			/// Indicates that this save was made by the SYMETRO application.
			/// </summary>
			SYMETRO = 0,
			/// <summary>
			/// Indicates that this save was made by a request from another source/Library for SYMETRO functionality.
			/// </summary>
			External = 1
		}
	}
}
