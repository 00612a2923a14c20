/*
 * Builds the First Day of Absence report. Populate runs a stored procedure for the chosen date
 * range and scope, reads four result tables (mark code lists, report groups, attendees and
 * parental contacts) into fields, and classifies each attendee from the end of their session code
 * string. GenerateXml then walks the same groups and attendees to write Header, Groups, Group and
 * PupilInformation elements, followed by a Parameters block, for the XSL sheet that
 * PredefinedReport loads. Populate must run before GenerateXml, because the parameters,
 * collections and code lists it fills are read there without checks. PredefinedReports must run
 * before PredefinedReport, because it sets the resource name. Only attendees classified Yes become
 * pupils in the XML, while Can't tell results are counted as missing marks per group.
 */
using System;
using System.Data;
using System.Xml.Xsl;
using System.Xml;
using System.Reflection;
using System.IO;
using SYMETRO.XMLServices;
using SYMETRO.Entities;
using SYMETRO.Processes;

namespace SYMETRO.Processes
{
    /// <summary>
    /// One instance holds the state of a Populate run, and the XML generation methods read that
    /// state back.
    /// </summary>
    class FirstDayofAbsenceProcess : ATWAbstractXMLReport, IXmlReport
    {
        /// <summary>
        /// Holds the last Yes or Can't tell classification met while Populate scans attendees. It
        /// stays empty when no attendee qualifies.
        /// </summary>
        string result = String.Empty;
        /// <summary>
        /// Filled from TABLE_REPORT_GROUPS. Populate recounts each group's MissingMarkCount, and
        /// GenerateXml writes it out.
        /// </summary>
        ATWReportGroups reportGroups = null;
        /// <summary>
        /// Stays null unless parental contacts were requested and TABLE_PARENTAL_CONTACTS has rows.
        /// When it is null, writeParentalContactDetails writes nothing.
        /// </summary>
        AttendeeParentalInformationCollection parentalInformation = null;

        private const String PROC_FIRSTDAY_ABSENCE_REPORT = "symetro.att_pix_FirstDayofAbsence_Populate";
        private const String REPORT_NAME = "First Day of Absence";
        private const String XSL_NAME = "FirstDayOfAbsence.xsl";
        private const String NO_RECORDS_FOUND = "No records found for the selected scope.";
        private const String DRAS_ISNULL = "Date Range and scope is null";
        private const String MSG_MISSING_MARKS = "Missing marks have been found";
        private const String MSG_MISSING_MARK = "Missing mark has been found";
        private const string CONST_YES = "Yes";
        private const string CONST_NO = "No";
        private const string CONST_CANT_TELL = "Can't tell";
        private const string CONST_MAY_BE = "May be";

        /// <summary>
        /// Positions of the result sets returned by the stored procedure, in the order Populate
        /// reads them.
        /// </summary>
        private const int TABLE_CODES = 0;
        private const int TABLE_REPORT_GROUPS = 1;
        private const int TABLE_ATTENDEES = 2;
        private const int TABLE_PARENTAL_CONTACTS = 3;

        public string Result
        {
            get { return result; }
        }


        /// <summary>
        /// Summed during the classification pass in Populate, and used only to choose between the
        /// singular and plural missing-mark messages.
        /// </summary>
        private int totalMissingMarks = 0;

        public int TotalMissingMarks
        {
            get { return totalMissingMarks; }
        }

        private ATWReportAttendeeDetailCollection attendeeDetailCollection = null;

        public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
        {
            get { return attendeeDetailCollection; }
        }
        /// <summary>
        /// Taken from the base ReportParams in Populate, and read again by every XML writing
        /// method.
        /// </summary>
        private SessionAbsencesReportParams reportParams = null;
        /// <summary>
        /// Code lists read from the first row of TABLE_CODES. Each is searched with IndexOf, so a
        /// one-character code counts as listed wherever it appears in the string.
        /// </summary>
        private string presentCodes;
        private string NORCodes;
        private string absenceCodes;

        /// <summary>
        /// Runs the stored procedure and loads its result tables, then classifies every attendee of
        /// every group. It returns true only when attendees were loaded and at least one of them is
        /// classified Yes or Can't tell. A false result comes with a status message in each early
        /// exit, apart from the case where attendees exist but all are classified No or empty.
        /// </summary>
        [DatabaseCommandCreator.DatabaseCommandAttribute(PROC_FIRSTDAY_ABSENCE_REPORT)]
        public override bool Populate()
        {
            string scopeXml = null;
            reportParams = base.ReportParams as SessionAbsencesReportParams;
            DateRangeAndScope scope = reportParams.DateRange;

            // Without a date range there is no scope XML to send, so a warning is shown and no
            // report is produced.
            if (scope == null)
            {
                Cache.StatusMessage(DRAS_ISNULL, UserMessageEventEnum.IconWarning);
                return false;
            }

            if (scope != null)
            {
                scopeXml = scope.ToXML().OuterXml;
            }

            using (IDbCommand command = base.createDatabaseCommandFromAttribute())
            {

                command.CommandType = CommandType.StoredProcedure;
                command.CommandTimeout = 500;

                //Add the parameters supplied        
                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", scopeXml);
                // Both display flags go to the procedure as the strings "T" or "F", taken from the
                // report parameters.
                DatabaseCommandCreator.addCommandParameter(command, "@PhoneAddressColumn", reportParams.ShowPhoneAddressColumn ? "T" : "F");
                DatabaseCommandCreator.addCommandParameter(command, "@ParentalContacts", reportParams.ShowParentalContacts ? "T" : "F");
                using (DataSet dataset = Cache.CurrentDatabase.RetrieveDataSet(command))
                {
                    // An empty code table ends the run with the no-records message before any
                    // collection is built.
                    if (dataset.Tables[0].Rows.Count > 0)
                    {
                        presentCodes = dataset.Tables[TABLE_CODES].Rows[0]["PresentCodes"].ToString();
                        NORCodes = dataset.Tables[TABLE_CODES].Rows[0]["NORCodes"].ToString();
                        absenceCodes = dataset.Tables[TABLE_CODES].Rows[0]["AbsenceCodes"].ToString();
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_FOUND, UserMessageEventEnum.Information);
                        return false;
                    }

                    attendeeDetailCollection = new ATWReportAttendeeDetailCollection();

                    // An empty attendee table only sets the message. The run continues with an
                    // empty collection, which leaves validForPrint false, so Populate still
                    // returns false.
                    if (dataset.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        attendeeDetailCollection.Populate(dataset.Tables[TABLE_ATTENDEES], InformationDomainEnum.InformationDomainAttendance);
                        Cache.StatusMessage(String.Empty, UserMessageEventEnum.Information);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_FOUND, UserMessageEventEnum.Information);
                    }

                    // Parental contacts are loaded only when requested, so parentalInformation
                    // stays null otherwise.
                    if (reportParams.ShowParentalContacts && dataset.Tables[TABLE_PARENTAL_CONTACTS].Rows.Count > 0 && reportParams.ShowParentalContacts)
                    {
                        parentalInformation = new AttendeeParentalInformationCollection();
                        parentalInformation.Populate(dataset.Tables[TABLE_PARENTAL_CONTACTS], InformationDomainEnum.InformationDomainAttendance);
                    }

                    // Without report groups there is nothing to place pupils under, so the run
                    // stops here and returns false.
                    reportGroups = new ATWReportGroups();
                    if (dataset.Tables[TABLE_REPORT_GROUPS].Rows.Count > 0)
                    {
                        reportGroups.Populate(dataset.Tables[TABLE_REPORT_GROUPS], InformationDomainEnum.InformationDomainAttendance);
                    }
                    else
                    {
                        Cache.StatusMessage(NO_RECORDS_FOUND, UserMessageEventEnum.Information);
                        return false;
                    }
                }
            }
            // Pairs each group with its attendees by GroupID, resetting each group's missing-mark
            // count first. validForPrint becomes true once any attendee is classified Yes or Can't
            // tell. No, or the empty result, leaves it unchanged.
            bool validForPrint = false;
            foreach (ATWReportGroup reportGroup in reportGroups)
            {
                reportGroup.MissingMarkCount = 0;
                foreach (ATWReportAttendeeDetail stu in attendeeDetailCollection)
                {
                    if (stu.GroupID == reportGroup.ID)
                    {
                        string marksToDisplay = checkStudentMarksToDisplay(stu.SessionCodes);
                        // A Can't tell classification counts as a missing mark against the
                        // attendee's group, and also feeds totalMissingMarks.
                        if (marksToDisplay == CONST_CANT_TELL && reportGroup != null)
                        {
                            reportGroup.MissingMarkCount += 1;
                            totalMissingMarks += reportGroup.MissingMarkCount;
                            result = marksToDisplay;
                            validForPrint = true;
                        }
                        else if (marksToDisplay == CONST_YES)
                        {
                            validForPrint = true;
                            result = marksToDisplay;
                        }
                    }
                }
            }
            // A total of exactly one shows the singular message and more than one shows the
            // plural, while zero shows neither.
            if (totalMissingMarks == 1)
            {
                Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.Information);
            }
            else if (totalMissingMarks > 1)
            {
                Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.Information);
            }
            // Attendees classified No or empty alone never make the report printable.
            return attendeeDetailCollection != null && validForPrint;

        }


        /// <summary>
        /// Set by PredefinedReports. reports carries the XSL resource name that PredefinedReport
        /// loads.
        /// </summary>
        string reportNames = null;
        string reports = null;
        /// <summary>
        /// Offers a single report, so the returned array always holds one name, and it records that
        /// report's XSL file name for PredefinedReport.
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] name = null;

            reportNames = null;
            reports = null;

            reportNames = REPORT_NAME;
            reports = XSL_NAME;

            name = new string[] { reportNames };

            return name;
        }

        /// <summary>
        /// iIndex is not consulted: the sheet always comes from the embedded resource named by
        /// reports, so PredefinedReports must have run first. The assembly's evidence is passed
        /// when the transform is loaded.
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            Stream resourceStream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + reports);
            XslTransform transform = new XslTransform();
            transform.Load(new XmlTextReader(resourceStream), null, assembly.Evidence);
            return transform;
        }


        /// <summary>
        /// Writes a Header element holding the scope code and description and a Groups list. Each
        /// Group element carries its ID, name, pupils and missing-mark count. Parameters is written
        /// after Header closes, as its sibling.
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            int groupID = 0;
            writer.WriteStartElement("Header");
            writer.WriteStartElement("SelectedScope");
            writer.WriteString(reportParams.DateRange.SelectedScope.Code);
            writer.WriteEndElement();
            writer.WriteStartElement("SelectedScopeDescription");
            writer.WriteString(reportParams.DateRange.SelectedScope.Description);
            writer.WriteEndElement();
            writer.WriteStartElement("Groups");

            foreach (ATWReportGroup group in reportGroups)
            {
                groupID = group.ID;
                writer.WriteStartElement("Group");
                writer.WriteStartElement("BaseGroupID");
                writer.WriteString(group.ID.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement("Description");
                writer.WriteString(group.BaseGroupName);
                writer.WriteEndElement();

                // Pupils are written inside the Group element, before its MissingMarks count.
                writeStudentDetails(groupID, writer);

                writer.WriteStartElement("MissingMarks");
                writer.WriteString(group.MissingMarkCount.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writeParameters(writer);
        }

        /// <summary>
        /// Writes a MissingMark element for every group whose ID equals id. GenerateXml writes the
        /// same count itself through the MissingMarks element.
        /// </summary>
        private void writeMissingMarks(int id, XmlTextWriter writer)
        {
            string displayName = string.Empty;
            foreach (ATWReportGroup group in reportGroups)
            {
                if (group.ID == id)
                {
                    writer.WriteStartElement("MissingMark");
                    writer.WriteString(group.MissingMarkCount.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes one PupilInformation element for each attendee whose session codes are classified
        /// Yes. Name and group fields always appear, while the phone and address block and the
        /// parental contact block appear only when the matching parameter flag is set. The
        /// classification is worked out again here from the session codes rather than taken from
        /// Populate.
        /// </summary>
        private void writeStudentDetails(int baseGroupId, XmlTextWriter writer)
        {
            string displayName = string.Empty;
            // For any scope other than INDIVL, pupils are filtered to the group being written, and
            // the display name is taken ready-made from the attendee.
            if (reportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                int personId = 0;
                foreach (ATWReportAttendeeDetail atwAttendeeDetail in attendeeDetailCollection)
                {
                    string marksToDisplay = checkStudentMarksToDisplay(atwAttendeeDetail.SessionCodes);
                    if (marksToDisplay == CONST_YES && atwAttendeeDetail.GroupID == baseGroupId)
                    {
                        personId = atwAttendeeDetail.PersonID;
                        writer.WriteStartElement("PupilInformation");
                        writer.WriteStartElement("PersonID");
                        writer.WriteString(personId.ToString());
                        writer.WriteEndElement();
                        writer.WriteStartElement("Forename");
                        writer.WriteString(atwAttendeeDetail.Forename);
                        writer.WriteEndElement();
                        writer.WriteStartElement("Surname");
                        writer.WriteString(atwAttendeeDetail.Surname);
                        writer.WriteEndElement();
                        writer.WriteStartElement("LegalSurname");
                        writer.WriteString(atwAttendeeDetail.LegalSurname);
                        writer.WriteEndElement();
                        writer.WriteStartElement("ChosenName");
                        writer.WriteString(atwAttendeeDetail.LegalForename);
                        writer.WriteEndElement();
                        writer.WriteStartElement("RegGroup");
                        writer.WriteString(atwAttendeeDetail.CurrentRegistrationGroup);
                        writer.WriteEndElement();
                        writer.WriteStartElement("House");
                        writer.WriteString(atwAttendeeDetail.House);
                        writer.WriteEndElement();
                        writer.WriteStartElement("SessionCount");
                        writer.WriteString(atwAttendeeDetail.SessionCount.ToString());
                        writer.WriteEndElement();
                        displayName = atwAttendeeDetail.DisplayName;
                        writer.WriteStartElement("DisplayName");
                        writer.WriteString(displayName);
                        writer.WriteEndElement();

                        // Address lines one and two are assembled from their parts by the helpers
                        // below, while the other address fields are copied as they stand.
                        if (reportParams.ShowPhoneAddressColumn)
                        {
                            writer.WriteStartElement("PhoneAndAddress");
                            writer.WriteStartElement("Phone");
                            writer.WriteString(atwAttendeeDetail.StudentTelephone.ToString());
                            writer.WriteEndElement();
                            writer.WriteStartElement("AddressLineOne");
                            writer.WriteString(getAddressLineOne(atwAttendeeDetail.AddressAttribute));
                            writer.WriteEndElement();
                            writer.WriteStartElement("AddressLineTwo");
                            writer.WriteString(getAddressLineTwo(atwAttendeeDetail.AddressAttribute));
                            writer.WriteEndElement();
                            writer.WriteStartElement("District");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.District);
                            writer.WriteEndElement();
                            writer.WriteStartElement("Town");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.Town);
                            writer.WriteEndElement();
                            writer.WriteStartElement("County");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.County);
                            writer.WriteEndElement();
                            writer.WriteStartElement("Country");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.Country);
                            writer.WriteEndElement();
                            writer.WriteStartElement("PostCode");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.PostCode);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        // The ParentalContact element is written whenever contacts were requested.
                        // It stays empty when no contact matches the pupil or no contacts were
                        // loaded.
                        if (reportParams.ShowParentalContacts)
                        {

                            writer.WriteStartElement("ParentalContact");
                            writeParentalContactDetails(personId, writer);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            else
            {
                // In INDIVL scope the group filter is dropped, so every attendee classified Yes is
                // written under each Group element that GenerateXml opens.
                int personId = 0;
                foreach (ATWReportAttendeeDetail atwAttendeeDetail in attendeeDetailCollection)
                {
                    string marksToDisplay = checkStudentMarksToDisplay(atwAttendeeDetail.SessionCodes);
                    if (marksToDisplay == CONST_YES)
                    {
                        personId = atwAttendeeDetail.PersonID;
                        writer.WriteStartElement("PupilInformation");
                        writer.WriteStartElement("PersonID");
                        writer.WriteString(personId.ToString());
                        writer.WriteEndElement();
                        writer.WriteStartElement("Forename");
                        writer.WriteString(atwAttendeeDetail.Forename);
                        writer.WriteEndElement();
                        writer.WriteStartElement("Surname");
                        writer.WriteString(atwAttendeeDetail.Surname);
                        writer.WriteEndElement();
                        writer.WriteStartElement("LegalSurname");
                        writer.WriteString(atwAttendeeDetail.LegalSurname);
                        writer.WriteEndElement();
                        writer.WriteStartElement("ChosenName");
                        writer.WriteString(atwAttendeeDetail.LegalForename);
                        writer.WriteEndElement();
                        writer.WriteStartElement("RegGroup");
                        writer.WriteString(atwAttendeeDetail.CurrentRegistrationGroup);
                        writer.WriteEndElement();
                        writer.WriteStartElement("House");
                        writer.WriteString(atwAttendeeDetail.House);
                        writer.WriteEndElement();
                        writer.WriteStartElement("SessionCount");
                        writer.WriteString(atwAttendeeDetail.SessionCount.ToString());
                        writer.WriteEndElement();
                        // The display name starts as LegalSurname. It becomes "Surname, Forename"
                        // when Forename is not empty, and "Surname, LegalForename" when the
                        // preferred forename setting is on and LegalForename is not empty. For
                        // example, Surname Smith, Forename Jo and LegalForename Joanna give
                        // "Smith, Joanna" with the setting on, and "Smith, Jo" with it off.
                        string Title = atwAttendeeDetail.LegalSurname;
                        if (atwAttendeeDetail.Forename != "")
                        {
                            Title = atwAttendeeDetail.Surname + "," + " " + atwAttendeeDetail.Forename;
                        }
                        if (AttendanceCache.Instance.AtwSetup.ShowPreferredForeName)
                        {
                            if (atwAttendeeDetail.LegalForename != "")
                            {
                                Title = atwAttendeeDetail.Surname + "," + " " + atwAttendeeDetail.LegalForename;
                            }
                        }
                        displayName = Title;
                        writer.WriteStartElement("DisplayName");
                        writer.WriteString(displayName);
                        writer.WriteEndElement();
                        if (reportParams.ShowPhoneAddressColumn)
                        {
                            writer.WriteStartElement("PhoneAndAddress");
                            writer.WriteStartElement("Phone");
                            writer.WriteString(atwAttendeeDetail.StudentTelephone.ToString());
                            writer.WriteEndElement();
                            writer.WriteStartElement("AddressLineOne");
                            writer.WriteString(getAddressLineOne(atwAttendeeDetail.AddressAttribute));
                            writer.WriteEndElement();
                            writer.WriteStartElement("AddressLineTwo");
                            writer.WriteString(getAddressLineTwo(atwAttendeeDetail.AddressAttribute));
                            writer.WriteEndElement();
                            writer.WriteStartElement("District");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.District);
                            writer.WriteEndElement();
                            writer.WriteStartElement("Town");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.Town);
                            writer.WriteEndElement();
                            writer.WriteStartElement("County");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.County);
                            writer.WriteEndElement();
                            writer.WriteStartElement("Country");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.Country);
                            writer.WriteEndElement();
                            writer.WriteStartElement("PostCode");
                            writer.WriteString(atwAttendeeDetail.AddressAttribute.PostCode);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }

                        if (reportParams.ShowParentalContacts)
                        {

                            writer.WriteStartElement("ParentalContact");
                            writeParentalContactDetails(personId, writer);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Scans every loaded contact and writes a ContactInfo element for each one whose PersonId
        /// matches, so a pupil may get several contacts or none.
        /// </summary>
        private void writeParentalContactDetails(int personId, XmlTextWriter writer)
        {
            if (parentalInformation == null)
            {
                return;
            }
            foreach (AttendeeParentalInformation parentalContactDetails in parentalInformation)
            {
                if (parentalContactDetails.PersonId == personId)
                {
                    writer.WriteStartElement("ContactInfo");
                    writer.WriteStartElement("ContactName");
                    // The contact name joins Title, Forename and Surname with single spaces, so an
                    // empty part leaves a doubled, leading or trailing space.
                    writer.WriteString(parentalContactDetails.Title + " " + parentalContactDetails.Forename + " " + parentalContactDetails.Surname);
                    writer.WriteEndElement();
                    writer.WriteStartElement("ContactRel");
                    writer.WriteString(parentalContactDetails.RelationCode);
                    writer.WriteEndElement();
                    writer.WriteStartElement("ContactPhone");
                    writer.WriteString(parentalContactDetails.TelephoneNumber.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Joins Apartment and HouseName with " , " when both are present, or returns whichever one
        /// is present. For example, "Flat 2" and "Oak House" give "Flat 2 , Oak House", HouseName
        /// alone gives "Oak House", and two empty parts give an empty string.
        /// </summary>
        private string getAddressLineOne(ATWReportAddress attendeeAddress)
        {
            string addressLine1 = string.Empty;
            // The separator already carries HouseName, so appending it after Apartment completes
            // the line.
            string commaAndSpace = " , " + attendeeAddress.HouseName;
            if (attendeeAddress.Apartment != string.Empty)
            {
                addressLine1 += attendeeAddress.Apartment;
            }
            if (attendeeAddress.HouseName != string.Empty)
            {
                if (attendeeAddress.Apartment != string.Empty)
                {
                    addressLine1 += commaAndSpace;
                }
                else
                {
                    addressLine1 += attendeeAddress.HouseName;
                }
            }
            return addressLine1;
        }

        /// <summary>
        /// Follows the same rule with HouseNumber and StreetDescription. For example, "12" and
        /// "High Street" give "12 , High Street", and StreetDescription alone is returned
        /// unchanged.
        /// </summary>
        private string getAddressLineTwo(ATWReportAddress attendeeAddress)
        {
            string addressLine2 = string.Empty;
            string commaAndSpace = " , " + attendeeAddress.StreetDescription;

            if (attendeeAddress.HouseNumber != string.Empty)
            {
                addressLine2 += attendeeAddress.HouseNumber;
            }
            if (attendeeAddress.StreetDescription != string.Empty)
            {
                if (attendeeAddress.HouseNumber != string.Empty)
                {
                    addressLine2 += commaAndSpace;
                }
                else
                {
                    addressLine2 += attendeeAddress.StreetDescription;
                }
            }
            return addressLine2;
        }

        /// <summary>
        /// Writes the display flags, the title, the end date and two cache settings, so the XSL
        /// sheet can read the options the report was run with.
        /// </summary>
        protected void writeParameters(XmlTextWriter writer)
        {
            string studentIDs = string.Empty;

            writer.WriteStartElement("Parameters");

            writer.WriteStartElement("ShowPhoneAddress");
            writer.WriteString(reportParams.ShowPhoneAddressColumn.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ShowParentalInformation");
            writer.WriteString(reportParams.ShowParentalContacts.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ReportTitle");
            writer.WriteString(reportParams.ReportTitle);
            writer.WriteEndElement();

            // Date is the end of the range, written in the current culture's short date format.
            writer.WriteStartElement("Date");
            writer.WriteString(reportParams.DateRange.EndDate.ToShortDateString());
            writer.WriteEndElement();

            writer.WriteStartElement("ShowHouse");
            writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ShowPrefferedForename");
            writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowPreferredForeName.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// This method checks whether the student's marks will be displayed in the report
        /// based on the student's session code
        /// </summary>
        /// <param name="SessionCodes">A string indicating the student's session codes</param>
        /// <returns>Whether mark will be displayed in th report</returns>
        private string checkStudentMarksToDisplay(string SessionCodes)
        {
            // Classifies an attendee from the last two characters of SessionCodes, one character
            // per session. previousCode is the second-to-last character and presentCode the last.
            // The result is Yes, No or Can't tell, or the deeper check in checkMaybeFirstDayAbsent
            // decides it.
            string result = string.Empty;
            int length = SessionCodes.Length;
            // With fewer than two codes the result stays empty. Callers compare only against Yes
            // and Can't tell, so an empty result is treated like No.
            if (length >= 2)
            {
                string previousCode = SessionCodes.Substring(length - 2, 1);
                string presentCode = SessionCodes.Substring(length - 1, 1);
                // For example, if "/" is listed in PresentCodes, the codes "../N" give Yes. If the
                // character before "N" is not in PresentCodes, earlier sessions decide the result
                // instead.
                if (presentCode == "N")
                {
                    if (presentCodes.IndexOf(previousCode) >= 0)
                        result = CONST_YES;
                    else
                        result = checkMaybeFirstDayAbsent(SessionCodes);
                }
                else if (NORCodes.IndexOf(presentCode) >= 0 || presentCode == "-")
                {
                    // When the last code is a NOR code or "-": a "-" before it gives Can't tell,
                    // an "N" before it sends the string to the deeper check, and any other code
                    // gives No.
                    if (previousCode == "-")
                    {
                        result = CONST_CANT_TELL;
                    }
                    else if (previousCode == "N")
                    {
                        result = checkMaybeFirstDayAbsent(SessionCodes);
                    }
                    else
                    {
                        result = CONST_NO;
                    }
                }
                else
                {
                    // A last code that is neither "N", "-" nor a NOR code gives No.
                    result = CONST_NO;
                }
            }
            return result;
        }
        /// <summary>
        /// This method checks the Session codes of the student in order to check whether the student
        /// is classified as 'Maybe' case
        /// </summary>
        /// <param name="SessionCodes">A string indicating the students session codes</param>
        /// <returns>Returns "Yes", "Can't tell" or an empty string</returns>
        private string checkMaybeFirstDayAbsent(string SessionCodes)
        {
            // Walks back through earlier sessions in pairs to decide cases the last two codes
            // leave open. The first pair from the end that holds a code outside NORCodes decides
            // the result.
            string result = string.Empty;
            string presentCode = string.Empty;
            string previousCode = string.Empty;
            // Strings shorter than four codes have no earlier pair to inspect, so they fall
            // through to Yes.
            if (SessionCodes.Length >= 4)
            {
                // Pairs are aligned to the end of the string. For length 6 the pairs start at 2
                // and then 0. For length 5 they start only at 1, so the first code is never read.
                for (int i = SessionCodes.Length - 4; i >= 0; i = i - 2)
                {
                    previousCode = SessionCodes.Substring(i, 1);
                    presentCode = SessionCodes.Substring(i + 1, 1);
                    // Pairs made up only of NOR codes are skipped, and the walk moves two sessions
                    // further back.
                    if (NORCodes.IndexOf(previousCode) < 0 || NORCodes.IndexOf(presentCode) < 0)
                    {
                        // In the deciding pair, a present code first gives Yes. With "N" first, a
                        // present or absence code after it gives Yes and "-" gives Can't tell.
                        // With "-" first, a present code gives Yes and anything else Can't tell.
                        // With an absence or NOR code first, "-" gives Can't tell, and otherwise
                        // the result is Yes, though after a NOR code only a present or absence
                        // code gives Yes.
                        if (presentCodes.IndexOf(previousCode) >= 0)
                            result = CONST_YES;
                        else if (previousCode == "N")
                        {
                            if (presentCodes.IndexOf(presentCode) >= 0 || absenceCodes.IndexOf(presentCode) >= 0)
                                result = CONST_YES;
                            else if (presentCode == "-")
                                result = CONST_CANT_TELL;
                        }
                        else if (previousCode == "-")
                        {
                            if (presentCodes.IndexOf(presentCode) >= 0)
                                result = CONST_YES;
                            else
                                result = CONST_CANT_TELL;
                        }
                        else if (absenceCodes.IndexOf(previousCode) >= 0)
                        {
                            if (presentCode == "-")
                                result = CONST_CANT_TELL;
                            else
                                result = CONST_YES;
                        }
                        else if (NORCodes.IndexOf(previousCode) >= 0)
                        {
                            if (presentCode == "-")
                                result = CONST_CANT_TELL;
                            else if (presentCodes.IndexOf(presentCode) >= 0 || absenceCodes.IndexOf(presentCode) >= 0)
                                result = CONST_YES;
                        }
                        // The first deciding pair ends the search. A combination no branch covers
                        // returns the empty string.
                        return result;

                    }

                }
            }
            // Reached when the string is too short, or when every earlier pair consists only of
            // NOR codes.
            return CONST_YES;
        }
    }
}
