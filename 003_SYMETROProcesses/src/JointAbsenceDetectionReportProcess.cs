/*
 * Produces a three-stage joint absence detection report. Populate runs one stored procedure with
 * the leader and follower scopes, the date range, a session-count filter and the absence-type
 * flags, and loads five result tables: leaders, leader–follower pairs, per-session follower detail
 * and two scope descriptions. CurrentPage chooses the stage, and both PredefinedReports
 * (stylesheet name) and GenerateXml (XML body) branch on it. Stage 1 lists all leaders, stage 2
 * lists SelectedLeaders with their pairs, and stage 3 lists the selected pairs under their leaders
 * with per-session marks. SelectedLeaders must be set before stage 2, SelectedFollowers before
 * stage 3, and PredefinedReports must run before PredefinedReport.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	public class JointAbsenceDetectionReportProcess : ATWAbstractXMLReport
	{
		// indices of DataSets returned by the stored procedure
		private const int TABLE_LEADERS = 0;
		private const int TABLE_PAIRS = 1;
		private const int TABLE_FOLLOWERS = 2;
		private const int TABLE_SCOPE_LEADERS = 3;
		private const int TABLE_SCOPE_FOLLOWERS = 4;
		/// <summary>
		/// Populate throws unless the procedure returns exactly this many tables.
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 5;

		/// <summary>
		/// The values CurrentPage is compared with. Any other value leaves the stylesheet name null
		/// in PredefinedReports and makes GenerateXml write nothing.
		/// </summary>
		private const int cSTAGE1 = 3;
		private const int cSTAGE2 = 4;
		private const int cSTAGE3 = 5;

		private SYMETRO.Entities.JointAbsenceDetectionReportParams _reportParams;
		private JointAbsDetectionLeaders _leaders;
		private JointAbsDetectionPairs _pairs;
		private JointAbsDetectionLeaders _selectedLeaders;
		private JointAbsDetectionPairs _followers;
		/// <summary>
		/// Set by the caller for stage 3. Each value must be a JointAbsDetectionPair, and the keys
		/// are sorted through a SortedList, so they must be comparable with one another.
		/// </summary>
		private Hashtable _selectedFollowers;
		/// <summary>
		/// Text from the first cell of result tables 3 and 4, written out as ScopeLeaders and
		/// ScopeFollowers on the Parameter element.
		/// </summary>
		private string _scopeLeaders;
		private string _scopeFollowers;

		/// <summary>
		/// Starts at stage 1, so a new instance renders the full leader list.
		/// </summary>
		private int _currentPage = cSTAGE1;

		readonly string MSG_NO_RECORDS = "No records found for the selected scope.";
		readonly string MSG_INVALID_TABLE_COUNT = "Invalid number of tables returned from database.";

		public JointAbsenceDetectionReportProcess()
		{
			// Fills the shared attendance cache as soon as the process is created.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			this._reportParams = this.ReportParams as JointAbsenceDetectionReportParams;
		}

		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_joint_absence_detection_report")]
		public override bool Populate()
		{
			// A direct cast, so ReportParams of any other type throws InvalidCastException here.
			JointAbsenceDetectionReportParams parameters = (JointAbsenceDetectionReportParams)this.ReportParams;

			DateRangeAndScope leaderScope = parameters.DateRange;

			DateRangeAndScope followerScope = parameters.DateRangeFollowers;

			string strLeaderXS = parameters.LeadersToXML().OuterXml;

			string strFollowerXS = parameters.FollowersToXML().OuterXml;

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// ADO.NET command timeouts are in seconds, so the procedure gets up to 500 seconds
				// before the command fails.
				cmd.CommandTimeout = 500;
				addCommandParameter(cmd, "@leaderids", strLeaderXS) ;
				// Each side's ID list goes as XML together with that side's scope code.
				addCommandParameter(cmd, "@leadertype", leaderScope.SelectedScope.Code) ;
				addCommandParameter(cmd, "@followerids", strFollowerXS) ;
				addCommandParameter(cmd, "@followertype", followerScope.SelectedScope.Code) ;
				// Both dates come from the leader scope and are sent as text in year-month-day
				// order.
				addCommandParameter(cmd, "@startdate", leaderScope.StartDate.ToString("yyyy-MM-dd HH:mm:ss")) ;
				addCommandParameter(cmd, "@enddate", leaderScope.EndDate.ToString("yyyy-MM-dd HH:mm:ss")) ;
				addCommandParameter(cmd, "@value_range", parameters.ValueRange) ;
				addCommandParameter(cmd, "@value_range_min", parameters.ValueRangeMin) ;
				// The absence-type flags are passed as the strings "T" or "F".
				addCommandParameter(cmd, "@include_authorised_absence", parameters.IncludeAuthorisedAbsence ? "T" : "F");
				addCommandParameter(cmd, "@include_unauthorised_absence", parameters.IncludeUnauthorisedAbsence ? "T" : "F");

				using (DataSet returnSet= Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// The count is checked before any table index is used, so a short result
					// throws this message instead of an index error.
					if (returnSet.Tables.Count!=EXPECTED_TABLE_COUNT)
						throw new InvalidOperationException(MSG_INVALID_TABLE_COUNT);

					// No leaders means there is nothing to report: the status message is set and
					// false is returned, leaving fields from any earlier Populate unchanged.
					if (returnSet.Tables[TABLE_LEADERS].Rows.Count == 0)
					{
						Cache.StatusMessage(MSG_NO_RECORDS, UserMessageEventEnum.None);
						return false;						
					}

					this._leaders = new JointAbsDetectionLeaders(returnSet.Tables[TABLE_LEADERS], InformationDomainEnum.AttendanceAdmin);
					// Sorted once here, so stage 1 lists leaders in the collection's own sort
					// order.
					this._leaders.Sort();
					this._pairs = new JointAbsDetectionPairs(returnSet.Tables[TABLE_PAIRS],InformationDomainEnum.AttendanceAdmin);
					this._followers = new JointAbsDetectionPairs(returnSet.Tables[TABLE_FOLLOWERS],InformationDomainEnum.AttendanceAdmin);
					// Reads the first cell of the first row, so both scope tables need at least
					// one row or this line throws.
					this._scopeLeaders = returnSet.Tables[TABLE_SCOPE_LEADERS].Rows[0][0].ToString();
					this._scopeFollowers = returnSet.Tables[TABLE_SCOPE_FOLLOWERS].Rows[0][0].ToString();
				
				}
			}
			return true;
		}

		/// <summary>
		/// Runs Populate and drops its result. On an empty result, the status message is set and
		/// the earlier collections stay as they were.
		/// </summary>
		public void LoadData()
		{
			this.Populate();
		}

		public int CurrentPage
		{
			get { return this._currentPage; }
			set { this._currentPage = value; }
		}

		public JointAbsDetectionLeaders Leaders
		{
			get { return this._leaders; }
		}

		public JointAbsDetectionPairs Pairs
		{
			get { return this._pairs; }
		}

		public JointAbsDetectionLeaders SelectedLeaders
		{
			get { return this._selectedLeaders; }
			set { this._selectedLeaders = value; }
		}

		public JointAbsDetectionPairs Followers
		{
			get { return this._followers; }
		}

		public Hashtable SelectedFollowers
		{
			get { return this._selectedFollowers; }
			set { this._selectedFollowers = value; }
		}

		string m_ReportNames;
		string m_Reports;

		/// <summary>
		/// Sets m_Reports from CurrentPage, and PredefinedReport reads it, so this must run again
		/// after any change of CurrentPage. The single report name is the same for all three
		/// stages.
		/// </summary>
		public override string[] PredefinedReports()
		{
			string[] reports = null;

			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = "Joint Absence Detection";
			
			switch (this.CurrentPage) 
			{
				case cSTAGE1:
					m_Reports = "JtAbsDetectionStage1.xsl";
					break;
				case cSTAGE2:
					m_Reports = "JtAbsDetectionStage2.xsl";
					break;
				case cSTAGE3:
					m_Reports = "JtAbsDetectionStage3.xsl";
					break;
			}

			reports = new string [] {m_ReportNames};
			
			return reports;
		}

		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = GetType().Assembly;
			// Same lookup pattern as the stylesheet name: fixed prefix plus the file chosen for
			// the current stage.
			Stream stream = assembly.GetManifestResourceStream ("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform transform = new XslTransform ();
			transform.Load (new XmlTextReader (stream), null, assembly.Evidence);
			return transform;
		}

		public override void GenerateXml(XmlTextWriter writer)
		{
			if (this.CurrentPage == cSTAGE1) 
			{
				PrintStage1(writer);
			}
			else if (this.CurrentPage == cSTAGE2)
			{
				PrintStage2(writer);
			}
			else if (this.CurrentPage == cSTAGE3)
			{
				PrintStage3(writer);
			}
		}

		public void PrintStage1(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");

			writeStage1XML(writer);

			writer.WriteEndElement();

			this.writeParameter(writer);
		}

		/// <summary>
		/// Writes one Attendee element per leader, in the order set by the sort in Populate.
		/// </summary>
		private void writeStage1XML(XmlTextWriter writer)
		{
			writer.WriteStartElement("Attendees");
			foreach (JointAbsDetectionLeader leader in this._leaders )
			{
				writer.WriteStartElement("Attendee");
				writer.WriteAttributeString("PersonID", leader.ID.ToString());
				writer.WriteAttributeString("AdNo",     leader.AdmissionNumber); 
				writer.WriteAttributeString("Name",     leader.DisplayName);
				writer.WriteAttributeString("Reg",      leader.CurrentRegistrationGroup);
				writer.WriteAttributeString("Absences", leader.Absences.ToString()); 
				writer.WriteAttributeString("NamesInCommon",leader.NamesInCommon.ToString());
				writer.WriteAttributeString("MaxNoOfSessions", leader.SessionsInCommon.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public void PrintStage2(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");

			writeStage2XML(writer);

			writer.WriteEndElement();

			this.writeParameter(writer);
		}

		private void writeStage2XML(XmlTextWriter writer)
		{
			writer.WriteStartElement("Leaders");
			// Iterates SelectedLeaders, so the caller must set it before stage 2 is rendered.
			foreach (JointAbsDetectionLeader leader in this.SelectedLeaders )
			{
				writer.WriteStartElement("Leader");
				writer.WriteAttributeString("PersonID", leader.ID.ToString());
				writer.WriteAttributeString("AdNo",     leader.AdmissionNumber); 
				writer.WriteAttributeString("Name",     leader.DisplayName);
				writer.WriteAttributeString("Reg",      leader.CurrentRegistrationGroup);
				// The format adds its own space before " Absences", so 7 becomes "7  Absences"
				// with two spaces.
				writer.WriteAttributeString("Absences", string.Format("{0} {1}",leader.Absences.ToString(),
					" Absences")); 

				// This leader's pairs are pulled from result table 1 by leader ID, and each
				// becomes a Pair child naming the follower.
				JointAbsDetectionPairs filteredPairs = this._pairs.GetJointAbsDetectionMatches(leader.ID);
				foreach (JointAbsDetectionPair follower in filteredPairs)
				{
					writer.WriteStartElement("Pair");
					writer.WriteAttributeString("PersonID", follower.FollowerId.ToString());
					writer.WriteAttributeString("AdNo",     follower.AdmissionNumber); 
					writer.WriteAttributeString("Name",     follower.DisplayName);
					writer.WriteAttributeString("Reg",      follower.CurrentRegistrationGroup);
					writer.WriteAttributeString("SessionsInCommon", follower.SessionsInCommon.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public void PrintStage3(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");

			writeStage3XML(writer);

			writer.WriteEndElement();

			this.writeParameter(writer);
		}

		private void writeStage3XML(XmlTextWriter writer)
		{
			// Collects the distinct leaders of the selected pairs. Each leader is looked up in
			// SelectedLeaders and added once, even when several of its followers were selected.
			JointAbsDetectionLeaders finalLeaders = new JointAbsDetectionLeaders();

			writer.WriteStartElement("Leaders");
			foreach (DictionaryEntry entry in this.SelectedFollowers)
			{
				JointAbsDetectionPair pair = (JointAbsDetectionPair)entry.Value;
				JointAbsDetectionLeader leader = this.SelectedLeaders.getLeaderByID(pair.LeaderId);
				if (!finalLeaders.ExistsID(leader.ID))
					finalLeaders.Add(leader);
			}

			finalLeaders.Sort();
			// SortedList copies the hashtable in key order, which gives a fixed order for pairs
			// within each leader.
			SortedList followers = new SortedList(this.SelectedFollowers);

			foreach (JointAbsDetectionLeader leader in finalLeaders )
			{
				writer.WriteStartElement("Leader");
				writer.WriteAttributeString("PersonID", leader.ID.ToString());
				writer.WriteAttributeString("AdNo",     leader.AdmissionNumber); 
				writer.WriteAttributeString("Name",     leader.DisplayName);
				writer.WriteAttributeString("Reg",      leader.CurrentRegistrationGroup);
				writer.WriteAttributeString("Absences", string.Format("{0} {1}",leader.Absences.ToString(),
					" Absences")); 

				// Every selected pair is scanned for each leader, and only pairs whose LeaderId
				// matches are nested here.
				foreach (JointAbsDetectionPair pair in followers.Values)
				{
					if (pair.LeaderId == leader.ID)
					{
						writer.WriteStartElement("Pair");
						writer.WriteAttributeString("PersonID", pair.FollowerId.ToString());
						writer.WriteAttributeString("AdNo",     pair.AdmissionNumber); 
						writer.WriteAttributeString("Name",     pair.DisplayName);
						writer.WriteAttributeString("Reg",      pair.CurrentRegistrationGroup);
						writer.WriteAttributeString("SessionsInCommon", pair.SessionsInCommon.ToString());

						// Per-session rows for this follower and leader come from result table 2
						// (Followers). Each row gives the session start and both marks.
						ArrayList sessionDetails = this.Followers.GetSessionDetails(pair.FollowerId, pair.LeaderId);
						foreach (JointAbsDetectionPair p in sessionDetails)
						{
							writer.WriteStartElement("SessionDetails");
							writer.WriteAttributeString("SessionStart", p.SessionStart);
							writer.WriteAttributeString("FollowerMark", p.FollowerMark);
							writer.WriteAttributeString("LeaderMark", p.LeaderMark);
							writer.WriteEndElement();
						}

						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void writeParameter(XmlTextWriter writer)
		{
			JointAbsenceDetectionReportParams parameters = (JointAbsenceDetectionReportParams)this.ReportParams;

			StringBuilder sb = new StringBuilder();
			// Both flags set gives "Including Authorised and Unauthorised Absences", only
			// unauthorised gives "Including Unauthorised Absences", and neither gives an empty
			// string.
			if (parameters.IncludeAuthorisedAbsence || parameters.IncludeUnauthorisedAbsence)
			{
				sb.Append("Including ");
				if (parameters.IncludeAuthorisedAbsence)
				{
					sb.Append("Authorised");
					if (parameters.IncludeUnauthorisedAbsence)
					{
						sb.Append(" and Unauthorised");
					}
				}
                else if (parameters.IncludeUnauthorisedAbsence)
				{
					sb.Append("Unauthorised");
				}
				sb.Append(" Absences");
			}

			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("PeriodStart", parameters.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("PeriodEnd", parameters.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ScopeLeaders", this._scopeLeaders);
			writer.WriteAttributeString("ScopeFollowers", this._scopeFollowers);
			writer.WriteAttributeString("ValueRange", this.getValueRange);
			writer.WriteAttributeString("IncludeAbsences", sb.ToString());
			writer.WriteAttributeString("Title", parameters.ReportTitle.ToString());
			writer.WriteAttributeString("SubTitle", this.ReportSubTitle);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Empty for any page value outside the three stages.
		/// </summary>
		public string ReportSubTitle
		{
			get
			{
				string subtitle = string.Empty;
				if (this.CurrentPage == cSTAGE1)
				{
					subtitle = "Stage 1 : List of \"leaders\" with number of \"followers\".";
				}
				else if (this.CurrentPage == cSTAGE2)
				{
					subtitle = "Stage 2 : Selected \"leaders\" with names of \"followers\".";
				}
				else if (this.CurrentPage == cSTAGE3)
				{
					subtitle = "Stage 3 : Selected \"leaders\" with selected \"followers\" showing dates and marks.";
				}
				return subtitle;
			}
		}

		public string getValueRange
		{
			get
			{
				JointAbsenceDetectionReportParams parameters = (JointAbsenceDetectionReportParams)this.ReportParams;
				StringBuilder vr = new StringBuilder();
				// ValueRangeMin supplies the number for all three bounded cases; for example,
				// LessThan with a minimum of 2 gives "Less than 2 sessions". Any other enum value
				// gives "Any number of sessions".
				switch (parameters.ValueRange)
				{
					case ReportValueRangeEnum.AtLeast :
						vr.Append("At least ");
						vr.Append(parameters.ValueRangeMin.ToString());
						vr.Append(" sessions");
						break;
					case ReportValueRangeEnum.Exactly :
						vr.Append("Exactly ");
						vr.Append(parameters.ValueRangeMin.ToString());
						vr.Append(" sessions");
						break;
					case ReportValueRangeEnum.LessThan :
						vr.Append("Less than ");
						vr.Append(parameters.ValueRangeMin.ToString());
						vr.Append(" sessions");
						break;
					default :
						vr.Append("Any number of sessions");
						break;
				}
				return vr.ToString();
			}
		}

	}
}
