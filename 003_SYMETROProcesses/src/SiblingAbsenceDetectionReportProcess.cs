using SYMETRO.Entities;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.Processes
{
	public class SiblingAbsenceDetectionReportProcess : ATWAbstractXMLReport
	{
		#region Constructor 
		public SiblingAbsenceDetectionReportProcess() : base()
		{
			// The attendance cache is filled before the report parameters are read.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			// This keeps the parameters as they are at construction. Populate and the print
			// methods cast ReportParams again each time.
			_reportParams = ReportParams as JointAbsenceDetectionReportParams;
		}
		#endregion
		
		#region Database source

		private const int TABLE_LEADERS = 0;
		private const int TABLE_MATCHES = 1;
		private const int TABLE_DETAILS = 2;
		/// <summary>
		/// The procedure must return leaders, matches and session details as exactly three tables.
		/// Any other count raises an exception.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 3;
		#endregion

		#region Private fields
		/// <summary>
		/// Page numbers of the wizard. Page 2 is stage 1 and uses JtAbsDetectionStage2.xsl. Page 3
		/// is stage 2 and uses JtAbsDetectionStage3.xsl.
		/// </summary>
		private const int cSTAGE1 = 2;
		private const int cSTAGE2 = 3;

		private JointAbsenceDetectionReportParams _reportParams;
		private JointAbsDetectionLeaders _leaders;
		private JointAbsDetectionPairs _pairs;
		private JointAbsDetectionPairs _followers;
		private Hashtable _selectedFollowers;
		private string m_ReportNames;
		private string m_Reports;
		private readonly string MSG_NO_RECORDS = "No records found for the selected scope.";
		private readonly string MSG_INVALID_TABLE_COUNT = "Invalid number of tables returned from database.";
		/// <summary>
		/// Starts at stage 1.
		/// </summary>
		private int _currentPage = 2;
		#endregion

		#region Data access methods
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_sibling_absence_detection_report")]
		public override bool Populate()
		{
			// Process parameters
			DateRangeAndScope l_DateRange = ((JointAbsenceDetectionReportParams)this.ReportParams).DateRange;

			// Create the command object
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 500;
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", l_DateRange.ToXML().OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@leadertype", l_DateRange.SelectedScope.Code);
				DatabaseCommandCreator.addCommandParameter(cmd, "@value_range", ((JointAbsenceDetectionReportParams)this.ReportParams).ValueRange);
				DatabaseCommandCreator.addCommandParameter(cmd, "@value_range_min", ((JointAbsenceDetectionReportParams)this.ReportParams).ValueRangeMin);
				DatabaseCommandCreator.addCommandParameter(cmd, "@include_authorised_absence", ((JointAbsenceDetectionReportParams)this.ReportParams).IncludeAuthorisedAbsence ? "T" : "F");
				DatabaseCommandCreator.addCommandParameter(cmd, "@include_unauthorised_absence", ((JointAbsenceDetectionReportParams)this.ReportParams).IncludeUnauthorisedAbsence ? "T" : "F");

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// Must return three datatables
					if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException(MSG_INVALID_TABLE_COUNT);
					}

					// Displaying no records found message if no absence is found.
					if(ds.Tables[TABLE_LEADERS].Rows.Count == 0)
					{
						Cache.StatusMessage(MSG_NO_RECORDS, UserMessageEventEnum.None);
						return false;
					}
					// Just like the data tables, assemble a people collection
					_leaders = new JointAbsDetectionLeaders(ds.Tables[TABLE_LEADERS], InformationDomainEnum.Person);
					// Leaders are sorted once here, and stage 1 lists them in this order.
					_leaders.Sort();
					_pairs = new JointAbsDetectionPairs(ds.Tables[TABLE_MATCHES], InformationDomainEnum.Person);
					_followers = new JointAbsDetectionPairs(ds.Tables[TABLE_DETAILS], InformationDomainEnum.Person);
				}
			}

			// Let's go!
			return true;
		}

		/// <summary>
		/// Reloads the data and ignores whether any records were found.
		/// </summary>
		public void LoadData()
		{
			this.Populate();
		}
		#endregion

		#region Public Properties
		public int CurrentPage
		{
			set{_currentPage = value;}
			get{return _currentPage;}
		}

		public JointAbsDetectionLeaders Leaders {get{return _leaders;}}
		public JointAbsDetectionPairs Pairs {get{return _pairs;}}
		public JointAbsDetectionPairs Followers {get{return _followers;}}

		/// <summary>
		/// This must be set before stage 2 is printed. Its values must be JointAbsDetectionPair,
		/// and its keys set the order in which pairs are printed.
		/// </summary>
		public Hashtable SelectedFollowers {set{_selectedFollowers = value;} get{return _selectedFollowers;}}
		#endregion

		#region Printing methods
		/// <summary>
		/// Override base class.
		/// </summary>
		/// <returns>Array of string containing available reports</returns>
		public override string[] PredefinedReports()
		{
			string[] strArray = null;
			this.m_ReportNames	= null;
			this.m_Reports	= null;
			this.m_ReportNames = "Sibling Absence Detection";
			// For any page other than the two stages, m_Reports stays null and no stylesheet name
			// is set.
			switch (CurrentPage)
			{
				case cSTAGE1:
					this.m_Reports = "JtAbsDetectionStage2.xsl";
					break;
				case cSTAGE2:
					this.m_Reports = "JtAbsDetectionStage3.xsl";
					break;
			}
			strArray= new string[]{ this.m_ReportNames};
			return strArray; 
		}

		/// <summary>
		/// Override base class.
		/// </summary>
		/// <param name="iIndex">Index of requested report</param>
		/// <returns>Transformation to be applied to generated XML data</returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = GetType().Assembly;
			Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform transform = new XslTransform();
			transform.Load(new XmlTextReader(stream), null, assembly.Evidence);
			return transform; 
		}

		/// <summary>
		/// Override base class.
		/// </summary>
		/// <param name="writer">XmlTextWriter to output XML data</param>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// For any other page nothing is written.
			if(CurrentPage == cSTAGE1)
				this.PrintStage1(writer);
			else if(CurrentPage == cSTAGE2)
				this.PrintStage2(writer);
		}


		/// <summary>
		/// Print XML data for Stage 2, create list of siblings of selected leaders.
		/// Output element are as follow:
		/// Header - Standard report heading details
		/// Leaders - List of leaders of the sibling absence report
		/// Leader - The possible leader of the sibling absence report
		/// Pair - The list of siblings of the possible leader
		/// Parameter - Parameters used to generate the report
		/// </summary>
		/// <param name="writer"></param>
		public void PrintStage1(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			this.writeStage1XML(writer);
			writer.WriteEndElement();
			this.writeParameter(writer);
		}

		/// <summary>
		/// Write XML data for Stage 1.
		/// </summary>
		/// <param name="writer">XmlTextWriter to output the XML data</param>
		private void writeStage1XML(XmlTextWriter writer)
		{
			writer.WriteStartElement("Leaders");
			foreach(JointAbsDetectionLeader l_Leader in this.Leaders)
			{
				writer.WriteStartElement("Leader");
				writer.WriteAttributeString("PersonID", l_Leader.ID.ToString());
				writer.WriteAttributeString("AdNo", l_Leader.AdmissionNumber);
				writer.WriteAttributeString("Name", l_Leader.DisplayName);
				writer.WriteAttributeString("Reg", l_Leader.CurrentRegistrationGroup);
				// The format adds a space before " Absences", so 3 becomes "3  Absences" with two
				// spaces.
				writer.WriteAttributeString("Absences", string.Format("{0} {1}", l_Leader.Absences.ToString(), " Absences"));

				// Only the matches for this leader's ID are nested under the leader.
				JointAbsDetectionPairs l_Siblings = this.Pairs.GetJointAbsDetectionMatches(l_Leader.ID);
				foreach(JointAbsDetectionPair l_Sibling in l_Siblings)
				{
					writer.WriteStartElement("Pair");
					writer.WriteAttributeString("PersonID", l_Sibling.FollowerId.ToString());
					writer.WriteAttributeString("AdNo", l_Sibling.AdmissionNumber);
					writer.WriteAttributeString("Name", l_Sibling.DisplayName);
					writer.WriteAttributeString("Reg", l_Sibling.CurrentRegistrationGroup);
					writer.WriteAttributeString("SessionsInCommon", l_Sibling.SessionsInCommon.ToString());
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Print XML data for Stage 2, Show list of selected leaders and siblings with dates and
		///		marks. Output element are as follow:
		/// Header - Standard report heading details
		/// Leaders - List of leaders of the sibling absence report
		/// Leader - The possible leader of the sibling absence report
		/// Pair - The list of siblings of the possible leader
		/// SessionDetails - The session details listing sessions in common between siblings and leader
		/// Parameter - Parameters used to generate the report
		/// </summary>
		/// <param name="writer"></param>
		public void PrintStage2(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			this.writeStage2XML(writer);
			writer.WriteEndElement();
			this.writeParameter(writer);
		}

		/// <summary>
		/// Write XML data for Stage 2.
		/// </summary>
		/// <param name="writer">XmlTextWriter to output XML data</param>
		private void writeStage2XML(XmlTextWriter writer)
		{
			JointAbsDetectionLeaders l_Leaders = new JointAbsDetectionLeaders();

			writer.WriteStartElement("Leaders");

			// To ensure each leader is only included once
			foreach(DictionaryEntry de in this.SelectedFollowers)
			{
				JointAbsDetectionPair l_Sibling = (JointAbsDetectionPair) de.Value;
				// The leader ID stored on the pair is looked up in the full leader list from
				// Populate.
				JointAbsDetectionLeader l_Leader = this.Leaders.getLeaderByID(l_Sibling.LeaderId);
				if(!l_Leaders.ExistsID(l_Leader.ID))
				{
					l_Leaders.Add(l_Leader);
				}
			}
			l_Leaders.Sort();

			// Sort hashtable based on leader and sibling name.
			SortedList l_List = new SortedList(this.SelectedFollowers);

			foreach(JointAbsDetectionLeader l_Leader in l_Leaders)
			{
				writer.WriteStartElement("Leader");
				writer.WriteAttributeString("PersonID", l_Leader.ID.ToString());
				writer.WriteAttributeString("AdNo", l_Leader.AdmissionNumber);
				writer.WriteAttributeString("Name", l_Leader.DisplayName);
				writer.WriteAttributeString("Reg", l_Leader.CurrentRegistrationGroup);
				writer.WriteAttributeString("Absences", string.Format("{0} {1}", l_Leader.Absences.ToString(), " Absences"));

				// The sorted list is scanned once per leader, and only this leader's pairs are
				// written.
				foreach(JointAbsDetectionPair l_Sibling in l_List.Values)
				{
					if(l_Sibling.LeaderId == l_Leader.ID)
					{
						writer.WriteStartElement("Pair");
						writer.WriteAttributeString("PersonID", l_Sibling.FollowerId.ToString());
						writer.WriteAttributeString("AdNo", l_Sibling.AdmissionNumber);
						writer.WriteAttributeString("Name", l_Sibling.DisplayName);
						writer.WriteAttributeString("Reg", l_Sibling.CurrentRegistrationGroup);
						writer.WriteAttributeString("SessionsInCommon", l_Sibling.SessionsInCommon.ToString());

						// Session details are chosen by both follower and leader, so a sibling
						// shared by two leaders shows different sessions under each.
						ArrayList l_Details = this.Followers.GetSessionDetails(l_Sibling.FollowerId, l_Sibling.LeaderId);
						foreach(JointAbsDetectionPair l_Detail in l_Details)
						{
							writer.WriteStartElement("SessionDetails");
							writer.WriteAttributeString("SessionStart", l_Detail.SessionStart);
							writer.WriteAttributeString("FollowerMark", l_Detail.FollowerMark);
							writer.WriteAttributeString("LeaderMark", l_Detail.LeaderMark);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Print basic parameter details i.e. Period, Value Range, Including Absences and
		///		Report Name.
		/// </summary>
		/// <param name="writer">XmlTextWriter to output the XML data</param>
		private void writeParameter(XmlTextWriter writer)
		{
			JointAbsenceDetectionReportParams l_Params = (JointAbsenceDetectionReportParams) this.ReportParams;
			StringBuilder sb = new StringBuilder();
			// Builds the absence text. If both flags are set it gives "Including Authorised and
			// Unauthorised Absences". If neither is set it gives an empty string.
			if(l_Params.IncludeAuthorisedAbsence || l_Params.IncludeUnauthorisedAbsence)
			{
				sb.Append("Including ");
				if(l_Params.IncludeAuthorisedAbsence)
				{
					sb.Append("Authorised");
					if(l_Params.IncludeUnauthorisedAbsence)
						sb.Append(" and Unauthorised");
				}
				else if(l_Params.IncludeUnauthorisedAbsence)
				{
					sb.Append("Unauthorised");
				}
				sb.Append(" Absences");
			}

			writer.WriteStartElement("Parameter");
			// The dates use a fixed day/month/year pattern, whatever the culture.
			writer.WriteAttributeString("PeriodStart", l_Params.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("PeriodEnd", l_Params.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ValueRange", this.getValueRange);
			writer.WriteAttributeString("IncludeAbsences", sb.ToString());
			writer.WriteAttributeString("Title", l_Params.ReportTitle.ToString());
			writer.WriteAttributeString("SubTitle", this.ReportSubTitle);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Print report sub title, depending on stage.
		/// </summary>
		public string ReportSubTitle
		{
			get
			{
				string l_Title = string.Empty;
				// Pages outside the two stages give an empty sub title.
				switch(this.CurrentPage)
				{
					case cSTAGE1:
						l_Title = "Selected \"leaders\" with names of \"siblings\".";
						break;
					case cSTAGE2:
						l_Title = "Selected \"leaders\" with \"siblings\" showing dates and marks.";
						break;
				}
				return l_Title;
			}
		}

		/// <summary>
		/// Print Value Range of parameter.
		/// </summary>
		public string getValueRange
		{
			get
			{
				JointAbsenceDetectionReportParams l_Params = (JointAbsenceDetectionReportParams) this.ReportParams;
				StringBuilder sb = new StringBuilder();
				// ValueRangeMin is used as the bound for every range type. For example, AtLeast
				// with 5 gives "At least 5 sessions", and Any ignores the number.
				switch(l_Params.ValueRange)
				{
					case ReportValueRangeEnum.AtLeast:
						sb.Append("At least ");
						sb.Append(l_Params.ValueRangeMin.ToString());
						sb.Append(" sessions");
						break;
					case ReportValueRangeEnum.Exactly:
						sb.Append("Exactly ");
						sb.Append(l_Params.ValueRangeMin.ToString());
						sb.Append(" sessions");
						break;
					case ReportValueRangeEnum.LessThan:
						sb.Append("Less than ");
						sb.Append(l_Params.ValueRangeMin.ToString());
						sb.Append(" sessions");
						break;
					default:
						sb.Append("Any number of sessions");
						break;
				}
				return sb.ToString();
			}
		}
		#endregion
	}
}
