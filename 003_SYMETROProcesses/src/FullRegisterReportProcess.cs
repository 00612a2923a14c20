/*
 * Produces the XML data for a full register report and names the embedded XSL stylesheet that
 * renders it. PredefinedReports records the single report name and stylesheet file, and
 * PredefinedReport then loads that file from the assembly's resources. GenerateXml writes a Header
 * holding parameters, calendar dates, per-student details and finally the column definitions, and
 * it needs allCols to be built already by CreateLessonMarkColumns: one column per period on each
 * required calendar day. For every student, writeFRRMarks walks those columns day by day, takes
 * that day's ordered lesson and session marks from getMarks and puts one mark in each column,
 * leaving surplus columns empty.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

// Reporting utilities
using SYMETRO.XMLServices;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	/// <summary>
    /// Summary description for FullRegisterReportProcess.
	/// </summary>
    [ThirdPartyPublication(ThirdPartyPublicationAttribute.enumType.XML)]
	internal sealed class FullRegisterReportProcess : IndividualStudentReportProcess
	{
		#region structures
		/// <summary>
		/// Marks are kept in an ArrayList as boxed copies of this struct, so Contains and Remove
		/// compare by value across all three fields: two entries count as duplicates only when
		/// mark, type and column name all match.
		/// </summary>
		struct structMark
		{
			private string mark;
			private string sessionType;
			private string columnName;
			public string Mark { get { return mark; } set { mark = value; } }
			public string SessionType { get { return sessionType; } set { sessionType = value; } }
			public string ColumnName { get { return columnName; } set { columnName = value; } }
		}//structMark

		#endregion

		#region methods

		/// <summary>
		/// Shared by every student; writeFRRMarks sets PeriodColumnName on these same column
		/// objects rather than on copies.
		/// </summary>
		StudentLessonMarkColumns allCols;
		#region reportAttributes
		#region string m_ReportNames
		/// <summary>
		/// Display name of the one offered report, set by PredefinedReports.
		/// </summary>
		string m_ReportNames = null;
		#endregion //m_ReportNames
		#region string m_Reports
		/// <summary>
		/// Stylesheet file name set by PredefinedReports; PredefinedReport builds its resource name
		/// from this, so PredefinedReports must run before it.
		/// </summary>
		string m_Reports = null;
		#endregion //m_Reports
		#endregion //reportAttributes

		/// <summary>
		/// Method for declaring what standard reports are going to be offered to the end user.
		/// The caller requires a parameterless array of strings declaring what reports are
		/// offered and pass back the value to the Xsl document declaration to define the 
		/// output documents.
		/// Only called once when entry into the report dialog is invoked
		/// </summary>
		public override string[] PredefinedReports()
		{
			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = "Full Register Report";
			m_Reports = "FullRegister.xsl";
			// A single entry, so index 0 is the only choice the caller can make.
			string[] ReportNames = 
				new string[]
			{
				m_ReportNames 
				};
			return ReportNames;
		}//PredefinedReports


		/// <summary>
		/// Method for defining what the actual standard report referenced by the end user
		/// and pass back the value to the Xsl document declaration to define the 
		/// output documents.
		/// </summary>
		public override System.Xml.Xsl.XslTransform PredefinedReport(int iIndex)
		{
			System.Reflection.Assembly asm = this.GetType().Assembly; 
			// The resource name is the namespace prefix plus m_Reports, e.g.
			// "SYMETRO.Processes.Reports.FullRegister.xsl"; iIndex is not read because only one
			// report is offered.
			System.IO.Stream Input = asm.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform Xsl1 = new XslTransform() ;
			// With a null resolver, external documents that the stylesheet references are not
			// resolved.
			Xsl1.Load(new XmlTextReader(Input),null,asm.Evidence);

			return Xsl1;
		}//PredefinedReport

		/// <summary>
		/// The method where the inherited class can formalise the actual XML structure
		/// of the report data. Note an extended overload here allows arguments to be passed
		/// into elements or attributes.
		/// </summary>
		public override void GenerateXml(System.Xml.XmlTextWriter writer) 

		{
			writer.WriteStartElement("Header") ;
			writeParameters(writer);
			writeCalendarDates(writer);
			writeDetails(writer);
			// Written after writeDetails, so each column carries whatever PeriodColumnName the
			// last student's marks left on it.
			writeColumns(writer);

			writer.WriteEndElement() ;
		}//generateXML
				

		/// <summary>
		/// Output the details
        /// </summary>
        private void writeDetails(XmlTextWriter writer)

        {
            DateRangeAndScope dras = this.ReportParams.DateRange;
            writer.WriteStartElement("BaseGroups");

            // In the "INDIVL" scope SelectedBrowserGroups holds individual attendees instead of
            // base groups, so the two branches read its items as different types.
            if (dras.SelectedScope.Code == "INDIVL")
            {
                writeAttendees(writer, dras);
            }
            else
            {
                writeGroups(writer, dras);
            }

            writer.WriteEndElement();

            // Written after BaseGroups is closed, so the key sits beside it under Header and not
            // inside a group.
            if (this.ReportParams.ShowKeyToCodes)
            {
                this.writeKeyCodes(writer);
            }

        }
        //writeDetails

        /// <summary>
        /// Output the details for groups
        /// </summary>
        private void writeGroups(XmlTextWriter writer, DateRangeAndScope dras)
        {
            foreach (ATWBaseGroup bg in dras.SelectedBrowserGroups)
            {
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", bg.BaseGroupID.ToString());
                writer.WriteAttributeString("BaseGroupDescription", bg.Description);

                // Each group's student list comes from reportAttendees, not from the scope
                // selection.
                ATWReportAttendees attendees = this.reportAttendees.GetAttendeesForGroup(bg.BaseGroupID);

                for (int b = 0; b < attendees.Count; b++)
                {
                    writer.WriteStartElement("StudentDetail");

                    // The student ID attribute keys both the missing-mark count and the mark
                    // lookup; each StudentDetail also repeats its group's ID.
                    int studentIDAttribute = attendees[b].StudentIDAttribute.Value;
                    writer.WriteAttributeString("PersonIDAttribute", studentIDAttribute.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", attendees[b].DisplayName);
                    writer.WriteAttributeString("ForenameAttribute", attendees[b].Forename);
                    writer.WriteAttributeString("SurnameAttribute", attendees[b].Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", attendees[b].LegalSurname);
                    writer.WriteAttributeString("RegGroup", attendees[b].CurrentRegistrationGroup);
                    writer.WriteAttributeString("House", attendees[b].House);
                    writer.WriteAttributeString("Missing_Marks", this.getMissingMarkCountforStudent(studentIDAttribute).ToString());
                    writer.WriteAttributeString("BaseGroupID", bg.BaseGroupID.ToString());
                    writeFRRMarks(writer, studentIDAttribute);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }
        //writeGroups

        /// <summary>
        /// Output the details for individually selected students
        /// </summary>
        private void writeAttendees(XmlTextWriter writer, DateRangeAndScope dras)
        {
            // Individually chosen students are wrapped in one BaseGroup with ID 0 and the scope's
            // description, giving the stylesheet the same shape as the group branch.
            int baseGroupID = 0;
            writer.WriteStartElement("BaseGroup");
            writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
            writer.WriteAttributeString("BaseGroupDescription", dras.SelectedScope.Description);

            // Items of SelectedBrowserGroups are cast to ATWAttendee in this scope.
            foreach (ATWAttendee attendee in dras.SelectedBrowserGroups)
            {
                writer.WriteStartElement("StudentDetail");
                writer.WriteAttributeString("PersonIDAttribute", attendee.StudentIDAttribute.Value.ToString());
                writer.WriteAttributeString("ChosenNameAttribute", attendee.DisplayName);
                writer.WriteAttributeString("ForenameAttribute", attendee.Forename);
                writer.WriteAttributeString("SurnameAttribute", attendee.Surname);
                writer.WriteAttributeString("LegalSurnameAttribute", attendee.LegalSurname);
                writer.WriteAttributeString("RegGroup", attendee.CurrentRegistrationGroup);
                writer.WriteAttributeString("House", attendee.House);
                writer.WriteAttributeString("Missing_Marks", this.getMissingMarkCountforStudent(attendee.ID).ToString());
                writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
                writeFRRMarks(writer, attendee.StudentIDAttribute.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        //writeAttendees

        /// <summary>
        /// Output the column definitions
        /// </summary>
        private void writeColumns(XmlTextWriter writer)
        {
            writer.WriteStartElement("Columns");
            foreach (StudentLessonMarkColumn col in allCols)
            {
                XmlReporter.AttributeEntityWriter(writer, "Column", col);
            }
            writer.WriteEndElement();
        }
        //writeColumns

        /// <summary>
        /// Output the lesson and session marks of one student, column by column
        /// </summary>
        private void writeFRRMarks(XmlTextWriter writer, int attendeeID)
        {
            // Filtering on person_id and sorting on the date column lets FindRows(periodDate)
            // below return only this student's rows for one day; only rows whose date equals
            // periodDate exactly are matched.
            DataView lessonMarks = new DataView(dtStudentLessonMarks, "person_id = " + attendeeID.ToString(), "period_date", DataViewRowState.CurrentRows);
            DataView sessionMarks = new DataView(dtStudentSessionMarks, "person_id = " + attendeeID.ToString(), "session_date", DataViewRowState.CurrentRows);

            // Columns that share a BandingAttribute are handled as one day, so tracking the
            // current banding shows where the next day's columns begin. With no columns, banding
            // is empty and the loop below writes nothing.
            string banding = allCols.Count == 0 ? "" : allCols[0].BandingAttribute.Value;
            System.DateTime periodDate = calendarDates[0].Date;
            // Moves the start to the first calendar date on a required weekday, the first day for
            // which CreateLessonMarkColumns made columns; skipped when there are no columns.
            while (allCols.Count > 0 && !daysReqdToAttends.IsDayRequired(periodDate.DayOfWeek))
            {
                periodDate = getNextCalendarDate(periodDate);
            }
            DataRowView[] lessonRows = lessonMarks.FindRows(periodDate);
            DataRowView[] sessionRows = sessionMarks.FindRows(periodDate);
            ArrayList marks = getMarks(lessonRows, sessionRows);
            int markIndex = 0;

            foreach (StudentLessonMarkColumn col in allCols)
            {
                // A change of banding means the next day's columns have started: periodDate
                // advances to the next required calendar date, that day's marks are fetched and
                // markIndex restarts at 0.
                if (col.BandingAttribute.Value != banding)
                {
                    // Steps to the next required date present in calendarDates. This relies on allCols
                    // running in the same date order as the calendar.
                    do
                    {
                        periodDate = getNextCalendarDate(periodDate);
                    } while (!daysReqdToAttends.IsDayRequired(periodDate.DayOfWeek));
                    banding = col.BandingAttribute.Value;
                    lessonRows = lessonMarks.FindRows(periodDate);
                    sessionRows = sessionMarks.FindRows(periodDate);
                    marks = getMarks(lessonRows, sessionRows);
                    markIndex = 0;
                }

                writer.WriteStartElement("Column");
                // Marks fill a day's columns left to right. Example: with 6 columns for a day and
                // 4 marks, columns 1 to 4 get marks and 5 and 6 get empty mark attributes; marks
                // beyond the day's column count are never written.
                if (markIndex < marks.Count)
                {
                    structMark mark = (structMark)marks[markIndex];
                    // Stores the mark's column name on the shared column object as well as writing
                    // it out.
                    col.PeriodColumnName = mark.ColumnName;
                    writer.WriteAttributeString("PeriodColumnNameAttribute", col.PeriodColumnName);
                    writer.WriteAttributeString("PeriodDate", periodDate.ToShortDateString());
                    writer.WriteAttributeString("DayOfWeekNameAttribute", col.DayOfWeekName);
                    writer.WriteAttributeString("IDAttribute", col.IDAttribute.Value.ToString());
                    writer.WriteAttributeString("BandingAttribute", col.BandingAttribute.Value);
                    writer.WriteAttributeString("AttendanceMark", MarkCode(mark.Mark));
                    writer.WriteAttributeString("PeriodTypeAttribute", mark.SessionType);
                }
                else
                {
                    // Cleared so that a name left by an earlier student does not stay on this
                    // empty column.
                    col.PeriodColumnName = string.Empty;
                    writer.WriteAttributeString("PeriodColumnNameAttribute", string.Empty);
                    writer.WriteAttributeString("PeriodDate", periodDate.ToShortDateString());
                    writer.WriteAttributeString("DayOfWeekNameAttribute", col.DayOfWeekName);
                    writer.WriteAttributeString("IDAttribute", col.IDAttribute.Value.ToString());
                    writer.WriteAttributeString("BandingAttribute", col.BandingAttribute.Value);
                    writer.WriteAttributeString("AttendanceMark", string.Empty);
                    writer.WriteAttributeString("PeriodTypeAttribute", string.Empty);
                }
                writer.WriteEndElement();
                markIndex++;
            }
        }
        //writeFRRMarks

        /// <summary>
        /// Returns the external code of a lesson mark, or the mark itself when it has none
        /// </summary>
        public string MarkCode(string Mark)
        {
            LessonCodes lessonCodes = AttendanceCache.Instance.LessonCodes;
            // A code with no entry in the cached lesson codes is returned unchanged.
            LessonCode lessonCode = lessonCodes.GetExternalCodeByCode(Mark);
            if (lessonCode != null)
            {
                return lessonCode.ExternalCode.ToString();
            }
            return Mark;
        }
        //MarkCode

        /// <summary>
        /// Builds the ordered list of lesson and session marks for one day
        /// </summary>
        private ArrayList getMarks(DataRowView[] arrLessonMarkRows, DataRowView[] arrSessionMarkRows)
        {
            structMark mark;
            // Each lesson row produces a pending mark that is added at the end of the iteration
            // unless an equal entry already exists; a matching session mark is placed before or
            // after it.
            ArrayList marks = new ArrayList();
            string sessionColumnName = "";
            bool lessonBeforeSession = false;
            // Fallback column name for lessons whose description has no ':' or space. It advances
            // only when a pending mark is added and steps back when two rows merge, so it follows
            // the position among added entries.
            int lessonNumber = 1;
            DataRow lessonRow = null;
            DataRow sessionRow = null;
            DataRow previousLessonRow = null;

            for (int l = 0; l <= arrLessonMarkRows.Length - 1; l++)
            {
                mark = new structMark();
                lessonRow = arrLessonMarkRows[l].Row;

                string lessonColumnName = (string)lessonRow["event_description"];
                // The column name is the text after the first ':' or, failing that, after the
                // first space: "Period:3" gives "3", "Lesson 2" gives "2", and "Reg" with no
                // separator gives the current lessonNumber.
                int separator = lessonColumnName.IndexOf(':');
                if (separator < 0)
                {
                    separator = lessonColumnName.IndexOf(' ');
                }
                lessonColumnName = separator >= 0 ? lessonColumnName.Substring(separator + 1) : lessonNumber.ToString();

                // Returns a session row or null for this lesson's event instance and person; the
                // out flag chooses the order of the two marks below, and sessionColumnName is
                // passed by reference.
                sessionRow = getSessionMark((int)lessonRow["event_instance_id"], (int)lessonRow["person_id"], arrSessionMarkRows, out lessonBeforeSession, ref sessionColumnName);
                if (sessionRow != null)
                {
                    // Lesson first: the lesson mark is added now and the session mark is left
                    // pending, so the final Contains check stops a session mark that several
                    // lessons reach from being listed twice.
                    if (lessonBeforeSession)
                    {
                        mark.Mark = getLessonMark(lessonRow);
                        mark.SessionType = "LESSON";
                        mark.ColumnName = lessonColumnName;
                        marks.Add(mark);

                        mark = new structMark();
                        mark.Mark = (string)sessionRow["mark"];
                        mark.ColumnName = sessionColumnName;
                        mark.SessionType = "SESSION";
                    }
                    else
                    {
                        mark.Mark = (string)sessionRow["mark"];
                        mark.ColumnName = sessionColumnName;
                        mark.SessionType = "SESSION";
                        // Session first: the session mark is added only if an identical entry is
                        // not already present, and the lesson mark becomes pending.
                        if (!marks.Contains(mark))
                        {
                            marks.Add(mark);
                        }

                        mark = new structMark();
                        mark.Mark = getLessonMark(lessonRow);
                        mark.SessionType = "LESSON";
                        mark.ColumnName = lessonColumnName;
                    }
                }
                else
                {
                    mark.Mark = getLessonMark(lessonRow);
                    mark.SessionType = "LESSON";
                    mark.ColumnName = lessonColumnName;
                }

                // When this lesson row shares event_instance_id with the previous lesson row, the
                // two collapse into one "+" entry. The last list entry is removed and its column
                // name and type reused, and lessonNumber steps back so the add below leaves the
                // count unchanged. Example: rows with ids 42 and 42 give one "+" under the first
                // row's column.
                if (mark.SessionType == "LESSON" && isConflictingMark(previousLessonRow, lessonRow))
                {
                    structMark lastMark = (structMark)marks[marks.Count - 1];
                    mark.Mark = "+";
                    mark.ColumnName = lastMark.ColumnName;
                    mark.SessionType = lastMark.SessionType;
                    marks.Remove(lastMark);
                    lessonNumber--;
                }

                // Skips an exact duplicate of an existing entry; lessonNumber advances only when
                // something is added.
                if (!marks.Contains(mark))
                {
                    marks.Add(mark);
                    lessonNumber++;
                }

                previousLessonRow = lessonRow;
            }

            // Session rows are listed on their own only when the day has no lesson rows. AM goes
            // to column "A", PM or NN to "P", and any other value leaves the column name unset.
            if (arrLessonMarkRows != null && arrLessonMarkRows.Length == 0)
            {
                for (int s = 0; s <= arrSessionMarkRows.Length - 1; s++)
                {
                    structMark sessionMark = new structMark();
                    sessionRow = arrSessionMarkRows[s].Row;
                    if (sessionRow != null)
                    {
                        string amPm = Convert.ToString(sessionRow["am_pm"]);
                        if (amPm == "AM")
                        {
                            sessionMark.ColumnName = "A";
                        }
                        else if (amPm == "PM" || amPm == "NN")
                        {
                            sessionMark.ColumnName = "P";
                        }
                        sessionMark.SessionType = "SESSION";
                        sessionMark.Mark = Convert.ToString(sessionRow["mark"]);
                        marks.Add(sessionMark);
                    }
                }
            }

            return marks;
        }
        //getMarks

        /// <summary>
        /// Returns the mark of a lesson, or the no-lesson character when attendance is not required
        /// </summary>
        private string getLessonMark(DataRow lessonRow)
        {
            // Rows the student is not required to attend show the cache's no-lesson character
            // instead of the stored mark.
            if (!(bool)lessonRow["reqd_to_attend"])
            {
                return AttendanceCache.REPORT_CHARACTER_NO_LESSON_TIMETABLED;
            }
            return (string)lessonRow["mark"];
        }
        //getLessonMark

        /// <summary>
        /// True when both rows belong to the same event instance
        /// </summary>
        private bool isConflictingMark(DataRow previousRow, DataRow currentRow)
        {
            bool conflicting = false;
            // Only the previous row of the same day's list is compared, so only adjacent rows with
            // equal event_instance_id merge; the first lesson of a day has a null previous row and
            // never conflicts.
            if (previousRow != null && currentRow != null && (int)previousRow["event_instance_id"] == (int)currentRow["event_instance_id"])
            {
                conflicting = true;
            }
            return conflicting;
        }
        //isConflictingMark

        /// <summary>
        /// Creates one column per period for every required day
        /// </summary>
        protected override void CreateLessonMarkColumns()
        {
            // Example: 5 calendar dates on required weekdays and a MaxPeriods of 6 give 30 columns
            // in calendar order. Each column is added with its period number, the date's ticks and
            // a "ddd dd/MM/yyyy" label, and only the first entry of maxPeriodsPerDays sets the
            // period count for every day.
            allCols = new StudentLessonMarkColumns(InformationDomainEnum.StudentLessonMarkColumns);
            foreach (CalendarDate cd in calendarDates)
            {
                if (daysReqdToAttends.IsDayRequired(cd.Date.DayOfWeek))
                {
                    for (int period = 1; period <= maxPeriodsPerDays[0].MaxPeriods; period++)
                    {
                        allCols.Add(period.ToString(), cd.Date.Ticks, cd.Date.ToString("ddd dd/MM/yyyy"));
                    }
                }
            }
        }
        //CreateLessonMarkColumns

        /// <summary>
        /// Output the calendar dates
        /// </summary>
        private void writeCalendarDates(XmlTextWriter writer)
        {
            // IDs run from 1 in calendar order; each description joins the weekday name and the
            // day and month, e.g. "Monday 05/09".
            int id = 1;
            writer.WriteStartElement("CalendarDates");
            foreach (CalendarDate cd in calendarDates)
            {
                writer.WriteStartElement("CalendarDate");
                writer.WriteAttributeString("ID", (id++).ToString());
                writer.WriteAttributeString("Description", string.Format("{0} {1}", cd.Date.DayOfWeek.ToString(), cd.Date.ToString("dd/MM")));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        //writeCalendarDates

        /// <summary>
        /// Returns the next date that is in the calendar
        /// </summary>
        /// <returns></returns>
        private System.DateTime getNextCalendarDate(System.DateTime currentDate)
		{
			// Steps one day at a time until the DateTime indexer finds a CalendarDate, so dates
			// missing from calendarDates are skipped: if the 6th and 7th are missing, the 5th
			// leads to the 8th. The weekday is not checked here; callers loop on IsDayRequired for
			// that.
			System.DateTime dateRet = currentDate;
			CalendarDate cd = null;
			while(cd == null) 
			{
				dateRet = dateRet.AddDays(1);
				cd = calendarDates[dateRet];
			}
			return dateRet;
		}
		#endregion // methods
	}//FullRegisterReportProcess
}//SYMETRO.Processes
