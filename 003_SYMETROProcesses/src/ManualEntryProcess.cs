/*
 * Builds the XML for two printable attendance reports, a manual entry register and a manual
 * absence sheet, chosen by TypeOfReport, and supplies the XSL stylesheet embedded in the assembly
 * that renders each one. The constructor loads the attendance cache and session codes. Populate
 * then runs one stored procedure for the chosen report, checks that it returns four tables and
 * fills the attendee, mark, session and registration group collections held in fields. GenerateXml
 * reads those fields, so TypeOfReport and ReportParams must be set and Populate must succeed
 * before it runs. The register is written week by week in blocks of fourteen sessions and the
 * absence sheet group by group. The absence sheet always ends with a key to codes laid out in
 * three columns, and the register ends with one only when asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Produces the manual entry register and the manual absence sheet reports.
	/// </summary>
	public sealed class ManualEntryProcess : ATWAbstractXMLReport
	{
        #region Constructors
        /// <summary>
        /// Selects which report every branch below builds; the type has only these two values, so
        /// each else-if chain on TypeOfReport covers every case.
        /// </summary>
        public enum ManualEntryProcessEnum { PrintManualRegister, PrintAbsenceSheet };
        /// <summary>
        /// Set by Populate from ReportParams for the register and read later by the XML writers, so
        /// it is null until a register Populate has run.
        /// </summary>
        private ManualEntryRegisterParams printRegisterParams ;
        /// <summary>
        /// Set by Populate for the absence sheet and read by GenerateXml, the absence sheet writers
        /// and writeKeyToCodes.
        /// </summary>
        private ManualEntryAbsenceSheetParams printAbsenceSheetParams ;
        public ManualEntryProcess()
		{
			// With no current database nothing is loaded and sessionCodes stays null.
			if (Cache.CurrentDatabase != null)
			{
				AttendanceCacheProcess.Instance.PopulateAttendanceCache();
				sessionCodes = new SessionCodes();
				// The SessionCodes created on the line above is replaced at once by the cache's
				// full set of codes.
				sessionCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes();
			
				sessionCodes.GetDistinctCodes();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// determine whether the user has permissions to use this process
		/// </summary>
		public override void CheckPermissions()
		{
			// Throws only when neither this process nor the general attendance report process is
			// available, so either right alone is enough.
			if (!Cache.ProcessAvailable(typeof(ManualEntryProcess).Name) &&
				!Cache.ProcessAvailable(STRING_ATTENDANCE_REPORT_PROCESS))
			{
				throw new ProcessUnavailableException("You do not have rights for this process");
			}
		}

		/// <summary>
		/// Method to Generate Xml and populate essential collection
		/// prior to ManualEntryRegister
		/// </summary>
		/// <returns>True if the Data is retrieved</returns>
		public override bool Populate()
		{
			#region Manual Entry Register
			// TypeOfReport must be set before this call, because it decides both the parameter
			// type expected in ReportParams and which collections are filled.
			if (TypeOfReport == ManualEntryProcessEnum.PrintManualRegister)
			{
				// ReportParams is expected to be a ManualEntryRegisterParams; the result is kept
				// in a field for GenerateXml and the mark writers.
				printRegisterParams = ReportParams as ManualEntryRegisterParams;
				DateRangeAndScope dras = printRegisterParams.DateRange;
				if (dras == null)
				{
					throw new ArgumentNullException("Date Range and scope is null");
				}
				string dasXml = dras.ToXML().OuterXml;
				// If the end date falls in an archived year, the populate method returns before
				// reading data and leaves the freshly created collections empty, so the count
				// check below then reports no records.
				this.PopulateManualRegister(dras);

				// Both marks and attendees must be non-empty; returning false with a warning lets
				// the caller skip producing an empty report.
				if (sessionMarks.Count <= 0 || attendees.Count <= 0)
				{
					Cache.StatusMessage("No records found for the selected scope.", UserMessageEventEnum.Warning);
					return false;
				}
			}
			#endregion
            #region Manual Entry Absence Sheet
            else if (TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet)
            {
                printAbsenceSheetParams = ReportParams as ManualEntryAbsenceSheetParams;
                // The absence sheet always shows its key to codes whatever the caller chose, and
                // GenerateXml writes it unconditionally for this report.
                printAbsenceSheetParams.ShowKeyToCodes = true;
                DateRangeAndScope dras = printAbsenceSheetParams.DateRange;
                if (dras == null)
                {
                    throw new ArgumentNullException("Date Range and scope is null");
                }
                string dasXml = dras.ToXML().OuterXml;
                this.PopulateAbsenceSheet(dras);

                // Same rule as the register, but it checks the absence sheet's own mark
                // collection.
                if (absenceSheetMarks.Count <= 0 || attendees.Count <= 0)
                {
                    Cache.StatusMessage("No records found for the selected scope.", UserMessageEventEnum.Warning);
                    return false;
                }
            }
            #endregion
			return true;
		}
		#region DataBase

		/// <summary>
		/// populate my collections for ManualEntryRegister
		/// </summary>
		/// <param name="dras"></param>
		[DatabaseCommandAttribute("symetro.att_pix_PrintManualRegister_Populate")]
		public void PopulateManualRegister(DateRangeAndScope dras)
		{
			// The attribute on this method names the stored procedure, and the whole scope travels
			// to it as one XML parameter.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 120;
				addCommandParameter(cmd, "@scope_xml", dras.ToXML().OuterXml);

				// Collections are replaced before any early return, so data from a previous run
				// never survives into this one.
				initialiseCollections();

				bool archivedYearsInScope = true;

				// The early exit happens only when the end date lies in an archived year and some
				// archived year ends on or after that end date; then nothing is loaded. A range
				// whose end lies outside archived years but whose start falls inside one still
				// loads, after the warning below.
				if(AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.EndDate, dras.EndDate).Count > 0)
				{
					foreach(object o in  AttendanceCache.Instance.ArchivedYears)
					{
						if(((ATWAttendanceYear)o).AttYearEnd >= dras.EndDate)
						{
							archivedYearsInScope = false;
						}
					}
				}


				if(archivedYearsInScope == false)
					return;

				else if(AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.StartDate, dras.EndDate).Count > 0)
				{
					Cache.StatusMessage("The date you have selected falls within an archived attendance year.", UserMessageEventEnum.Warning);
				}
				

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// The procedure must return exactly four tables in the order fixed by the
					// TABLE_ constants; any other count stops the report with an exception.
					if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException("Invalid number of tables returned from database.");
					}


					// Attendees
					attendees.Populate(ds.Tables[TABLE_ATTENDEES], (InformationDomainEnum.StudentEducational));
					// Session Marks
					sessionMarks.Populate(ds.Tables[TABLE_SESSION_MARKS]);
					// Sessions
					sessions.Populate(ds.Tables[TABLE_SESSIONS]);
					// Reg Groups
					regGroups.Populate(ds.Tables[TABLE_REG_GROUPS]);

					// sort back the db sorting if this is by reg group
					if (dras.SelectedScope.Code == "REGGRP")
					{
						// Setup flags are added in a fixed priority: year group, gender, date of
						// birth, preferred then legal surname, preferred then legal forename. Only
						// the enabled ones enter the list handed to the comparer.
						ArrayList attendeeOrdering = new ArrayList();
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.YearGroup);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.Gender);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.DOB);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.LegalSurname);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.PreferredForename);
						if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)attendeeOrdering.Add(AttendeeOrderComparer.OrderStudents.LegalForename);

						attendees.Sort(new AttendeeOrderComparer(attendeeOrdering));
					}
				}
			}
		}

        /// <summary>
        /// Populates Data Related to Absence Sheet Report
        /// </summary>
        /// <param name="dras"></param>
        [DatabaseCommandAttribute("symetro.att_pix_PrintAbsenceSheet_Populate")]
        public void PopulateAbsenceSheet(DateRangeAndScope dras)
        {           
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 120;
                addCommandParameter(cmd, "@scope_xml", dras.ToXML().OuterXml);
                // The three missing-mark options go to the procedure alongside the scope;
                // ExcludeMissingMarksForToday is read again later when grouped lines are written.
                addCommandParameter(cmd, "@excludeMissingMarksForToday", printAbsenceSheetParams.ExcludeMissingMarksForToday);
                addCommandParameter(cmd, "@includeMisingMarksForThisMorning", printAbsenceSheetParams.IncludeMissingMarksForThisMorning);
                addCommandParameter(cmd, "@includeMisingMarksForThisMorningAndAfternoon", printAbsenceSheetParams.IncludeMissingMarksForThisMorningAndAfternoon);

               initialiseCollections();

               // Same archived-year rule as PopulateManualRegister: an early return leaves empty
               // collections, and Populate then reports no records.
               bool archivedYearsInScope = true;

               if (AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.EndDate, dras.EndDate).Count > 0)
	              {
		            foreach(object o in  AttendanceCache.Instance.ArchivedYears)
		            {
		                 if(((ATWAttendanceYear)o).AttYearEnd >= dras.EndDate)
		                {
		                     archivedYearsInScope = false;
		                 }
		             }
	              }


               if(archivedYearsInScope == false)
	               return;

                   else if (AttendanceCache.Instance.ArchivedYears.GetArchiveYearsForDateRange(dras.StartDate, dras.EndDate).Count > 0)
	                  {
		                   Cache.StatusMessage("The date you have selected falls within an archived attendance year.", UserMessageEventEnum.Warning);
		              }
               using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new InvalidOperationException("Invalid number of tables returned from database.");
                    }

                    // Attendees
                    attendees.Populate(ds.Tables[TABLE_ATTENDEES], (InformationDomainEnum.StudentEducational));
                    // Session Marks
                    absenceSheetMarks.Populate(ds.Tables[TABLE_SESSION_MARKS], InformationDomainEnum.StudentEducational, null, RegisterView.SessionBasedView, false);
                    // Sessions
                    sessions.Populate(ds.Tables[TABLE_SESSIONS]);
                    // Reg Groups
                    regGroups.Populate(ds.Tables[TABLE_REG_GROUPS]);
                }
            }
        }

		/// <summary>
		/// create new collection objects
		/// </summary>
		private void initialiseCollections()
		{
			// Attendees, sessions and reg groups are shared by both reports. Only the mark
			// collections of the current report type are replaced, so the other type's fields keep
			// whatever they held before.
			attendees = new ATWReportAttendees();
			sessions = new SessionEventInstances( InformationDomainEnum.StudentEducational);
			regGroups = new ATWRegGroups((InformationDomainEnum.StudentEducational), BaseGroupTypeEnum.RelationCollection);
			if (TypeOfReport == ManualEntryProcessEnum.PrintManualRegister)
			{
				sessionMarks = new EditSessionMarks(InformationDomainEnum.StudentEducational);
			}
            else if (TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet)
            {
                // absenceMarksCollection starts empty here and is filled during GenerateXml by
                // writeMultipleSessionAbsencesPerLine.
                absenceSheetMarks = new ATWSessionMarks();
                absenceMarksCollection = new UnexplainedAbsenceInstances();
            }
		}
		#endregion
        #region Properties
		/// <summary>
        /// To Identify the report type to Manual Entry Register or Absence Sheet
        /// </summary>
		public ManualEntryProcessEnum TypeOfReport
		{
			get
			{
				return manualEntryProcessEnum;
			}
			set
			{
				this.manualEntryProcessEnum = value;
			}
		}
        #endregion
        #region ATW Abstract XML Report

        /// <summary>
        /// Method to Return list of predefined reports
        /// </summary>
        /// <returns></returns>
        public override string[] PredefinedReports()
        {
            // Sets m_Reports as a side effect, and PredefinedReport reads it, so this must be
            // called first; exactly one report name is returned.
            string[] strReports = null;
            m_ReportNames = null;
            m_Reports = null;

            if (TypeOfReport == ManualEntryProcessEnum.PrintManualRegister)
            {
                m_ReportNames = "Manual Entry Register";
                m_Reports = "ManualEntryRegister.xsl";
            }
            else if (TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet)
            {
                m_ReportNames = "Manual Absence Sheet";
                m_Reports = "ManualEntryAbsenceSheet.xsl";
            }

            strReports = new string[] { m_ReportNames };
            return strReports;
        }

        /// <summary>
        /// Method to Return predefined stream from the assembly location
        /// </summary>
        /// <returns></returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // iIndex is not used. The stylesheet is the embedded resource named from m_Reports,
            // for example SYMETRO.Processes.Reports.ManualEntryRegister.xsl for the register.
            Assembly a = this.GetType().Assembly;
            Stream stream = a.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform reportXSL = new XslTransform();
            // The null resolver means the stylesheet cannot resolve external imports, includes or
            // documents.
            reportXSL.Load(new XmlTextReader(stream), null, a.Evidence);
            return reportXSL;
        }
        /// <summary>
		/// The xml content for the Absence Sheet and Manual Register is same. The method uses the Enums to
        /// invoke the appropriate methods identified with the process type.
		/// </summary>
        /// <param name="writer">XmlTextWriter instance</param>
		public override void GenerateXml(XmlTextWriter writer)
		{           
			// For the register the weekly blocks come first, followed by the key only when
			// ShowKeyToCodes is set.
			if(TypeOfReport == ManualEntryProcessEnum.PrintManualRegister)
			{
				this.writeDataBySessions(writer);
                if (printRegisterParams.ShowKeyToCodes)
                writeKeyToCodes(writer);
            }
            else if (TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet)
            {
                // Grouping must run before writing, because writeAbsenceSheetMarksToXml reads the
                // lines built into absenceMarksCollection whenever MultipleSessionsPerLine is set.
                if (printAbsenceSheetParams.MultipleSessionsPerLine)
                {
                    writeMultipleSessionAbsencesPerLine();
                }
                this.writeAbsenceSheetDataToXml(writer);
                writeKeyToCodes(writer);
            }           
		}
        /// <summary>
        /// write the xml data to the writer
        /// </summary>
        /// <param name="writer">XmlTextWriter instance</param>
        /// <param name="eventStart">Session Event start time or From date </param>
        /// <param name="eventEnd">Session event end time or End date</param>
        public void writeDataToXml(XmlTextWriter writer,DateTime eventStart,DateTime eventEnd)
		{
			// When the scope carries explicit groups, one BaseGroup element is written per
			// selected group. Otherwise a single BaseGroup with ID 0 holds the attendees whose
			// GroupID is 0.
			if(printRegisterParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
			{
				ATWRegGroup regGroup ;
				foreach(ATWBaseGroup baseGroup in printRegisterParams.DateRange.SelectedBrowserGroups)
				{

					int baseGroupId = baseGroup.BaseGroupID;
					// regGroup is null when the selected group is not among the loaded reg groups.
					regGroup = (ATWRegGroup) regGroups.ItemByID(baseGroupId);
					
						writer.WriteStartElement("BaseGroup");
						writer.WriteAttributeString("BaseGroupID",baseGroupId.ToString());
						// House, Reg Group and Year Group scopes, matched by their ToString text,
						// use the group's short name; every other scope uses the full description.
						if(printRegisterParams.DateRange.SelectedScope.ToString() == "House" || printRegisterParams.DateRange.SelectedScope.ToString() == "Reg Group" || printRegisterParams.DateRange.SelectedScope.ToString() == "Year Group")
						{
							writer.WriteAttributeString("BaseGroupDescription",baseGroup.ShortName);
						}
						else
						{
							writer.WriteAttributeString("BaseGroupDescription",baseGroup.Description);
						}
						// Teacher and room are added only for REGGRP scope and only when the group
						// was found, so otherwise the attributes are absent from the element.
						if(printRegisterParams.DateRange.SelectedScope.Code == "REGGRP")
						{
							if (regGroup != null)
							{
								writer.WriteAttributeString("Teacher",regGroup.RegTutor.Value);
								writer.WriteAttributeString("Room",regGroup.Room.Value);
							}
						}
						// eventStart and eventEnd limit the marks written under this group to the
						// current week.
						writeStudentDetailsToXml(writer,baseGroupId,eventStart,eventEnd);
						writer.WriteEndElement();
				}
			}
			else
			{

					int baseGroupId = 0;
					
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID",baseGroupId.ToString());
					writer.WriteAttributeString("BaseGroupDescription",printRegisterParams.DateRange.SelectedScope.Description.ToString());
						
					writeStudentDetailsToXml(writer,baseGroupId,eventStart,eventEnd);
					writer.WriteEndElement();
			}
		}

        /// <summary>
        /// logic to write the student details to xml
        /// </summary>
        /// <param name="writer">XmlTextWriter instance</param>
        public void writeStudentDetailsToXml(XmlTextWriter writer, int baseGroupId,DateTime eventStart, DateTime eventEnd)
		{
			// Every attendee is scanned for each group, and only those whose GroupID equals
			// baseGroupId are written, so an attendee appears under a group only through that ID.
			foreach (ATWReportAttendee attendee in attendees)
			{
				if (attendee.GroupID == baseGroupId)
				{
					writer.WriteStartElement("StudentDetail");
					writer.WriteAttributeString("PersonID", attendee.ID.ToString());
					// Names of up to 45 characters are kept whole; longer ones are cut to their
					// first 44, so a 50-character name prints as 44 characters.
					string displayName = attendee.DisplayName.Length <= 45 ? attendee.DisplayName :attendee.DisplayName.Substring(0,44);
					writer.WriteAttributeString("DisplayName", displayName);
					writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
					writer.WriteAttributeString("Reg", attendee.CurrentRegistrationGroup);
					// The register writes marks within the week's dates, while the absence sheet
					// ignores the dates and writes all of the student's absence marks.
					if(TypeOfReport == ManualEntryProcessEnum.PrintManualRegister)
					{
						// Marks are matched on StudentIDAttribute, while the PersonID attribute
						// above comes from attendee.ID.
						writeMarksToXml(writer, attendee.StudentIDAttribute.Value, eventStart,eventEnd);
					}
					else if(TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet)
					{
                        writeAbsenceSheetMarksToXml(writer, attendee.StudentIDAttribute.Value);
					}
					writer.WriteEndElement();

				}
			}
		}

		/// <summary>
		/// Method to write the parameter values to xml
		/// </summary>
		/// <param name="writer">XmlTextWriter instance</param>
		private void writeParameter(XmlTextWriter writer)
		{

			writer.WriteStartElement("Parameter");
			// For the register, StartDate is the range start. For the absence sheet it is the
			// current time: the escaped a and t are written literally, giving text shaped like
			// dd/MM/yyyy at hh:mm on a 12-hour clock.
			writer.WriteAttributeString("StartDate", this.TypeOfReport == ManualEntryProcessEnum.PrintManualRegister?ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"): System.DateTime.Now.ToString("dd/MM/yyyy a\\t hh:mm"));
			writer.WriteAttributeString("EndDate", ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Scope", ReportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("Title", ReportParams.ReportTitle.ToString());
			writer.WriteAttributeString("ShowKeyToCodes", ReportParams.ShowKeyToCodes.ToString());
			writer.WriteEndElement();
		}

        /// <summary>
        ///  Write the data specific to Sessions
        /// </summary>
        /// <param name="writer">XmlTextWriter instance</param>
        private void writeSessionEvents(XmlTextWriter writer)
		{
			// Writes every loaded session in one flat list; the day name is cut to three letters,
			// so Monday becomes Mon, and the date keeps only the day and month.
			writer.WriteStartElement("SessionEvents");
			foreach (SessionEventInstance sessionEvent in sessions)
			{
				writer.WriteStartElement("Sessions");
				writer.WriteAttributeString("SessionId", (sessionEvent.EventID).ToString());
				writer.WriteAttributeString("Session",sessionEvent.EventStart.DayOfWeek.ToString().Substring(0,3));
				writer.WriteAttributeString("SessionType",sessionEvent.SessionAMPM);
				writer.WriteAttributeString("SessionDate",sessionEvent.EventStart.Date.ToString("dd/MM"));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

        /// <summary>
        ///  logic to write the data by sessions to xml
        /// </summary>
        /// <param name="writer">XmlTextWriter instance</param>
        private void writeDataBySessions(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			// Integer division by 2 and then by 7 gives the number of whole 14-session blocks.
			// With 30 sessions, 30/2 is 15 and 15/7 is 2, so two weeks are written and the last
			// two sessions are left out.
			int sessionsPerWeek = sessions.Count / 2 / 7;
			int fromDateSessionCounter = 0;
			int todateSessionCounter = 0;

			for (int realWeekNumber= 0; realWeekNumber < sessionsPerWeek; realWeekNumber++)
			{
				// Each block spans 14 consecutive indexes, for example 0 to 13 and then 14 to 27.
				todateSessionCounter = fromDateSessionCounter+14-1;
				List<SessionEventInstance> weeksEvents = sessions.GetWeeksData(fromDateSessionCounter, todateSessionCounter);
				
				// A null block is skipped, but the counter still advances, so later weeks keep
				// their own numbers.
				if (weeksEvents != null)
				{
					// The block is read as 14 entries. The first entry's start and the fourteenth
					// entry's end bound the marks picked for each student.
					DateTime weekStart = weeksEvents[0].EventStart;
					DateTime weekEnd = weeksEvents[13].EventEnd;

					writer.WriteStartElement("Weeks");
					writer.WriteAttributeString("WeekBeginning",weekStart.ToShortDateString());
					writer.WriteAttributeString("WeekNumber",realWeekNumber.ToString());
						
					// Group and student data for the week is written inside the Weeks element
					// before that week's session list.
					writeDataToXml(writer,weekStart,weekEnd);

					writer.WriteStartElement("SessionEvents");
				
					foreach (SessionEventInstance thisSession in weeksEvents)
					{
						writer.WriteStartElement("Sessions");
						writer.WriteAttributeString("SessionId", (thisSession.EventID).ToString());
						writer.WriteAttributeString("Session",thisSession.EventStart.DayOfWeek.ToString().Substring(0,3));
						writer.WriteAttributeString("SessionType",thisSession.SessionAMPM);
						writer.WriteAttributeString("SessionDate",thisSession.EventStart.Date.ToString("dd/MM"));
						writer.WriteAttributeString("WeekNumber",realWeekNumber.ToString());
						writer.WriteEndElement();
					}

					writer.WriteEndElement();

					writer.WriteEndElement();				
				}

				fromDateSessionCounter = todateSessionCounter + 1;
			}

			// The Parameter element follows all the weeks inside Header.
			writeParameter(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// write the marks specific to a student to xml
		/// </summary>
		/// <param name="writer">XmlTextWriter instance</param>
		/// <param name="studentId">Student Id</param>
		/// <param name="eventStart">Session start time or From date</param>
		/// <param name="eventEnd">Session End time/ To date</param>
		private void writeMarksToXml(XmlTextWriter writer, int studentId,DateTime eventStart,DateTime eventEnd)
		{
		
			writer.WriteStartElement("Marks");
			List<EditSessionMark> scopeList = sessionMarks.GetMarksByDates(studentId,eventStart,eventEnd);
			foreach (EditSessionMark student in scopeList)
			{
				
				writer.WriteStartElement("Mark");
				writer.WriteAttributeString("SessionId", student.SessionEventID.ToString());
				
				// Existing marks are shown only when IncludeExistingMarks is set, and a "-" then
				// prints blank. If the session is not in use, the stored mark prints whatever the
				// option says: with the option off, mark N and the session not in use, N is
				// written.
				string mark = printRegisterParams.IncludeExistingMarks ? student.Mark : string.Empty;
				if (mark == STR_MISSING_MARK) mark = string.Empty;
				else if (!student.SessionInUse) mark = student.Mark;
				writer.WriteAttributeString("RegName", student.BaseGroupName);
				writer.WriteAttributeString("AttendanceMark", mark);
				writer.WriteAttributeString("EventInstanceId", student.EventInstanceID.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// write the key to code to xml
		/// </summary>
		/// <param name="writer">XmlTextWriter instance</param>
		private void writeKeyToCodes(XmlTextWriter writer)
		{
			writer.WriteStartElement("KeyToCodes");
			int count = 0;

			// Qualifying codes are keyed 0, 1, 2 and so on in the order sessionCodes yields them,
			// so the layout below can reach them by index.
			Hashtable distinctSessionCodeList = new Hashtable();

			foreach(SessionCode sc in sessionCodes)
			{
				// A code is kept only if isKeyToCodeValid accepts it for the report's own date
				// range, which is passed as text.
				if(TypeOfReport == ManualEntryProcessEnum.PrintManualRegister && sessionCodes.isKeyToCodeValid(sc, printRegisterParams.DateRange.StartDateTimeAttribute.ToString(),
					printRegisterParams.DateRange.EndDateTimeAttribute.ToString()))
				{
					distinctSessionCodeList.Add(count,sc);
					count++;
				}
				else if(TypeOfReport == ManualEntryProcessEnum.PrintAbsenceSheet && sessionCodes.isKeyToCodeValid(sc, printAbsenceSheetParams.DateRange.StartDateTimeAttribute.ToString(),
					printAbsenceSheetParams.DateRange.EndDateTimeAttribute.ToString()))
				{
					distinctSessionCodeList.Add(count,sc);
					count++;
				}
			}

			// Codes fill three columns from top to bottom. With 7 codes loopCount is 3, so the
			// rows hold keys 0,3,6 then 1,4 then 2,5. Key2 and Key3 are written only when that
			// index exists, and with no codes KeyToCodes is left empty.
			int loopCount = Convert.ToInt32(Math.Ceiling(distinctSessionCodeList.Count / 3.0));
			for (int loop = 0; loop < loopCount; loop ++)
			{
				writer.WriteStartElement("Keycode");
				writer.WriteStartElement("Key1");
				writer.WriteAttributeString("code", ((SessionCode) distinctSessionCodeList[loop]).ExternalCode.ToString());
				writer.WriteAttributeString("description", ((SessionCode) distinctSessionCodeList[loop]).ExternalDescriptionAttribute.Value);
				writer.WriteEndElement();

				if(distinctSessionCodeList.ContainsKey(loop+loopCount))
				{
					writer.WriteStartElement("Key2");
					writer.WriteAttributeString("code", ((SessionCode) distinctSessionCodeList[loop + loopCount]).ExternalCode.ToString());
					writer.WriteAttributeString("description", ((SessionCode) distinctSessionCodeList[loop + loopCount]).ExternalDescriptionAttribute.Value);
					writer.WriteEndElement();
				}

				if(distinctSessionCodeList.ContainsKey(loop+loopCount+loopCount))
				{
					writer.WriteStartElement("Key3");
					writer.WriteAttributeString("code", ((SessionCode) distinctSessionCodeList[loop + loopCount + loopCount]).ExternalCode.ToString());
					writer.WriteAttributeString("description", ((SessionCode) distinctSessionCodeList[loop + loopCount + loopCount]).ExternalDescriptionAttribute.Value);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}	
			writer.WriteEndElement();
		}

		/// <summary>
		/// Method to Write the absence sheet data by sessions
		/// </summary>
		/// <param name="writer">XmlTextWriter instance</param>
		private void writeAbsenceSheetDataBySessions(XmlTextWriter writer)
		{
			// Uses the same 14-session weekly blocking as writeDataBySessions, but the data inside
			// each week comes from writeAbsenceSheetDataToXml, which writes the full group list
			// and its own Parameter element.
			writer.WriteStartElement("Header");
			int sessionsPerWeek = sessions.Count / 2 / 7;
			int fromDateSessionCounter = 0;
			int todateSessionCounter = 0;

			for (int realWeekNumber= 0; realWeekNumber < sessionsPerWeek; realWeekNumber++)
			{
				todateSessionCounter = fromDateSessionCounter+14-1;
				List<SessionEventInstance> weeksEvents = sessions.GetWeeksData(fromDateSessionCounter, todateSessionCounter);
				
				if (weeksEvents != null)
				{
					DateTime weekStart = weeksEvents[0].EventStart;
					DateTime weekEnd = weeksEvents[13].EventEnd;

					writer.WriteStartElement("Weeks");
					writer.WriteAttributeString("WeekBeginning",weekStart.ToShortDateString());
					writer.WriteAttributeString("WeekNumber",realWeekNumber.ToString());
						
					writeAbsenceSheetDataToXml(writer);

					writer.WriteStartElement("SessionEvents");
				
					foreach (SessionEventInstance thisSession in weeksEvents)
					{
						writer.WriteStartElement("Sessions");
						writer.WriteAttributeString("SessionId", thisSession.EventID.ToString());
						writer.WriteAttributeString("Session",thisSession.EventStart.DayOfWeek.ToString().Substring(0,3));
						writer.WriteAttributeString("SessionType",thisSession.SessionAMPM);
						writer.WriteAttributeString("SessionDate",thisSession.EventStart.Date.ToString("dd/MM"));
						writer.WriteAttributeString("WeekNumber",realWeekNumber.ToString());
						writer.WriteEndElement();
					}

					writer.WriteEndElement();

					writer.WriteEndElement();				
				}

				fromDateSessionCounter = todateSessionCounter + 1;
			}

			writeParameter(writer);
            writer.WriteEndElement();
		}

        /// <summary>
		/// write the data specific to absence sheet 
		/// </summary>
		/// <param name="writer">the XMLTextwriter</param>
        public void writeAbsenceSheetDataToXml(XmlTextWriter writer)
		{
            // Unlike the register, the absence sheet wraps its groups in a Header element and
            // always uses the full group description.
            writer.WriteStartElement("Header");
			if(printAbsenceSheetParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
			{
				ATWRegGroup regGroup;

				foreach(ATWBaseGroup baseGroup in printAbsenceSheetParams.DateRange.SelectedBrowserGroups)
				{

					int baseGroupId = baseGroup.BaseGroupID;
					regGroup = (ATWRegGroup) regGroups.ItemByID(baseGroupId);
					
					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
					writer.WriteAttributeString("BaseGroupDescription", baseGroup.Description);
					if(printAbsenceSheetParams.DateRange.SelectedScope.Code == "REGGRP")
					{
						if (regGroup != null)
						{
							writer.WriteAttributeString("Teacher",regGroup.RegTutor.Value);
							writer.WriteAttributeString("Room",regGroup.Room.Value);
						}
					}
					// The dates only fill the signature; the absence sheet branch of
					// writeStudentDetailsToXml does not use them.
					writeStudentDetailsToXml(writer, baseGroupId, DateTime.Now, DateTime.Now);

					writer.WriteEndElement();
				}
			}
			else
			{

				int baseGroupId = 0;
					
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID",baseGroupId.ToString());
				writer.WriteAttributeString("BaseGroupDescription",printAbsenceSheetParams.DateRange.SelectedScope.Description.ToString());
						
				writeStudentDetailsToXml(writer, baseGroupId, DateTime.Now, DateTime.Now);
				writer.WriteEndElement();
			}
	
            writer.WriteEndElement();
			// Parameter is written after Header closes, so it is a sibling of Header rather than a
			// child.
			writeParameter(writer);
		}
		

		/// <summary>
		/// logic to write the data relevant to the absence sheet to xml
		/// </summary>
		/// <param name="writer">XmlTextWriter instance</param>
		/// <param name="studentId">the student id</param>
        private void writeAbsenceSheetMarksToXml(XmlTextWriter writer, int studentId)
		{
            bool isMissingMark = false;
            // With MultipleSessionsPerLine, each grouped line is written once, with From and To
            // taken from the line's period attributes; otherwise every single mark becomes its own
            // line.
            if (printAbsenceSheetParams.MultipleSessionsPerLine) 
            {
                // Write session multiple sessions per line
                writer.WriteStartElement("Marks");
                foreach (UnexplainedAbsenceInstance mark in absenceMarksCollection)
                {
                    if (mark.PersonID == studentId)
                    {
                        writer.WriteStartElement("Mark");
                        writer.WriteAttributeString("From", mark.FromPeriodAttribute.Value);
                        writer.WriteAttributeString("To", mark.ToPeriodAttribute.Value);
                        writer.WriteAttributeString("EventInstanceId", mark.Mark.EventInstanceID.ToString());

                        // A line that does not end today is flagged when its mark is "-". A line
                        // ending today is flagged only if today's missing marks are not excluded,
                        // it also starts today and its mark is "-". A line running from an earlier
                        // day into today is therefore never flagged.
                        if (mark.ToDateAttribute.Value != DateTime.Today)
                        {
                            if (mark.Mark.Mark == STR_MISSING_MARK)
                                isMissingMark = true;
                        }
                        else
                        {
                            if (!printAbsenceSheetParams.ExcludeMissingMarksForToday && mark.FromDateAttribute.Value == DateTime.Today && mark.Mark.Mark == STR_MISSING_MARK)
                            {
                                isMissingMark = true;
                            }
                        }

                        if (isMissingMark)
                        {
                            writer.WriteAttributeString("IsMissingMark", "TRUE");
                        }
                        else
                        {
                            writer.WriteAttributeString("IsMissingMark", "FALSE");
                        }
                        // DisMark is always written empty.
                        writer.WriteAttributeString("DisMark", string.Empty);

                        writer.WriteEndElement();
                        // Reset so that a missing line does not carry its flag over to the next
                        // line.
                        isMissingMark = false;
                    }
                }
                writer.WriteEndElement();
                return;
            }            

			writer.WriteStartElement("Marks");
			// Single-session lines use the session's date and session type for both From and To.
			foreach (ATWSessionMark mark in absenceSheetMarks)
			{
				if (mark.PersonID == studentId)
				{
					writer.WriteStartElement("Mark");
					writer.WriteAttributeString("From", mark.EventStart.Date.ToShortDateString() + " " + mark.SessionType);
					writer.WriteAttributeString("To", mark.EventStart.Date.ToShortDateString() + " " + mark.SessionType);
					writer.WriteAttributeString("EventInstanceId", mark.EventInstanceID.ToString());
					writer.WriteAttributeString("IsMissingMark", mark.Mark == STR_MISSING_MARK ? "TRUE" : "FALSE");
					writer.WriteAttributeString("DisMark", string.Empty);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

		}

        /// <summary>
		/// method to enable group consecutive absences along with their mark as one line of data
		/// </summary>
		private void writeMultipleSessionAbsencesPerLine()
		{
			// Walks absenceSheetMarks in collection order and joins a mark to the current line
			// when it belongs to the same person, follows the previous mark according to
			// sessions.IsContinuous, and has the same mark text. Only neighbouring entries can
			// merge, so a person's marks must be adjacent and in time order to share a line.
			UnexplainedAbsenceInstance unplainedAbsenceInstance = null;
			ATWSessionMark lastAbsenceMark = null;
			string lastMark = null;

			foreach (ATWSessionMark absenceMark in absenceSheetMarks)
			{
				// AddMark gives an added mark the line's mark, so each mark is read before it is added.
				string mark = absenceMark.Mark;
				// For example, two N marks for one pupil in sessions that IsContinuous accepts
				// become one line, and a following L, or a mark for another pupil, starts a new
				// line.
				if (lastAbsenceMark != null && unplainedAbsenceInstance != null && lastAbsenceMark.PersonID == absenceMark.PersonID && 
					sessions.IsContinuous(lastAbsenceMark.EventStart, absenceMark.EventStart) && 
					lastMark == mark)
				{
					unplainedAbsenceInstance.AddMark(absenceMark);
				}
				else
				{
					// If attendees.Attendee yields null for the PersonID, addItem throws and
					// grouping stops.
					unplainedAbsenceInstance = addItem(attendees.Attendee(absenceMark.PersonID));
					unplainedAbsenceInstance.AddMark(absenceMark);
					// A line that starts with "-" has its mark set to "-" explicitly after the
					// first mark is added.
					if (mark == STR_MISSING_MARK) 
					{
						unplainedAbsenceInstance.Mark.Mark = mark;
					}
				}
				lastAbsenceMark = absenceMark;
				lastMark = mark;
			}
		}

		/// <summary>
		/// method to create a new line
		/// </summary>
		/// <param name="attendee"></param>
		/// <returns></returns>
		private UnexplainedAbsenceInstance addItem(ATWReportAttendee attendee)
		{
			if (attendee == null)
			{
				throw new ArgumentNullException("attendee is null");
			}

			// Each line is a day-absence instance, and the index returned by Add becomes its ID.
			UnexplainedAbsenceInstance item = new UnexplainedAbsenceInstance(InformationDomainEnum.StudentEducational, PeriodEventType.DayAbsence);
			item.Attendee = attendee;
			item.ID = absenceMarksCollection.Add(item);

			return item;
		}
		
		#endregion
        #region variables

		/// <summary>
		/// The populate procedures must return exactly this many tables, and the indexes below fix
		/// the order of those tables.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 4;
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_SESSION_MARKS = 1;
		private const int TABLE_SESSIONS = 2;
		private const int TABLE_REG_GROUPS = 3;

		/// <summary>
		/// Filled by Populate and read by the XML writers, and replaced each time a populate method
		/// runs.
		/// </summary>
		private ATWReportAttendees attendees;
		private EditSessionMarks sessionMarks;
		private SessionEventInstances sessions;
		private ATWRegGroups regGroups;
		/// <summary>
		/// Loaded once in the constructor and used only to build the key to codes.
		/// </summary>
		private SessionCodes sessionCodes;

		/// <summary>
		/// Backing value for TypeOfReport.
		/// </summary>
		private ManualEntryProcessEnum manualEntryProcessEnum;

		private ATWSessionMarks absenceSheetMarks;
		/// <summary>
		/// Holds the grouped absence lines built during GenerateXml, one entry per run of matching
		/// marks.
		/// </summary>
		private UnexplainedAbsenceInstances absenceMarksCollection;
        private string m_ReportNames;
        private string m_Reports;
        private const string ARCHIVED_MARKS_MESSAGE = "The date you have selected falls within an archived attendance year.";
        /// <summary>
        /// The mark text that means a mark is missing; both reports compare against it.
        /// </summary>
        private readonly string STR_MISSING_MARK = "-";
        #endregion variables
        #endregion Methods
    }
}
