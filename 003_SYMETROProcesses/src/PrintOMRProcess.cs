using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using ADODB;
using CESOMRUI;
using CESDBInterface;
using SYMETRO.Entities;
using ThirdPartyCommands.Infrastructure;
using DayOfWeek = System.DayOfWeek;


namespace SYMETRO.Processes
{
	public sealed class PrintOMRProcess : AbstractProcess
	{

		#region Declarations

        public OMRRegistrationSessionTypeEnum RegistrationSessionType
        {
            get { return registrationSessionType; }
            set { registrationSessionType = value; }
        }
        
        public string RegOrganisation = "RR";

		private int handle; // for the print dialog

		// dates and scope
		private DateRangeAndScope dras;
		
		// lists of objects to display
		private ATWAttendees attendees;
		private CompositeWeeklyPattern weeklyPattern;
        private OMRHeader omrHeader;
        private DataTable OMRPrintDataTable;
        private OMRFormTypeEnum OMRFormType;
        private OMRSessionColumns sessionColumns;
        private DataTable omrPrintStructureTable;
		private static bool showPrintDialog;
		private static bool printConfirmed;
		private Recordset recordSetOmr = null;
		private AbsenceSheets absenceSheets;
		private const int iSaturdayAM = 6;
		private const int iSaturdayPM = 13;
		private const int iSundayAM = 0;
		private const int iSundayPM = 7;
        private const string sAbsCodes = "L@OBCEHIMPRSVW";
        private const string sAbsCodes5 = "L@OBCDEGHIMPRSTVWZ";
        private const string sAbsCodes6 = "LUOBCDEFGHIJMPRSTVW";
        private const string sAbsCodes7 = "LUOABCDFGHIMPRSVW";
		private int totalNoOfSheets;
		private DayOfWeek startDayOfWeek;
		private const int MaxRows=40;
        private OMRRegistrationSessionTypeEnum registrationSessionType;

        private OMRAdditionalSessions additionalSessions;


        /// <summary>
        /// The displayed note, if any, informing the user that he/she can't view absences in this range.
        /// </summary>
        public const string NO_ABSENCES_IN_RANGE = "No absences found in the selected date range";
		#endregion

		#region Constructor
        
        /// <summary>
        /// Checks availability of the PrintOMRProcess process before attempting the data retrieval.
        /// </summary>
        /// <exception cref="ProcessUnavailableException">Process is not available for the logged on customer site.</exception>
        public PrintOMRProcess()
		{
			if (!Cache.ProcessAvailable(typeof(PrintOMRProcess).Name))
			{
				throw new ProcessUnavailableException("PrintOMRProcess is not available");
			}
            // need a new exception type
            DatabaseException.RegisteredDatabaseExceptions.Add(typeof(DatabaseExceptionSessionCount));

			//ensure cache is populated - cos should be a singleton
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			GetRegistrationOrganisation();
			GetWeekStartDay(DateTime.Now);

		}
		#endregion
		
		#region Process methods
		/// <summary>
		/// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
		/// </summary>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_setup_registration_organisation_load</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_setup_registration_organisation_load")]
		public void GetRegistrationOrganisation()
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// The setup procedure must return at least one row, or Rows[0] throws and
					// construction fails. The value replaces the "RR" default.
					RegOrganisation=ds.Tables[0].Rows[0]["RegistrationOrganisation"].ToString();
				}
			}
		}

        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="groupID">The group id</param>
        /// <param name="groupType">The group type</param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_OMR_RegistrationSheetMembers</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_OMR_RegistrationSheetMembers")]
		public void GetRegistrationSheetMembers(int groupID, string groupType, DateTime startDate, DateTime endDate)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				addCommandParameter(cmd, "@startdate", startDate);
				addCommandParameter(cmd, "@enddate", endDate);
				addCommandParameter(cmd, "@id", groupID);
				addCommandParameter(cmd, "@idtype", groupType);
				// The flag is sent as the text of a bool, "True" or "False".
				addCommandParameter(cmd, "@includepreadmission", dras.IncludeAcceptedApplicantsAttribute.Value.ToString());
				addCommandParameter(cmd, "@UserID", Cache.CurrentUser.UserID);


				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					this.attendees = new ATWAttendees();
					this.attendees.Populate(ds.Tables[0], InformationDomainEnum.ATTENDANCE);
				}
			}
		}


        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="includeMissingMarks">Option to include students with missing marks</param>
        /// <param name="iMissingToday">Option to include missing marks from today</param>
        /// <param name="sMultiple">Option to exclude students with multiple sessions</param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_Manual_AbsenceSheet_ATW635</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_Manual_AbsenceSheet_ATW635")]
		public void GetAbsenceSheetMembers(bool includeMissingMarks, int iMissingToday, string sMultiple, DateTime startDate, DateTime endDate)
		{
			
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				string sXML = "<data>";
				// Scope is passed as an XML list of integer IDs. Groups are listed by base group
				// ID; any other selection is treated as attendees and listed by pupil ID.
				if (dras.SelectedBrowserGroups is ATWBaseGroups)
				{
					foreach (ATWBaseGroup group in dras.SelectedBrowserGroups)
					{
						sXML = sXML + "<row C1='" + group.BaseGroupID.ToString() + "'/>";
					}
				}
				else
				{
					this.attendees = (ATWAttendees)dras.SelectedBrowserGroups;
					foreach (ATWAttendee attendee in attendees)
					{
						sXML = sXML + "<row C1='" + attendee.ID.ToString() + "'/>";
					}
				}
				sXML = sXML + "</data>";

				string sScope = dras.SelectedScope.Code;
				// The scope code "CLASSES" is sent to the database as "CLASS".
				if (sScope == "CLASSES")
					sScope = "CLASS";		

				addCommandParameter(cmd, "@StartDate", startDate);
				addCommandParameter(cmd, "@EndDate", endDate);
				addCommandParameter(cmd, "@Scope", sScope);
				addCommandParameter(cmd, "@ScopeXML", sXML.ToString());
				addCommandParameter(cmd, "@MultipleSessionsPerLine", sMultiple);
				addCommandParameter(cmd, "@IncludePreAdmissions", "F");
				addCommandParameter(cmd, "@IncludeStudentsWithMissingMarks", includeMissingMarks);
				addCommandParameter(cmd, "@ShortDates","T");
				addCommandParameter(cmd, "@MissingMarkToday",iMissingToday);

				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					this.absenceSheets = new AbsenceSheets();
					this.absenceSheets.Populate(ds.Tables[0], InformationDomainEnum.ATTENDANCE);
				}
			}
		}


        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="dDate">The start Date</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_fetch_composite_week_pattern</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_fetch_composite_week_pattern")]
		public void GetCompositeWeeklyPattern(DateTime dDate)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				DateTime dWeekBeginningDate = GetWeekBeginningDate(dDate);

				addCommandParameter(cmd, "@wk_begin_date", dWeekBeginningDate);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet (cmd))
				{
					if (ds.Tables.Count < 1)
					{
						throw new InvalidOperationException("No weekly pattern information returned.");
					}
					weeklyPattern = new CompositeWeeklyPattern(ds.Tables[0], InformationDomainEnum.ATTENDANCE);
				}
			}
		}


        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="dDate">The start day</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_load_start_day_of_week</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_load_start_day_of_week")]
		public void GetWeekStartDay(DateTime dDate)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				addCommandParameter(cmd, "@effective_date", dDate);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet (cmd))
				{
					if (ds.Tables[0].Rows.Count > 0)
					{
						// start_dow is cast straight to DayOfWeek, where Sunday is 0. If no row
						// comes back, Monday is used.
						int iDay = Convert.ToInt32(ds.Tables[0].Rows[0]["start_dow"].ToString());
						startDayOfWeek = (DayOfWeek)iDay;
					}
					else
					{
						startDayOfWeek = DayOfWeek.Monday;
					}
				}
			}
		}

        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="groupType">The group type</param>
        /// <param name="sOMRCode">The omr code</param>
        /// <param name="groupID">The group id</param>
        /// <param name="startDate">The start date</param>
        /// <param name="sSession">The session</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_Load_OMR_Header</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_Load_OMR_Header")]
		private void LoadOMRHeader(string groupType, string sOMRCode, int groupID, DateTime startDate, string sSession)
		{
			omrHeader = null;

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				addCommandParameter(cmd, "@start_date", startDate);
				addCommandParameter(cmd, "@session", sSession);
				addCommandParameter(cmd, "@OMRcode", sOMRCode);

				addCommandParameter(cmd, "@GroupType", groupType);
				addCommandParameter(cmd, "@group_id", groupID);
				addCommandParameter(cmd, "@additional_session", (registrationSessionType == OMRRegistrationSessionTypeEnum.AdditionalSession)?1:0);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet (cmd))
				{
					if (ds.Tables.Count != 1)
					{
						// Exactly one result table is required. The header is built from its first
						// row, so an empty table throws when Rows[0] is read.
						throw new InvalidOperationException("There is no OMR header info available. If printing for Academic Classes please check timetable has been set.");
					}
					omrHeader = new OMRHeader(ds.Tables[0].Rows[0], InformationDomainEnum.ATTENDANCE);
				}
			}
		}


        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="sheetID">The sheet id</param>
        /// <param name="colNo">the column number</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_omr_column_session</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_omr_column_session")]
		private void GetRegistrationColumns(int sheetID, int colNo)
		{

			using (IDbCommand	cmd	= createDatabaseCommandFromAttribute())
			{
				cmd.CommandType	= CommandType.StoredProcedure;

				addCommandParameter(cmd, "@attOMRsheetID", sheetID);
				addCommandParameter(cmd, "@colnum", colNo);


				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet (cmd))
				{
					sessionColumns = new OMRSessionColumns();
					sessionColumns.Populate(ds.Tables[0], InformationDomainEnum.ATTENDANCE);
				}
			}
		}

        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="sheetID">the sheet id</param>
        /// <param name="studentID">the student id</param>
        /// <param name="row">the row</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_OMR_studrow_insert</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_OMR_studrow_insert")]
        private void WriteStudentRow(int sheetID, int studentID, int row)
		{
			// Each row mapping commits in its own transaction, so rows written before a failure
			// stay stored.
			using (DatabaseTransaction t = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				using (IDbCommand	cmd	= createDatabaseCommandFromAttribute())
				{
					cmd.CommandType	= CommandType.StoredProcedure;

					addCommandParameter(cmd, "@att_omr_sheet_id", sheetID);
					addCommandParameter(cmd, "@person_id", studentID);
					addCommandParameter(cmd, "@row_number", row);

					Cache.CurrentDatabase.ExecuteNoResult(cmd);
				}

				t.Commit();
			}
		}

        /// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
        /// </summary>
        /// <param name="sheetID">the sheet id</param>
        /// <param name="studentID">the student id</param>
        /// <param name="row">the row</param>
        /// <param name="startDate">the start date</param>
        /// <param name="endDate">the end date</param>
        /// <param name="startSession">the start session</param>
        /// <param name="endSession">the end session</param>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_OMR_absrow_insert</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_OMR_absrow_insert")]
        private void WriteStudentAbsenceRow(int sheetID, int studentID, int row, string startDate, string endDate, string startSession, string endSession)
		{

			using (DatabaseTransaction t = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				using (IDbCommand	cmd	= createDatabaseCommandFromAttribute())
				{
					cmd.CommandType	= CommandType.StoredProcedure;

					addCommandParameter(cmd, "@att_omr_sheet_id", sheetID);
					addCommandParameter(cmd, "@person_id", studentID);
					addCommandParameter(cmd, "@row_number", row);
					addCommandParameter(cmd, "@AbsStartDate", startDate);
					addCommandParameter(cmd, "@AbsStartSession", startSession);
					addCommandParameter(cmd, "@AbsEndDate", endDate);
					addCommandParameter(cmd, "@AbsEndSession", endSession);


					Cache.CurrentDatabase.ExecuteNoResult(cmd);
				}

				t.Commit();
			}
		}

        /// <summary>
        /// Generates registration sheets.
        /// </summary>
        /// <param name="dateScope">A reference to the entity object holding date and scope parameters.</param>
        /// <param name="handle">Handle for modal display operation purpose.</param>
        /// <returns>print error string if successful.</returns>
        public string GenerateRegistrationSheets(DateRangeAndScope dateScope, int handle)
        {
            dras = dateScope;
            this.handle = handle;

            ResetPrintDialog();


            GetWeekStartDay(dras.StartDate);

            // Get the required composite weekly pattern
            GetCompositeWeeklyPattern(dras.StartDate);



            string errMess;

            DateTime EndLoopDate;

            if (registrationSessionType == OMRRegistrationSessionTypeEnum.AdditionalSession)
            {
                errMess = loadNextAdditionalSessions(dras.StartDate);

                // If there are no additional sessions, or their load failed, an empty string is
                // returned, so the caller sees no error and no sheet is printed.
                if (errMess != string.Empty || additionalSessions == null)
                {
                    return "";
                }

            }

            // Only the "RR" organisation with a Monday week start prints one sheet per week across
            // the whole range. Every other setting prints the start week only.
            if (RegOrganisation == "RR" && startDayOfWeek == DayOfWeek.Monday)
            {
                EndLoopDate = dras.EndDate;
            }
            else
            {
                EndLoopDate = dras.StartDate;
            }

            // The basic registration layout needs "RR", no Saturday or Sunday sessions and normal
            // sessions. Anything else uses the advanced layout.
            if (RegOrganisation == "RR" && !saturdayOrSundayInUse() && registrationSessionType != OMRRegistrationSessionTypeEnum.AdditionalSession)
            {
                OMRFormType = OMRFormTypeEnum.DalsalioRegPrint;
            }
            else
            {
                OMRFormType = OMRFormTypeEnum.DalsalioAdvPrint;
            }
          
			// Need to set up all the vars here
			string groupType;     // need for OMR
			string groupTypeDesc; // need for OMR
			groupType = dras.SelectedScope.Code;
			if (groupType == "CLASSES")
				groupType = "CLASS";

			groupTypeDesc = dras.SelectedScope.Description;

            // The all-years scope prints on its own form type and is then handled as a lesson
            // group labelled "Class".
            if (groupType == "OMR_ALLYEARS")
            {
                OMRFormType = OMRFormTypeEnum.DalsalioRegNosSheetPrint;
                groupType = "LESSON";
                groupTypeDesc = "Class";
            }


			if (dras.SelectedBrowserGroups is ATWBaseGroups)
			{
				if (groupType == "SCHOOL")
				{
                    // Whole-school scope prints a single set of sheets for the week starting on
                    // the start date, whatever end date was chosen.
                    GetRegistrationSheetMembers(0, groupType, dras.StartDate, dras.StartDate.AddDays(6.0));
                    return PrintRegistrationSheet(0, groupType, groupTypeDesc, dras.StartDate);
				}
				foreach (ATWBaseGroup group in dras.SelectedBrowserGroups)
				{
					int groupID = group.BaseGroupID;

					// Get the student members of the group
                    for (DateTime LoopDate = dras.StartDate; LoopDate <= EndLoopDate; LoopDate = LoopDate.AddDays(7.0))
                    {
                        GetRegistrationSheetMembers(groupID, groupType, LoopDate, LoopDate.AddDays(6.0));

                        errMess = PrintRegistrationSheet(groupID, groupType, groupTypeDesc, LoopDate);

                        if (errMess != "")
                            return errMess;
                    }
				}
			}
			else
			{
                attendees = (ATWAttendees)dras.SelectedBrowserGroups;
                return PrintRegistrationSheet(0, groupType, groupTypeDesc, dras.StartDate);
				

			}

			return "";
		}
		private string PrintRegistrationSheet(int groupID, string groupType, string groupTypeDescr, DateTime startDate)
		{

			int iStart;        // column offset to write student detail
            int iEnd;        // first row to write student detail
			string sPrintErr;

            ArrayList studIDs = new ArrayList(MaxRows);

            if (RegOrganisation == "RR" && !saturdayOrSundayInUse() && registrationSessionType != OMRRegistrationSessionTypeEnum.AdditionalSession)
            {
                iStart = 3;
                iEnd = 19;
            }
            else
            {
                iStart = 1;
                iEnd = 23;

            }

			int iSheetCount = 1;
			int iRowCount = 0;

            // Ceiling of attendees / MaxRows, used only for the "page n/total" caption. For
            // example, 85 pupils give 1 + 84 / 40 = 3. An empty list gives 1 + (-1 / 40) = 1,
            // because integer division truncates toward zero.
            totalNoOfSheets = 1 + ((attendees.Count - 1) / MaxRows);

            if (dras.SelectedScope.Code == "REGGRP")
            {
                ArrayList orderAttList = new ArrayList();

                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.YearGroup);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.Gender);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.DOB);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.LegalSurname);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.PreferredForename);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)
                {
                    orderAttList.Add(AttendeeOrderComparer.OrderStudents.LegalForename);
                }



                // The comparer is built from the enabled options in a fixed order: year group,
                // gender, date of birth, then surname and forename variants.
                attendees.Sort(new AttendeeOrderComparer(orderAttList));
            }
			// Process the summary page
			foreach (ATWAttendee attendee in attendees)
			{
            
				// write a header if this is the first thing we are doing or we have run out of room
				if (iRowCount % MaxRows == 0)
				{
                    sPrintErr = PrintOMRHeader(iSheetCount, groupID, groupType, groupTypeDescr, startDate);

					if (sPrintErr != "")
						return sPrintErr;

					iSheetCount = iSheetCount + 1;
					iRowCount = 0;
                    studIDs.Clear();
				} 

				// write a student record			
                string sStudDetails;
				if (AttendanceCache.Instance.AtwSetup.ShowPreferredSurname)
					sStudDetails = attendee.Surname;
				else
					sStudDetails = attendee.LegalSurname;
		
				if (attendee.AdmissionNumber != "")
				{
					sStudDetails = attendee.AdmissionNumber + " " + sStudDetails + ", ";
				}
				else
				{
					sStudDetails = "---------   " + sStudDetails + ", ";
				}
				
				if (AttendanceCache.Instance.AtwSetup.ShowPreferredForeName)
					sStudDetails = sStudDetails + attendee.Forename;
				else
					sStudDetails = sStudDetails + attendee.LegalForename;

				// The name is cut to 35 characters before the registration group is appended, so
				// the group label always shows in full.
				if (sStudDetails.Length > 35)
				{
					sStudDetails = sStudDetails.Substring(0, 35);
				}

				if (groupType != "REGGRP" && attendee.CurrentRegistrationGroup != "")
				{
					sStudDetails = sStudDetails + " " + attendee.CurrentRegistrationGroup ;
				}

                // Names print at track 35 on the basic layout and at track 37 otherwise. Rows
                // start at 19 or 23 respectively, plus the row index within the sheet.
                addDataRow(38 - iStart, iEnd + iRowCount, sStudDetails, OMRPrintDataTable);
				
				//track that we have a new row for this student
                studIDs.Add( attendee.ID);
				
				iRowCount++;

				// If we have filled page then bung all the rows in the db
				// note: From database, OMR is printed in reverse order.
				
				if (iRowCount % MaxRows == 0 || (iRowCount + (MaxRows * Math.Abs(iSheetCount - 2)) == attendees.Count))
				{
					// write here
					sPrintErr = PrintOMRSheets(omrHeader.SheetID, Cache.CurrentUser.Signature, handle);

					if (sPrintErr == "")
					{
						for (int i = 1; i <= iRowCount; i++)
						{
                            WriteStudentRow(omrHeader.SheetID, (int)studIDs[i - 1], i);
						}
					} 
					else
					{
						return (sPrintErr);
					}
					
				}
			}
			return "";
		}


        /// <summary>
        /// Generates absence sheets.
        /// </summary>
        /// <param name="dateScope">A reference to the entity object holding date and scope parameters.</param>
        /// <param name="handle">Handle for modal display operation purpose.</param>
        /// <param name="includeMissingMarks">A flag determining whether missing marks are included.</param>
        /// <param name="iMissingToday">Include only today, today and previous day or all history.</param>
        /// <param name="sMultiple">Option to include sessions in multiple.</param>
        /// <returns>Print error string if successful.</returns>
        public string GenerateAbsenceSheets(DateRangeAndScope dateScope, int handle, bool includeMissingMarks, int iMissingToday, string sMultiple)
		{

			dras = dateScope;
			this.handle = handle;
			ResetPrintDialog();

			// Need to set up all the vars here
			
			string groupType;     // need for OMR
			string groupTypeDesc; // need for OMR
            string errMess;

            DateTime dDate;
            DateTime dEndDate;
			
            dDate = dras.StartDate;
            //end date is the last day
            dEndDate = dras.EndDate;

			groupType = dras.SelectedScope.Code;
			groupTypeDesc = dras.SelectedScope.Description;

			// Total the number of sheets needed and write the records out

			if (groupType == "CLASSES")
				groupType = "CLASS";		

            GetAbsenceSheetMembers(includeMissingMarks, iMissingToday, sMultiple, dDate, dEndDate);

			// An empty result returns the notice text, not an error, and nothing is printed.
			if (absenceSheets.Count == 0)
				return NO_ABSENCES_IN_RANGE;

			if (dras.SelectedBrowserGroups is ATWBaseGroups)
			{
				foreach (ATWBaseGroup group in dras.SelectedBrowserGroups)
				{
					int groupID = group.BaseGroupID;

                    errMess = PrintAbsenceSheet(groupID, groupType, groupTypeDesc, dDate);

                    if (errMess != "")
                        return errMess;
				}
			}
			else
			{
				attendees = (ATWAttendees)dras.SelectedBrowserGroups;
				foreach (ATWAttendee attendee in attendees)
				{
					errMess = PrintAbsenceSheet(attendee.ID, groupType, groupTypeDesc, dDate);
					if (errMess != "")
						return errMess;
				}
			}

			return "";
			

		}



		private string PrintAbsenceSheet(int groupID, string groupType, string groupTypeDescr, DateTime startDate)
		{

			int iCount=0;
			int iStudentCount = 0;
			string sPrintErr;

			int iSheetCount = 1;

			string sSessions;

			string sSessionStart;
			string sSessionEnd;
			string sSessionStartTime;
			string sSessionEndTime;
			
			string sTo = "  to  ";
			string sSingle = " only";

            string sLastStudent = "";

			if (AttendanceCache.Instance.AtwSetup.UseWelsh)
			{
				sTo = " i ";
				sSingle = " yn unig";
			}

			
            string sAbsenceOMRProcessCode = AttendanceCache.Instance.AtwOMRSetup.AbsenceOMRProcessCode;

            // The configured absence code selects the form type, and from it the legend code set.
            // Any other code throws before anything is printed.
            switch (sAbsenceOMRProcessCode)
            {
                case "AbsOMR":
                    OMRFormType = OMRFormTypeEnum.DalsalioAbsPrint;
                    break;
                case "AbsOMR5":
                    OMRFormType = OMRFormTypeEnum.DalsalioAbsPrint5;
                    break;
                case "AbsOMR6":
                    OMRFormType = OMRFormTypeEnum.DalsalioAbsPrint6;
                    break;
                case "AbsOMR7":
                    OMRFormType = OMRFormTypeEnum.DalsalioAbsPrint7;
                    break;

                default:
                    throw new NotSupportedException(string.Format("'{0}' is not a supported Absence OMR Sheet code!", AttendanceCache.Instance.AtwOMRSetup.AbsenceOMRProcessCode));
            }

			iSheetCount = 1;
			iCount = 0;



			if (dras.SelectedScope.Code == "REGGRP")
			{
                //order the sheets

                ArrayList orderAttList = new ArrayList();

                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.YearGroup);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.Gender);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.DOB);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.PreferredSurname);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.LegalSurname);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.PreferredForename);
                }
                if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)
                {
                    orderAttList.Add(AbsenceSheetOrderComparer.OrderStudents.LegalForename);
                }

                // Sorting happens only when at least one ordering option is set; otherwise the
                // database order is kept.
                if (orderAttList.Count > 0)
                {
                    absenceSheets.Sort(new AbsenceSheetOrderComparer(orderAttList));
                }

            }
            
            foreach (AbsenceSheet abs in absenceSheets)
            {
                if (abs.GroupID == groupID)
                {
                    iStudentCount++;
                }
            }

            // Ceiling of this group's rows / MaxRows, counted in the loop above. For example, 41
            // rows give 2 sheets.
            totalNoOfSheets = 1 + ((iStudentCount - 1) / MaxRows);

			
			foreach (AbsenceSheet abs in absenceSheets)
			{
				if (abs.GroupID == groupID)
				{
					// write a header if this is the first thing we are doing or we have
					// run out of room
					
					if (iCount % MaxRows == 0)
					{
						// Retrieve sheet summary context

						sPrintErr = PrintOMRHeader(iSheetCount, groupID, groupType, groupTypeDescr, startDate);
						if (sPrintErr != "")
							return sPrintErr;
						iSheetCount = iSheetCount + 1;
						iCount = 0;

					}

					// write a student record
					string sStudDetails;

					if (abs.AdmissionNumber != "")
					{
						sStudDetails = abs.AdmissionNumber + " " + abs.FullName;
					}
					else
					{
						sStudDetails = "---------   " + abs.FullName;
					}

                  

					if (sStudDetails.Length > 35)
					{
						sStudDetails = sStudDetails.Substring(0, 35);
					}

					if (groupType != "REGGRP" && abs.YearReg != "")
					{
						sStudDetails = sStudDetails + " " + abs.YearReg;
					}
                  
                    //If previous student has the same name then don't print it again
                    if (iCount == 0 || sStudDetails != sLastStudent)
                    {
					    // Absence sheets always place names at track 37 and start rows at 19.
					    addDataRow(37, 19 + iCount, sStudDetails, OMRPrintDataTable);
                    }

                    sLastStudent = sStudDetails;

					sSessions = abs.SessionsAttribute.Value;

					sSessionStart = sSessions.Substring(0,10);
					// Takes the two characters ending at the first "M" in the sessions text as the
					// start session. The text must contain an "M" after its first character, or
					// Substring throws.
					sSessionStartTime = sSessions.Substring(sSessions.IndexOf("M")-1 , 2);
					
                    // A "-" means the absence spans a range. The end date is then the ten
                    // characters ending two before the first "/" after the start date, and the end
                    // session is the last two characters.
                    if (sSessions.IndexOf("-") >= 0)
					{
						sSessions = sSessions.Substring(10, sSessions.Length - 10);
						sSessionEnd = sSessions.Substring(sSessions.IndexOf("/")-2, 10);
						sSessionEndTime = sSessions.Substring(sSessions.Length - 2,2);
						// The first five characters of a dd/MM/yyyy date give dd/MM, so the
						// printed form is "dd/MM-XX to dd/MM-XX".
						sSessions = sSessionStart.Substring(0,5) + "-" + sSessionStartTime + sTo + sSessionEnd.Substring(0,5) + "-" + sSessionEndTime ;
					} 
					else 
					{
						sSessionEnd = sSessionStart;
						sSessionEndTime = sSessionStartTime;
						sSessions = sSessionStart.Substring(0,5) + "-" + sSessionStartTime + sSingle;
					}
					// Reorders dd/MM/yyyy into yyyy-MM-dd by position: year at 6 to 9, month at 3
					// to 4, day at 0 to 1. The stored dates must therefore keep the day/month/year
					// layout with two-digit parts.
					sSessionStart = sSessionStart.Substring(6,4) + "-" + sSessionStart.Substring(3,2) + "-" + sSessionStart.Substring(0,2) ;
					sSessionEnd = sSessionEnd.Substring(6,4) + "-" + sSessionEnd.Substring(3,2) + "-" + sSessionEnd.Substring(0,2) ;
					abs.StartDate = sSessionStart;
					abs.EndDate = sSessionEnd;
                    abs.StartSession = sSessionStartTime;
                    abs.EndSession = sSessionEndTime;

					
					// SheetID and RowNumber are stamped on the entity before printing.
					// OMRAbsenceSheetRow below finds the row by sheet, row and group, so this must
					// happen on every row, including rows whose name is not reprinted.
					abs.SheetID = omrHeader.SheetID;
					abs.RowNumber = iCount + 1;

                    if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint)
                    {
                        // On the standard absence form the sessions print at track 28 and the
                        // missing-mark flag at 29. The other forms shift both one track left.
                        addDataRow(28, 19 + iCount, sSessions, OMRPrintDataTable);
                        if (abs.missingAttribute.Value == "m")
                            addDataRow(29, 19 + iCount, "m", OMRPrintDataTable);
                    }
                    else
                    {
                        addDataRow(27, 19 + iCount, sSessions, OMRPrintDataTable);
                        if (abs.missingAttribute.Value == "m")
                            addDataRow(28, 19 + iCount, "m", OMRPrintDataTable);
                    }
					iCount++;

					// If we have filled page then bung all the rows in the db
					// note: From database, OMR is printed in reverse order.
					// MaxRows is 40 rows.
                    if (iCount % MaxRows == 0 || (iCount + (MaxRows * Math.Abs(iSheetCount - 2)) == iStudentCount))
					{
						// print here
						sPrintErr = PrintOMRSheets(omrHeader.SheetID, Cache.CurrentUser.Signature, handle);

						if (sPrintErr == "")
						{
							for (int i = 1;  i <= iCount; i++)
							{
								// Rows are written back only after PrintOMRSheets returns no
								// error. A failed print leaves no row mapping in the database for
								// that sheet.
								AbsenceSheet sheetline = absenceSheets.OMRAbsenceSheetRow(omrHeader.SheetID, i, groupID);
								if(sheetline != null)
								{
									WriteStudentRow(omrHeader.SheetID, sheetline.StudentID, i);
									WriteStudentAbsenceRow(omrHeader.SheetID, sheetline.StudentID, i,
															sheetline.StartDateAttribute.Value,
															sheetline.EndDateAttribute.Value,
															sheetline.StartSessionAttribute.Value,
															sheetline.EndSessionAttribute.Value);
								}
					
							}
							
						} 
						else
						{
							return(sPrintErr);
						}
					}  
					
				}
			}
			return "";
			

		}


        /// <summary>
        /// Prints OMR headers.
        /// </summary>
        /// <param name="sheetNo">The sheet number.</param>
        /// <param name="groupID">The group ID to print the header for.</param>
        /// <param name="groupType">The type of group to print report header for.</param>
        /// <param name="groupTypeDescr">The group type description.</param>
        /// <param name="startDate">Start date of the period covered by header.</param>
        /// <returns>Print error string if successful.</returns>
        /// <seealso cref="LoadOMRHeader"/>
        /// <seealso cref="GetRegistrationColumns"/>
		private string PrintOMRHeader(int sheetNo, int groupID, string groupType, string groupTypeDescr, DateTime startDate)
		{
			int iPrintErr = 0;

			int iLineNo=0;

			string sSheetNumber;
			string sSchoolStr = "Whole School";
			
			
			string sStudStatsRecs = Cache.UserInterfaceLabel("students");
			string sStartPageStr = "page ";
			string sSheetNumStr = "Sheet Number   " ;
			string sGroupStr = groupTypeDescr + " " ;
			string sRegStr = "Room   ";
			string sSheetStr = "From ";
			string sToStr = " to ";


			// Additional-session sheets use a capitalised "Sessions" because the caption starts
			// with this text and no session type precedes it.
			string sSessionStr = (registrationSessionType == OMRRegistrationSessionTypeEnum.AdditionalSession) ? " Sessions From " : " sessions From " ; 
			string sAndStr = " to " ;
			string sNotAllMarkedStr1 = "All unmarked " + sStudStatsRecs + " will be counted as present" ;
			string sNotAllMarkedStr2 = "All unmarked " + sStudStatsRecs + " will be counted as absent" ;



			string sPresentStr = "Present";
			if (AttendanceCache.Instance.AtwSetup.UseWelsh)
			{
				sStartPageStr = "Tudalen ";
				sSheetNumStr = "Taflen   ";
				sGroupStr = "Grwp Cofrestru   ";
				sRegStr = "Ystafell ";
				sSheetStr = "O ";
				sToStr = "  I ";
				sSessionStr = " Tymor O " ;
				sAndStr = "  I " ;
				sNotAllMarkedStr1 = "Caiff pob disgybl sydd heb eu marcio eu cyfrif yn bresennol" ;
				sNotAllMarkedStr2 = "Caiff pob disgybl sydd heb eu marcio eu cyfrif yn absennol";
				sPresentStr = "Presennol";
			}

			// Selected pupils print "Selected Individuals" where whole school would print "Whole
			// School".
			if (groupType == "INDIVL")
			{
				sSchoolStr = "Selected Individuals";
			}

       
            string sSessionType = getSelectedSessionType();

			// LoadOMRHeader clears omrHeader before querying, so a failed load cannot leave the
			// previous sheet's header in place for the null check below.
			LoadOMRHeader(groupType, OMRFormType.ToString(), groupID, startDate, sSessionType);
			
			
			
			if (omrHeader != null)
			{  			
                // A fresh print table is created for every sheet header. Rows added after this
                // call belong to the current sheet only, and PrintOMRSheets sends whatever table
                // is current at that moment.
                OMRPrintDataTable = CreateDataTable();
				
				/* Page 1 */
				
				/* Line 3 */
				sSheetNumber = "00000";
				sSheetNumber = (sSheetNumber + omrHeader.SheetNumberAttribute.Value.ToString());
				// Left-pads the sheet number to six digits by prefixing five zeros and keeping the
				// last six characters. For example, 42 becomes "0000042" and then "000042". A
				// value longer than six digits keeps only its last six.
				sSheetNumber = sSheetNumber.Substring(sSheetNumber.Length - 6 ,6);
				
				addDataRow(37, 4, sSheetNumStr + sSheetNumber, OMRPrintDataTable);
			
				/* Only for non SCHOOL display group name*/
				if (groupType != "SCHOOL" && groupType != "INDIVL")
				{
					sSheetNumber = omrHeader.GroupTypeAndNameAttribute.Value;
					if(totalNoOfSheets > 1)
					{
						sSheetNumber = sSheetNumber + "  " + sStartPageStr + sheetNo.ToString() + "/" + totalNoOfSheets.ToString();
					}
					addDataRow(37, 5, sGroupStr + sSheetNumber, OMRPrintDataTable);

					if (groupType == "REGGRP" || groupType == "CLASS" || groupType == "LESSON")
					{
						addDataRow(37, 6, omrHeader.TeacherAttribute.Value, OMRPrintDataTable);
						addDataRow(37, 7, sRegStr + omrHeader.RoomAttribute.Value, OMRPrintDataTable);
					}
				} 
				else
				{ 
					if (groupType == "SCHOOL" || groupType == "INDIVL")
					{
						addDataRow(37, 5, sSchoolStr, OMRPrintDataTable);
						if(totalNoOfSheets > 1)
						{
							addDataRow(37, 6, sStartPageStr + sheetNo.ToString() + "/" + totalNoOfSheets.ToString(), OMRPrintDataTable);
						}
					}
				}
			
				/* line 5 for tables is print date and page, for REG is date week beginning-endeding */
				if (OMRFormType == OMRFormTypeEnum.DalsalioRegPrint)
				{
					iLineNo = 62;
					addDataRow(37, 8, sSheetStr + startDate.ToShortDateString() + sToStr + startDate.AddDays(4.0).ToShortDateString(), OMRPrintDataTable);
				
					for (int iCount= 0; iCount<= 4; iCount++)
					{
						// The five weekday dates go into columns 20, 16, 12, 8 and 4, four tracks
						// apart, on row 14.
						int colno = 20 - (iCount * 4);
						int rowno = 14;

						addDataRow(colno, rowno, startDate.AddDays(iCount).ToShortDateString(), OMRPrintDataTable);
					}
				} 
				else if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint || OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint5 ||
					OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint6 || OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint7)
				{
					if (AttendanceCache.Instance.AtwSetup.UseWelsh)
					{
						addDataRow(37, 8, "Argraffwyd ar " + DateTime.Now.ToShortDateString() + " am " + DateTime.Now.ToShortTimeString(), OMRPrintDataTable);
					} 
					else
					{
						addDataRow(37, 8, "Printed on " + DateTime.Now.ToShortDateString() + " at " + DateTime.Now.ToShortTimeString(), OMRPrintDataTable);
					}
				}	
				else if (registrationSessionType == OMRRegistrationSessionTypeEnum.AdditionalSession)
				{
					iLineNo = 64;

					int iCount = 1;

						
					if (additionalSessions != null && additionalSessions.Count > 0)
					{
                        addDataRow(37, 8, 
                            ""
                            + sSessionStr + dras.StartDate.ToShortDateString(), OMRPrintDataTable);
						
						foreach( OMRAdditionalSession sessCol in additionalSessions){
							if (AttendanceCache.Instance.AtwSetup.UseWelsh)
							{
								// Session columns run right to left, two tracks apart, starting at
								// track 20 for the first session (22 - 2 * 1). Rows 18, 19 and 20
								// hold the day, date and session.
								addDataRow(22- (iCount *2), 18, getWelshDay(sessCol.SessionDay), OMRPrintDataTable);
							}
							else
							{
								addDataRow(22- (iCount *2), 18, sessCol.SessionDay, OMRPrintDataTable);
							}

							addDataRow(22- (iCount *2), 19, sessCol.SessionDate, OMRPrintDataTable);
							addDataRow(22- (iCount *2), 20, sessCol.SessionType, OMRPrintDataTable);

							iCount++;
						}
					}
					else
					{
                        // With no session columns, the header is abandoned and this message
                        // becomes the print error for the whole run.
                        return "There are no registration columns for the selected date and students"; 
					}
				}
				else
				{
					iLineNo = 64;

					int iCount = 1;
					
					GetRegistrationColumns(omrHeader.SheetID, 0);

                    if (sessionColumns.Count > 0)
					{
						int iP = sessionColumns.Count - 1;
						DateTime firstDate = sessionColumns[0].EventStart;
						DateTime lastDate = sessionColumns[iP].EventStart;

                        
						string sesType = sSessionType;
						// "AP" is shown as "All" in the date caption; the code passed to the
						// database stays unchanged.
						if (sesType == "AP"){
							  sesType = "All";
						}

						addDataRow(37, 8, sesType + sSessionStr + firstDate.ToShortDateString() + sAndStr + lastDate.ToShortDateString(), OMRPrintDataTable);

						foreach( OMRSessionColumn sessCol in sessionColumns)
						{
							if (AttendanceCache.Instance.AtwSetup.UseWelsh)
							{
								// Day names are cut to three characters so getWelshDay can match
								// them. Any name it does not know is printed unchanged.
								addDataRow(22- (iCount *2), 18, getWelshDay(sessCol.EventStart.DayOfWeek.ToString().Substring( 0, 3)), OMRPrintDataTable);
							}
							else
							{
								addDataRow(22- (iCount *2), 18, sessCol.EventStart.DayOfWeek.ToString().Substring( 0, 3), OMRPrintDataTable);
							}

							// Assumes the short date format starts with a two-digit day or month
							// at position 0 and another two-digit part at position 3, giving the
							// dd/MM or MM/dd text shown.
							addDataRow(22- (iCount *2), 19, sessCol.EventStart.ToShortDateString().Substring( 0, 2) + "/" + sessCol.EventStart.ToShortDateString().Substring(3, 2), OMRPrintDataTable);
							addDataRow(22- (iCount *2), 20, sessCol.SessionAttribute.Value, OMRPrintDataTable);

							iCount++;
						}
					} 
					else
					{
						return "There are no registration columns for the selected date and students"; 
					}
				}
				
				
			 
				/* Summary page*/

				/* AM/PM legend should start after the date column*/
            if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint || OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint5
                || OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint6 || OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint7)
				{
					// iPrintErr is used here as a column offset, not an error code. Each entry
					// prints at track 38 - iPrintErr. The "Present" entry takes offset 1, which is
					// track 37.
					iPrintErr = 1;
					iLineNo = 61;
				
					addDataRow((38 - iPrintErr), iLineNo, "/  \\  " + sPresentStr, OMRPrintDataTable);

                    if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint)
                    {
                        // Offsets step by 10 on the standard absence form and by 9 on the
                        // condensed forms. For example, the standard form places entries at 37,
                        // 27, 17 and wraps once the offset passes 30. The condensed forms place
                        // entries at 37, 28, 19, 10 and wrap once it passes 28.
                        iPrintErr = iPrintErr + 10;
                    }
                    else
                    {
                        //the other is a one liner - condensed
                        iPrintErr = iPrintErr + 9;
                    }

					//print code should start from left side
					string sAbsCodesUsed = null;




                    if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint)
					{
						sAbsCodesUsed = sAbsCodes;
					}
                    else if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint5)
                    {
                        sAbsCodesUsed = sAbsCodes5;
                    }
                    else if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint6)
                    {
                        sAbsCodesUsed = sAbsCodes6;
                    }
                    else if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint7)
                    {
                        sAbsCodesUsed = sAbsCodes7;
                    }



					List<SessionCode> outSessCodes = new List<SessionCode>();
					foreach (SessionCode sessionCode in AttendanceCache.Instance.SessionCodes)
					{
						// Only session codes found in the chosen code string are listed. The
						// string's own character order, enforced by the comparer, sets the legend
						// order.
						if (sAbsCodesUsed.IndexOf(sessionCode.Code) >= 0)
							outSessCodes.Add(sessionCode);
					}

					outSessCodes.Sort(new AbsSheetSessionCodesComparer(sAbsCodesUsed));

					//create the print instructions to from lvar
					foreach (SessionCode code in outSessCodes)
					{
						string cmpSession = "@LNXY#*-!";

						string s = code.Description;

						// Welsh text replaces only the codes listed in cmpSession. Any other code
						// keeps its cached description.
						if (AttendanceCache.Instance.AtwSetup.UseWelsh && cmpSession.IndexOf(code.Code) >= 0)
						{
							if (code.Code.ToString() == "N")
							{ s = "Absenoldeb heb eglurhad";
							}
							else if (code.Code.ToString() == "X"){ s = "Staff yn unig ddylai fynychu";

							}
							else if (code.Code.ToString() == "Y"){ s = "Cau gorfodol";

							}
							else if (code.Code.ToString() == "#"){ s = "Gwyliau i bawb";

							}
							else if (code.Code.ToString() == "*"){ s = "Ddim ar y gofrestr";

							}
							else if (code.Code.ToString() == "-"){ s = "Dylai pawb fynychu";

							}
							else if (code.Code.ToString() == "!"){ s = "Nid oes angen i neb fynychu";

							}
						}

						//get rid of print instruction - too long to print
						if (OMRFormType != OMRFormTypeEnum.DalsalioAbsPrint && ((38 - iPrintErr) == 10))
						{
							if (s.Length > 30)
							{
								s = s.Substring(0, 30);
							}
						}
                        addDataRow(38-iPrintErr, iLineNo, code.Code + " " + s, OMRPrintDataTable);
                        if (OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint)
                        {
                            iPrintErr = iPrintErr + 10;
                        }
                        else
                        {
                            //these are 1 liners - condensed option
                            iPrintErr = iPrintErr + 9;
                        }
                        //break to next column & reset print point
                        if ((OMRFormType == OMRFormTypeEnum.DalsalioAbsPrint && iPrintErr > 30) || 
                            (OMRFormType != OMRFormTypeEnum.DalsalioAbsPrint && iPrintErr > 28))
                        {
                            // Wrapping resets the offset to 1 and moves the legend down one line.
                            iPrintErr = 1;
                            iLineNo = iLineNo + 1;
                        }
					}
				} 
				else
				{
                    // The unmarked-pupil note appears only on registration forms, and only when a
                    // global mark is allowed. A GlobalMark other than PRESENT or ABSENT prints no
                    // note.
                    if (AttendanceCache.Instance.AtwOMRSetup.AllowGlobalMark)
                    {
                        if (AttendanceCache.Instance.AtwOMRSetup.GlobalMark == "PRESENT")
                            addDataRow(37, iLineNo, sNotAllMarkedStr1, OMRPrintDataTable);
                        else if (AttendanceCache.Instance.AtwOMRSetup.GlobalMark == "ABSENT")
                            addDataRow(37, iLineNo, sNotAllMarkedStr2, OMRPrintDataTable);
                    }
                }
				
			} 
			else
			{
				return "No sheet header information returned";
			}

			return "";
		}


        /// <summary>
        /// Creates a data table for printing.
        /// </summary>
        /// <returns>The data table for printing.</returns>
        public DataTable CreateDataTable()
        {
            omrPrintStructureTable = new DataTable();
            DataColumn dataCol = new DataColumn();
            dataCol.DataType = System.Type.GetType("System.Int32");
            dataCol.ColumnName = "track_number";
            omrPrintStructureTable.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.DataType = System.Type.GetType("System.Int32");
            dataCol.ColumnName = "row_number";
            omrPrintStructureTable.Columns.Add(dataCol);

            dataCol = new DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "data";
            omrPrintStructureTable.Columns.Add(dataCol);

            return omrPrintStructureTable;
        }


        /// <summary>
        /// Adds a row to the data table.
        /// </summary>
        /// <param name="trackNumber">The unique number identifying the row.</param>
        /// <param name="rowNumber">The row number to indicate at.</param>
        /// <param name="data">The data for the row.</param>
        /// <param name="omrPrintStructure">The table to add a row to.</param>
        public void addDataRow(int trackNumber, int rowNumber, string data, DataTable omrPrintStructure)
        {
            DataRow row = omrPrintStructure.NewRow();
            row["track_number"] = trackNumber;
            row["row_number"] = rowNumber;
            row["data"] = data;
            omrPrintStructure.Rows.Add(row);
        }


        /// <summary>
        /// Print an OMR detail report sheet.
        /// </summary>
        /// <param name="omrSheetID">The ID of the OMR sheet to print.</param>
        /// <param name="uniqueID">The unique ID for the print session.</param>
        /// <param name="handleID">The handle to print to.</param>
        /// <returns>Error string if we cannot print.</returns>
        public string PrintOMRSheets(int omrSheetID, int uniqueID, int handleID)
        {
            string sErrMess = "";
            bool bPrompt = false;
            int iPrintStatus = int.MinValue;
            string sModuleCode = SYMETRO.Entities.Cache.ModuleCode;  // For DBInterface
            string sUserName = SYMETRO.Entities.Cache.CurrentUser.Login;			// For DBInterface
            string sPassword = "";

            // Connection details come from the current security mode. Normal mode passes the login
            // and an encrypted password; any other mode uses SSPI with an empty password.
            CESOMRPrintClass objOMRPrint = new CESOMRPrintClass();
            IConnectionInfo objOMRConInfo = new CESDB.ConnectionClass();
            try
            {
                objOMRConInfo.SetModuleCode(ref sModuleCode);
                if (SYMETRO.Entities.Cache.SecurityMode == SYMETRO.Entities.SecurityModeEnum.Normal)
                {
                    objOMRConInfo.SetConnectionType(enumConnectionType.enumUserConnection);
                    sPassword = Encrypt64.EncryptPassword(SYMETRO.Entities.Cache.CurrentUser.Password);
                }
                else
                {
                    objOMRConInfo.SetConnectionType(enumConnectionType.SSPI);
                }
                objOMRConInfo.SetUserCache(ref sUserName, ref sPassword);

                recordSetOmr = objOMRPrint.GetDataRecordset();

                // Any exception while building the recordset comes back as a message. The messages
                // are joined with " ,  " into the returned error, and no print is attempted.
                ArrayList alErrorMsg = GetOMRPrintData(omrSheetID);
                if (alErrorMsg.Count == 0)
                {
                    // showPrintDialog is static, so the printer dialog appears once per Generate
                    // call across all instances. Each later sheet reuses the answer given there,
                    // with no prompt. ResetPrintDialog at the start of each Generate method re-arms it.
                    if (!showPrintDialog)
                    {
                        showPrintDialog = true;
                        try
                        {
                            bPrompt = objOMRPrint.ShowPinterDialog(handleID);
                        }
                        catch
                        {
                            // An exception from the COM dialog is treated as a declined prompt, so
                            // nothing prints for this sheet.
                            bPrompt = false;
                        }
                        printConfirmed = bPrompt;
                    }
                    else
                    {
                        bPrompt = printConfirmed;
                    }
                    if (bPrompt)
                    {
                        iPrintStatus = objOMRPrint.PrintSheet(uniqueID, omrSheetID, recordSetOmr);
                    }
                    else
                    {
                        sErrMess = "Printing cancelled";
                    }
                }
                else
                {
                    for (int i = 0; i < alErrorMsg.Count; i++)
                    {
                        if (sErrMess == "")
                        {
                            sErrMess = alErrorMsg[i].ToString();
                        }
                        else
                        {
                            sErrMess = sErrMess + " ,  " + alErrorMsg[i].ToString();
                        }
                    }
                }
            }
            finally
            {
                objOMRPrint = null;
                objOMRConInfo = null;
                recordSetOmr = null;
            }
            return sErrMess;
        }
		

		/// <summary>
		/// Resets the print dialogue.
		/// </summary>
		public void ResetPrintDialog()
		{
			PrintOMRProcess.showPrintDialog = false;
		}

		/// <summary>
		/// Opens DataReader on Data table to Fill ADODB RecordSet.
		/// </summary>
		/// <param name="omrSheetID">The ID of the OMR sheet to print.</param>
		/// <returns>Error key on data insert.</returns>
		private ArrayList GetOMRPrintData(int omrSheetID)
		{

            ArrayList alReturn = new ArrayList();
			try
			{
                recordSetOmr = ConvertToRecordset(OMRPrintDataTable);
			}
			catch (Exception ex)
			{
				alReturn.Add(ex.Message);
			}

			return alReturn;
		}

		/// <summary>
		/// Convert a DataTable in to ADODB.RecordSet
		/// </summary>
		/// <param name="inTable">DataTable translated to RecordSet.</param>
		/// <returns>Recordset.</returns>
		public Recordset ConvertToRecordset(DataTable inTable) 
		{
			// The recordset is a disconnected, client-side, static recordset built from the
			// DataTable columns. It holds the data handed to the COM print component.
			Recordset rs = new Recordset();
			rs.CursorLocation = CursorLocationEnum.adUseClient;

			ADODB.Fields fields = rs.Fields;
			System.Data.DataColumnCollection columns = inTable.Columns;

			foreach (DataColumn column in columns) 
			{
				fields.Append(column.ColumnName, 
					TranslateType(column.DataType), 
					column.MaxLength,
					column.AllowDBNull ?
					FieldAttributeEnum.adFldIsNullable :
					FieldAttributeEnum.adFldUnspecified, 
					null);
			}
    
			rs.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value, 
				CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
    
			foreach (DataRow row in inTable.Rows) 
			{
				rs.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				for (int i = 0; i < columns.Count; i++) 
				{
					fields[i].Value = row[i];
				}
			}

			return rs;
		}

		/// <summary>
		/// Translate data type of each cell to be of correct type.
		/// </summary>
		/// <param name="columnType">Type of cell.</param>
		/// <returns>cell type as DataTypeEnum.</returns>
		public DataTypeEnum TranslateType(Type columnType) 
		{
			
			switch (columnType.UnderlyingSystemType.ToString()) 
			{
				case "System.Boolean": 
					return DataTypeEnum.adBoolean;
				case "System.Byte": 
					return DataTypeEnum.adUnsignedTinyInt;
				case "System.Char": 
					return DataTypeEnum.adChar;
				case "System.DateTime": 
					return DataTypeEnum.adDate;
				case "System.Decimal": 
					return DataTypeEnum.adCurrency;
				case "System.Double": 
					return DataTypeEnum.adDouble;
				case "System.Int16": 
					return DataTypeEnum.adSmallInt;
				case "System.Int32": 
					return DataTypeEnum.adInteger;
				case "System.Int64":
					return DataTypeEnum.adBigInt;
				case "System.SByte": 
					return DataTypeEnum.adTinyInt;
				case "System.Single": 
					return DataTypeEnum.adSingle;
				case "System.UInt16": 
					return DataTypeEnum.adUnsignedSmallInt;
				case "System.UInt32": 
					return DataTypeEnum.adUnsignedInt;
				case "System.UInt64": 
					return DataTypeEnum.adUnsignedBigInt;
				default: 
					// Types not listed, including String, map to adVarChar.
					return DataTypeEnum.adVarChar;
			}
		}

		private Boolean saturdayOrSundayInUse()
		{

			// The pattern is read as 14 session slots indexed by DayOfWeek: AM at 0 to 6 and PM at
			// 7 to 13, so Sunday is 0/7 and Saturday is 6/13. The string must hold at least 14
			// characters, or Substring throws. A weekend slot marked "S" switches the sheet to the
			// advanced layout.
			if ((weeklyPattern.WeeklyPattern.Substring(iSaturdayAM,1) == "S") || 
				(weeklyPattern.WeeklyPattern.Substring(iSaturdayPM,1) == "S") ||
				(weeklyPattern.WeeklyPattern.Substring(iSundayAM,1) == "S") || 
				(weeklyPattern.WeeklyPattern.Substring(iSundayPM,1) == "S"))

				return true;
			else
				return false;
		}
		
		public DateTime GetWeekBeginningDate(DateTime dDate)
		{
			DateTime dWeekBeginningDate = dDate;
			if (dDate.DayOfWeek != startDayOfWeek)
			{
				int iDayDiff = (int)dDate.DayOfWeek - (int)startDayOfWeek;
				// Steps back to the most recent configured week start day, wrapping with +7 % 7 so
				// the result is never negative. For example, a Wednesday (3) with a Monday (1)
				// start moves back 2 days. A Sunday (0) with a Monday start gives (-1 + 7) % 7 = 6
				// days back.
				dWeekBeginningDate = dDate.AddDays((iDayDiff + 7)%7 * -1);
			}
			
			return dWeekBeginningDate;
		}

		private string getWelshDay(string sDay){

			switch( sDay ) 
			{
				case "Mon":
					return "Llu";
				case "Tue":
					return "Maw";
				case "Wed":
					return "Mer";
				case "Thu":
					return "Iau";
				case "Fri":
					return "Gwe";
				case "Sat":
					return "Sad";
				case "Sun":
					return "Sul";	
				default:
					return sDay;
			}
		}




        /// <summary>
        /// Returns the session type which the OMR sheet is being printed for.
        /// Based on user Date Range And Scope selection.
        /// </summary>
        /// <returns>The session type code, "AP" or an empty string.</returns>
        private string getSelectedSessionType()
        {
            // An empty session type means "no specific session": either a session-types selection
            // without weekend use, or a week-of selection. A multi-day range, or additional
            // sessions chosen by session type, gives "AP". Otherwise the chosen start session code
            // is used.
            string sessionType = "";
            //If 24 or 20 col with None Specified session. should AP or blank for when printing
            if (( dras.DateSelectionType == DRASDateSelectionTypeEnum.SessionTypesAndDates && !saturdayOrSundayInUse()) ||
                dras.DateSelectionType == DRASDateSelectionTypeEnum.WeekOF)
            {
                sessionType = "";
            }
            else if (!dras.SingleDate || (dras.DateSelectionType == DRASDateSelectionTypeEnum.SessionTypesAndDates && registrationSessionType == OMRRegistrationSessionTypeEnum.AdditionalSession))
            {
                sessionType = "AP";
            }
            else
            {
                sessionType = dras.StartSessionTypeAttribute.Value.Code;
            }

            return sessionType;
        }


		
		/// <summary>
        /// Instantiates a command object based on the specified Select Stored Procedure attributed with the name of the command file and method.
		/// </summary>
		/// <returns>String info on error or success.</returns>
        /// <remarks>This method calls the Stored Procedure symetro.att_pix_PrintOMRProcess_LoadNextAdditionalSessions</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_PrintOMRProcess_LoadNextAdditionalSessions")]
		private string loadNextAdditionalSessions(DateTime weekBeginningDate)
		{
			string errorMessage = string.Empty;

			try{
			
				using (IDbCommand cmd = createDatabaseCommandFromAttribute())
				{
					cmd.CommandType = CommandType.StoredProcedure;

					addCommandParameter(cmd,"@wk_begin_date", weekBeginningDate);
					addCommandParameter(cmd,"@session", getSelectedSessionType());

					using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
					{
						if (ds.Tables.Count > 0 &&  ds.Tables[0].Rows.Count > 0)
						{
							additionalSessions = new OMRAdditionalSessions(ds.Tables[0], InformationDomainEnum.ATTENDANCE);
						}
						else
						{
							additionalSessions = null;
						}
					}
				}

			}
			catch(DatabaseExceptionSessionCount ex)
			{
				additionalSessions = null;
				errorMessage = ex.Message;
			}
			return errorMessage;

		}
		#endregion
		
	}
}
