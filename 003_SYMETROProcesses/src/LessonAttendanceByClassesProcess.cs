using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Provides functionality to produce xml for a 'Lesson Attendance by Classes' predefined report.
	/// </summary>
	internal sealed class LessonAttendancebyClassesProcess :  ATWAbstractXMLReport
	{
		#region Constants
		private ATWReportAttendees reportAttendees;
		private ATWReportGroups atwReportGroups;
		private AttendeeSubjectMarkAnalysiss attendeeSubjectMarkAnalysiss;
		private AttendeeGroupMarkAnalysiss attendeeGroupMarkAnalysiss;
		private LessonAttendancebyClassesParams _reportParams;
		const string STUD_LESSON_ATTENDANCE_BY_CLASSES =  "symetro.att_pix_lesson_attendance_by_classes_report";
		/// <summary>
		/// Result table order from the stored procedure: attendees, missing marks, per-subject
		/// marks, overall marks. These indexes must follow the procedure's select order.
		/// </summary>
		const int TABLE_ATTENDEES = 0;
		const int TABLE_MISSING_MARKS = 1;
		const int TABLE_SUBJECTS = 2;
		const int TABLE_OVERALL_MARKS = 3;
		const string REPORT_NAME = "Lesson Attendance by Classes";
		const string XSL_NAME = "LessonAttendancebyClasses.xsl";

		private string m_ReportNames;
		private string m_Reports;
        #endregion
        #region Constructors
        public LessonAttendancebyClassesProcess()
        {
        }
        #endregion

        #region Association Properties

        /// <summary>
		/// Gets the attendee association.
		/// </summary>
		public ATWReportAttendees ATWReportAttendees
		{
			get{return reportAttendees;}
		}

		/// <summary>
		/// Gets the missing marks association.
		/// </summary>
		public ATWReportGroups ATWReportGroups
		{
			get{return atwReportGroups;}
		}
		/// <summary>
		/// Gets the subject totals association.
		/// </summary>
		public AttendeeSubjectMarkAnalysiss AttendeeSubjectMarkAnalysiss
		{
			get{return attendeeSubjectMarkAnalysiss;}
		}

		/// <summary>
		/// Gets the overall total association.
		/// </summary>
		public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysiss
		{
			get{return attendeeGroupMarkAnalysiss;}
		}

		#endregion Association Properties

		#region Predefined Process Methods
		
		/// <summary>
		/// Populates the report collections and returns false if no marks have been recorded for any of the attendees.
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_lesson_attendance_by_classes_report")]
		public override bool Populate()
		{
			_reportParams = this.ReportParams as LessonAttendancebyClassesParams;
			// The "as" cast gives null for other parameter types, and this line then throws a null
			// reference before the date range check.
			DateRangeAndScope dras = _reportParams.DateRange;

			if (dras == null)
			{
				throw new ArgumentNullException("Date Range and scope is null");
			}

			string dateRangeXml = dras.ToXML().OuterXml;

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType= CommandType.StoredProcedure;
				cmd.CommandTimeout = 500;
				addCommandParameter(cmd, "@scope_xml",dateRangeXml);
				// The flag goes to the procedure as the string "1" or "0", not as a boolean.
				addCommandParameter(cmd, "@count_aea_as_present", _reportParams.CountAEAasPresent == true ? "1":"0");
				addCommandParameter(cmd, "@value_range", _reportParams.ValueRange);
				addCommandParameter(cmd, "@value_range_min", _reportParams.ValueRangeMinAttribute.Value);
				addCommandParameter(cmd, "@value_range_max", _reportParams.ValueRangeMaxAttribute.Value);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// An empty subject table means no marks at all, so a status message is raised
					// and false is returned before any collection is replaced.
					if (ds.Tables[TABLE_SUBJECTS].Rows.Count == 0)
					{
                        // The AbstractProcess class does not provide a method for returning user messages
                        // attached to a process to the calling user interface.
                        // However, it is possible to create a method in the UI to call back on this type of process
                        // in order to retrieve thee user messages.
						Cache.StatusMessage("No records for any of the students in the selected scope.", UserMessageEventEnum.Error);
						return false;
					}

					// Every collection is recreated even when its table is empty, so the writers
					// below can loop without null checks. The check before the subject table is
					// always true at this point.
					reportAttendees = new ATWReportAttendees();
					if (ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
						reportAttendees.Populate(ds.Tables[TABLE_ATTENDEES], Cache.DefaultInformationDomain);

					atwReportGroups = new ATWReportGroups();
					if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
						atwReportGroups.Populate(ds.Tables[TABLE_MISSING_MARKS], Cache.DefaultInformationDomain);

					attendeeSubjectMarkAnalysiss = new AttendeeSubjectMarkAnalysiss();
					if (ds.Tables[TABLE_SUBJECTS].Rows.Count > 0)
						attendeeSubjectMarkAnalysiss.Populate(ds.Tables[TABLE_SUBJECTS], Cache.DefaultInformationDomain);

					attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();
					if (ds.Tables[TABLE_OVERALL_MARKS].Rows.Count > 0)
						attendeeGroupMarkAnalysiss.Populate(ds.Tables[TABLE_OVERALL_MARKS], Cache.DefaultInformationDomain);
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the predefined report available.
		/// </summary>
		/// <returns></returns>
		public override string[] PredefinedReports()
		{
			string[] reports = null;
			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = REPORT_NAME;
			m_Reports = XSL_NAME;
			reports = new string[] { m_ReportNames };

			return reports;
		}

		/// <summary>
		/// Returns the appropriate XsLTransform.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly=this.GetType().Assembly;

			Stream stm = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);
			XslTransform xsl = new XslTransform();
			xsl.Load(new XmlTextReader(stm),null, assembly.Evidence);

			return xsl;
		}

		/// <summary>
		/// Creates the XML for the report based on the import entity classes.
		/// </summary>
		/// <param name="writer"></param>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// Scope code "INDIVL" marks individual selection, which has no browser groups to loop
			// over, so a single student block is written instead.
			if (ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
			   writeGroupXML(writer);
			}
			else 
			{
				writeStudentXML(writer);
			}
			//write the report parameters 
			WriteParameters(writer);
		}
		#endregion Predefined Process Methods

		#region Private Methods
		/// <summary>
		/// Writes the group XML
		/// </summary>
		/// <param name="writer"></param>
		private void writeGroupXML(System.Xml.XmlWriter writer)
		{
			//Write start of header element.
			writer.WriteStartElement("Header");
			// Each item is cast to ATWBaseGroup, so any other element type in the selection throws
			// here.
			foreach (ATWBaseGroup g in _reportParams.DateRange.SelectedBrowserGroups)
			{
				int baseGroupID = g.BaseGroupID;

                writer.WriteStartElement("BaseGroup");
                writer.WriteAttributeString("BaseGroupId", baseGroupID.ToString());
				writer.WriteAttributeString("Description", g.Description.ToString());
                
				WriteAttendees(writer, baseGroupID);
				WriteMissingMarks(writer, baseGroupID);

				writer.WriteEndElement();

			}
			writer.WriteEndElement();
		}

		private void WriteParameters(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("StartDate", _reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", _reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ScopeType", _reportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("CountAEA", _reportParams.CountAEAasPresent.ToString().ToUpper());
			writer.WriteAttributeString("ValueRange", _reportParams.ValueRange.ToString());
			writer.WriteAttributeString("MinValue", _reportParams.ValueRangeMin.ToString());
			writer.WriteAttributeString("MaxValue", _reportParams.ValueRangeMax.ToString());
			writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());
            // The flag is sent as "T" or "F" and is read from the attendance cache, not from the
            // report parameters.
            writer.WriteAttributeString("ShowHouse", Entities.AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F");

            writer.WriteEndElement(); // end of parameter element
		}
		private void WriteAttendees(System.Xml.XmlWriter writer, int baseGroupID)
		{
			writer.WriteStartElement("Attendees");
			for (int i = 0 ; i < reportAttendees.Count; ++i)
			{
				if (reportAttendees[i].GroupID == baseGroupID)
				{
					int personID = reportAttendees[i].StudentIDAttribute.Value;
					writer.WriteStartElement("StudentDetail");
						writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
						writer.WriteAttributeString("ChosenNameAttribute", reportAttendees[i].DisplayName);
						writer.WriteAttributeString("Forename", reportAttendees[i].LegalForename);
						writer.WriteAttributeString("Surname", reportAttendees[i].Surname);
						writer.WriteAttributeString("LegalSurnameAttribute", reportAttendees[i].LegalSurname);
						writer.WriteAttributeString("RegGroup", reportAttendees[i].CurrentRegistrationGroup);
						writer.WriteAttributeString("House", reportAttendees[i].House);
						writer.WriteAttributeString("BaseGroupID", reportAttendees[i].GroupID.ToString());
						WriteSubjectMarks(writer, personID);
						WriteOverallSubjectMarks(writer, personID);
					writer.WriteEndElement();	//StudentDetail
				}					
			}
			writer.WriteEndElement();			//Attendees
		}

		/// <summary>
		/// Writes the subjects and their associated marks for the passed in student.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="PersonID"></param>
		public void WriteSubjectMarks(System.Xml.XmlWriter writer, int PersonID)
		{
			writer.WriteStartElement("MarkSubjects");

			for (int i = 0; i < attendeeSubjectMarkAnalysiss.Count; ++i)
			{
				if (attendeeSubjectMarkAnalysiss[i].PersonID == PersonID)
				{
					writer.WriteStartElement("MarkSubject");
						writer.WriteAttributeString("ClassName", attendeeSubjectMarkAnalysiss[i].Description);
						writer.WriteAttributeString("PossibleAttendance",attendeeSubjectMarkAnalysiss[i].PossibleAttendance.ToString());
						writer.WriteAttributeString("Present",attendeeSubjectMarkAnalysiss[i].Present.ToString());
						writer.WriteAttributeString("Percentage",attendeeSubjectMarkAnalysiss[i].AttendancePercent.ToString());
					writer.WriteEndElement();
				}				
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes an overall total of classes
		/// Overall attendance percentage
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="PersonID"></param>
		public void WriteOverallSubjectMarks(System.Xml.XmlWriter writer, int PersonID )
		{
			for (int i = 0; i < attendeeGroupMarkAnalysiss.Count; ++i)
			{
				if (attendeeGroupMarkAnalysiss[i].PersonID == PersonID)
				{
					writer.WriteStartElement("OverallMarks");
						writer.WriteAttributeString("OverallPossible",attendeeGroupMarkAnalysiss[i].PossibleAttendance.ToString());
						writer.WriteAttributeString("OverallPresent",attendeeGroupMarkAnalysiss[i].Present.ToString());
						writer.WriteAttributeString("OverallPercent",attendeeGroupMarkAnalysiss[i].AttendancePercent.ToString());
					writer.WriteEndElement();

				}				
			}
		}

		/// <summary>
		/// Writes the missing marks.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="baseGroupID"></param>
		public void WriteMissingMarks(System.Xml.XmlWriter writer, int baseGroupID)
		{
			// Only the first matching group row is written; the method returns early, so a group
			// gets at most one MissingMarks element and none if there is no match.
			for (int i = 0; i < atwReportGroups.Count; ++i)
			{
				if (atwReportGroups[i].ID == baseGroupID)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteString(atwReportGroups[i].MissingMarkCount.ToString());
					writer.WriteEndElement();

					return;
				}
			}
		}

		/// <summary>
		/// Generates the XML for an individual student.
		/// </summary>
		/// <param name="writer"></param>
		private void writeStudentXML(System.Xml.XmlWriter writer)
		{
			// Predefined report 1 header
			writer.WriteStartElement("Header");

			// The group ID is taken from the first attendee's GroupID,
			// and WriteAttendees then keeps only attendees whose GroupID equals that value.
			int baseGroupID = reportAttendees.Count > 0 ? reportAttendees[0].GroupID : 0;

			writer.WriteStartElement("BaseGroup");
			
			writer.WriteAttributeString("BaseGroupId", baseGroupID.ToString());
			WriteAttendees(writer, baseGroupID);
			WriteMissingMarks(writer, baseGroupID);
			
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
		#endregion Private Methods
	}
}
