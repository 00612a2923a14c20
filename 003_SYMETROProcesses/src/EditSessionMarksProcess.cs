/*
 * Loads, edits and saves attendance marks for sessions and lessons over a date range and browser
 * scope. Populate runs one stored procedure that returns nine tables and fills the attendee, mark,
 * session, exceptional-circumstance, meal and guest-student collections from fixed table
 * positions. It then appends exceptional-circumstance descriptions to EC marks, sorts the lists
 * for registration-group scope and sets which student columns are visible. SaveChanges sends
 * changed marks and meal takens as XML to a save procedure inside a transaction, and CommitChanges
 * then moves the undo baseline so that UndoChanges reverts to it. Dinner-money data is loaded only
 * when that process is visible, and SaveChanges needs the collections that Populate creates.
 */
using System;
using System.Data;
using Cache = SYMETRO.Entities.Cache;

using SYMETRO.Entities;

using SYMETRO.Entities.DinnerMoney;

using System.Collections;

namespace SYMETRO.Processes
{
	#region EditSessionMarksProcess
	//=========================================================================
	/// <summary>
	/// Used to edit the marks for Sessions and Lessons within a given date range
	/// </summary>
	public sealed class EditSessionMarksProcess : AbstractProcess
	{
		public const string CONST_SESSION_PROCESSNAME = "EditSessionMarksProcess";
		/// <summary>
		/// Process name passed to Cache.ProcessVisible in the constructor to decide whether
		/// dinner-money data is loaded, merged and sorted.
		/// </summary>
		public const string CONST_DINNER_MONEY_PROCESSNAME = "TakeDinnerRegister";

		// Fixed index positions of the tables that are returned from the database.
		private const int TABLE_ATTENDEES = 0;
		/// <summary>
		/// Positions of the result sets returned by att_pix_EditSessionMarks_Populate; Populate
		/// reads each table by these indexes.
		/// </summary>
		private const int TABLE_SESSION_MARKS = 1;
		private const int TABLE_SESSIONS = 2;
		private const int TABLE_ATTENDEES_WITH_N = 3;
		private const int TABLE_EXCEPTIONAL_CIRCUMSTANCE = 4;
		private const int TABLE_EXCEPTIONAL_CIRCUMSTANCE_STUDENTS = 5;
		private const int TABLE_MEAL_TAKENS = 6;
		private const int TABLE_MEAL_OPTIONS = 7;
		private const int TABLE_GUEST_STUDENTS = 8;
		/// <summary>
		/// Populate throws InvalidOperationException unless exactly this many tables come back, so
		/// a change to the procedure's result sets must be matched here.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 9;
		/// <summary>
		/// Shown as a status message when the range overlaps an archived year but the load still
		/// goes ahead.
		/// </summary>
		private const string ARCHIVED_MARKS_MESSAGE = "The date you have selected falls within an archived attendance year."; 

		/// <summary>
		/// Runs once, when the type is first used, and adds the dinner-money arithmetic overflow
		/// type to DatabaseException.RegisteredDatabaseExceptions; SaveChanges rethrows that type
		/// unchanged.
		/// </summary>
		static EditSessionMarksProcess()
		{
			SYMETRO.Entities.DatabaseException.RegisteredDatabaseExceptions.Add(typeof(SYMETRO.Processes.DinnerMoney.DataBaseExceptionArithmeticOverflow));
		}
		private ATWAttendees attendees = null;
		/// <summary>
		/// Created once and then cleared and refilled on each Populate, so callers holding the
		/// GuestStudents reference see the new rows.
		/// </summary>
		private ATWAttendees guestStudents = new ATWAttendees();

		private EditSessionMarks sessionMarks = null;
		private SessionEventInstances sessions = null;
		private ATWAttendees attendeesWithN = null;
		/// <summary>
		/// Created here so that the getters return non-null collections before the first Populate;
		/// initialiseCollections replaces both.
		/// </summary>
		private ExceptionalCircumstances exceptionalCircumstances = new ExceptionalCircumstances(AttendanceCache.CODE_DOMAIN);
		private ExceptionalCircumstanceByStudents studentsWithEC = new ExceptionalCircumstanceByStudents(AttendanceCache.CODE_DOMAIN);
		private StudentMealTakens mealTakens = null;
		private bool showDinnerMoney = false;

		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor. Uses cached informations for variables currently defined as static
		/// </summary>
		public EditSessionMarksProcess()
		{
			// The attendance cache is filled only when a current database is set.
			if(Entities.Cache.CurrentDatabase != null)
			{
				AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			}

			showDinnerMoney = Entities.Cache.ProcessVisible(EditSessionMarksProcess.CONST_DINNER_MONEY_PROCESSNAME);
			if(showDinnerMoney)
			{
				DinnerMoney.Cache.Populate();
			}					
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Populate the list of students and their session marks
		/// </summary>
		/// <param name="dras">Date range and browser scope</param>
		/// <param name="lessons">Lessons switch</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_EditSessionMarks_Populate")]		
		public void Populate(DateRangeAndScope dras, int lessons)
		{
			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandTimeout = 120;
				DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", dras.ToXML().OuterXml);
				DatabaseCommandCreator.addCommandParameter(command, "@lessons", lessons);
				
				// Fresh collections are created before any early return, so when the archive check
				// below stops the load, the getters return empty collections rather than the
				// previous results.
				initialiseCollections();
				// Also clears guestStudents, which initialiseCollections does not replace, and
				// forces a garbage collection.
				DisposeObjects();

				#region Archived Attendance Years checker..


				// Stays true unless the end date falls inside an archived year; when it becomes
				// false, Populate returns without running the query.
				bool ArchiveYearGiven=true;
				//then get datset containing all those years
				if(AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(((DateTime)dras.EndDate),((DateTime)dras.EndDate)).Count > 0 )
				{
					// Runs over every archived year, not just the ones matched above. Example: end
					// date 15 July and an archived year ending 31 July gives AttYearEnd >=
					// EndDate, so the load stops.
					foreach(ATWArchiveYear archYear in AttendanceCache.Instance.ArchivedYears)
					{
						if(archYear.AttYearEnd>=dras.EndDate)
						{
							ArchiveYearGiven=false;
						}
					}
				}
				#endregion
			
				if(ArchiveYearGiven==false)
					return;

				// Checked against the whole range. A range that starts in an archived year but
				// ends outside one only shows the message and then loads.
				if(AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(((DateTime)dras.StartDate),((DateTime)dras.EndDate)).Count > 0 )
				{
					Cache.StatusMessage(ARCHIVED_MARKS_MESSAGE, UserMessageEventEnum.USERINFORMATION);
				}


				using(DataSet results = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					if(results.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException("Invalid number of tables returned from database.");
					}					
					attendees.Populate(results.Tables[TABLE_ATTENDEES], (InformationDomainEnum)AttendanceCache.CodeDomainEnum.ATTENDANCE);
					sessionMarks.Populate(results.Tables[TABLE_SESSION_MARKS]);
					sessions.Populate(results.Tables[TABLE_SESSIONS]);
					attendeesWithN.Populate(results.Tables[TABLE_ATTENDEES_WITH_N], (InformationDomainEnum)AttendanceCache.CodeDomainEnum.ATTENDANCE);
					exceptionalCircumstances.Populate(results.Tables[TABLE_EXCEPTIONAL_CIRCUMSTANCE]);
					studentsWithEC.Populate(results.Tables[TABLE_EXCEPTIONAL_CIRCUMSTANCE_STUDENTS]);
					
					// Must run after both the marks and the exceptional-circumstance tables are
					// populated, because it matches one against the other.
					updateExceptionalCircumstance();					

					if(showDinnerMoney)
					{
						// Merges this result's meal options into the shared DinnerMoney cache
						// instead of replacing it.
						SYMETRO.Entities.DinnerMoney.Cache.MealOptions.AddOrUpdate(results.Tables[TABLE_MEAL_OPTIONS]);
					}

					// When dinner money is hidden, an empty collection is still created so that
					// sorting, saving and undo can call it.
					mealTakens = showDinnerMoney ? new StudentMealTakens(results.Tables[TABLE_MEAL_TAKENS]) : new StudentMealTakens();

					#region handle guest students for Register page
					this.guestStudents.Clear();
					this.guestStudents.Populate(results.Tables[TABLE_GUEST_STUDENTS], (InformationDomainEnum)AttendanceCache.CodeDomainEnum.ATTENDANCE);
					#endregion //handle guest students for Register page

					#region Sort behaviour when grid is grouped
					// Sorting happens only for registration-group scope. Sort keys are added in
					// this fixed priority order; for example, with year group and legal surname
					// enabled the comparer gets [Year, LegalSurname].
					if(dras.SelectedScope.Code == "REGGRP")
					{
						ArrayList orders = new ArrayList();
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.Year);
						}
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.Gender);
						}
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.DateOfBirth);
						}
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname);
						}
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.LegalSurname);
						}
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.PreferredForename);
						}	
						if(AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value == true)
						{
							orders.Add(AttendeeOrderComparer.OrderStudents.LegalForename);
						}

						AttendeeOrderComparer stucomparer = new AttendeeOrderComparer(orders);
						attendees.Sort(stucomparer);
						attendeesWithN.Sort(stucomparer);

						guestStudents.Sort(stucomparer);
						// The meal-taken comparer is given the sorted attendee and guest lists
						// along with the keys, so meal rows are ordered by the same student
						// settings.
						mealTakens.Sort(new StudentMealTakenComparer(orders, attendees, guestStudents));
					}
					#endregion //Sort behaviour when grid is grouped

					// Bitmask of optional student columns from the user setup, decoded by
					// setAttendeeAttributeVisibility.
					int cols = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
					bool showHouseAfterName = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;
					foreach(ATWAttendee attendee in attendees)
					{
						// Attendees and attendees without registration get the same visibility;
						// guest students are not changed here.
						setAttendeeAttributeVisibility(attendee, showHouseAfterName, cols);
					}
					foreach(ATWAttendee attendeeWithN in attendeesWithN)
					{
						setAttendeeAttributeVisibility(attendeeWithN, showHouseAfterName, cols);
					}
				}
			}
		}
		/// <summary>
		/// Hides or shows the student fields according to the column settings
		/// </summary>
		private static void setAttendeeAttributeVisibility(ATWAttendee attendee,bool showHouseAfterName,int c)
		{
			// The house column follows the school setting and is independent of the bitmask.
			attendee.HouseAttribute.Visible = showHouseAfterName;

			// Each bit of c shows one column. Example: c = 0x0B (1 + 2 + 8) shows admission
			// number, year group and date of birth and hides the rest.
			attendee.AdmissionNumberAttribute.Visible = (0x01 == (c & 0x01));
			attendee.CurrentYearGroupAttribute.Visible = (0x02 == (c & 0x02));
			attendee.GenderAttribute.Visible = (0x04 == (c & 0x04));
			attendee.DateOFBirthAttribute.Visible = (0x08 == (c & 0x08));
			attendee.SENAttribute.Visible = (0x10 == (c & 0x10));
			attendee.BehaviourAttribute.Visible = (0x20 == (c & 0x20));
			attendee.GiftedTalentedAttribute.Visible = (0x40 == (c & 0x40));
			attendee.AchievementAttribute.Visible = (0x80 == (c & 0x80));
			attendee.QuickNoteIndicatorAttribute.Visible = (0x100 == (c & 0x100));
			attendee.BoarderAttribute.Visible = (0x200 == (c & 0x200));
			attendee.MedicalConditionIndicatorAttribute.Visible = (0x400 == (c & 0x400));
			// Pupil premium also needs the current school's region to be England; the bit alone is
			// not enough.
			attendee.PupilPremiumIndicatorAttribute.Visible = (0x800 == (c & 0x800) & Entities.Cache.CurrentSchool.Region.ToString() == "England");
			attendee.InterventionsAttribute.Visible = (0x1000 == (c & 0x1000));
		}

		/// <summary>
		/// Replaces every per-load collection except guestStudents with a new empty one.
		/// </summary>
		private void initialiseCollections()
		{
			attendees = new ATWAttendees();
			sessionMarks = new EditSessionMarks(AttendanceCache.CODE_DOMAIN);
			sessions = new SessionEventInstances(AttendanceCache.CODE_DOMAIN);
			attendeesWithN = new ATWAttendees();
			exceptionalCircumstances = new ExceptionalCircumstances(AttendanceCache.CODE_DOMAIN);
			studentsWithEC = new ExceptionalCircumstanceByStudents(AttendanceCache.CODE_DOMAIN);
			mealTakens = new StudentMealTakens();
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// This method saves the changes using the SaveSessionMarksProcedure.
		/// </summary>		
		public bool SaveChanges()
		{
			SYMETROXmlDocument sessionMarksXMLDoc = new SYMETROXmlDocument();
			// Meal XML is built before the mark check, but it is saved only when SerializeChanges
			// returns true.
			string mealsXML = mealTakens.GetStudentMealTakenSaveXMLContent();
			// When SerializeChanges returns false, nothing is written or committed and SaveChanges
			// returns false.
			if(sessionMarks.SerializeChanges(sessionMarksXMLDoc))
			{
				try
				{
					using(DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
					{
						// The procedure runs only when there are serialized mark nodes or meal
						// XML. The transaction is committed either way.
						if((sessionMarksXMLDoc.DocumentElement != null && sessionMarksXMLDoc.DocumentElement.ChildNodes.Count > 0) || mealsXML != null)
							SaveSessionMarks(sessionMarksXMLDoc, mealsXML);
					
						transaction.Commit();
					}
				}
				catch(SYMETRO.Processes.DinnerMoney.DataBaseExceptionArithmeticOverflow)
				{
					// Overflow errors propagate unchanged, and so does any other exception. In
					// both cases CommitChanges is skipped, so the pending changes stay available
					// for undo or a retry.
					throw;
				}
				// Reached only after the transaction commits, so the undo baseline moves only when
				// the save succeeded.
				CommitChanges();
				return true;
			}
			return false;
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Informs the underlying mark collection that the changes have been 
		/// committed so data can be kept for undo and change checking and enables
		/// the meal takens to clear the change flag.
		/// </summary>
		public void CommitChanges()
		{
			sessionMarks.CommitChanges();
			// Both collections are reset together, so Changed-style checks on marks and meals
			// agree after a save.
			mealTakens.ClearChangeFlags();
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Undoes any changes since the changes were last committed
		/// </summary>
		public void UndoChanges()
		{
			// Reverts marks and meals to the state at the last CommitChanges, or to the loaded
			// state if nothing was committed since Populate.
			sessionMarks.UndoChanges();
			mealTakens.UndoChanges();
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Calls the SaveSessionMarksProcedure using the specified XML as a parameter
		/// in the stored procedure.
		/// </summary>
		/// <param name="sessionMarksXML">XML of the changes to the session marks</param>
		/// <param name="mealsXml">XML of the changes to the meals taken</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_TakeRegister_SaveSessionMarks")]
		private void SaveSessionMarks(SYMETROXmlDocument sessionMarksXML, string mealsXml)
		{
			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandTimeout = 120;
				// Marks are passed as the document's outer XML; mealsXml may be null when there
				// are no meal changes.
				DatabaseCommandCreator.addCommandParameter(command, "@MarksXML", sessionMarksXML.OuterXml);
				DatabaseCommandCreator.addCommandParameter(command, "@MealsXML", mealsXml);
				// The current user's ID is sent with every save.
				DatabaseCommandCreator.addCommandParameter(command, "@UserID", Cache.CurrentUser.UserID);				
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// The attendee students
		/// </summary>
		public ATWAttendees Attendees
		{
			get{return attendees;}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// The marks for the students between the dates specified
		/// </summary>
		public EditSessionMarks SessionMarks
		{
			get{return sessionMarks;}
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// The sessions between the dates specified
		/// </summary>
		public SessionEventInstances Sessions
		{
			get{return sessions;}
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// A collection of all the students without attendance registration
		/// between the dates specified
		/// </summary>
		public ATWAttendees AttendeesWithN
		{
			get{return attendeesWithN;}
		}
		public ExceptionalCircumstances ExceptionalCircumstances
		{
			get{return exceptionalCircumstances;}
			set{exceptionalCircumstances = value;}
		}

		public ExceptionalCircumstanceByStudents StudentsWithEC
		{
			get{return studentsWithEC;}
			set{studentsWithEC = value;}
		}

		#region Update Exceptional Circumstance Process

		//---------------------------------------------------------------------
		/// <summary>
		/// This method iterates through sessionMarks and studentsWithEC
		/// to search for any marks with "EC" code for each student where
		/// the EC's date range encloses the EC mark's event date.
		/// The description of each matching EC is then appended, separated by newlines,
		/// to the mark's ExceptionalCircumstance attribute.
		/// </summary>
		public void updateExceptionalCircumstance()
		{
			// Any collection still missing means there is nothing to match, so the method returns
			// without committing.
			if(this.sessionMarks == null || this.exceptionalCircumstances == null || this.studentsWithEC == null)
				return;

			foreach(MarkBase mark in this.sessionMarks)
			{
				// Only marks carrying the exceptional-circumstance code receive a description.
				if(mark.Mark == AttendanceCache.STR_EXCEPTIONAL_CIRCUMSTANCE_CODE)
				{
					int personID = mark.PersonID;
					// A student linked to several circumstances can collect several descriptions
					// on the same mark.
					foreach(ExceptionalCircumstanceByStudent ecForStudent in this.studentsWithEC)
					{
						if(ecForStudent.PersonID == personID)
						{
							ExceptionalCircumstance ecCircumstance = this.exceptionalCircumstances.getCircumstancesById(ecForStudent.ExceptionalCircumstanceID);
							if(ecCircumstance != null)
							{
								// Both bounds are inclusive and compare dates only. Example: an EC
								// from 3 to 5 March matches a mark on 5 March at 14:00.
								if(mark.EventStart.Date >= ecCircumstance.StartDate.Date)
									if(mark.EventStart.Date <= ecCircumstance.EndDate.Date)
								{
									string startSessionTypeCode = ecCircumstance.StartSessionTypeAttribute.Value.Code;
									string endSessionTypeCode = ecCircumstance.EndSessionTypeAttribute.Value.Code;
									if(mark is ATWSessionMark)
									{
										// AM-to-PM or PM-to-AM circumstances match any session in
										// the date range. AM-to-AM matches only AM sessions, so a
										// PM mark is skipped, and PM-to-PM works the same way.
										if((startSessionTypeCode == "AM" && endSessionTypeCode == "PM")
											|| (startSessionTypeCode == "PM" && endSessionTypeCode == "AM")
											|| (startSessionTypeCode == "AM" && endSessionTypeCode == "AM" && ((ATWSessionMark)mark).SessionType == "AM")
											|| (startSessionTypeCode == "PM" && endSessionTypeCode == "PM" && ((ATWSessionMark)mark).SessionType == "PM"))
										{
											// A newline goes between descriptions only when one is
											// already present, so the first one has no leading
											// separator.
											if(!String.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
												mark.ExceptionalCircumstanceDescription.Value += "\n";

											mark.ExceptionalCircumstanceDescription.Value += ecCircumstance.Description;
										}
									}
									else if(mark is ATWLessonMark)
									{
										// Lesson marks are matched on the session type of the
										// session they are linked to, using the same rules as
										// session marks.
										if((startSessionTypeCode == "AM" && endSessionTypeCode == "PM")
											|| (startSessionTypeCode == "PM" && endSessionTypeCode == "AM")
											|| (startSessionTypeCode == "AM" && endSessionTypeCode == "AM" && ((ATWLessonMark)mark).LinkedSessionType == "AM")
											|| (startSessionTypeCode == "PM" && endSessionTypeCode == "PM" && ((ATWLessonMark)mark).LinkedSessionType == "PM"))
										{
											if(!String.IsNullOrEmpty(mark.ExceptionalCircumstanceDescription.Value))
												mark.ExceptionalCircumstanceDescription.Value += "\n";

											mark.ExceptionalCircumstanceDescription.Value += ecCircumstance.Description;
										}
									}
								}
							}
						}
					}
				}
			}
			// Commits the appended descriptions as the baseline, so they do not count as user
			// changes and UndoChanges does not remove them.
			this.sessionMarks.CommitChanges();
		}
		#endregion	// Update Exceptional Circumstance Process

		public StudentMealTakens MealTakens
		{
			get{return this.mealTakens;}
		}

		public ATWAttendees GuestStudents
		{
			get{return this.guestStudents;}
		}

		//perform garbage collection to clear memory
		private void DisposeObjects()
		{
			// Each collection is null-checked because this can run before any collection has been
			// created.
			if (attendees != null) attendees.Clear();
			if (sessionMarks != null) sessionMarks.Clear();
			if (sessions != null) sessions.Clear();
			if (attendeesWithN != null) attendeesWithN.Clear();
			if(this.guestStudents != null)
				guestStudents.Clear();

			// Forces a full garbage collection on every Populate call.
			System.GC.Collect();
		}
	}
	#endregion
}
