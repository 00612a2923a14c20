using System;
using System.Data;
using System.Xml;

using SYMETRO.Entities;
using SYMETRO.XMLServices;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Loads the attendees and mark-change history for a date range and scope, records a reason for
	/// each change, saves the reasons and renders the history as an XSLT report. Populate must run
	/// before the state-checking and report members, since they read changes, reportAttendees and
	/// dras without null checks.
	/// </summary>
	public sealed class EditReasonForChangeProcess: AbstractProcess, IXmlReport
	{
		// Fixed index positions of the tables that are returned from the database.
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_HISTORY = 1;

		#region Predefined Report Constants
		private const string TITLE_OF_REPORT = "Edit Reason For Change of Mark";
		private const string REPORT_NAME ="Edit Reason For Change of Mark";
		private const string XSL_NAME = "HistoryOfChanges.xsl";
		#endregion Predefined Report Constants

		private ATWReportAttendees reportAttendees = null;
		HistoryOfChanges changes = null;		
		DateRangeAndScope dras = null;
		private bool sessionsLessons = false;
		
		
		string m_ReportNames = null;
		string m_Reports = null;
		public EditReasonForChangeProcess()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}
		public ATWReportAttendees ReportAttendees
		{
			get{return reportAttendees;}
		}
		public HistoryOfChanges Changes
		{
			get{return changes;}
		}

		public bool Populate()
		{
			return true;
		}
		

		#region Database access methods
		/// <summary>
		/// Reads data from the database and populates the tree of attendees and history of changes.
		/// </summary>
		/// <param name="dras">Date range and scope</param>
		/// <param name="sessionsandLessons">Flag to denote whether or not lessons should be brought back as well as sessions</param>
		/// <returns>True if successful</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_history_of_changes")]
		public bool Populate(DateRangeAndScope dras, bool sessionsandLessons)
		{
			// This is stored before the null check, so the report's session/lesson caption
			// reflects the latest request even when this call throws.
			sessionsLessons = sessionsandLessons;	// save for report
			if (dras == null)
			{
				throw new ArgumentNullException("Date range and scope is null");
			}
			this.dras = dras;
			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// The scope travels to the stored procedure as one XML string. Growing the scope
				// therefore needs no new parameters.
				String strXML = dras.ToXML().OuterXml;
				cmd.CommandTimeout = 500;
				DatabaseCommandCreator.addCommandParameter(cmd,"@scope_xml",strXML);				
				// The procedure takes the flag as an integer, 1 for sessions and lessons and 0 for
				// sessions only.
				DatabaseCommandCreator.addCommandParameter(cmd,"@lessons",(sessionsandLessons)?1:0);
				using(DataSet results = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					reportAttendees = new ATWReportAttendees();
					// The history is built after the attendees because PopulateWithAttendee is
					// handed the attendee tree built here.
					reportAttendees.Populate(results.Tables[TABLE_ATTENDEES],(InformationDomainEnum) AttendanceCache.CodeDomainEnum.ATTENDANCE);

					changes = new HistoryOfChanges((InformationDomainEnum)AttendanceCache.CodeDomainEnum.ATTENDANCE);
					changes.PopulateWithAttendee(results.Tables[TABLE_HISTORY],(InformationDomainEnum) AttendanceCache.CodeDomainEnum.ATTENDANCE,reportAttendees);
				}
			}
			return true;
		}

		//=========================================================================
		/// <summary>
		/// Runs the SQL stored procedure - symetro.att_pix_save_reason_for_change_of_mark - to update the 
		/// database with the changes made
		/// </summary>		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute("symetro.att_pix_save_reason_for_change_of_mark")]
		public bool SaveReasonForChangeOfMark()
		{
			bool result = false;
			// Disposing the transaction without reaching Commit leaves the reasons unsaved, and
			// any exception from the command propagates to the caller.
			using(DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				using (IDbCommand cmd = createDatabaseCommandFromAttribute())
				{					
					cmd.CommandType = CommandType.StoredProcedure;
					DatabaseCommandCreator.addCommandParameter(cmd,"@reasons_xml",Changes.ToXML());
					Cache.CurrentDatabase.ExecuteNoResult(cmd);										
				}
				
				transaction.Commit();
				result = true;
			}
			return result;
		}		
		#endregion

		#region state checking methods
		/// <summary>
		/// Will clear all of the change flags
		/// </summary>
		public void ClearChangeFlags()
		{
			changes.ClearChangedFlags();
		}
		/// <summary>
		/// Check to see if there are any changes in the changes attribute
		/// </summary>
		/// <returns>True if there are any changes</returns>
		public bool Changed()
		{
			if(changes.HasChanges())
				return true;
			return false;
		}
		/// <summary>
		/// It will undo any changes that have been made to the reason attributes
		/// </summary>
		public void UndoChanges()
		{
			changes.Undo();
		}
		/// <summary>
		/// Performs validation on all history of changes to check whether or not any
		/// History of change has a reason for change required but set to null value.
		/// </summary>
		/// <returns></returns>
		public bool Valid()
		{
			// This returns false on the first change whose reason is required but still null, so a
			// save can be blocked until every required reason is filled in.
			foreach(HistoryOfChange history in changes.Value)
			{
				if((history.ReasonForChangeAttribute.Required) && (history.ReasonForChangeAttribute.IsNull))
					return false;
			}
			return true;
		}
		#endregion

		#region IXmlReport Members
		/// <summary>
		/// Creates a string[] that it returns to the calling method
		/// containing the names of the predefined report
		/// </summary>
		/// <returns>Returns a string[] containing the names of our predefined reports.</returns>
		public string[] PredefinedReports()
		{
			string[] reportNames = null;
			#region Set Report Globals to NULL (so they are not holding previous report settings)
			// Both report fields are reset before being set again, so a second call never carries
			// values from an earlier report.
			m_ReportNames = null;
			m_Reports = null;
			#endregion Set Report Globals to NULL (so they are not holding previous report settings)

			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;		
		
			// Only one predefined report exists, so the list always has a single entry and its
			// index is 0.
			reportNames = new string[]{m_ReportNames};

			return reportNames;

		}

		/// <summary>
		/// method that returns the stylesheet requested
		/// by the predefined parameter iIndex
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public XslTransform PredefinedReport(int iIndex)
		{				
			Assembly assem = this.GetType().Assembly;
			// m_Reports is set only by PredefinedReports, so that must be called first. The
			// stylesheet is read from the embedded resource
			// "SYMETRO.Processes.Reports.HistoryOfChanges.xsl".
			Stream xml = assem.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			XslTransform trans = new XslTransform();
			trans.Load(new XmlTextReader(xml), null, assem.Evidence);
			return trans;
		}

		public void GenerateXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			// A selection of base groups gives one BaseGroup element per group. Any other
			// selection is written as one group with ID 0, so only history rows whose BaseGroupID
			// is 0 appear under it.
			if(dras.SelectedBrowserGroups is ATWBaseGroups)
			{
				foreach(ATWBaseGroup baseGroup in dras.SelectedBrowserGroups)
				{
					int baseGroupID = baseGroup.BaseGroupID;
					string description  = baseGroup.Description;
					this.writeXML(writer,baseGroupID,description);
				}
			}
			else
			{
				this.writeXML(writer,0,"Individual Students");
			}
			writer.WriteEndElement();
			this.writeParameters(writer);
		}

		public void writeXML(XmlTextWriter writer,int baseGroupID,string description)
		{
				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID",baseGroupID.ToString());
				writer.WriteAttributeString("BaseGroupDescription",description);			
				writeHistory(writer,baseGroupID);
				writer.WriteEndElement();
		}

		
		private void writeHistory(XmlTextWriter writer,int baseGroupID)
		{
			string name="";
			string regGroup="";
			string regDate="";
			string UDF = "";
			string UDFDesc = "";
			int personID;
			int oldPerson = 0;
			string oldDate = "";

			// For each change in this group, this scans every attendee for a matching group and
			// student. The cost is changes times attendees, and a student listed twice in the
			// group produces duplicate rows.
			for(int i=0;i<changes.Value.Count;i++)
			{
				if(changes[i].BaseGroupID==baseGroupID)
				{
				
					personID=changes[i].PersonID;
					for(int j=0;j<reportAttendees.Count;j++)
					{
						if((reportAttendees[j].GroupID==baseGroupID)&&(reportAttendees[j].StudentIDAttribute.Value==personID))
						{
							personID=reportAttendees[j].StudentIDAttribute.Value;
							name=reportAttendees[j].DisplayName;
							regGroup=reportAttendees[j].CurrentRegistrationGroup;
							regDate= changes[i].HistoryDate.ToShortDateString() + " " + changes[i].PeriodAMPM.ToString();
							// Only the first visible user-defined field is reported, checked in
							// the order date, number, then text. If none is visible, the values
							// from the previous row carry over.
							if (reportAttendees[j].uDFDateAttribute.Visible)
							{
								UDFDesc = reportAttendees[j].uDFDateAttribute.Description;
								// A null value is written as a single space rather than an empty
								// string. An empty string is what marks a repeated row further
								// down.
								UDF = reportAttendees[j].uDFDateAttribute.IsNull?" ":reportAttendees[j].uDFDateAttribute.Value.ToShortDateString();
							}
							else if (reportAttendees[j].uDFNumberAttribute.Visible)
							{
								UDFDesc = reportAttendees[j].uDFNumberAttribute.Description;
								UDF = reportAttendees[j].uDFNumberAttribute.IsNull?" ":Convert.ToString(reportAttendees[j].uDFNumberAttribute.Value);
							}
							else if (reportAttendees[j].UDFAttribute.Visible)
							{
								UDFDesc = reportAttendees[j].UDFAttribute.Description;
								UDF = reportAttendees[j].UDFAttribute.IsNull?" ":reportAttendees[j].UDFAttribute.Value;
							}


							// Consecutive rows for the same student leave name, group and
							// user-defined field blank, so the report shows them only once. The
							// register date is blanked only when it also repeats. For example, two
							// changes to the same pupil's 03/10 AM mark print the date once.
							if(oldPerson==personID)
							{
								name="";
								regGroup="";
								if(string.Compare(regDate,oldDate)==0)
								{
									regDate="";
								}
								UDF="";
								UDFDesc="";
							}
							writer.WriteStartElement("History");
							writer.WriteAttributeString("ChosenNameAttribute",name);
							writer.WriteAttributeString("RegGroup",regGroup);									
							writer.WriteAttributeString("UDF",UDF);
							writer.WriteAttributeString("UDFDesc",UDFDesc);
							writer.WriteAttributeString("PersonIDAttribute",personID.ToString());
							writer.WriteAttributeString("Forename",reportAttendees[j].LegalForename);
							writer.WriteAttributeString("Surname",reportAttendees[j].Surname);
							writer.WriteAttributeString("LegalSurnameAttribute",reportAttendees[j].LegalSurname);
							writer.WriteAttributeString("BaseGroupID",reportAttendees[j].GroupID.ToString());
							writer.WriteAttributeString("RegisterDate",regDate);
							writer.WriteAttributeString("Class",changes[i].ClassOrReg);
							writer.WriteAttributeString("RecordedBy",changes[i].RecordedBy);
							writer.WriteAttributeString("PreviousMark",changes[i].OldMark);
							writer.WriteAttributeString("NewMark",changes[i].NewMark);
							// This writes the date and time of the change using the short formats
							// of the current culture.
							writer.WriteAttributeString("DateOfChange",changes[i].DateAndTimeOfChange.ToShortDateString() + " " + changes[i].DateAndTimeOfChange.ToShortTimeString());
							writer.WriteAttributeString("ChangedByUser",changes[i].ChangedByUser);
							writer.WriteAttributeString("Method",changes[i].Method);
							if(changes[i].ReasonForChange == null)
								writer.WriteAttributeString("Reason"," ");
							else
								writer.WriteAttributeString("Reason",changes[i].ReasonForChange.Description);

							writer.WriteEndElement();
							oldPerson=personID;
							oldDate=changes[i].HistoryDate.ToShortDateString() + " " + changes[i].PeriodAMPM.ToString();
						}
					}
				}
			}
		}

		private void writeParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// The report dates use a fixed day/month/year format, whatever the culture.
			writer.WriteAttributeString("StartDate", dras.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", dras.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Title", TITLE_OF_REPORT);

			if (sessionsLessons)
				writer.WriteAttributeString("SessionLesson", "Sessions and Lessons");
			else
				writer.WriteAttributeString("SessionLesson", "Sessions");
			writer.WriteEndElement();

		}

		#endregion
	}
}
