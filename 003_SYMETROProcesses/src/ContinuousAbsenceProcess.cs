/*
 * Builds a continuous-absence report for a date range and scope. Populate calls a stored procedure
 * and loads five result tables. It then scans each student's session marks for unbroken runs of
 * unauthorised absence and keeps the runs whose length fits the chosen value-range mode.
 * GenerateXml writes a Header with one BaseGroup per report group, listing each qualifying run
 * with the student's name, registration group, house, session count and address, then a Parameter
 * element. The stylesheet name is stored by PredefinedReports and read by PredefinedReport, so
 * those two must be called in that order, and Populate must succeed before GenerateXml because the
 * collections it walks start out null.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;


using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Report process whose state is filled by Populate and consumed by the IXmlReport members; the
    /// report parameters come from the inherited ReportParams.
    /// </summary>
    internal class ContinuousAbsenceProcess : ATWAbstractXMLReport, IXmlReport
    {
        #region Constants
        /// <summary>
        /// Stored procedure behind Populate; it receives the scope XML plus the value-range mode
        /// and minimum.
        /// </summary>
        private const string PROC_SESSION_ABSENCE_REPORT = "symetro.att_pix_Continuous_Absence_Report";
        private const string REPORT_NAME = "Continuous Absence";
        private const string XSL_NAME = "ContinuousAbsence.xsl";
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
        private const string DRAS_ISNULL = "Date Range and scope is null";
        private const string MISSING_MARKS_MESSAGE = "Missing marks have been found.";
        private const string MISSING_MARK_MESSAGE = "Missing mark has been found.";
        private const string INVALID_TABLES_MESSAGE = "Invalid number of tables returned from database.";

        /// <summary>
        /// Populate throws unless the procedure returns exactly this many tables.
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 5;

        /// <summary>
        /// Result-set positions; they must match the order in which the procedure returns its
        /// tables, or each collection would be populated from the wrong table.
        /// </summary>
        private const int TABLE_UUAUTHORISED_NOTREQUIRED_CODES = 0;
        private const int TABLE_REPORT_GROUPS = 1;
        private const int TABLE_STUDENT_BY_GROUP = 2;
        private const int TABLE_SESSION_MARKS = 3;
        private const int TABLE_ATTENDEES = 4;
        #endregion

        #region Fields
        /// <summary>
        /// Codes read from the first row of table 0. Each session mark is matched by substring
        /// search against these strings, not by exact comparison against a list.
        /// </summary>
        string m_Unauthorised_Codes = null;
        string m_Notrequired_Codes = null;
        /// <summary>
        /// Mode selecting how a run length is compared with m_ValueRangeMin: 0 any run, 1 at least,
        /// 2 exactly, 3 less than; any other value matches nothing.
        /// </summary>
        int m_ValueRange;
        int m_ValueRangeMin;
        ATWReportGroups m_ATWReportGroups = null;
        StudentSessionCountbyGroupCollection m_StudentbyGroup = null;
        /// <summary>
        /// One entry per session mark from table 3; continuousAbsences walks it in table order.
        /// </summary>
        StudentSessionCountbyGroupCollection m_StudentSessionMarks = null;
        /// <summary>
        /// Result of continuousAbsences: one entry per qualifying run, holding the person and the
        /// run length, so a student can appear more than once.
        /// </summary>
        StudentSessionCountbyGroupCollection m_ContinuousAbsencesbyStudent = null;
        ATWReportAttendeeDetailCollection m_ATWReportAttendeeDetailCollection = null;
        SessionAbsencesReportParams m_ReportParams = null;
        /// <summary>
        /// Both stay null until PredefinedReports assigns them.
        /// </summary>
        string m_ReportNames = null;
        string m_Reports = null;
        #endregion
        #region Constructor
        /// <summary>
        /// Nothing is loaded here; every collection stays null until Populate runs.
        /// </summary>
        public ContinuousAbsenceProcess()
        {
        }
        #endregion
        #region Properties
        
        private ATWReportGroups ATWReportGroups
        {
            get { return m_ATWReportGroups; }
        }
        public StudentSessionCountbyGroupCollection StudentbyGroup
        {
            get { return m_StudentbyGroup; }
        }
        public StudentSessionCountbyGroupCollection StudentSessionMarks
        {
            get { return m_StudentSessionMarks; }
        }
        public StudentSessionCountbyGroupCollection ContinuousAbsencesbyStudent
        {
            get { return m_ContinuousAbsencesbyStudent; }
        }
        public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
        {
            get { return m_ATWReportAttendeeDetailCollection; }
        }
        #endregion
        #region Populate

        [DatabaseCommandAttribute(PROC_SESSION_ABSENCE_REPORT)]
        public override bool Populate()
        {
            string scope = null;

            bool result = false;

            // The parameters are read before the date range is checked, so the range mode and
            // minimum are always taken from ReportParams.
            m_ReportParams = ReportParams as SessionAbsencesReportParams;
            m_ValueRange = Convert.ToInt32(m_ReportParams.ValueRange);
            m_ValueRangeMin = m_ReportParams.ValueRangeMin;
            DateRangeAndScope dras = m_ReportParams.DateRange;

            if (dras == null)
            {
                Cache.StatusMessage(DRAS_ISNULL, UserMessageEventEnum.Critical);
                return false;
            }
            // Restricts the scope to sessions, which the run detection below counts in.
            dras.SessionsOnly = true;

            if (dras != null)
                scope = dras.ToXML().OuterXml;

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 500;

                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scope);
                DatabaseCommandCreator.addCommandParameter(cmd, "@ValueRange",m_ReportParams.ValueRange);
                DatabaseCommandCreator.addCommandParameter(cmd, "@MinValueRange", m_ReportParams.ValueRangeMin);


                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // Any table count other than five is treated as a broken result and raised,
                    // not reported as a status message.
                    if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
                    {
                        throw new InvalidOperationException(INVALID_TABLES_MESSAGE);
                    }

                    // read the unauthorised and not required codes
                    if (ds.Tables[TABLE_UUAUTHORISED_NOTREQUIRED_CODES].Rows.Count > 0)
                    {
                        m_Unauthorised_Codes = ds.Tables[TABLE_UUAUTHORISED_NOTREQUIRED_CODES].Rows[0]["unauthorisedcodes"].ToString();
                        m_Notrequired_Codes = ds.Tables[TABLE_UUAUTHORISED_NOTREQUIRED_CODES].Rows[0]["notrequiredcodes"].ToString();
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }
                    
                    m_StudentSessionMarks = new StudentSessionCountbyGroupCollection();                    
                    if (ds.Tables[TABLE_SESSION_MARKS].Rows.Count > 0)// session marks of the students.
                    {
                        m_StudentSessionMarks.Populate(ds.Tables[TABLE_SESSION_MARKS]);
                        
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                        return false;
                    }
                    // The remaining tables are loaded only if at least one run passed the
                    // value-range filter. Otherwise result stays false and the method returns
                    // without a status message, leaving groups and attendees null.
                    result = continuousAbsences();
                    if(result)
                    {
                        m_ATWReportGroups = new ATWReportGroups();
                        if (ds.Tables[TABLE_REPORT_GROUPS].Rows.Count > 0)
                        {
                            m_ATWReportGroups.Populate(ds.Tables[TABLE_REPORT_GROUPS]);
                        }
                        else
                        {
                            Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                            return false;
                        }
                        m_StudentbyGroup = new StudentSessionCountbyGroupCollection();
                        
                        if (ds.Tables[TABLE_STUDENT_BY_GROUP].Rows.Count > 0)
                        {
                            m_StudentbyGroup.Populate(ds.Tables[TABLE_STUDENT_BY_GROUP]);
                        }
                        else
                        {
                            Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                            return false;
                        }
                        m_ATWReportAttendeeDetailCollection = new ATWReportAttendeeDetailCollection();
                        if (ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)// attendee details
                        {
                            m_ATWReportAttendeeDetailCollection.Populate(ds.Tables[TABLE_ATTENDEES]);
                            // An empty status message clears any earlier notice once every table
                            // has loaded.
                            Cache.StatusMessage(string.Empty, UserMessageEventEnum.Information);
                        }
                        else
                        {
                            Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.Information);
                            return false;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Finds runs of unauthorised sessions per student and returns true if any run passes
        /// continuousAbsencesbyValueRange. Rows for one person must be adjacent, since a change of
        /// PersonId closes the open run. Not-required codes neither count nor break a run; any
        /// other code ends it. Example with X unauthorised, Y not required and Z anything else: X,
        /// X, Y, X, Z gives one run of 3, recorded when Z is read.
        /// </summary>
        private bool continuousAbsences()
        {
            bool enter = false;
            int absenceCount = 0;
            bool countValueWithinRange = false;
            int personId=0;
            bool withinvaluerange=false;
            m_ContinuousAbsencesbyStudent = new StudentSessionCountbyGroupCollection();
            StudentSessionCountbyGroup studentSessionCount;
            foreach (StudentSessionCountbyGroup studentMarkCollection in m_StudentSessionMarks)
            {
                // personId is only set when a run starts, so this check compares the row with the
                // owner of the last run. A change flushes that owner's open run at a student
                // boundary.
                if (personId != studentMarkCollection.PersonId)
                {
                    // The assignment sets enter to whether a run is pending; enter is then cleared
                    // below either way.
                    if (enter = (absenceCount > 0))
                    {
                        withinvaluerange = continuousAbsencesbyValueRange(absenceCount);
                        if (withinvaluerange)
                        {
                            studentSessionCount = new StudentSessionCountbyGroup();
                            studentSessionCount.PersonId = personId;
                            studentSessionCount.SessionCount = absenceCount;
                            m_ContinuousAbsencesbyStudent.Add(studentSessionCount);
                            countValueWithinRange = true;
                        }
                    }
                    enter = false;
                    absenceCount = 0;
                }

                // A match adds to the run; the first match in a run records the owner in personId.
                if (m_Unauthorised_Codes.IndexOf(studentMarkCollection.SessionCodes) != -1)
                {
                    if (!enter)
                    {
                        personId = studentMarkCollection.PersonId;
                        enter = true;
                    }
                    absenceCount++;
                }
                // Only codes found in neither list end the run. Not-required codes fall through
                // with enter unchanged, so a run continues across them.
                if (m_Notrequired_Codes.IndexOf(studentMarkCollection.SessionCodes) == -1 && m_Unauthorised_Codes.IndexOf(studentMarkCollection.SessionCodes) == -1)
                {
                    enter = false;
                }
                
                // Reached when the run was just broken, or when the row was not-required or
                // neutral outside any run. The count is nonzero only in the first case.
                if (!enter)
                {
                    if (absenceCount > 0)
                    {
                        withinvaluerange = continuousAbsencesbyValueRange(absenceCount);
                        if (withinvaluerange)
                        {
                            studentSessionCount = new StudentSessionCountbyGroup();
                            // The current row's PersonId equals the run owner here, because a
                            // person change would already have flushed and reset the count.
                            studentSessionCount.PersonId = studentMarkCollection.PersonId;
                            studentSessionCount.SessionCount = absenceCount;
                            m_ContinuousAbsencesbyStudent.Add(studentSessionCount);
                            countValueWithinRange = true;
                        }
                    }
                    absenceCount = 0;
                }

            }
            // Flushes a run still open after the last row, which no following row could close.
            if (enter = (absenceCount > 0))
            {
                        withinvaluerange = continuousAbsencesbyValueRange(absenceCount);
                        if (withinvaluerange)
                        {
                            studentSessionCount = new StudentSessionCountbyGroup();
                            studentSessionCount.PersonId = personId;
                            studentSessionCount.SessionCount = absenceCount;
                            m_ContinuousAbsencesbyStudent.Add(studentSessionCount);
                            countValueWithinRange = true;
                        }
                absenceCount = 0;
            }
            return countValueWithinRange;
        }
        /// <summary>
        /// Tests one run length against the mode. Example with m_ValueRangeMin 3: a run of 3 passes
        /// modes 0, 1 and 2 but fails mode 3, and a run of 2 passes only modes 0 and 3.
        /// </summary>
        private bool continuousAbsencesbyValueRange(int continuousAbsenceCount)
        {
            bool withinvaluerange = false;
            if (m_ValueRange == 0 && continuousAbsenceCount > 0)
            {
                withinvaluerange = true;
            }
            if (m_ValueRange == 1 && continuousAbsenceCount >= m_ValueRangeMin)
            {
                withinvaluerange=true;
            }
            if (m_ValueRange == 2 && continuousAbsenceCount == m_ValueRangeMin)
            {
                withinvaluerange = true;
            }
            if (m_ValueRange == 3 && continuousAbsenceCount < m_ValueRangeMin)
            {
                withinvaluerange = true;
            }
            return withinvaluerange;
        }

        #endregion
        #region IXmlReport Members

        /// <summary>
        /// Besides returning the single report name, this stores the stylesheet name that
        /// PredefinedReport reads.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] reportNames;
            m_ReportNames = null;
            m_Reports = null;
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            reportNames = new string[] { m_ReportNames };
            return reportNames;
        }


        /// <summary>
        /// iIndex is not used; the resource name is the namespace prefix plus m_Reports, which is
        /// null until PredefinedReports has run.
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xfmr = new XslTransform();
            xfmr.Load(new XmlTextReader(stream), null, assembly.Evidence);

            return xfmr;
        }

        /// <summary>
        /// Writes Header and then a sibling Parameter element, so the writer must be positioned
        /// where two consecutive elements are allowed.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            int baseGroupId = 0;
            writer.WriteStartElement("Header");

            foreach (ATWReportGroup reportGroup in m_ATWReportGroups)
            {
                baseGroupId = reportGroup.ID;
                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupID", reportGroup.ID.ToString());
                // The description joins the scope's description and the group name with one space.
                writer.WriteAttributeString("Description", ReportParams.DateRange.SelectedScope.Description + " " + reportGroup.BaseGroupName);
                writer.WriteAttributeString("MissingMark", reportGroup.MissingMarkCount.ToString());
                writeStudentDetails(reportGroup.ID, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writeParameters(writer);
        }
        /// <summary>
        /// Emits one StudentDetails element for each combination of a student-in-group row for this
        /// group, a qualifying run of that student, and an attendee detail row for that student. A
        /// student with two runs therefore appears twice, each time with that run's SessionCount.
        /// </summary>
        private void writeStudentDetails(int groupId, XmlTextWriter writer)
        {
            int personIdAttribute = 0;
            foreach (StudentSessionCountbyGroup studentGroup in m_StudentbyGroup)
            {
                if (studentGroup.GroupId == groupId)
                {
                    foreach (StudentSessionCountbyGroup sessionCount in m_ContinuousAbsencesbyStudent)
                    {
                        if (sessionCount.PersonId == studentGroup.PersonId)
                        {
                            foreach (ATWReportAttendeeDetail attendeeDtl in m_ATWReportAttendeeDetailCollection)
                            {
                                if (attendeeDtl.PersonID == sessionCount.PersonId)
                                {
                                    personIdAttribute = attendeeDtl.PersonID;
                                    writer.WriteStartElement("StudentDetails");
                                    writer.WriteAttributeString("PersonIDAttribute", personIdAttribute.ToString());
                                    // Name, registration group and house are read through an
                                    // ATWAttendee cast of the detail entry.
                                    writer.WriteAttributeString("DisplayName", (attendeeDtl as ATWAttendee).DisplayName);
                                    writer.WriteAttributeString("RegGroup", (attendeeDtl as ATWAttendee).CurrentRegistrationGroup);
                                    writer.WriteAttributeString("House", (attendeeDtl as ATWAttendee).House);
                                    writer.WriteAttributeString("SessionCount", sessionCount.SessionCount.ToString());
                                    //writing attendees address
                                    writer.WriteStartElement("PhoneAndAddress");
                                    writer.WriteAttributeString("AddressLineOneAttribute", getAddressLineOne(attendeeDtl.AddressAttribute));
                                    writer.WriteAttributeString("AddressLineTwoAttribute", getAddressLineTwo(attendeeDtl.AddressAttribute));
                                    writer.WriteAttributeString("DistrictAttribute", attendeeDtl.AddressAttribute.District);
                                    writer.WriteAttributeString("TownAttribute", attendeeDtl.AddressAttribute.Town);
                                    writer.WriteAttributeString("CountyAttribute", attendeeDtl.AddressAttribute.County);
                                    writer.WriteAttributeString("CountryAttribute", attendeeDtl.AddressAttribute.Country);
                                    writer.WriteAttributeString("PostCodeAttribute", attendeeDtl.AddressAttribute.PostCode);
                                    writer.WriteEndElement();
                                    //End address attribute
                                    writer.WriteEndElement();
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Joins Apartment and HouseName with ' , '. For example, 'Flat 2' and 'Oak House' give
        /// 'Flat 2 , Oak House'; an empty Apartment gives just 'Oak House'; both empty give an
        /// empty string.
        /// </summary>
        private string getAddressLineOne(ATWReportAddress attendeeAddress)
        {
            string addressLineOne = string.Empty;
            // This holds the separator already followed by the house name, so appending it adds
            // both parts at once.
            string seperator = " , " + attendeeAddress.HouseName;
            if (attendeeAddress.Apartment != string.Empty)
            {
                addressLineOne += attendeeAddress.Apartment;
            }
            if (attendeeAddress.HouseName != string.Empty)
            {
                if (attendeeAddress.Apartment != string.Empty)
                {
                    addressLineOne += seperator;
                }
                else
                {
                    addressLineOne += attendeeAddress.HouseName;
                }
            }
            return addressLineOne;
        }

        /// <summary>
        /// Same joining rule as line one, applied to HouseNumber and StreetDescription. For
        /// example, '12' and 'High Street' give '12 , High Street'.
        /// </summary>
        private string getAddressLineTwo(ATWReportAddress attendeeAddress)
        {
            string addressLineTwo = string.Empty;
            string seperator = " , " + attendeeAddress.StreetDescription;
            if (attendeeAddress.HouseNumber!= string.Empty)
            {
                addressLineTwo += attendeeAddress.HouseNumber;
            }
            if (attendeeAddress.StreetDescription != string.Empty)
            {
                if (attendeeAddress.HouseNumber != string.Empty)
                {
                    addressLineTwo += seperator;
                }
                else
                {
                    addressLineTwo += attendeeAddress.StreetDescription;
                }
            }
            return addressLineTwo;
        }
        /// <summary>
        /// Dates are written as day/month/year text. The ValueRange attribute carries the minimum
        /// count, not the mode number; the mode is written in words through ValueDescription.
        /// </summary>
        protected void writeParameters(XmlTextWriter writer)
        {
            string valueRange=string.Empty;
            writer.WriteStartElement("Parameter");
            writer.WriteAttributeString("StartDate", ReportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", ReportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("ReportTitle", ReportParams.ReportTitle);
            writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteAttributeString("ValueRange", m_ReportParams.ValueRangeMin.ToString());
            valueRange = valueDescription();
            writer.WriteAttributeString("ValueDescription",valueRange);
            writer.WriteAttributeString("Scope", ReportParams.DateRange.SelectedScope.Description.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Turns the mode and minimum into a phrase. Modes 1 and 2 use the singular wording when
        /// the minimum is 1, mode 3 is always plural, and an unknown mode yields an empty string.
        /// </summary>
        private string valueDescription()
        {
            string valueDescription=string.Empty;
            if (m_ValueRange == 0)
            {
                valueDescription = "Any absences";
            }
            if (m_ValueRange == 1)
            {
                if (m_ValueRangeMin == 1)
                {
                    valueDescription = "At least " + m_ValueRangeMin.ToString() + " session of continuous absence";
                }
                else
                {
                    valueDescription = "At least " + m_ValueRangeMin.ToString() + " sessions of continuous absences";
                }
            }
            if (m_ValueRange == 2)
            {
                if (m_ValueRangeMin == 1)
                {
                    valueDescription = "Exactly " + m_ValueRangeMin.ToString() + " session of continuous absence";
                }
                else
                {
                    valueDescription = "Exactly " + m_ValueRangeMin.ToString() + " sessions of continuous absences";
                }
            }
            if (m_ValueRange == 3)
            {
                valueDescription = "Less than " + m_ValueRangeMin.ToString() + " sessions of continuous absences";
            }
            return valueDescription;
        }
        #endregion
    }
}
