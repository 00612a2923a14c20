using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Builds the Pupil Analysis by Attendance Code report.
    /// </summary>
    internal sealed class PupilAnalysisByAttendanceCodeProcess : ATWAbstractXMLReport
    {
        private const string PUP_ANA_BY_ATT_CODE = "symetro.att_pix_Pupil_Analysis_By_Attendance_Code_Report";
        private const string REPORT_NAME = "Pupil Analysis by Attendance Code";
        private const string XSL_NAME = "PupilAnalysisByAttendanceCode.xsl";
        private const string NO_RECORDS_EXIST = "No records found for the selected scope.";
        private const string MSG_MISSING_MARKS = "Missing marks have been found"; //Various Groups have missing marks
        private const string MSG_MISSING_MARK = "Missing mark has been found"; // One Group have missing marks
        private const string MSG_INVALID_NUMBER_OF_TABLES = "Invalid number of tables returned from database.";
	
        #region private constants - table numbers in dataset
	
        /// <summary>
        /// the index in the dataset of the table holding the ATW attendee
        /// </summary>
        private const int TABLE_ATTENDEE_INFO = 0;

        /// <summary>
        /// the index in the dataset of the table holding the attendee marks
        /// </summary>
        private const int TABLE_ATTENDEE_MARKS = 1;
        /// <summary>
        /// the index into the returned dataset holding the Details for Possible Analysis By Attendance Code
        /// </summary>
        private const int TABLE_POSS_DETAILS = 2;
        /// <summary> 
        /// the index into the returned dataset holding the Details for total Fraction for pupil
        /// </summary>
        private const int TABLE_TOTAL_ATTENDANCE = 3;
        /// <summary> 
        /// the index into the returned dataset holding the Details for total attendance for total attendance not required
        /// for pupil
        /// </summary>
        private const int TABLE_NOT_REQUIRED = 4;
        /// <summary>
        /// the index into the returned dataset holding the Details for total Attendance and prsence
        /// for pupil
        /// </summary>
        private const int TABLE_TOTAL_DETAILS = 5;
        /// <summary>
        /// the index into the returned dataset holding the missing marks
        /// for the attendees
        /// </summary>
        private const int TABLE_MISSING_MARKS = 6;
        /// <summary>
        /// the index into the returned dataset holding the Distinct Session Codes
        /// </summary>
        private const int TABLE_SESSION_CODES = 7;

        /// <summary>
        /// the number of tables that should be returned in the dataset
        /// - if the sql is changed so the number of tables change then this needs to change too....
        /// </summary>
        private const int EXPECTED_TABLE_COUNT = 8;

        #endregion

        private ATWReportAttendeeDetailCollection m_ATWReportAttendeeInformations;
        private SessionCodes m_SessionCodes;
        private SessionCodes m_SessionCodesForPupils;
        private PupilAnalysisByAttendanceCodeParams m_ReportParams;
        private ATWReportGroups m_MissingMarks;
        private int m_TotalMissingMarks;
        private PupilAnalysisByAttendanceCodeDetailCollection m_PupilAnalysisByAttendanceCodeDetailCollection;
        private PupilAnalysisByAttendanceCodeDetailCollection m_TotalAttendanceCodeCollection;
        private PupilAnalysisByAttendanceCodeDetailCollection m_PossibleAttendanceCodeCollection;
        private PupilAnalysisByAttendanceCodeDetailCollection m_TotalAttendanceCollection;
        private PupilAnalysisByAttendanceCodeDetailCollection m_NotRequiredAttendanceCodeCollection;
        private string m_ReportNames;
        private string m_Reports;
    
        public PupilAnalysisByAttendanceCodeProcess()
		{
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();

            m_SessionCodes = new SessionCodes();
            m_SessionCodes = AttendanceCacheProcess.Instance.GetAllSessionCodes();
            m_SessionCodes.GetDistinctCodes();
		}


        /// <summary>
        /// Use this method to access all session codes
        /// </summary>
        public SessionCodes SessionCodes
        {
            get
            {
                return m_SessionCodes;
            }
        }


        /// <summary>
        /// Used to get the Attendees' detail
        /// </summary>
        public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
        {
            get
            {
                return m_ATWReportAttendeeInformations;
            }
        }

        /// <summary>
        /// Use this method to access all the Marks missing
        /// </summary>
        public ATWReportGroups MissingMarks
        {
            get
            {
                return m_MissingMarks;
            }
        }
        /// <summary>
        /// Used to get all Attendance Details for PupilAnalysisByAttendanceCode
        /// </summary>
        public PupilAnalysisByAttendanceCodeDetailCollection AnalysisByAttendanceCodeCollection
        {
            get
            {
                return m_PupilAnalysisByAttendanceCodeDetailCollection;
            }
        }

        /// <summary>
        /// Used to get the Total Marked Attendace For all pupils
        /// </summary>
        public PupilAnalysisByAttendanceCodeDetailCollection TotalAnalysisByAttendanceCodeCollection
        {
            get
            {
                return m_TotalAttendanceCodeCollection;
            }
        }

        /// <summary>
        /// Used to get the Possible Attendance Totals for all pupils
        /// </summary>
        public PupilAnalysisByAttendanceCodeDetailCollection PossibleAnalysisByAttendanceCodeCollection
        {
            get
            {
                return m_PossibleAttendanceCodeCollection;
            }
        }

        /// <summary>
        /// Used to get total attendance (Possible + not required) totals
        /// </summary>
        public PupilAnalysisByAttendanceCodeDetailCollection TotalAttendanceCodeCollection
        {
            get
            {
                return m_TotalAttendanceCollection;
            }
        }

        /// <summary>
        /// Used to get the Total Attendance Not Required for all pupils
        /// </summary>
        public PupilAnalysisByAttendanceCodeDetailCollection NotRequiredAttendanceCodeCollection
        {
            get
            {
                return m_NotRequiredAttendanceCodeCollection;
            }
        }

		/// <summary>
		/// Populate data for Pupil Analysis by attendance code
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand(PUP_ANA_BY_ATT_CODE)]
		public override bool Populate()
		{
			string strScopeXml = null;

			//Parameters required to be passed to SP
			m_ReportParams = ReportParams as PupilAnalysisByAttendanceCodeParams;
            DateRangeAndScope dateRange = m_ReportParams.DateRange;
            // SessionsOnly is set before the null check below, so a null DateRange throws here
            // rather than leaving the scope XML null.
            dateRange.SessionsOnly = true;
			if( dateRange != null )
			{
                strScopeXml = dateRange.ToXML().OuterXml;
			}

			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// A 500-second timeout is set because the procedure returns eight result sets over
				// the whole scope and date range in one call.
				cmd.CommandTimeout = 500;

				// set all parameters for the command
				addCommandParameter(cmd,"@scope_xml", strScopeXml);
                // The procedure's flag is the inverse of the user option: "T" asks for
                // percentages, and it is sent only when ShowDataAsNumbers is false.
                addCommandParameter(cmd, "@percent", m_ReportParams.ShowDataAsNumbers ? "F" : "T");

				// now the command is ready to run...
				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// Validate expected number of tables returned
					if( ds.Tables.Count != EXPECTED_TABLE_COUNT )
					{
						// Every table index constant assumes this exact count and order. A stored
						// procedure that adds or drops a result set must be matched here, or the
						// tables would be read under the wrong meaning.
						throw new System.InvalidOperationException(MSG_INVALID_NUMBER_OF_TABLES);
					}

                    // The report's columns come from the codes the procedure returned for these
                    // pupils, not from the full cached code list. An empty table gives an empty
                    // code set, so the report has no code columns.
                    m_SessionCodesForPupils = new SessionCodes();
                    if (ds.Tables[TABLE_SESSION_CODES].Rows.Count > 0)
                    {
                        m_SessionCodesForPupils.Populate(ds.Tables[TABLE_SESSION_CODES], InformationDomainEnum.ID_Full);
                    }

                    // If valid, populate Marks missing details
                    m_MissingMarks = new ATWReportGroups();
                    // The total is reset on every Populate so that a rerun does not add to the
                    // previous count. The INDIVL parameters block prints it as PupilMissingMarks.
                    m_TotalMissingMarks = 0;
                    if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
                    {
                        m_MissingMarks.Populate(ds.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.ID_Full);

                        foreach (ATWReportGroup group in m_MissingMarks)
                        {
                            m_TotalMissingMarks += group.MissingMarkCount;
                        }

                        // The singular or plural message is chosen from the summed count. A total
                        // of zero shows no message even when group rows exist.
                        if (m_TotalMissingMarks == 1)
                            Cache.StatusMessage(MSG_MISSING_MARK, UserMessageEventEnum.eFYI);
                        else if (m_TotalMissingMarks > 1)
                            Cache.StatusMessage(MSG_MISSING_MARKS, UserMessageEventEnum.eFYI);
                    }	

					// Populate the Attendees
                    m_ATWReportAttendeeInformations = new ATWReportAttendeeDetailCollection();
					if(ds.Tables[TABLE_ATTENDEE_INFO].Rows.Count > 0)
					{
                        m_ATWReportAttendeeInformations.Populate(ds.Tables[TABLE_ATTENDEE_INFO], InformationDomainEnum.ID_Full);
					}	

					//Populate the Attendance Details
                    m_PupilAnalysisByAttendanceCodeDetailCollection = new PupilAnalysisByAttendanceCodeDetailCollection();
					if(ds.Tables[TABLE_ATTENDEE_MARKS].Rows.Count > 0)
					{
                        m_PupilAnalysisByAttendanceCodeDetailCollection.Populate(ds.Tables[TABLE_ATTENDEE_MARKS], InformationDomainEnum.ID_Full);
					}	

					//Populate the Attendance Details Possibles
                    m_PossibleAttendanceCodeCollection = new PupilAnalysisByAttendanceCodeDetailCollection();
					if(ds.Tables[TABLE_POSS_DETAILS].Rows.Count > 0)
					{
                        m_PossibleAttendanceCodeCollection.Populate(ds.Tables[TABLE_POSS_DETAILS], InformationDomainEnum.ID_Full);
					}

					//Populate the Attendance Details Total Attendance
                    m_TotalAttendanceCollection = new PupilAnalysisByAttendanceCodeDetailCollection();
					if(ds.Tables[TABLE_TOTAL_ATTENDANCE].Rows.Count > 0)
					{
                        m_TotalAttendanceCollection.Populate(ds.Tables[TABLE_TOTAL_ATTENDANCE], InformationDomainEnum.ID_Full);
					}

					//Populate the Attendance Details Not Required
                    m_NotRequiredAttendanceCodeCollection = new PupilAnalysisByAttendanceCodeDetailCollection();
					if(ds.Tables[TABLE_NOT_REQUIRED].Rows.Count > 0)
					{
                        m_NotRequiredAttendanceCodeCollection.Populate(ds.Tables[TABLE_NOT_REQUIRED], InformationDomainEnum.ID_Full);
					}
	
					//Populate the Attendance Totals
                    m_TotalAttendanceCodeCollection = new PupilAnalysisByAttendanceCodeDetailCollection();
					// Totals are populated last, and an empty totals table ends Populate with
					// false. Every collection above is already rebuilt at that point, so a failed
					// run still replaces the previous data.
					if(ds.Tables[TABLE_TOTAL_DETAILS].Rows.Count > 0)
					{
                        m_TotalAttendanceCodeCollection.Populate(ds.Tables[TABLE_TOTAL_DETAILS], InformationDomainEnum.ID_Full);
					}
					else
					{
						//Report will not work without Totals hence use this....
						Cache.StatusMessage(NO_RECORDS_EXIST, UserMessageEventEnum.eFYI);
						return false; //exit
					}

				} // All resources (dataset) used by this brace disposed.

			}// All resources (command) used by this brace disposed.

			// Both collections are always assigned above, so the method only reaches this point
			// with true. The no-data case is caught by the totals check instead.
			if(m_ATWReportAttendeeInformations != null && m_PupilAnalysisByAttendanceCodeDetailCollection != null)
			{
				return true; //indicates data was read successfully as at least one section has records
			}
            else
            {
			    return false; //indicates no data was read as nothing to print
            }
        }

        /// <summary>
        /// This methos is called to get the Predefined Report name and the Xls
        /// that needs to be served
        /// </summary>
        public override string[] PredefinedReports()
        {
            string[] reports = null;

            m_ReportNames = null;
            m_Reports = null;

            // m_Reports holds the stylesheet file name that PredefinedReport later loads.
            // PredefinedReports must therefore run before PredefinedReport, or the resource name
            // would end in null.
            m_ReportNames = REPORT_NAME;
            m_Reports = XSL_NAME;

            reports = new string[] { m_ReportNames };

            return reports;
        }

        /// <summary>
        /// This method is called to return the stream of predefined report
        /// </summary>
        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            // The stylesheet is read as an embedded resource under the Reports namespace. The
            // iIndex argument is ignored because only one report is offered.
            Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
            XslTransform transform = new XslTransform();
            transform.Load(new XmlTextReader(stream), null, assembly.Evidence);
            return transform;
        }

		/// <summary>
		/// This method is used to written to xml file
		/// </summary>
		/// <param name="writer"></param>
        public override void GenerateXml(XmlTextWriter writer)
		{
            // A new AttendanceCacheProcess instance is created only to read
            // ATWSetup.ShowHouseAfterName. writeParameters reads the same flag from
            // AttendanceCache.Instance instead.
            AttendanceCacheProcess instance = new AttendanceCacheProcess();
				
			writer.WriteStartElement("Header");
            writeHeaderCodes(writer);

            // Any scope other than INDIVL is laid out by selected group. Pupils are nested under
            // the group whose BaseGroupID matches attendee.GroupID, and each group carries its own
            // totals and missing-mark count.
            if (m_ReportParams.DateRange.SelectedScope.Code != "INDIVL")
            {
                writer.WriteStartElement("Groups");
                //Write values to xml file
                foreach (ATWBaseGroup group in m_ReportParams.DateRange.SelectedBrowserGroups)
                {

                    writer.WriteStartElement("Group");
                    writer.WriteStartElement("GroupName");
                    writer.WriteString(group.ShortName);
                    writer.WriteEndElement();

                    foreach (ATWReportAttendeeDetail attendee in m_ATWReportAttendeeInformations)
                    {
                        int personID = attendee.PersonID;
                        if (attendee.GroupID == group.BaseGroupID)
                        {
                            writer.WriteStartElement("PupilInformation");
                            writer.WriteStartElement("FullName");
                            writer.WriteString(attendee.DisplayName);
                            writer.WriteEndElement();
                            if (instance.ATWSetup.ShowHouseAfterName)
                            {
                                writer.WriteStartElement("HouseName");
                                writer.WriteString(attendee.House);
                                writer.WriteEndElement();
                            }
                            writer.WriteStartElement("YearReg");
                            writer.WriteString(attendee.CurrentRegistrationGroup);
                            writer.WriteEndElement();

                            // In group scope, marks are looked up by person and group id, so a
                            // pupil who belongs to two selected groups appears under each one with
                            // that group's figures.
                            writeAttendanceCodes(personID, group.BaseGroupID, writer);

                            writePossibleMarksDetails(personID, group.BaseGroupID, writer);
                            writer.WriteEndElement();
                        }
                    }
                    writeGroupTotalMarks(group.BaseGroupID, writer);
                    writeMissingMarks(group.BaseGroupID, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            else if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
            {
                foreach (ATWReportAttendeeDetail attendee in m_ATWReportAttendeeInformations)
                {
                    int personID = attendee.PersonID;

                    writer.WriteStartElement("PupilInformation");
                    writer.WriteStartElement("FullName");
                    writer.WriteString(attendee.DisplayName);
                    writer.WriteEndElement();
                    if (instance.ATWSetup.ShowHouseAfterName)
                    {
                        writer.WriteStartElement("HouseName");
                        writer.WriteString(attendee.House);
                        writer.WriteEndElement();
                    }
                    writer.WriteStartElement("YearReg");
                    writer.WriteString(attendee.CurrentRegistrationGroup);
                    writer.WriteEndElement();

                    // In individual scope, the person id is passed in the group-id position, so
                    // the mark and possible rows are looked up with BaseGroupID equal to PersonID.
                    writeAttendanceCodes(personID, personID, writer);

                    writePossibleMarksDetails(personID, personID, writer);
                    // The missing-mark lookup here uses attendee.GroupID, not the person id used
                    // for the marks above.
                    writeMissingMarks(attendee.GroupID, writer);
                    writer.WriteEndElement();
                }
                // Group id 0 requests the overall totals row in individual scope.
                writeGroupTotalMarks(0, writer);
            }
            writeParameters(writer);
            if (m_ReportParams.ShowKeyToCodes)
            {
                writeKeyToCodes(writer);
            }
            // This closes the Header element opened at the start. Every element written in between
            // must be balanced for the stylesheet to see Parameters and KeyToCodes inside Header.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the parameters selections
        /// </summary>
        /// <param name="writer">Xml writer</param>
        private void writeParameters(XmlTextWriter writer)
        {
            string selectedScopeCodes = string.Empty;
            writer.WriteStartElement("Parameters");
            writer.WriteStartElement("ReportTitle");
            writer.WriteString(m_ReportParams.ReportTitle);
            writer.WriteEndElement();
            writer.WriteStartElement("ShowHouseName");
            writer.WriteString(AttendanceCache.Instance.AtwSetup.ShowHouseAfterName.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("SelectedScope");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Code);
            writer.WriteEndElement();
            writer.WriteStartElement("SelectedScopeDescription");
            writer.WriteString(m_ReportParams.DateRange.SelectedScope.Description);
            writer.WriteEndElement();
            writer.WriteStartElement("Period");
            writer.WriteStartElement("Start");
            writer.WriteString(m_ReportParams.DateRange.StartDateToShortString.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("End");
            writer.WriteString(m_ReportParams.DateRange.EndDateToShortString.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            if (m_ReportParams.DateRange.SelectedScope.Code == "INDIVL")
            {
                writer.WriteStartElement("PupilMissingMarks");
                writer.WriteString(m_TotalMissingMarks.ToString());
                writer.WriteEndElement();
            }

            if (m_ReportParams.ShowKeyToCodes)
            {
                writer.WriteStartElement("ShowKeyToCodes");
                writer.WriteString(m_ReportParams.ShowKeyToCodes.ToString());
                writer.WriteEndElement();
            }

            writer.WriteStartElement("ShowDataAs");
            writer.WriteString(m_ReportParams.ShowDataAsNumbers.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("RegionCode");
            writer.WriteString(SystemConfigurationCache.LocaleCode.ToUpper());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the missing mark info
        /// </summary>
        /// <param name="Id">the id</param>
        /// <param name="writer">the xml file writer</param>
        private void writeMissingMarks(int Id, XmlTextWriter writer)
        {
            foreach (ATWReportGroup group in m_MissingMarks)
            {
                if (group.ID == Id)
                {
                    writer.WriteStartElement("MissingMarks");
                    writer.WriteString(group.MissingMarkCount.ToString());
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the key to the session codes valid in the report period, in three columns
        /// </summary>
        /// <param name="writer">the writer</param>
        private void writeKeyToCodes(XmlTextWriter writer)
         {
            writer.WriteStartElement("KeyToCodes");
           
            int count = 0;
            Hashtable keyCodes = new Hashtable();

            foreach (SessionCode code in m_SessionCodes)
            {
                // A code is kept only if isKeyToCodeValid accepts it for the report's start and
                // end dates. Keys are sequential from 0 so that they can be indexed by position
                // below.
                if (m_SessionCodes.isKeyToCodeValid(code, this.m_ReportParams.DateRange.StartDateTimeAttribute.Value.ToString(), this.m_ReportParams.DateRange.EndDateTimeAttribute.Value.ToString()))
                {
                    keyCodes.Add(count, code);
                    count++;
                }
            }

            // The valid codes are split into three columns that fill down. Each row holds item i,
            // i+columnSize and i+2*columnSize. For example, 7 codes give columnSize 3: row 0 holds
            // 0, 3 and 6, and row 2 holds 2 and 5 only.
            int columnSize = Convert.ToInt32(Math.Ceiling(keyCodes.Count / 3.0));

            for (int index = 0; index < columnSize; index++)
            {
                writer.WriteStartElement("Keycode");
                writer.WriteStartElement("Key1");
                writer.WriteStartElement("Code");
                writer.WriteString(((SessionCode)keyCodes[index]).ExternalCode.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement("Description");
                writer.WriteString(((SessionCode)keyCodes[index]).ExternalDescriptionAttribute.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();

                // The second and third cells are written only if that position exists, so the last
                // rows can have one or two keys. Key1 always exists, because index is less than
                // columnSize, which is never more than the count.
                if (keyCodes.ContainsKey(index + columnSize))
                {
                    writer.WriteStartElement("Key2");
                    writer.WriteStartElement("Code");
                    writer.WriteString(((SessionCode)keyCodes[index + columnSize]).ExternalCode.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Description");
                    writer.WriteString(((SessionCode)keyCodes[index + columnSize]).ExternalDescriptionAttribute.Value);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                if (keyCodes.ContainsKey(index + (columnSize * 2)))
                {
                    writer.WriteStartElement("Key3");
                    writer.WriteStartElement("Code");
                    writer.WriteString(((SessionCode)keyCodes[index + (columnSize * 2)]).ExternalCode.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("Description");
                    writer.WriteString(((SessionCode)keyCodes[index + (columnSize * 2)]).ExternalDescriptionAttribute.Value);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                
                writer.WriteEndElement();
                
            }
            
            writer.WriteEndElement();
        }


 
        private void writeAttendanceCodes(int personID, int groupID, XmlTextWriter writer)
		{
			writer.WriteStartElement("PupilAttendanceCodes");
			// Every pupil row writes one Mark for each code in m_SessionCodesForPupils, in the
			// same order as the HeaderCode elements, so the cells line up with the header columns.
			foreach(SessionCode code in m_SessionCodesForPupils)
			{
				writer.WriteStartElement("Mark");
				writer.WriteStartElement("Code");
				writer.WriteString(code.Code.ToString());
				writer.WriteEndElement();
				writer.WriteStartElement("MarkValue");
                if (m_ReportParams.ShowDataAsNumbers)
                {
                    // The lookup result is cast and dereferenced without a check, so it must
                    // return an object for every code, person and group combination written here.
                    writer.WriteString(((GroupAnalysisbyAttendanceCode)m_PupilAnalysisByAttendanceCodeDetailCollection
                                                        .GetMarkForCodeandBaseGroup(personID, groupID, code.Code.ToString())).MarkCount.ToString());
                }
                else if (!m_ReportParams.ShowDataAsNumbers)
                {
                    
                    // In percentage mode, values are written with two decimals using the current
                    // culture's number format.
                    writer.WriteString(((GroupAnalysisbyAttendanceCode)m_PupilAnalysisByAttendanceCodeDetailCollection
                                                         .GetMarkForCodeandBaseGroup(personID, groupID, code.Code.ToString())).MarkPercent.ToString("0.00"));
                
                }
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

        /// <summary>
        /// Writes Possible ,Total Attendance and not required info
        /// </summary>
        /// <param name="personID">the person</param>
        /// <param name="groupID">the group</param>
        /// <param name="writer">the file writer</param>
        private void writePossibleMarksDetails(int personID, int groupID, XmlTextWriter writer)
        {
            writer.WriteStartElement("Possible");
            // Each of these loops appends every matching row's value into one element. One row per
            // person and group gives a single value, while duplicate rows would be joined into one
            // string with no separator.
            foreach (PupilAnalysisByAttendanceCodeDetail possible in m_PossibleAttendanceCodeCollection)
            {
                if (possible.PersonID == personID && possible.BaseGroupID == groupID)
                {
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(possible.Possible.ToString());
                    }
                    else if(!m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(possible.PossiblePercent.ToString("0.00"));
                    }
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("TotalAttendance");
            foreach (PupilAnalysisByAttendanceCodeDetail total in m_TotalAttendanceCollection)
            {
                if (total.PersonID == personID && total.BaseGroupID == groupID)
                {
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        // TotalAttendance and NotRequired reuse the Possible and PossiblePercent
                        // fields of their own rows.
                        writer.WriteString(total.Possible.ToString());
                    }
                    else if(!m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(total.PossiblePercent.ToString("0.00"));
                    }
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("NotRequired");
            foreach (PupilAnalysisByAttendanceCodeDetail notRequired in m_NotRequiredAttendanceCodeCollection)
            {
                if (notRequired.PersonID == personID && notRequired.BaseGroupID == groupID)
                {
                    if (m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(notRequired.Possible.ToString());
                    }
                    else if(!m_ReportParams.ShowDataAsNumbers)
                    {
                        writer.WriteString(notRequired.PossiblePercent.ToString("0.00"));
                    }
                }
            }
            writer.WriteEndElement();

        }

        /// <summary>
        /// Writes all total Attendance Marks
        /// </summary>
        /// <param name="groupID">the group</param>
        /// <param name="writer">the writer</param>
        private void writeGroupTotalMarks(int groupID, XmlTextWriter writer)
        {
            writer.WriteStartElement("Totals");
            foreach (SessionCode code in m_SessionCodesForPupils)
            {
                writer.WriteStartElement("Mark");
                writer.WriteStartElement("Code");
                writer.WriteString(code.Code.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("MarkValue");
                if (m_ReportParams.ShowDataAsNumbers)
                {
                    // As with the pupil marks, GetTotalMarkForCodeandBaseGroup must return an
                    // object for every code. A 0 group id requests the overall totals row.
                    writer.WriteString(((GroupAnalysisbyAttendanceCode)m_TotalAttendanceCodeCollection
                                                        .GetTotalMarkForCodeandBaseGroup(groupID, code.Code.ToString())).MarkCount.ToString());
                }
                else if (!m_ReportParams.ShowDataAsNumbers)
                {

                    writer.WriteString(((GroupAnalysisbyAttendanceCode)m_TotalAttendanceCodeCollection
                                                         .GetTotalMarkForCodeandBaseGroup(groupID, code.Code.ToString())).MarkPercent.ToString("0.00"));

                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

    


        /// <summary>
        /// Writes the Session codes in the tableheader of the xsl
        /// </summary>
        /// <param name="writer">XML file writer</param>
        private void writeHeaderCodes(XmlTextWriter writer)
        {

            foreach (SessionCode code in m_SessionCodesForPupils)
            {
                writer.WriteStartElement("HeaderCode");

                writer.WriteStartElement("Code");

                // The header shows ExternalCode, while the Mark elements show code.Code. The
                // stylesheet relies on the order of the elements, not on the codes matching.
                writer.WriteString(code.ExternalCode.ToString().Trim());
             
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
