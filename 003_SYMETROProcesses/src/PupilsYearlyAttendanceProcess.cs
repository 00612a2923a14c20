/*
 * Builds a yearly attendance report from one stored procedure call. Populate sends the chosen date
 * range and scope to the database and loads the four result tables into attendee, mark-analysis,
 * group and per-group session-count collections held in fields. GenerateXml then reads those
 * collections and writes a Header element. For group scopes the pupils are nested under each
 * group; for the individual scope there is one flat list per attendee. PredefinedReports names the
 * single report and records the XSL resource that PredefinedReport loads, so each of these two
 * pairs must be called in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;
using SYMETRO.Processes;

namespace SYMETRO.Processes
{
	public sealed class PupilsYearlyAttendanceProcess: ATWAbstractXMLReport, SYMETRO.XMLServices.IXmlReport
	{
		#region constructor 

        public PupilsYearlyAttendanceProcess(): base()
		{
		}

		#endregion 
	
		#region constants

		/// <summary>
		/// The stored procedure named in the DatabaseCommand attribute on Populate, which is where
		/// the command is created from.
		/// </summary>
		private const string PUPILS_YEARLY_ATTENDANCE_REPORT = "symetro.att_pix_pupils_yearly_attendance_Report";
		private const string REPORT_NAME = "Pupils' Yearly Attendance";
		/// <summary>
		/// Appended to the resource prefix in PredefinedReport, so it must match the embedded
		/// stylesheet's file name exactly.
		/// </summary>
		private const string XSL_NAME = "PupilsYearlyAttendanceReport.xsl";
        /// <summary>
        /// Posted as a status message by Populate when any of the four result tables comes back
        /// with no rows.
        /// </summary>
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
		#endregion 

		#region private member variables
        /// <summary>
        /// Assigned only by Populate, and GenerateXml reads it without reloading, so it stays null
        /// until Populate has loaded its table.
        /// </summary>
        private ATWReportAttendees m_AttendeeCollection;
        private ATWReportGroups m_ATWReportGroups;
        private EventPersonGroupMarkAnalysiss m_EventPersonGroupMarkAnalysiss;
        private PupilsSchoolCareerAttendanceReportParams m_ReportParams;
        private StudentSessionCountbyGroupCollection m_StudentbyGroup;
        /// <summary>
        /// Cursor fields used by GenerateXml to avoid writing name, house, date of birth and year
        /// twice; they are reset at each group or attendee boundary.
        /// </summary>
        private int m_PersonId;
        private DateTime m_DateOfBirth;
        private string m_House;
        private string m_AcademicYear;
        /// <summary>
        /// Set by PredefinedReports; m_Reports is the XSL file name that PredefinedReport looks up.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;
		#endregion
	
		#region  public properties	
        public ATWReportAttendees ATWReportAttendees
        {
            get
            {
                return m_AttendeeCollection;
            }
        }

        public ATWReportGroups ATWReportGroups
        {
            get
            {
                return m_ATWReportGroups;
            }
        }
        public EventPersonGroupMarkAnalysiss EventPersonGroupMarkAnalysiss
        {
            get
            {
                return m_EventPersonGroupMarkAnalysiss;
            }
        }

        public PupilsSchoolCareerAttendanceReportParams PupilsSchoolCareerAttendanceReportParams
        {
            get
            {
                return m_ReportParams;
            }
        }
        #endregion

        #region  public methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand(PUPILS_YEARLY_ATTENDANCE_REPORT)]
        public override bool Populate()
        {
            string strXmlScope = null;

            // The as cast gives null when ReportParams is any other type.
            m_ReportParams = ReportParams as SYMETRO.Entities.PupilsSchoolCareerAttendanceReportParams;

            SYMETRO.Entities.DateRangeAndScope ds = m_ReportParams.DateRange;

            // Set before the scope is serialised by ToXML below.
            ds.SessionsOnly = true;

            if (ds == null)
            {
                throw new ArgumentNullException("Date Range and Scope is NULL");
            }

            // OuterXml includes the element's own tag, so the whole scope document is passed as
            // @scope_xml.
            strXmlScope = ds.ToXML().OuterXml;

            using (IDbCommand dbCommand = createDatabaseCommandFromAttribute())
            {
                dbCommand.CommandType = CommandType.StoredProcedure;

                // CommandTimeout is in seconds: whole-school runs get 1800 (30 minutes) and every
                // other scope gets 500.
                if (ds.SelectedScope.Code == "SCHOOL")
                {
                    dbCommand.CommandTimeout = 1800;
                }
                else
                {
                    dbCommand.CommandTimeout = 500;
                }

                addCommandParameter(dbCommand, "@effective_date", m_ReportParams.EffectiveDate);
                addCommandParameter(dbCommand, "@scope_xml", strXmlScope);

                // The procedure is expected to return its tables in a fixed order: attendees, mark
                // analyses, groups, then session counts by group. Each table is loaded into its
                // own collection inside this block.
                using (DataSet ds_bit = Cache.CurrentDatabase.RetrieveDataSet(dbCommand))
                {
                    // With no tables at all the method returns false without a status message,
                    // unlike the empty-table cases below.
                    if (ds_bit.Tables.Count == 0)
                    {
                        return false;
                    }

                    // Every table needs at least one row. The first empty one posts
                    // NO_RECORDS_EXIST and returns false, and this call does not assign the fields
                    // for the tables after it.
                    if (ds_bit.Tables[0].Rows.Count > 0)
                    {
                        m_AttendeeCollection = new ATWReportAttendees();
                        m_AttendeeCollection.Populate(ds_bit.Tables[0], InformationDomainEnum.DomainSYMETROAttendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }
                    if (ds_bit.Tables[1].Rows.Count > 0)
                    {
                        m_EventPersonGroupMarkAnalysiss = new EventPersonGroupMarkAnalysiss(InformationDomainEnum.DomainSYMETROAttendance);
                        m_EventPersonGroupMarkAnalysiss.Populate(ds_bit.Tables[1], InformationDomainEnum.DomainSYMETROAttendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }

                    if (ds_bit.Tables[2].Rows.Count > 0)
                    {
                        m_ATWReportGroups = new ATWReportGroups();
                        m_ATWReportGroups.Populate(ds_bit.Tables[2], InformationDomainEnum.DomainSYMETROAttendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }
                    if (ds_bit.Tables[3].Rows.Count > 0)
                    {
                        m_StudentbyGroup = new StudentSessionCountbyGroupCollection();
                        m_StudentbyGroup.Populate(ds_bit.Tables[3], InformationDomainEnum.DomainSYMETROAttendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }

                }
            }

            // Groups and counts are already known to be non-empty from the early returns, so only
            // attendees and mark analyses are checked here.
            if ((m_AttendeeCollection != null && m_AttendeeCollection.Count > 0) && (m_EventPersonGroupMarkAnalysiss != null && m_EventPersonGroupMarkAnalysiss.Count > 0))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Get the predefined reports in a string array
        /// </summary>
        /// <returns>string array - could be null if there are not predefiend reports for this type</returns>
        public override string[] PredefinedReports()
        {
            // Always returns a one-element array. m_Reports is set at the same time so that
            // PredefinedReport can find the matching XSL.
            string[] strReportList = null;

            m_ReportNames = null;
            m_Reports = null;

            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            strReportList = new string[] { m_ReportNames };

            return strReportList;
        }

        /// <summary>
        ///  Get the actual report
        /// </summary>
        /// <param name="iIndex">the index into the array of names</param>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // The layout is an embedded resource named "SYMETRO.Processes.Reports." plus the XSL file
            // name. m_Reports is only set by PredefinedReports, so that must be called first.
            Assembly assem = this.GetType().Assembly;
            Stream inputStream = assem.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xslt = new XslTransform();

            // Loads the stylesheet from the resource stream with a null XmlResolver and the
            // assembly's Evidence.
            xslt.Load(new XmlTextReader(inputStream), null, assem.Evidence);

            return xslt;
        }

        /// <summary>
        /// Generate the XML for this report, this allows code reuse, this
        /// is the only responsibility on subclasses, and this is where the
        /// differences get exaggerated because each report will be different
        /// </summary>
        /// <param name="writer"></param>
        public override void GenerateXml(XmlTextWriter writer)
        {
            // Header...
            writer.WriteStartElement("Header");

            // A T or F flag that tells the stylesheet whether house names were written after pupil
            // names.
            writer.WriteStartElement("ShowHouseName");
            writer.WriteString((AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F"));
            writer.WriteEndElement();
            writer.WriteStartElement("ReportTitle");
            writer.WriteString(m_ReportParams.ReportTitle);
            writer.WriteEndElement();

            writer.WriteStartElement("EffectiveDate");
            writer.WriteString(m_ReportParams.EffectiveDate.ToShortDateString());
            writer.WriteEndElement();

            // Any scope other than the individual one gets a description plus a Groups element
            // with its pupils nested per group.
            if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                writer.WriteStartElement("SelectedScope");
                writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
                writer.WriteEndElement();
                writer.WriteStartElement("SelectedScopeDescription");
                writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
                writer.WriteEndElement();

                writer.WriteStartElement("Groups");
                foreach (ATWReportGroup rg in m_ATWReportGroups)
                {
                    writer.WriteStartElement("Group");

                    writer.WriteStartElement("GroupName");
                    writer.WriteString(rg.BaseGroupName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("TotalMissingMarks");
                    writer.WriteString(rg.MissingMarkCount.ToString());
                    writer.WriteEndElement();

                    // Reset for each group, so a pupil who appears in several groups has their
                    // name and house written again under every group.
                    m_PersonId = 0;
                    m_House = string.Empty;

                    // The pupils in a group come from the session-count table, keyed by group ID.
                    // Their details and year rows are then looked up by person ID.
                    List<StudentSessionCountbyGroup> lstStdSessionCountbyGroup = m_StudentbyGroup.GetStudentsSessionCountbyGroup(rg.ID);
                    foreach (StudentSessionCountbyGroup stdbyGrp in lstStdSessionCountbyGroup)
                    {
                        // Reset for each pupil so that the first block carries the date of birth.
                        // If an attendee's date of birth is DateTime.MinValue, it is never
                        // written.
                        m_DateOfBirth = DateTime.MinValue;
                        m_AcademicYear = string.Empty;
                        ATWReportAttendee attendee = m_AttendeeCollection.Attendee(stdbyGrp.PersonId);
                        // The lookup uses only the person ID and not the group, so a pupil in two
                        // groups gets the same year rows under each group.
                        List<EventPersonGroupMarkAnalysis> lstMarkAnalysis = m_EventPersonGroupMarkAnalysiss.GetEventPersonGroupMarkAnalysis(stdbyGrp.PersonId);

                        foreach (EventPersonGroupMarkAnalysis markAnalysis in lstMarkAnalysis)
                        {
                            // A new PupilInformation block starts only when the description
                            // differs from the previous row. With rows A, A, B the pupil gets two
                            // blocks (A, B); with rows A, B, A the pupil gets three.
                            if (markAnalysis.EventDescription != m_AcademicYear)
                            {
                                m_AcademicYear = markAnalysis.EventDescription;
                                writer.WriteStartElement("PupilInformation");

                                // This check must come before the name check below, because both
                                // compare against m_PersonId before that check updates it.
                                // Otherwise the house would never be written.
                                if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName && markAnalysis.PersonID != m_PersonId)
                                {
                                    writer.WriteStartElement("HouseName");
                                    writer.WriteString(attendee.House);
                                    writer.WriteEndElement();
                                    m_House = attendee.House;
                                }

                                // The name is written only on the pupil's first block; later years
                                // for the same pupil leave it out.
                                if (markAnalysis.PersonID != m_PersonId)
                                {
                                    writer.WriteStartElement("FullName");
                                    writer.WriteString(attendee.DisplayName);
                                    writer.WriteEndElement();
                                    m_PersonId = markAnalysis.PersonID;
                                }

                                // Within a pupil, later blocks omit the date of birth because it
                                // has not changed.
                                if (m_DateOfBirth != attendee.DateOFBirth)
                                {
                                    writer.WriteStartElement("DateOfBirth");
                                    writer.WriteString(attendee.DateOFBirth.ToShortDateString());
                                    writer.WriteEndElement();
                                    m_DateOfBirth = attendee.DateOFBirth;
                                }

                                writer.WriteStartElement("AcademicYear");
                                writer.WriteString(markAnalysis.EventDescription);
                                writer.WriteEndElement();

                                writer.WriteStartElement("Attendances");
                                writer.WriteString(markAnalysis.Present.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("AuthorisedAbsences");
                                writer.WriteString(markAnalysis.Authorised.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("UnauthorisedAbsences");
                                writer.WriteString(markAnalysis.Unauthorised.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("MaxPossible");
                                writer.WriteString(markAnalysis.PossibleAttendance.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("PercAttended");
                                writer.WriteString(markAnalysis.AttendancePercent.ToString());
                                writer.WriteEndElement();
                                // Closes PupilInformation; the end element at 327 closes the Group
                                // and the one at 329 closes Groups.
                                writer.WriteEndElement();
                            }
                        }
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            else if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
            {
                // The individual scope writes the scope code only, with no description and no
                // Groups wrapper.
                writer.WriteStartElement("SelectedScope");
                writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
                writer.WriteEndElement();

                // Only the first group's count is written, because of the break after it. With no
                // groups the element is left empty.
                writer.WriteStartElement("TotalMissingMarks");
                foreach (ATWReportGroup rg in m_ATWReportGroups)
                {
                    writer.WriteString(rg.MissingMarkCount.ToString());
                    break;
                }
                writer.WriteEndElement();

                // For each attendee, the whole mark-analysis collection is scanned for rows with
                // the same student ID. Ten attendees and 200 rows means 2000 comparisons.
                foreach (ATWReportAttendee attendee in m_AttendeeCollection)
                {
                    m_PersonId = 0;
                    m_DateOfBirth = DateTime.MinValue;
                    m_House = string.Empty;

                    foreach (EventPersonGroupMarkAnalysis markAnalysis in m_EventPersonGroupMarkAnalysiss)
                    {
                        // Unlike the group branch, each matching row gets its own block with no
                        // year de-duplication, so repeated descriptions produce repeated blocks.
                        if (attendee.StudentIDAttribute.Value == markAnalysis.PersonID)
                        {
                            writer.WriteStartElement("PupilInformation");

                            if (markAnalysis.PersonID != m_PersonId)
                            {
                                writer.WriteStartElement("FullName");
                                writer.WriteString(attendee.DisplayName);
                                writer.WriteEndElement();
                                m_PersonId = markAnalysis.PersonID;
                            }

                            // Here the house is compared with the last house written rather than
                            // with a person change. It is reset per attendee, so it appears on the
                            // first block, except when the house is an empty string, which matches
                            // the reset value and is never written.
                            if ((AttendanceCache.Instance.AtwSetup.ShowHouseAfterName) && (m_House != attendee.House))
                            {
                                writer.WriteStartElement("HouseName");
                                writer.WriteString(attendee.House);
                                writer.WriteEndElement();
                                m_House = attendee.House;
                            }

                            if (m_DateOfBirth != attendee.DateOFBirth)
                            {
                                writer.WriteStartElement("DateOfBirth");
                                writer.WriteString(attendee.DateOFBirth.ToShortDateString());
                                writer.WriteEndElement();
                                m_DateOfBirth = attendee.DateOFBirth;
                            }

                            writer.WriteStartElement("AcademicYear");
                            writer.WriteString(markAnalysis.EventDescription);
                            writer.WriteEndElement();

                            writer.WriteStartElement("Attendances");
                            writer.WriteString(markAnalysis.Present.ToString());
                            writer.WriteEndElement();

                            writer.WriteStartElement("AuthorisedAbsences");
                            writer.WriteString(markAnalysis.Authorised.ToString());
                            writer.WriteEndElement();

                            writer.WriteStartElement("UnauthorisedAbsences");
                            writer.WriteString(markAnalysis.Unauthorised.ToString());
                            writer.WriteEndElement();

                            writer.WriteStartElement("MaxPossible");
                            writer.WriteString(markAnalysis.PossibleAttendance.ToString());
                            writer.WriteEndElement();

                            writer.WriteStartElement("PercAttended");
                            writer.WriteString(markAnalysis.AttendancePercent.ToString());
                            writer.WriteEndElement();
                            writer.WriteEndElement();

                        }
                    }
                }
                
            }
            // Closes Header, which wraps everything this method writes.
            writer.WriteEndElement();

        }
        #endregion
	
	}
}
