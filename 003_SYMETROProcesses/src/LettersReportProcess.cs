/*
 * Builds the "Letters Created" report. Populate runs a stored procedure with the date range and
 * scope as XML plus an ordering option, and loads the rows into a student letters collection.
 * GenerateXml then writes that collection as XML, which the embedded Letters.xsl stylesheet turns
 * into HTML. Populate must run before GenerateXml, since it sets the date range and letters that
 * the writing methods read. PredefinedReports must run before PredefinedReport, since it sets the
 * stylesheet name used to find the resource. The XML holds a Header with one BaseGroup per
 * selected group, each listing its letters, followed by a Parameter element carrying the dates and
 * title.
 */
using SYMETRO.Entities;
using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.Processes
{
    public sealed class LettersReportProcess : ATWAbstractXMLReport
    {
        /// <summary>
        /// Index of the letters table in the DataSet returned by the stored procedure.
        /// </summary>
        private const int TABLE_LETTERS = 0;
        private const string TITLE_OF_REPORT = "Letters Created";
        private const string REPORT_NAME = "Letters Created";
        private const string XSL_NAME = "Letters.xsl";

        private LettersReportParams reportParams;
        private ATWStudentLetters letters;
        private DateRangeAndScope dras;
        private string m_ReportNames;
        private string m_Reports;

        public LettersReportProcess() :
            base()
        {
            // This is a direct cast, but Populate reads ReportParams again with a soft cast and
            // rejects null, so the report uses the value present when Populate is called.
            reportParams = (LettersReportParams)ReportParams;
        }
        public ATWStudentLetters Letters
        {
            get
            {
                return letters;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_letters_report")]
        public override bool Populate()
        {
            reportParams = this.ReportParams as LettersReportParams;

            if (reportParams == null)
            {
                throw new ArgumentNullException("ATWReportParams is null");
            }

            dras = reportParams.DateRange;
            if (dras == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            // The whole date range and scope goes to the stored procedure as one XML string in
            // @ScopeXML.
            string sXml = dras.ToXML().OuterXml;

            // The command is built from the DatabaseCommandAttribute on Populate, which names the
            // stored procedure.
            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                addCommandParameter(cmd, "@ScopeXML", sXml);
                addCommandParameter(cmd, "@orderBy", reportParams.OrderBy);

                using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // A new collection replaces any earlier one each time Populate runs.
                    letters = new ATWStudentLetters(InformationDomainEnum.StudentLettersEdit);

                    letters.Populate(ds.Tables[TABLE_LETTERS]);
                }
            }

            return true;
        }

        public override string[] PredefinedReports()
        {
            String[] rgsPredefinedReports = null;

            m_ReportNames = null;
            m_Reports = null;
            // The report list has one entry, and m_Reports keeps the matching stylesheet name for
            // PredefinedReport.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;
            rgsPredefinedReports = new string[] { m_ReportNames };

            return rgsPredefinedReports;
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            System.Reflection.Assembly ass = this.GetType().Assembly;
            // The resource name is the namespace prefix plus m_Reports, so it resolves only after
            // PredefinedReports has set that field.
            Stream reportDefStream = ass.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            // Load Xsl to transform into Html
            XslTransform xslTransform = new XslTransform();

            xslTransform.Load(new XmlTextReader(reportDefStream), null, ass.Evidence);

            return xslTransform;
        }

        public override void GenerateXml(XmlTextWriter writer)
        {
            if (reportParams == null)
            {
                throw new ArgumentNullException("ATWReportParams is null");
            }

            writer.WriteStartElement("Header");

            // A group collection gets one BaseGroup block per group. Any other selection gets a
            // single block with ID 0 labelled Individual Students, so only letters whose
            // BaseGroupId is 0 appear in it.
            if (dras.SelectedBrowserGroups is ATWBaseGroups)
            {
                foreach (ATWBaseGroup abg in dras.SelectedBrowserGroups)
                {
                    int iId = abg.BaseGroupID;
                    string sName = abg.Description;
                    writeXML(writer, iId, sName);
                }
            }
            else
            {
                writeXML(writer, 0, "Individual Students");
            }
            writer.WriteEndElement();
            // Parameter is written after Header closes, so it is Header's sibling rather than its
            // child.
            writeParameters(writer);
        }

        public void writeXML(XmlTextWriter writer, int baseGroupID, string description)
        {
            if (reportParams == null)
            {
                throw new ArgumentNullException("Lesson Absences ReportParams is null");
            }

            writer.WriteStartElement("BaseGroup");
            writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
            writer.WriteAttributeString("BaseGroupDescription", description);

            writeLetters(writer, baseGroupID);

            writer.WriteEndElement();
        }

        private void writeLetters(XmlTextWriter writer, int baseGroupID)
        {
            string sName = "";
            string regGroup = "";

            int prevPersonID = 0;

            // Every letter is scanned once per group, and only those whose BaseGroupId matches are
            // written.
            foreach (ATWStudentLetter l in Letters.Value)
            {
                if (l.BaseGroupId == baseGroupID)
                {
                    int personId = (int)l.PersonId;
                    writer.WriteStartElement("Letter");

                    sName = l.DisplayName;
                    regGroup = l.RegGroup;
                    // When ordered by student, consecutive letters for the same person have their
                    // name and registration group blanked so the name shows once per run. For
                    // example, person IDs 7, 7, 9 give a name on the first 7, blanks on the
                    // second, and a name on 9. Only neighbours within this group are compared,
                    // starting from 0.
                    if (prevPersonID == personId && reportParams.OrderBy == "Student")
                    {
                        sName = "";
                        regGroup = "";
                    }
                    writer.WriteAttributeString("PersonIDAttribute", personId.ToString());
                    writer.WriteAttributeString("NameAttribute", sName);
                    writer.WriteAttributeString("RegGroup", regGroup);
                    writer.WriteAttributeString("BaseGroupID", l.BaseGroupId.ToString());
                    writer.WriteAttributeString("DateCreated", l.DateCreated.ToShortDateString());
                    writer.WriteAttributeString("LetterName", l.LetterName);
                    // The letter's Notes are written out as its type.
                    writer.WriteAttributeString("LetterType", l.Notes);
                    writer.WriteEndElement();
                    prevPersonID = personId;
                }
            }
        }

        private void writeParameters(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameter");
            // These dates use the fixed dd/MM/yyyy pattern, unlike DateCreated, which uses the
            // short date format.
            writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
            writer.WriteAttributeString("Title", reportParams.ReportTitle);
            writer.WriteEndElement();
        }
    }
}
