/*
 * Builds the XML for an attendance subcode report. The constructor loads the attendance cache.
 * Populate runs one stored procedure for the chosen date range and scope and loads its two result
 * tables into an attendee collection and a subcode collection. GenerateXml then writes a Header
 * holding BaseGroup elements, each nesting its students and their subcode rows, followed by a
 * Parameter element. PredefinedReports has to run before PredefinedReport, since it sets the
 * stylesheet file name that PredefinedReport loads, and GenerateXml reads the collections and
 * parameters that Populate stored.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Generates the xml for the attendance subcode report.
	/// </summary>
	class SubCodeReportProcess : ATWAbstractXMLReport
	{		 
		#region Fields

		private const string SUBCODE_REPORT = "symetro.att_pix_subcode_report";
		/// <summary>
		/// Result-set positions in the stored procedure's DataSet: attendees come first and
		/// subcodes second, so the procedure's output order must match these indexes.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_SUBCODE = 1;

		private ATWReportAttendees reportAttendees;
		private ATWSubCodes atwSubCodes;
		private ATWReportParams _reportParams;
		private string m_ReportNames;
		private string m_Reports;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor to build object to generate xml for subcode report
		/// </summary>
        public SubCodeReportProcess()
        {
            // <summary>
            // Sets the default character encoding used for the XML created.
            // </summary>
            XmlReporter.XmlEncoding = Encoding.Unicode;
            // Populate reads ReportParams again, so parameter changes made after construction
            // still reach the query and the XML.
            _reportParams = this.ReportParams;

            // The attendance cache must exist before it can be populated here, so construction
            // fails at once without it.
            if (AttendanceCacheProcess.Instance is null)
            {
                throw new ArgumentNullException("Attendance Cache Process is null");
            }

            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

		#endregion

        #region Methods
		/// <summary>
		/// Calls the populate method of ATWReportAttendees to populate records of selected lessons.
		/// </summary>
		/// <returns>true if attendee exist for selected lesson.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_subcode_report")]
		public override bool Populate()
		{
			_reportParams = this.ReportParams;

            if (_reportParams.DateRange is null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }

            DateRangeAndScope dateRangeNScope = _reportParams.DateRange;
			// The whole date range and scope goes to the procedure as one XML string in the
			// @scope_xml parameter.
			string scopeXml = dateRangeNScope.ToXML().OuterXml;

            using (IDbCommand objCmd = this.createDatabaseCommandFromAttribute())
            {
                // The command built from the attribute is switched to stored-procedure mode before
                // its single parameter is added.
                objCmd.CommandType = CommandType.StoredProcedure;
                DatabaseCommandCreator.addCommandParameter(objCmd, "@scope_xml", scopeXml);

                using (DataSet objDataSet = Cache.CurrentDatabase.RetrieveDataSet(objCmd))
                {
                    #region Populate Attendance

                    // Both collections are recreated on every call, even when their table is
                    // empty, so GenerateXml never walks rows left over from an earlier run.
                    this.reportAttendees = new ATWReportAttendees();
                    if (objDataSet.Tables[TABLE_ATTENDEES].Rows.Count > 0)
                    {
                        reportAttendees.Populate(objDataSet.Tables[TABLE_ATTENDEES], InformationDomainEnum.AttendanceTracking);
                        // A single space with no formatting replaces any status text shown while
                        // the data loaded.
                        Cache.StatusMessage(" ", UserMessageEventEnum.StatusMessageNoFormat);
                    }

                    #endregion

                    #region Populate SubCode			

                    this.atwSubCodes = new ATWSubCodes();
                    if (objDataSet.Tables[TABLE_SUBCODE].Rows.Count > 0)
                    {
                        atwSubCodes.Populate(objDataSet.Tables[TABLE_SUBCODE], InformationDomainEnum.AttendanceTracking);
                    }
                    #endregion
                }
            }
			// Only attendee rows decide the result; subcodes may exist without making the report
			// count as populated.
			return ((reportAttendees != null) && (reportAttendees.Count > 0));
		}
		
		/// <summary>
		/// Method return array of string containing reports.
		/// </summary>
		/// <returns>Names of the predefined reports.</returns>
		public override string[] PredefinedReports()
		{
			string[] reports = null;
			this.m_ReportNames = null;
			this.m_Reports = null;
            // m_Reports pairs with the single name returned here and is the file name
            // PredefinedReport later loads.
            this.m_ReportNames = "Subcode Report";
            this.m_Reports = "SubCodeReport.xsl";

			reports = new string[]{m_ReportNames};
			return reports;
		}

		/// <summary>
		/// Method loads predefined xsl stylesheet and returns XslTransform object.
		/// </summary>
		/// <param name="iIndex">Index of the predefined report</param>
		/// <returns>XslTransform</returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assm = this.GetType().Assembly;
			// The stylesheet is read from an embedded resource named by this namespace prefix plus
			// m_Reports, whatever the index passed in.
			Stream stylesheet = assm.GetManifestResourceStream("SYMETRO.Processes.Reports." + this.m_Reports);

			XslTransform xslTrans = new XslTransform();
			// The transform is loaded with the assembly's evidence, so the stylesheet runs under
			// that assembly's identity.
			xslTrans.Load(new XmlTextReader(stylesheet), null, assm.Evidence);
			return xslTrans;
		}

		/// <summary>
		/// Populate StringBuilder object with xml elements describing report output documentElement 
		/// generated by Xml xmlTextWriter object.
		/// </summary>
		/// <param name="writer">Xml xmlTextWriter object ref</param>
		public override void GenerateXml(XmlTextWriter writer)
		{
            writer.WriteStartElement("Header");

            // With explicit browser groups, each group gets its own BaseGroup. Otherwise one
            // BaseGroup with ID 0 and the scope's description is written, and it collects
            // attendees whose GroupID is 0.
            if (_reportParams.DateRange.SelectedBrowserGroups is ATWBaseGroups)
			{
				foreach(ATWBaseGroup objAbsGroup in _reportParams.DateRange.SelectedBrowserGroups)
				{
					int baseGroupID = objAbsGroup.BaseGroupID;

					writer.WriteStartElement("BaseGroup");
					writer.WriteAttributeString("BaseGroupID",baseGroupID.ToString());
					writer.WriteAttributeString("BaseGroupDescription",objAbsGroup.Description);
					writeDataToXml(writer, baseGroupID);
					writer.WriteEndElement();
				}
			}
			else
			{
				int baseGroupID = 0;

				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID",baseGroupID.ToString());
				writer.WriteAttributeString("BaseGroupDescription",_reportParams.DateRange.SelectedScope.Description.ToString());
				writeDataToXml(writer, baseGroupID);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			// Parameter is written after Header has been closed, so it sits beside Header rather
			// than inside it.
			writeParameter(writer);
		}

		/// <summary>
		/// Write relevent data to the XmlTextWriter for the output.
		/// </summary>
		/// <param name="objWriter"></param>
		/// <param name="baseGroupID"></param>
		private void writeDataToXml(XmlTextWriter objWriter, int baseGroupID)
		{
			// Every call scans all attendees, so an attendee appears under each BaseGroup whose ID
			// equals its GroupID. For example, an attendee with GroupID 7 and student ID 42 lands
			// under BaseGroup 7 with every subcode whose PersonID is 42.
			foreach (ATWReportAttendee objAtt in this.reportAttendees)
			{
                if (objAtt.GroupID == baseGroupID)
                {
					objWriter.WriteStartElement("StudentDetail");

					// The student ID is the key that links this attendee to its subcode rows in
					// writeLates.
					int personId = objAtt.StudentIDAttribute.Value;
					objWriter.WriteAttributeString("PersonIDAttribute",personId.ToString());
					objWriter.WriteAttributeString("ChosenNameAttribute",objAtt.DisplayName);
					objWriter.WriteAttributeString("ForenameAttribute",objAtt.Forename);
					objWriter.WriteAttributeString("SurnameAttribute",objAtt.Surname);
					objWriter.WriteAttributeString("LegalSurnameAttribute",objAtt.LegalSurname);
					objWriter.WriteAttributeString("RegGroup",objAtt.CurrentRegistrationGroup);

					writeLates(objWriter, personId);
					objWriter.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Write relevent subcodes to the XmlTextWriter for the output.
		/// </summary>
		/// <param name="objWriter"></param>
		private void writeLates(XmlTextWriter objWriter, int personID)
		{
			// Subcodes are matched by a full scan per student, with no grouping, so the row order
			// follows the subcode collection.
			foreach(ATWSubcode objAtt in this.atwSubCodes)
			{
				if (objAtt.PersonID == personID)
				{
					objWriter.WriteStartElement("Subcode");
				
					// In .NET custom date formats "/" becomes the current culture's date
					// separator, so the output text depends on the culture.
					objWriter.WriteAttributeString("EventStart",objAtt.EventStartAttribute.Value.ToString("dd/MM/yyyy"));
					objWriter.WriteAttributeString("Period",objAtt.LessonSessionAttribute.Value.ToString());
					objWriter.WriteAttributeString("EventDescription",objAtt.EventDescAttribute.Value.ToString());
					objWriter.WriteAttributeString("subcode",objAtt.SubCodeDescAttribute.Value.ToString());
				
					objWriter.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Write the report parameters to the XmlTextWriter for the output.
		/// </summary>
		/// <param name="objWriter"></param>
		private void writeParameter(XmlTextWriter objWriter)
		{
			objWriter.WriteStartElement("Parameter");
			// Start and end dates use the same culture-dependent day/month/year format as the
			// subcode event dates.
			objWriter.WriteAttributeString("StartDate",_reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			objWriter.WriteAttributeString("EndDate",_reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			objWriter.WriteAttributeString("Scope",_reportParams.DateRange.SelectedScope.Description);
			objWriter.WriteAttributeString("Title",_reportParams.ReportTitle.ToString());
			objWriter.WriteEndElement();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Stays null until Populate has run.
		/// </summary>
		public ATWReportAttendees ATWReportAttendees
		{
			get { return reportAttendees; }
		}

		public ATWSubCodes ATWSubCodes
		{
			get { return atwSubCodes; }
		}

		#endregion
	
	}
}
