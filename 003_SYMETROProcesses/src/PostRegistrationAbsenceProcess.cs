/*
 * Builds a post-registration absence report: authorised, unauthorised and unexplained counts for
 * each selected base group, a Total row, and a missing-marks note for each group. Populate sends
 * the scope XML to a stored procedure, loads its two result tables into the absence and
 * missing-mark collections, and keeps the date range in a field. GenerateXml depends on that
 * state: it writes a Header holding the absence rows and missing-mark rows, then a Parameter
 * element with the dates and title. PredefinedReports sets the XSL resource name that
 * PredefinedReport loads.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

using SYMETRO.Entities;


namespace SYMETRO.Processes{
	public sealed class PostRegistrationAbsenceProcess :ATWAbstractXMLReport {
	
		#region Fields

		private ATWReportParams reportParams;
		private GroupMarkAnalysiss postRegAbsences; 
		private ATWReportGroups missingMarks;
		/// <summary>
		/// Set by Populate and read later by writePostRegAbsences and writeParameters, so those
		/// methods fail if Populate has not run.
		/// </summary>
		private DateRangeAndScope dras;

		private const int TABLE_ABSENCES = 0;
		private const int TABLE_MISSING_MARK_COUNT = 1;
		private const string TITLE_OF_REPORT = "Post Registration Absence";
		private const string REPORT_NAME = "Post Registration Absence";
		private const string XSL_NAME = "PostRegAbsences.xsl";
		private const string MISSING_MARKS_IGNORED = "Missing marks have been ignored";
        private string m_ReportNames;
        private string m_Reports;
		#endregion
	   
		#region Constructors
		
		public PostRegistrationAbsenceProcess():base()
		{
			// Populate reads ReportParams again, so parameters assigned after construction are
			// picked up there.
			reportParams = this.ReportParams;		
		}

		#endregion
		
		public GroupMarkAnalysiss PostRegAbsences
		{
			get {return postRegAbsences;}
		}
		
		[DatabaseCommandAttribute("symetro.att_pix_group_by_post_reg_absence")]
        public override bool Populate()
		{
			reportParams = this.ReportParams;
			if (reportParams == null)
			{
				throw new ArgumentNullException("ATWReportParams is null");
			}
          
            // Setup the date range information.
            dras = reportParams.DateRange;
            if (dras == null)
            {
                throw new ArgumentNullException("Date range and scope is null");
            }
           
            // The procedure receives the date range and scope as serialized XML text.
            string scopeXml = dras.ToXML().OuterXml;

            using (IDbCommand cmd = this.createDatabaseCommandFromAttribute())
            {
                // Add the parameters from the date range.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 500;
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXml);

                using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {

                    postRegAbsences = new GroupMarkAnalysiss();
                    // Both tables are loaded even when empty, which requires the data set to
                    // contain at least two tables.
                    postRegAbsences.Populate(dataSet.Tables[TABLE_ABSENCES], InformationDomainEnum.PostRegAbsnce);

                    missingMarks = new ATWReportGroups();
                    missingMarks.Populate(dataSet.Tables[TABLE_MISSING_MARK_COUNT], InformationDomainEnum.PostRegAbsnce);
                }
            }
		    // Returns true whenever the data loads, even if both tables have no rows.
		    return true;

		}
        /// <summary>
        /// Method returns a list of the names of reports used by the host.
        /// </summary>
        /// <returns></returns>
        public override string[] PredefinedReports()
        {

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

            Assembly a = this.GetType().Assembly;
            Stream s = a.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

            XslTransform xslt = new XslTransform();
            xslt.Load(new XmlTextReader(s), null, a.Evidence);

            return xslt;
        }
		
		
		public override void GenerateXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			this.writeXML(writer);
            writer.WriteEndElement();
			this.writeParameters(writer);			
		}
		
		public void writeXML(XmlTextWriter writer)
		{
			// Only reportParams is checked here; dras and the collections come from Populate.
			if (reportParams == null)
			{
				throw new ArgumentNullException("ReportParams is null");
			}
			writePostRegAbsences(writer);
			writeMissingMarks(writer);
		}

		private void writePostRegAbsences(XmlTextWriter writer)
		{
			int totalAuthorised = 0;
			int totalUnauthorised = 0;
			int totalUnexplained = 0;
			
			// Each selected group is matched against every absence row, and unselected groups are
			// left out of both the rows and the totals. For example, groups with counts (2,1,0)
			// and (3,0,4) give a Total row of 5, 1 and 4. A selected group with no matching row
			// gets no element.
			foreach (ATWBaseGroup baseGroup in dras.SelectedBrowserGroups)
			{
				for (int i = 0; i < postRegAbsences.Count; i++)
				{
					if (postRegAbsences[i].BaseGroupID == baseGroup.BaseGroupID)
					{
						writer.WriteStartElement("PostRegAbsence");
						writer.WriteAttributeString("GroupName", baseGroup.ShortName);
						writer.WriteAttributeString("Authorised", postRegAbsences[i].Authorised.ToString());
						writer.WriteAttributeString("Unauthorised", postRegAbsences[i].Unauthorised.ToString());
						writer.WriteAttributeString("Unexplained", postRegAbsences[i].UnexplainedAbsence.ToString());
						writer.WriteEndElement();
						totalAuthorised += postRegAbsences[i].Authorised;
						totalUnauthorised += postRegAbsences[i].Unauthorised;
						totalUnexplained += postRegAbsences[i].UnexplainedAbsence;
					}
				}
			}
			writer.WriteStartElement("PostRegAbsence");
			writer.WriteAttributeString("GroupName", "Total");
			writer.WriteAttributeString("Authorised", totalAuthorised.ToString());
			writer.WriteAttributeString("Unauthorised", totalUnauthorised.ToString());
			writer.WriteAttributeString("Unexplained", totalUnexplained.ToString());
            writer.WriteEndElement();
		}

		private void writeMissingMarks(XmlTextWriter writer)
		{
			// One MissingMark element is written for every row returned, whether or not its group
			// was selected.
			for (int i = 0; i < missingMarks.Count; i++)
			{
				writer.WriteStartElement("MissingMark");
				writer.WriteAttributeString("BaseGroupID", missingMarks[i].ID.ToString());
				// Only whether the count is above zero matters; the count itself is never written,
				// just the fixed notice or an empty string.
				if (missingMarks[i].MissingMarkCount > 0)
				{
					writer.WriteAttributeString("MissingMarks", MISSING_MARKS_IGNORED);
				}
				else
				{
					writer.WriteAttributeString("MissingMarks", String.Empty);
				}
                writer.WriteEndElement();
            }

		}
		/// <summary>
		/// Dates are written day/month/year from the range kept by Populate; this element sits
		/// after Header, not inside it.
		/// </summary>
		private void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Title", reportParams.ReportTitle);
            writer.WriteEndElement();
        }
	}
}
