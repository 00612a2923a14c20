using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	///<summary>
	/// Encapsulates a report business process resulting in a handling of individual Attendee lesson absences.
	///</summary>
	public sealed class LessonAbsencesReportProcess : ATWAbstractXMLReport
	{
		#region Constants
		/// <summary>
		/// Result table order from the stored procedure: attendees, absences, code totals, missing
		/// mark counts. Reordering the procedure's selects breaks these indexes.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_ABSENCES = 1;
		private const int TABLE_TOTALS = 2;
		private const int TABLE_MISSING_MARK_COUNT = 3;

		private const string TITLE_OF_REPORT = "Lesson Absences";
		private const string REPORT_NAME = "Lesson Absences";
		private const string XSL_NAME = "LessonAbsences.xsl";
		private const string MISSING_MARKS_IGNORED = "Missing marks have been ignored";
		private const string MISSING_MARK_IGNORED = "Missing mark has been ignored";
		#endregion
		#region Data Members
		private LessonAbsencesReportParams reportParams;
		private ATWReportAttendees reportAttendees;
		private LessonAbsences absences;
		private CodeGroupTotals codeTotals;
		private ATWReportGroups missingMarks;
		private DateRangeAndScope dras;
		private string m_ReportNames;
		private string m_Reports;

        private string sValueRange = "";

		#endregion Data Members

		#region Constructors
        ///<summary>
        /// LessonAbsencesReportProcess.
        ///</summary>
        public LessonAbsencesReportProcess()
        {
            // The cast throws if ReportParams is of another type; Populate repeats the lookup with
            // "as" and its own null check.
            reportParams = (LessonAbsencesReportParams)this.ReportParams;
        }
		#endregion
        #region Association Properties

        /// <summary>
        /// Attendee association
        /// </summary>
        public ATWReportAttendees ReportAttendees
        {
            get { return reportAttendees; }
        }

        /// <summary>
        /// Absence Association
        /// </summary>
        public LessonAbsences Absences
        {
            get { return absences; }
        }
        #endregion Association Properties

		#region Predefined Process Methods
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_lesson_absentees_report")]
		public override bool Populate()
		{
			reportParams = this.ReportParams as LessonAbsencesReportParams;

            if (reportParams == null)
            {
                throw new ArgumentNullException("Lesson Absences ReportParams is null");
            }
			// This is sent as a fixed zero; its value is never read back after the call.
			int newAbsentees = 0;

            dras = reportParams.DateRange;

            if (dras == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            string dateRangeXml = dras.ToXML().OuterXml;

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType= CommandType.StoredProcedure;
				// The timeout is in seconds, about eight minutes, because the report procedure can
				// run over a wide date range and scope.
				cmd.CommandTimeout = 500;
				addCommandParameter(cmd, "@scope_xml",dateRangeXml);
				addCommandParameter(cmd, "@count_aea_as_present", reportParams.CountAEAAsPresentAttribute.Value);
				addCommandParameter(cmd, "@post_registration_absence", reportParams.ShowPostRegAbsenceAttribute.Value);
				addCommandParameter(cmd, "@include_authorised_absence", reportParams.IncludeAuthorisedAbsenceAttribute.Value);
				addCommandParameter(cmd, "@include_unauthorised_absence", reportParams.IncludeUnauthorisedAbsenceAttribute.Value);
				addCommandParameter(cmd, "@value_range", reportParams.ValueRange);
                addCommandParameter(cmd, "@value_range_min", reportParams.ValueRangeMinAttribute.Value);
                addCommandParameter(cmd, "@value_range_max", reportParams.ValueRangeMaxAttribute.Value);
				addCommandParameter(cmd, "@new_absentees", newAbsentees);
				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// Only the attendee table is checked for rows. With no attendees the method
					// returns false and leaves the four collections as they were, so GenerateXml
					// must not run after a false result.
					if (ds.Tables[0].Rows.Count > 0)
					{
						reportAttendees = new ATWReportAttendees();
						reportAttendees.Populate(ds.Tables[TABLE_ATTENDEES], Cache.DefaultInformationDomain);
						absences = new LessonAbsences();
						absences.Populate(ds.Tables[TABLE_ABSENCES],Cache.DefaultInformationDomain);
                        codeTotals = new CodeGroupTotals();
						codeTotals.Populate(ds.Tables[TABLE_TOTALS],Cache.DefaultInformationDomain);
                        missingMarks = new ATWReportGroups();
						missingMarks.Populate(ds.Tables[TABLE_MISSING_MARK_COUNT],Cache.DefaultInformationDomain);
					}
					else return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Provides the predefined report name strings.
		/// </summary>
		/// <returns></returns>
		public override string[] PredefinedReports()
		{
			string[] reports = null;
			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = TITLE_OF_REPORT;
			m_Reports = XSL_NAME;
			reports = new string[] { m_ReportNames };

			return reports;
		}

		/// <summary>
		/// Provides a predefined rpeort identified by the given index.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly=this.GetType().Assembly;

			// m_Reports is set only in PredefinedReports, so that method must run first or the
			// resource name ends in nothing and the stream is null. The index is ignored because
			// only one report exists.
			Stream stm = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);
			XslTransform xsl = new XslTransform();
			xsl.Load(new XmlTextReader(stm),null,assembly.Evidence);

			return xsl;
		}

        /// <summary>
        /// Generates the XML for use in a report
        /// </summary>
        /// <param name="writer"></param>
		public override void GenerateXml(System.Xml.XmlTextWriter writer)
		{
            // reportParams and dras are set by Populate, so it must run successfully before this
            // method.
            if (reportParams == null)
            {
                throw new ArgumentNullException("Lesson Absences ReportParams is null");
            }

            // Localisation fix.  Done in code rather than at the Stored procedure level
			string p = " periods";
            // The singular unit is used only when the lower bound is 1 and no upper bound is
            // shown. For example, AtLeast with min 1 gives "At least 1 period", but Between 1 and
            // 3 gives "Between 1 and 3 periods".
            if (reportParams.ValueRangeMin == 1 && reportParams.ValueRange != ReportValueRangeEnum.Between)
                p = " period";

			switch (reportParams.ValueRange)
			{
			case ReportValueRangeEnum.Any:
				// A range value outside these cases leaves sValueRange at its previous value,
				// which starts as the empty string.
				sValueRange = "Any periods";
				break;
			case ReportValueRangeEnum.AtLeast:
				sValueRange = "At least "+reportParams.ValueRangeMin.ToString()+p;
				break;
			case ReportValueRangeEnum.Exactly:
				sValueRange = "Exactly "+reportParams.ValueRangeMin.ToString()+p;
				break;
			case ReportValueRangeEnum.LessThan:
				sValueRange = "Less than "+reportParams.ValueRangeMin.ToString()+p;
				break;
			case ReportValueRangeEnum.Between:
				sValueRange = "Between "+reportParams.ValueRangeMin.ToString()+" and "+reportParams.ValueRangeMax.ToString()+p;
				break;
			}

			// Predefined report 1 header
			writer.WriteStartElement("Header");
			// The type test tells group scopes from individual scope; anything that is not
			// ATWBaseGroups is written as one block with group ID 0.
			if (dras.SelectedBrowserGroups is ATWBaseGroups)
			{
                foreach (ATWBaseGroup bga in (ATWBaseGroups)dras.SelectedBrowserGroups)
				{
					int bgID = bga.BaseGroupID;
                    string bgDescription = bga.Description;

					// Each BaseGroup block filters the shared collections by this ID, so attendees
					// whose GroupID matches no selected group are never written.
					writeXML(writer, bgID, bgDescription);
				}
			}
			else
			{
				// deals with indivudual students,
				writeXML(writer, 0, "Individual Students");
			}
			writer.WriteEndElement();

			// Parameter element
			writeParameters(writer);

		}

        /// <summary>
        /// Write repeating XML blocks that correspond to base group data.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="baseGroupID"></param>
        /// <param name="description"></param>
        public void writeXML(XmlTextWriter writer, int baseGroupID, string description)
        {

            if (reportParams == null)
            {
                throw new ArgumentNullException("Lesson Absences ReportParams is null");
            }

            // Order inside BaseGroup is attendees, then code totals, then the missing mark
            // message, which the stylesheet reads in that structure.
            writer.WriteStartElement("BaseGroup");
            writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
            writer.WriteAttributeString("BaseGroupDescription", description);
            // Add the value range select by user to xml (is a localised value)
            writer.WriteAttributeString("ValueRange", sValueRange);

            // Write all student records to xml within this loop;
            writeStudentRecords(writer, baseGroupID);

            // Populate filtered absence code total records
            writeCodeTotals(writer, baseGroupID);

            // Populate missing mark user message element if appropriate
            writeMissingMarks(writer, baseGroupID);

            writer.WriteEndElement(); //BaseGroup

        }

        /// <summary>
        /// For each absence (code verified by SP) loop through the known attendee records, write each record to xml.
        /// Calculate total absence count and total distinct student absences.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="baseGroupId"></param>
        private void writeAbsences(XmlTextWriter writer, int baseGroupId)
        {
            // The sql source query sorts by Surname, Forename and ClassOrder
            // Used to determine if record already written (for students with multiple absences)
            int oldPersonID = 0;

            // Store attendee variables that are actually selected in xml (sql only passes state variables to stored procedure)
            string chosenName = "";
            string regGroup = "";
            string strTotal = "";
            int total = 0;

            // Totals per group
            int absenceTotal = 0;
            int studentAbsenceTotal = 0;

            //local variables
            int personID;

            for (int j = 0; j < absences.Count; j++)
            {
                if (absences[j].BaseGroupID == baseGroupId)
                {
                    // Loop through and write only those absences's matching base group
                    personID = absences[j].PersonID;
                    for (int c = 0; c < reportAttendees.Count; c++)
                    {
                        // Find the matching attendee within the group
                        if (reportAttendees[c].GroupID == baseGroupId && reportAttendees[c].StudentIDAttribute.Value == personID)
                        {
                            // Store local variables throughout loop
                            personID = reportAttendees[c].StudentIDAttribute.Value;
                            writer.WriteStartElement("Absence");
                            total = absences[j].Total;
                            chosenName = reportAttendees[c].DisplayName;
                            regGroup = reportAttendees[c].CurrentRegistrationGroup;
                            strTotal = absences[j].Total.ToString();
                            // With period detail on, repeat rows for the same student keep period,
                            // class and mark but blank the name, group and total, and add 0 to the
                            // group total so each student's total counts once.
                            if (oldPersonID == personID && reportParams.ShowPeriodClassMark == true)
                            {
                                chosenName = "";
                                regGroup = "";
                                total = 0;
                                strTotal = "";
                            }

                            // With period detail off, a repeat row for the same student becomes an
                            // empty Absence element with no attributes, which is still written.
                            if (oldPersonID != personID || reportParams.ShowPeriodClassMark == true)
                            {
                                absenceTotal += total;
                                writer.WriteAttributeString("ChosenNameAttribute", chosenName);
                                writer.WriteAttributeString("RegGroup", regGroup);
                                writer.WriteAttributeString("Total", strTotal);
                                // Principal keys not seen by user
                                writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
                                writer.WriteAttributeString("Forename", reportAttendees[c].LegalForename);
                                writer.WriteAttributeString("Surname", reportAttendees[c].Surname);
                                writer.WriteAttributeString("LegalSurnameAttribute", reportAttendees[c].LegalSurname);
                                writer.WriteAttributeString("BaseGroupID", reportAttendees[c].GroupID.ToString());
                                if (reportParams.ShowPeriodClassMark == true)
                                {

                                    writer.WriteAttributeString("Period", absences[j].AbsenceDate.ToShortDateString() + " " + absences[j].AbsencePeriodName);
                                    writer.WriteAttributeString("Class", absences[j].GroupName.ToString());

                                    writer.WriteAttributeString("Mark", absences[j].Mark.ToString());

                                }
                                writer.WriteAttributeString("TotalsRow", "FALSE");

                            }

                            writer.WriteEndElement(); //Absence

                            // Count each distinct student once
                            if (oldPersonID != personID)
                            {
                                // For example, rows for persons 5, 5 and 9 give a count of 2
                                // students and add only the first total of each, so the group
                                // total is total(5) + total(9).
                                studentAbsenceTotal++;
                            }
                            oldPersonID = personID;
                        }
                    }
                }

            }
            // Always write the last totals row
            writer.WriteStartElement("Absence");
            writer.WriteAttributeString("BaseGroupID", baseGroupId.ToString());
            writer.WriteAttributeString("ChosenNameAttribute", studentAbsenceTotal.ToString() + " students");
            writer.WriteAttributeString("RegGroup", "");
            writer.WriteAttributeString("Total", absenceTotal.ToString());
            writer.WriteAttributeString("TotalsRow", "TRUE");
            writer.WriteEndElement(); //Totals Absence
        }

        private void writeCodeTotals(XmlTextWriter writer, int baseGroupID)
        {
            for (int j = 0; j < codeTotals.Count; j++)
            {
                if (codeTotals[j].BaseGroupID == baseGroupID)
                {
                    // Loop through filtered absence code totals and write to xml per base group
                    // NOTE sql filters totals so that minimum value criteria has been met (final verification is at xsl)
                    writer.WriteStartElement("CodeTotal");
                    writer.WriteAttributeString("BaseGroupID", codeTotals[j].BaseGroupID.ToString());
                    writer.WriteAttributeString("Code", codeTotals[j].Code.ToString());
                    writer.WriteAttributeString("Description", codeTotals[j].Description);
                    writer.WriteAttributeString("Total", codeTotals[j].Total.ToString());
                    writer.WriteEndElement(); //CodeTotal
                }
            }
        }

        /// <summary>
        /// Writes the missing marks user message for the base group when any marks are missing.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="baseGroupID"></param>
        private void writeMissingMarks(XmlTextWriter writer, int baseGroupID)
        {
            // The loop does not stop at the first match, so more than one row for the same group
            // would write more than one MissingMark element.
            for (int j = 0; j < missingMarks.Count; j++) //NOTE a safe check... the sql function currently groups only by id
            {
                if (missingMarks[j].ID == baseGroupID)
                {
                    writer.WriteStartElement("MissingMark");
                    writer.WriteAttributeString("BaseGroupID", missingMarks[j].ID.ToString() );
                    // MISSING_MARK_IGNORED is never used; the plural text is written for any count
                    // above zero and an empty string otherwise.
                    string s = missingMarks[j].MissingMarkCount > 0 ? MISSING_MARKS_IGNORED : string.Empty;
                    writer.WriteAttributeString("MissingMarks", s);
                    writer.WriteEndElement(); //MissingMark
                  
                }
            }
        }

        /// <summary>
        /// Write report parameters
        /// </summary>
        /// <param name="writer"></param>
        private void writeParameters(XmlTextWriter writer)
        {
            string strInclAbs = "Include Authorised and Unauthorised Absences";
            // If both flags are set, or neither is, the combined wording is kept.
            if (reportParams.IncludeAuthorisedAbsence && !reportParams.IncludeUnauthorisedAbsence)
                strInclAbs = "Include Authorised Absences";
            else if (!reportParams.IncludeAuthorisedAbsence && reportParams.IncludeUnauthorisedAbsence)
                strInclAbs = "Include Unauthorised Absences";

            writer.WriteStartElement("Parameter");
            // The date format is fixed, so the printed dates do not follow the machine's culture.
            writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("CountAEA", reportParams.CountAEAAsPresent.ToString().ToUpper());
            writer.WriteAttributeString("PostRegistration", reportParams.ShowPostRegAbsence.ToString().ToUpper());
            writer.WriteAttributeString("IncludeAbsences", strInclAbs);
            writer.WriteAttributeString("ShowPeriodClsMrk", reportParams.ShowPeriodClassMark.ToString().ToUpper());
            writer.WriteAttributeString("Title", reportParams.ReportTitle);
            writer.WriteEndElement(); //Parameter
        }

        /// <summary>
        /// Write all repeated attendee records within a base group
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="baseGroupID"></param>
        private void writeStudentRecords(XmlTextWriter writer, int baseGroupID)
        {
            // Attendees are written in collection order, which follows the row order of the
            // attendee table.
            foreach (ATWReportAttendee ra in reportAttendees)
            {
                if (ra.GroupID == baseGroupID)
                {
                    // Keys unseen by user
                    int personID = ra.StudentIDAttribute.Value;
                    writer.WriteStartElement("Attendees");
                        writer.WriteAttributeString("ChosenNameAttribute", ra.DisplayName);
                        writer.WriteAttributeString("RegGroup", ra.CurrentRegistrationGroup);
                    // Principal keys not seen by user
                        writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
                        writer.WriteAttributeString("BaseGroupID", ra.GroupID.ToString());

                        writeOtherDetails(writer, personID);
                    writer.WriteEndElement(); //Attendees
                }
            }

        }


        /// <summary>
        /// Write the absence details (period, class and mark) of the given person
        /// </summary>
        private void writeOtherDetails(XmlTextWriter writer, int personId)
        {
            // Every absence of the person is matched, from every group, not only the current base
            // group. With period detail off, each one still writes an empty Absence element.
            foreach (LessonAbsence la in absences)
            {
                if (la.PersonID == personId)
                {
                   writer.WriteStartElement("Absence");
                   if (reportParams.ShowPeriodClassMark == true)
                       {
                            writer.WriteAttributeString("PersonId", personId.ToString());
                            writer.WriteAttributeString("Period", la.AbsenceDate.ToShortDateString() + " " + la.AbsencePeriodName);
                            writer.WriteAttributeString("Class", la.GroupName.ToString());
                            writer.WriteAttributeString("Mark", la.Mark.ToString());
                            
                       }
                    writer.WriteEndElement(); //Absence
                }
            }

        }
           #endregion
	}
}
