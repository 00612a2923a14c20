/*
 * Builds the History Of Changes report, which lists mark changes for the selected groups or
 * students. Populate sends the scope XML and the lessons and 'N' flags to one stored procedure,
 * loads its first result set as attendees and its second as change records, and keeps the date
 * range for later. GenerateXml writes a Header with one BaseGroup element per selected group, or a
 * single one for individual students; each is filled by joining change records to attendees on
 * group and student ID, and a Parameter element follows. PredefinedReports must run before
 * PredefinedReport, and Populate before GenerateXml.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// This process will be used to produce a report, which will inform the user 
	/// of any lesson register changes.
	/// </summary>
    public sealed class HistoryOfChangesProcess : ATWAbstractXMLReport
	{
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public HistoryOfChangesProcess() 
            : base()
        {
            // Explicit cast at construction: a null ReportParams gives null and another type
            // throws InvalidCastException; Populate reads the params again.
            this.reportParams = (HistoryOfChangesReportParams)this.ReportParams;
        }
        #endregion

        #region Variables

        #region Constants
        /// <summary>
        /// Result-set indexes: attendees come first and the change history second.
        /// </summary>
        private const int TABLE_ATTENDEES = 0;
        private const int TABLE_HISTORY = 1;

        private const string TITLE_OF_REPORT = "History Of Changes"; 
        private const string REPORT_NAME = "History Of Changes";
        private const string XSL_NAME = "HistoryOfChanges.xsl";
        #endregion

        #region Declarations
        /// <summary>
        /// Read again in Populate; GenerateXml and writeXML throw when it is null.
        /// </summary>
        private HistoryOfChangesReportParams reportParams;
        private ATWReportAttendees reportAttendees;
        private HistoryOfChanges changes;
        /// <summary>
        /// Assigned only in Populate, and read by GenerateXml and writeParameters, so both depend
        /// on Populate having run.
        /// </summary>
        private DateRangeAndScope dras;

        private string m_ReportNames = null;
        private string m_Reports = null;
        #endregion

        #endregion

        #region Public Properties

        #region ReportAttendees
        public ATWReportAttendees ReportAttendees
        {
            get { return reportAttendees; }
        }
        #endregion

        #region Changes
        public HistoryOfChanges Changes
        {
            get { return changes; }
        }
        #endregion

        #endregion Public Properties

        #region Public Methods

        #region Populate
        [DatabaseCommandAttribute("symetro.att_pix_history_of_changes")]
        public override bool Populate()
        {
            // Uses as, so params of the wrong type become null and are reported by the exception
            // below.
            this.reportParams = this.ReportParams as HistoryOfChangesReportParams;

            if (this.reportParams == null)
            {
                throw new ArgumentNullException("History Of Changes Report Params is null");
            }

            this.dras = this.reportParams.DateRange;
            if( this.dras == null )
            {
                throw new ArgumentNullException( "Date range and scope is null" );
            }

            string dateRangeXml = dras.ToXML().OuterXml;

            using( IDbCommand icCommand = this.createDatabaseCommandFromAttribute() )
            {
                icCommand.CommandType = CommandType.StoredProcedure;
                icCommand.CommandTimeout = 500;

                // Set the required parameters of the command
                DatabaseCommandCreator.addCommandParameter( icCommand, "@scope_xml", dateRangeXml );
                // @lessons is sent as 1 or 0 from the sessions-and-lessons choice, while @includeN
                // is passed as the bool itself.
                DatabaseCommandCreator.addCommandParameter( icCommand, "@lessons", this.reportParams.SessionsandLessons ?  1 : 0); 
                DatabaseCommandCreator.addCommandParameter( icCommand, "@includeN", this.reportParams.IncludeN); 
           
                using( DataSet dsPopulate = Cache.CurrentDatabase.RetrieveDataSet( icCommand ) )
                {
                    this.reportAttendees = new ATWReportAttendees();
                    // Neither table's row count is checked; empty tables simply give empty
                    // collections.
                    this.reportAttendees.Populate( dsPopulate.Tables[ TABLE_ATTENDEES ], 
                        PerformanceBaseProcesses.DomainIDs.PIX_300_ATT );

                    this.changes = new HistoryOfChanges(PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                    this.changes.Populate(dsPopulate.Tables[TABLE_HISTORY], PerformanceBaseProcesses.DomainIDs.PIX_300_ATT);
                }
            }

            // Failures here surface as exceptions, so a normal return is always true, even when no
            // changes were found.
            return true;
        }
        #endregion
        #endregion

        #region Public Report Methods and Properties

        #region PredefinedReports
        /// <summary>
        /// Return a list of Report Names that can be produced.
        /// </summary>
        /// <returns>List of Report Names.</returns>
        public override string[] PredefinedReports( )
        {
            string[] strReturn = null;
            // Resets the names and sets them again, so m_Reports names HistoryOfChanges.xsl for
            // PredefinedReport.
            this.m_ReportNames = null;
            m_Reports = null;

            // fill the list with a single report.

                        this.m_ReportNames = TITLE_OF_REPORT;
            m_Reports = HistoryOfChangesProcess.XSL_NAME;

            strReturn = new string[ 1 ];
            strReturn[ 0 ] = m_ReportNames;

            return strReturn;
        }
        #endregion
        #region PredefinedReport
        /// <summary>
        /// Return an XML Document which represents a report
        /// report
        /// </summary>
        /// <param name="iIndex">A report index</param>
        /// <returns>An XSLTransform for the report</returns>
        public override XslTransform PredefinedReport(int iIndex)
        {
            // iIndex is ignored; the stylesheet named by m_Reports is loaded from the assembly's
            // embedded resources with a null resolver.
            Assembly asmbData = this.GetType().Assembly;
            Stream stmData;
            XslTransform xsltTransform = new XslTransform();

            stmData = asmbData.GetManifestResourceStream( "SYMETRO.Processes.Reports." + m_Reports );
            xsltTransform.Load( new XmlTextReader (stmData), null, asmbData.Evidence );

            return xsltTransform;
        }
        #endregion
        #region GenerateXml
        /// <summary>
        /// Output XML with Data elements
        /// </summary>
        /// <param name="writer"></param>
        public override void GenerateXml(System.Xml.XmlTextWriter writer)
        {
            if (this.reportParams == null)
            {
                throw new ArgumentNullException("History Of Changes ReportParams is null");
            }
            
            writer.WriteStartElement("Header");

            // Only a selection of type ATWBaseGroups is walked group by group; any other selection
            // is treated as individual students and written under group ID 0.
            if( dras.SelectedBrowserGroups is ATWBaseGroups )
            {
                foreach (ATWBaseGroup atwBaseGroup in dras.SelectedBrowserGroups)
                {
                    int groupId = atwBaseGroup.BaseGroupID;
                    string description = atwBaseGroup.Description;

                    writeXML(writer, groupId, description);
                }
            }
            else
            {
                // With ID 0, writeHistory picks up changes whose BaseGroupID is 0 and attendees
                // whose GroupID is 0.
                writeXML( writer, 0, "Individual Students" );
            }

            writer.WriteEndElement();

            // Rest of the control parameters are written here.
            writeParameters( writer );
        }

        /// <summary>
        /// Public, but it relies on the attendees and changes Populate loaded; it wraps one group's
        /// History rows in a BaseGroup element.
        /// </summary>
        public void writeXML (System.Xml.XmlTextWriter writer , int baseGroupID, string description)
        {
            if ( reportParams == null )
            {
                throw new ArgumentNullException("Lesson changes ReportParams is null");
            }

            writer.WriteStartElement("BaseGroup");
            writer.WriteAttributeString("BaseGroupID" , baseGroupID.ToString());

            writer.WriteAttributeString("BaseGroupDescription" , description);

            writeHistory(writer , baseGroupID);
            writer.WriteEndElement();
        }

        private void writeHistory (System.Xml.XmlTextWriter writer , int baseGroupID )
        {
            // name, group and date hold the values for the current row; previousPersonID and
            // previousDate let repeated values be blanked, so a person's name shows once per run
            // of rows.
            string name = "" ;
            string group = "" ;
            string previousDate = "" ;
            int    personID;
            int    previousPersonID = 0 ;
            string date = "";
            
            // Nested loop: every change in this group is matched against every attendee, so an
            // attendee listed twice with the same group and ID produces two History rows.
            for (int historyIndex = 0 ; historyIndex < changes.Value.Count  ; historyIndex ++ )
            {
                if (changes[historyIndex].BaseGroupID == baseGroupID)
                {
                    personID = changes[historyIndex].PersonID;
                    for (int index = 0 ; index < reportAttendees.Count ; index ++)
                    {
                        if ( reportAttendees[index].GroupID == baseGroupID && 
                            reportAttendees[index].StudentIDAttribute.Value == personID )
                        {
                            personID = reportAttendees[index].StudentIDAttribute.Value ; 
                            name = reportAttendees[index].DisplayName ;
                            group = reportAttendees[index].CurrentRegistrationGroup; 
                            date = changes[historyIndex].HistoryDate.ToShortDateString() +" "+ changes[historyIndex].PeriodAMPM.ToString() ; 
                            //Prepare the xml nodes for this record
                            if (previousPersonID == personID )
                            {
                                name = "" ; 
                                group = "";
                                if ( string.Compare(date ,previousDate) == 0)
                                {
                                    date = "" ;
                                }
                            }

                            writer.WriteStartElement("History");
                            writer.WriteAttributeString("ChosenNameAttribute", name );
                            writer.WriteAttributeString("RegGroup" , group);
                            writer.WriteAttributeString("PersonIDAttribute" , personID.ToString());
                            // Forename, surname and legal surname are always written, even when
                            // the display name has been blanked.
                            writer.WriteAttributeString("Forename" , reportAttendees[index].LegalForename );
                            writer.WriteAttributeString("Surname" , reportAttendees[index].Surname );
                            writer.WriteAttributeString("LegalSurnameAttribute" , reportAttendees[index].LegalSurname );
                            writer.WriteAttributeString("BaseGroupID", reportAttendees[index].GroupID.ToString());
                            writer.WriteAttributeString("RegisterDate" , date );
                            writer.WriteAttributeString("Class" , changes[historyIndex].ClassOrReg );
                            writer.WriteAttributeString("RecordedBy" , changes[historyIndex].RecordedBy );
                            writer.WriteAttributeString("PreviousMark", changes[historyIndex].OldMark );
                            writer.WriteAttributeString("NewMark" , changes[historyIndex].NewMark );
                            // The change time uses the culture's short date and short time
                            // formats, joined by a space.
                            writer.WriteAttributeString("DateOfChange" , changes[historyIndex].DateAndTimeOfChange.ToShortDateString()+" "+changes[historyIndex].DateAndTimeOfChange.ToShortTimeString());
                            writer.WriteAttributeString("ChangedByUser" , changes[historyIndex].ChangedByUser );
                            writer.WriteAttributeString("Method" , changes[historyIndex].Method );
                            // A change with no reason is written with a single space.
                            if (changes[historyIndex].ReasonForChange == null)
                            {
                            writer.WriteAttributeString("Reason" , " " );
                            }
                            else
                            {
                                writer.WriteAttributeString("Reason" , changes[historyIndex].ReasonForChange.Description );
                            }
                            writer.WriteEndElement();

                            //Update the dispaly placholders.
                            previousPersonID  = personID;
                            // Rebuilt from the change itself rather than taken from date, which
                            // may have been blanked to an empty string; keeping the real value
                            // lets the next row still match when it falls on the same date and
                            // period.
                            previousDate      = changes[historyIndex].HistoryDate.ToShortDateString() +" "+ changes[historyIndex].PeriodAMPM.ToString() ; 
                        }
                    }
                }
            }
        }

        private void writeParameters(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            // These dates are the range as entered, in dd/MM/yyyy, with no six-day shift.
            writer.WriteAttributeString( "StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString( "EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString( "Title", this.reportParams.ReportTitle);
            if (this.reportParams.SessionsandLessons)
            {
                writer.WriteAttributeString( "SessionLesson", "Sessions and Lessons");
            }
            else
            {
                writer.WriteAttributeString( "SessionLesson", "Sessions");
            }
            // The Yes or No text comes from Cache.UserInterfaceLabel, so the attribute holds a
            // full sentence in the interface's wording.
            writer.WriteAttributeString("IncludeN", "Include changes from 'N' mark: " + (this.reportParams.IncludeN ? Cache.UserInterfaceLabel("Yes") :  Cache.UserInterfaceLabel("No")));
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
