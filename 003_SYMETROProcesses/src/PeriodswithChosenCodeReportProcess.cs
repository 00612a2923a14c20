/*
 * Builds a report listing, for each base group, the students whose periods carry any of the chosen
 * attendance codes. Populate reads the date range and scope, the code list and the value-range
 * filter from the report parameters, and runs one stored procedure. It fills three collections
 * from the three result tables: attendees, per-student code marks and missing-mark counts per
 * group. GenerateXml needs those collections, so it must run after Populate; it writes a Header of
 * BaseGroup and StudentDetails elements, then a Parameters element holding the value-range text
 * and the selected codes. PredefinedReports sets the resource name that PredefinedReport later
 * loads as an XSL transform.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    internal class PeriodswithChosenCodeReportProcess : ATWAbstractXMLReport
    {
        
        #region Fields
        /// <summary>
        /// Attendees from result table 0; WriteStudentDetails selects them per base group by
        /// GroupID.
        /// </summary>
        private ATWReportAttendees reportAttendees;
        /// <summary>
        /// Code marks from result table 1, matched on both PersonID and BaseGroupId; the first
        /// match supplies a student's Totals, and every match becomes a ChosenMarks row.
        /// </summary>
        private ChosenCodeMarks codeMarks;
        /// <summary>
        /// Missing-mark counts from result table 2, matched to a base group by ID.
        /// </summary>
        private ATWReportGroups missingMarks;
        private PeriodswithChosenCodeReportParams _reportParams;



         /// <summary>
         /// Stored procedure that createDatabaseCommandFromAttribute picks up through the attribute
         /// on Populate.
         /// </summary>
         private const String PERIODS_WITH_CHOSEN_CODE = "symetro.att_pix_periods_with_chosen_code_report";
        /// <summary>
        /// Positions of the result tables in the returned data set, in the order the procedure
        /// returns them.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_MARKS = 1;
        private const int TABLE_MISSING_MARKS = 2;

        private const String REPORT_NAME = "Periods with Chosen code";
        private const String XSL_NAME = "PeriodswithChosenCode.xsl";

        /// <summary>
        /// Set together by PredefinedReports; m_Reports is the embedded XSL file name that
        /// PredefinedReport appends to the resource prefix.
        /// </summary>
        private string m_ReportNames;
        private string m_Reports;


        /// <summary>
        /// GenerateXml builds this text from the value-range choice before WriteParametersToXML
        /// writes it; it stays empty if ValueRange matches none of the switch cases.
        /// </summary>
        private string sValueRange = "";

        #endregion Fields
        #region Constructors
        public PeriodswithChosenCodeReportProcess()
        {
           
        }
        #endregion Constructors

        #region Overidables

        
        [DatabaseCommandAttribute(PERIODS_WITH_CHOSEN_CODE)]
        public override bool Populate()
           
        {         
            // Keeps the typed parameters in a field because GenerateXml and the write methods read
            // them after Populate returns; ReportParams must therefore be a
            // PeriodswithChosenCodeReportParams.
            _reportParams = ReportParams as PeriodswithChosenCodeReportParams;
            // Setup the date range information.
            SYMETRO.Entities.DateRangeAndScope dras  = _reportParams.DateRange;
            if (dras == null)
            {
                throw new ArgumentNullException("Date Range and scope is null");
            }
           
            // The procedure receives the whole date range and scope as serialized XML text.
            string scopeXML = dras.ToXML().OuterXml;

      
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                // Add the parameters from the date range.
                cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so the procedure may run for up to 500 seconds.
                cmd.CommandTimeout = 500;
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXML);
                DatabaseCommandCreator.addCommandParameter(cmd, "@codes_xml", _reportParams.CodesXMLAttribute.Value);         

                // Minimum and maximum are sent whatever range option is chosen; the Any option
                // still passes both.
                DatabaseCommandCreator.addCommandParameter(cmd, "@value_range", _reportParams.ValueRange);            
                DatabaseCommandCreator.addCommandParameter(cmd, "@value_range_min", _reportParams.ValueRangeMin);
                DatabaseCommandCreator.addCommandParameter(cmd, "@value_range_max", _reportParams.ValueRangeMax);



                // The data set must hold at least three tables, because indexing a table that is
                // not there throws.
                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    reportAttendees = new ATWReportAttendees();
                    // With no attendee rows the collection stays empty and a status message is
                    // posted; Populate then returns false.
                    if (ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        reportAttendees.Populate(ds.Tables[TABLE_ATTENDEES], SYMETRO.Entities.InformationDomainEnum.AttDaySumGroup);
                        Cache.StatusMessage(" ", SYMETRO.Entities.UserMessageEventEnum.Busy);
                    }
                    else
                    {
                        Cache.StatusMessage("No records for any of the students in the selected scope.", SYMETRO.Entities.UserMessageEventEnum.Busy);
                    }

                    // The marks and missing-mark collections are created even when their tables
                    // are empty, so GenerateXml can loop over them without null checks.
                    codeMarks = new ChosenCodeMarks();
                    if (ds.Tables[TABLE_MARKS].Rows.Count>0)
                    {
                        codeMarks.Populate(ds.Tables[TABLE_MARKS], SYMETRO.Entities.InformationDomainEnum.AttDaySumGroup);
                    }


                    missingMarks = new ATWReportGroups();
                    if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        missingMarks.Populate(ds.Tables[TABLE_MISSING_MARKS], SYMETRO.Entities.InformationDomainEnum.AttDaySumGroup);
                    }
                }
            }

            // True only when at least one attendee was loaded; marks or missing-mark rows on their
            // own do not count.
            return reportAttendees != null && reportAttendees.Count > 0;
        }

        /// <summary>
        /// These properties return null until Populate has run.
        /// </summary>
        public ATWReportAttendees ATWReportAttendees
        {
            get { return reportAttendees; }
        }

        public ChosenCodeMarks ChosenCodeMarks
        {
            get { return codeMarks; }
        }

        public ATWReportGroups ATWReportGroups
        {
            get {return missingMarks;}

        }
        /// <summary>
        /// The switch turns the range choice into display text: Between with min 2 and max 5 gives
        /// "Between 2 and 5 periods", and AtLeast with min 3 gives "At Least 3 periods".
        /// </summary>
        public override void GenerateXml(XmlTextWriter writer)
        {
            // Stays 0 in the individual scope, so the single BaseGroup is written with ID 0, and
            // only attendees and missing-mark rows whose group ID is 0 match it.
            int baseGroupID = 0;    
            string value = "periods";
             switch (_reportParams.ValueRange)
            {
                case ReportValueRangeEnum.Any :
                 sValueRange = "Any";
                 break;
                case ReportValueRangeEnum.AtLeast :
                 sValueRange = "At Least " + _reportParams.ValueRangeMin  + " " + value;
                 break;   
                case ReportValueRangeEnum.Exactly :
                 sValueRange = "Exactly " + _reportParams.ValueRangeMin  + " " + value;
                 break;
                case ReportValueRangeEnum.LessThan :
                  sValueRange = "Less Than " + _reportParams.ValueRangeMin  + " " + value;
                 break;
                case ReportValueRangeEnum.Between :
                 sValueRange = "Between " + _reportParams.ValueRangeMin  + " and " + _reportParams.ValueRangeMax + " " + value;
                 break;
            }


                    writer.WriteStartElement("Header");  
                    // Any scope other than INDIVL produces one BaseGroup element for each selected
                    // browser group.
                    if (_reportParams.DateRange.SelectedScope.Code != "INDIVL")
                    {
                        foreach (ATWBaseGroup baseGroup in (ATWBaseGroups)_reportParams.DateRange.SelectedBrowserGroups)
                        {
                            baseGroupID = baseGroup.BaseGroupID;
                            writer.WriteStartElement("BaseGroup");
                            writer.WriteAttributeString("BaseGroupID", baseGroup.BaseGroupID.ToString());
                            writer.WriteAttributeString("Description", baseGroup.Description);
                            
                            // Only the first missing-mark entry with a matching ID is used, and
                            // the attribute is left out when none matches. It must come before
                            // WriteStudentDetails, because XmlWriter cannot add attributes once a
                            // child element has started.
                            foreach(ATWReportGroup misMrk in missingMarks)
                            {
                                if (misMrk.ID == baseGroupID)
                                {
                                    writer.WriteAttributeString("MissingMarks", misMrk.MissingMarkCount.ToString());
                                    break;
                                }
                            }


                            WriteStudentDetails(baseGroupID,writer);                   
                          
                            writer.WriteEndElement();                        
                        }
                    }
                    else
                    {
                        writer.WriteStartElement("BaseGroup");
                        writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
                        writer.WriteAttributeString("Description", _reportParams.DateRange.SelectedScope.Description);
                        foreach (ATWReportGroup misMrk in missingMarks)
                        {
                            if (misMrk.ID == baseGroupID)
                            {
                                writer.WriteAttributeString("MissingMarks", misMrk.MissingMarkCount.ToString());
                                break;
                            }
                        }


                        WriteStudentDetails(baseGroupID, writer);  
                       
                        writer.WriteEndElement();
                    }
              
                    // Closes Header, so Parameters is written as its sibling.
                    writer.WriteEndElement();

             WriteParametersToXML(writer);
        }

        #endregion Overidables

        #region WriteMethods
        
        /// <summary>
        /// Writes one StudentDetails element for each attendee in the given group, in collection
        /// order, with the attendee's names and registration group. For each attendee it scans
        /// every code mark, so the work grows with attendees times marks.
        /// </summary>
        private void WriteStudentDetails(int baseGroupId, XmlWriter writer)
        {
            int personId = 0;
            foreach(ATWReportAttendee atwReportAttendee in reportAttendees)
            {
                if (atwReportAttendee.GroupID == baseGroupId)
                {
                    personId = atwReportAttendee.StudentIDAttribute.Value;
                    writer.WriteStartElement("StudentDetails");
                    writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                    writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendee.DisplayName);
                    writer.WriteAttributeString("ForenameAttribute", atwReportAttendee.Forename);
                    writer.WriteAttributeString("SurnameAttribute", atwReportAttendee.Surname);
                    writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendee.LegalSurname);
                    writer.WriteAttributeString("RegGroup", atwReportAttendee.CurrentRegistrationGroup);
                    


                    foreach (ChosenCodeMark codeMark in codeMarks)
                    {
                        if (codeMark.PersonID == personId && codeMark.BaseGroupId == baseGroupId)
                        {
                            // Taken from the first mark for this student and group; a student with
                            // no mark in the group gets no Totals attribute.
                            writer.WriteAttributeString("Totals", codeMark.Total.ToString());                           
                            break;
                        }
                    }

                    // Nested marks are written after Totals because the start tag closes once a
                    // child element begins.
                    if (_reportParams.ShowPeriodClassandMark)
                    {
                        WriteChosenMarksToXML(writer,baseGroupId,personId);
                    }

                    writer.WriteEndElement();
                  }
            }
        }
        
        /// <summary>
        /// Writes one ChosenMarks element for each mark belonging to this person in this group. A
        /// period number of 3 is written as "p3", and the date is written day/month/year, so 5
        /// March comes out as 05/03 followed by the four-digit year.
        /// </summary>
        private void WriteChosenMarksToXML(XmlWriter writer, int baseGroupId, int personId)
        {
            foreach (ChosenCodeMark codeMark in codeMarks)
            {
                if (codeMark.PersonID == personId && codeMark.BaseGroupId == baseGroupId)
                {
                    writer.WriteStartElement("ChosenMarks");
                    writer.WriteAttributeString("EventStart", codeMark.EventStart.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("PeriodNumber", "p" + codeMark.PeriodNumber.ToString());
                    writer.WriteAttributeString("PeriodName", codeMark.PeriodName);
                    writer.WriteAttributeString("ClassName", codeMark.EventDescription);
                    writer.WriteAttributeString("Mark", codeMark.Mark);
                    writer.WriteEndElement();
                }
            }
         }

        /// <summary>
        /// Parses ExternalCodesXML and turns every element named row, at any depth, into a Code
        /// element. The attribute lookups are case-sensitive (lowercase code, capitalised
        /// Description), and a row missing either one throws a NullReferenceException.
        /// </summary>
        private void writeSelectedCodes(XmlWriter writer)
        {            
            XmlDocument codesXmlDoc = new XmlDocument();
            codesXmlDoc.LoadXml(_reportParams.ExternalCodesXML.ToString());
            writer.WriteStartElement("Codes");           
            XmlNodeList nodeListCodes = codesXmlDoc.GetElementsByTagName("row");
            foreach (XmlNode nodeItem in nodeListCodes)
            {
                writer.WriteStartElement("Code");
                writer.WriteAttributeString("Code", nodeItem.Attributes["code"].Value.ToString());
                writer.WriteAttributeString("Description", nodeItem.Attributes["Description"].Value.ToString());
                    writer.WriteEndElement();
             }
            writer.WriteEndElement();
        }

        /// <summary>
        /// GenerateXml calls this last, so sValueRange already holds the range text; the Codes list
        /// is nested inside Parameters.
        /// </summary>
        private void WriteParametersToXML(XmlWriter writer)
        {


                    writer.WriteStartElement("Parameters");                    
                    writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());
                    writer.WriteAttributeString("StartDate", _reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("EndDate", _reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
                    writer.WriteAttributeString("ScopeType", _reportParams.DateRange.SelectedScope.ToString());
                    writer.WriteAttributeString("ShowDetails", _reportParams.ShowPeriodClassandMark.ToString());
                    writer.WriteAttributeString("ValueRange", sValueRange.ToString());
                    writeSelectedCodes(writer);
                    
                    
                    writer.WriteEndElement();
        }


        #endregion WriteMethods


        #region XSLT stuff
        /// <summary>
        /// Method returns a list of the names of reports used by the host.
        /// </summary>
        /// <returns></returns>
        public override string[] PredefinedReports()
        {

            // Only one report is offered; the display name and XSL file name are set side by side
            // so that they stay paired.
            string[] ReportNamesArray = null;
            m_ReportNames = null;
            m_Reports = null;

            // The following must be placed together!
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            ReportNamesArray = new string[] { m_ReportNames };
            return ReportNamesArray;
        }

        /// <summary>
        /// Method to load the report at index.
        /// </summary>
        /// <param name="iIndex">Report index id.</param>
        public override XslTransform PredefinedReport(int iIndex)
        {

            // iIndex is not used; the stylesheet always comes from the resource named by
            // m_Reports, which is set in PredefinedReports. The load uses the assembly's evidence.
            Assembly a = GetType().Assembly;
            Stream s = a.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xslt = new XslTransform();
            xslt.Load(new XmlTextReader(s), null, a.Evidence);

            return xslt;
        }
        #endregion XSLT stuff

    }
}
