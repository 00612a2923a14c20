/*
 * Runs one stored procedure that returns seven result sets, loads each into an entity collection,
 * and then writes them as report XML for an embedded XSLT stylesheet to render. Populate must run
 * before GenerateXml, since every writer reads the collections it fills. PredefinedReports must
 * run before PredefinedReport, because only it sets the stylesheet file name. GenerateXml writes
 * one BaseGroup element per selected group, or a single BaseGroup with ID 0 for the individual
 * scope, and most helpers treat 0 as matching every row.
 */
#region Using Directives

using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
#endregion

namespace SYMETRO.Processes
{
	internal class LessonAttendancebySubjectsProcess : ATWAbstractXMLReport
	{
		#region Consts
		/// <summary>
		/// Stored procedure named by the DatabaseCommand attribute on Populate.
		/// </summary>
		private const string STUD_LESSON_ATTENDANCE_BY_SUBJECTS = "symetro.att_pix_Student_Lesson_Attendance_By_Subjects";
		
		/// <summary>
		/// Positions of the result sets in the DataSet the procedure returns; Populate loads each
		/// index into a fixed collection type, so these must follow the procedure's result order.
		/// </summary>
		private const int TABLE_ATTENDEES                     = 0;
		private const int TABLE_MISSING_MARKS                 = 1;
		private const int TABLE_SUBJECTS                      = 2;
		private const int TABLE_MARKS_PERCENTAGE              = 3;
		private const int TABLE_OVERALL_PERCENTAGE            = 4;
		private const int TABLE_TOTAL_PERCENTAGE_BY_SUBJECT   = 5;
		private const int TABLE_TOTAL_PERCENTAGE_BY_GROUP	  = 6;


		
		#endregion
		
		#region private_properties
		private ATWReportAttendees reportAttendees;
		private ATWReportGroups atwReportGroups;
		private AttendeeSubjectMarkAnalysiss attendeeSubjectMarkAnalysiss;
		private AttendeeSubjectsCodes attendeeSubjectsCodes;
		/// <summary>
		/// Report parameters cast to their concrete type; every writer reads the date range and
		/// scope from here.
		/// </summary>
		private LessonMarksbyCategoryParams _reportParams = null;
		private LessonMarkAnalysiss overallPercentages;
		private AttendeeSubjectMarkAnalysiss totalPercentagesBySubject;
		private GroupMarkAnalysiss totalPercentagesByGroup;
		
		/// <summary>
		/// Running sum and count of the percentages writeMarks finds; both are reset at the start
		/// of each BaseGroup.
		/// </summary>
		private double totalMarks = 0;
		private double count = 0;

		/// <summary>
		/// Set by PredefinedReports: the report's display name and the stylesheet file name that
		/// PredefinedReport loads.
		/// </summary>
		private string m_ReportNames  = null;
		private string m_Reports      = null;


		#endregion

		public LessonAttendancebySubjectsProcess()
		{
			// Casts whatever ReportParams holds at construction; Populate repeats the cast with
			// as.
			_reportParams = (LessonMarksbyCategoryParams)ReportParams;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand(LessonAttendancebySubjectsProcess.STUD_LESSON_ATTENDANCE_BY_SUBJECTS)]
		public override Boolean Populate()
		{
			//cast
			_reportParams = ReportParams as LessonMarksbyCategoryParams;
			//Check the parameters
			DateRangeAndScope dateRangeAttributes = _reportParams.DateRange;
			// Without a date range there is no scope XML to send, so the call fails before any
			// database work.
			if(dateRangeAttributes == null)
			{
				throw new ArgumentNullException("Date range and scope is null");
			}
			
			// The whole date range and scope travel to the procedure as one XML string parameter.
			string scopeXml = dateRangeAttributes.ToXML().OuterXml;

			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so the procedure may run up to 500 seconds before
				// the call fails.
				cmd.CommandTimeout = 500;
				
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scopeXml);
				// The flag is sent as the string "1" or "0".
				DatabaseCommandCreator.addCommandParameter(cmd, "@count_aea_as_present", (_reportParams.CountAEAAsPresent) ? "1" : "0");

				using(DataSet ds =Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// Each collection is created even when its table is empty, so the XML writers
					// can iterate it without null checks; only non-empty tables are loaded.
					reportAttendees = new ATWReportAttendees();
					
					if(ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
					{
						reportAttendees.Populate(ds.Tables[TABLE_ATTENDEES], InformationDomainEnum.AttendanceModify);
					}

					atwReportGroups = new ATWReportGroups();
					if(ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
					{
						atwReportGroups.Populate(ds.Tables[TABLE_MISSING_MARKS], InformationDomainEnum.AttendanceModify);
					}

					attendeeSubjectsCodes = new AttendeeSubjectsCodes();
					if(ds.Tables[TABLE_SUBJECTS].Rows.Count > 0)
					{
						attendeeSubjectsCodes.Populate(ds.Tables[TABLE_SUBJECTS], InformationDomainEnum.AttendanceModify);
					}

					attendeeSubjectMarkAnalysiss = new AttendeeSubjectMarkAnalysiss();
					
					if(ds.Tables[TABLE_MARKS_PERCENTAGE].Rows.Count > 0)
					{
						attendeeSubjectMarkAnalysiss.Populate(ds.Tables[TABLE_MARKS_PERCENTAGE], InformationDomainEnum.AttendanceModify);
					}

					overallPercentages = new LessonMarkAnalysiss();
					if(ds.Tables[TABLE_OVERALL_PERCENTAGE].Rows.Count > 0)
					{
						overallPercentages.Populate(ds.Tables[TABLE_OVERALL_PERCENTAGE], InformationDomainEnum.AttendanceModify);
					}

					totalPercentagesBySubject = new AttendeeSubjectMarkAnalysiss();
					if(ds.Tables[TABLE_TOTAL_PERCENTAGE_BY_SUBJECT].Rows.Count > 0)
					{
						totalPercentagesBySubject.Populate(ds.Tables[TABLE_TOTAL_PERCENTAGE_BY_SUBJECT], InformationDomainEnum.AttendanceModify);
					}

					totalPercentagesByGroup = new GroupMarkAnalysiss();
					if(ds.Tables[TABLE_TOTAL_PERCENTAGE_BY_GROUP].Rows.Count > 0)
					{
						totalPercentagesByGroup.Populate(ds.Tables[TABLE_TOTAL_PERCENTAGE_BY_GROUP], InformationDomainEnum.AttendanceModify);
					}
				}
			}

			// Returns true on every path that completes; a missing date range throws instead.
			return true;
		}


		public ATWReportAttendees ATWReportAttendees
		{
			get
			{
				return reportAttendees;
			}
		}

		public AttendeeSubjectsCodes AttendeeSubjectsCodes
		{
			get
			{
				return attendeeSubjectsCodes;
			}
		}

		public AttendeeSubjectMarkAnalysiss AttendeeSubjectMarkAnalysiss
		{
			get
			{	
				return attendeeSubjectMarkAnalysiss;
			}
		}
				

		#region Overridden Methods

		public override string[] PredefinedReports()
		{
			string[] predefinedReports = null;
			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = "Lesson Attendance by Subjects";
			// PredefinedReport ignores its index and builds the resource name from this field.
			m_Reports = "LessonAttendancebySubjects.xsl";
			
			// The array holds one entry, so 0 is the only index it lists.
			predefinedReports = new string[]{m_ReportNames};
				
			return predefinedReports;
		}

		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly thisAssembly;
			Stream  xslStream;
			XslTransform xslt;

			//Get the Assembly object for the current assembly
			thisAssembly = GetType().Assembly;
			
			// Get a Stream to the XSLT stylesheet as an embedded resource resource	
			xslStream = thisAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);
			
			// Create a new XslTransform and load the stylesheet stream into it
			xslt = new XslTransform();
			// The assembly's Evidence is passed with a null resolver when loading the stylesheet.
			xslt.Load(new XmlTextReader(xslStream), null, thisAssembly.Evidence);

			return xslt;
		}

		public override void GenerateXml(XmlTextWriter writer)
		{
			// Writes report xml to writer
			writer.WriteStartElement("Header");

		
			// Scope code "INDIVL" takes the writeStudents path with group ID 0; any other code
			// writes one element per selected browser group.
			if(_reportParams.DateRange.SelectedScope.Code == "INDIVL")
			{
				writeStudents(writer);
				
			}else
			{
				writeGroups(writer);
			}
			
			writer.WriteEndElement();
			// Parameter is written after Header closes, so it sits beside Header rather than
			// inside it.
			writeParameter(writer);

		}


		private void writeGroups(XmlTextWriter writer)
		{
			//It should loop through all the groups that are chosen in drop down
			foreach(ATWBaseGroup temp in _reportParams.DateRange.SelectedBrowserGroups)
			{
				int id = temp.BaseGroupID;
				
				// Reset per group so the running sums writeMarks builds cover only this group's
				// marks.
				totalMarks = 0;
				count = 0;

				writer.WriteStartElement("BaseGroup");

				writer.WriteAttributeString("BaseGroupID", id.ToString());
				writer.WriteAttributeString("BaseGroupDescription", temp.Description);
				// Zero when totalPercentagesByGroup has no row for this group.
				double totalPercentage = getTotalPercentageByGroup(id);
				writer.WriteAttributeString("TotalPercentage", totalPercentage.ToString());
				
				// Children of BaseGroup come in this order: Subjects, Attendees, then at most one
				// MissingMarks.
				writeSubjects(writer, id);
				writeDataToXml(writer, id);
				writeMissingMarks(writer, id);

				
				writer.WriteEndElement();
			}
		}


		private void writeStudents(XmlTextWriter writer)
		{
			// ID 0 acts as a wildcard: writeDataToXml, writeSubjects and writeMissingMarks accept
			// every row when given 0.
			int id = 0;
			totalMarks = 0;
			count = 0;

			writer.WriteStartElement("BaseGroup");

			writer.WriteAttributeString("BaseGroupID", id.ToString());
			writer.WriteAttributeString("BaseGroupDescription", _reportParams.DateRange.SelectedScope.Description);
			// Looks for a row stored with BaseGroupID 0, and writes 0 if there is none.
			double totalPercentage = getTotalPercentageByGroup(id);
			writer.WriteAttributeString("TotalPercentage", totalPercentage.ToString());
				
			writeSubjects(writer, id);
			writeDataToXml(writer, id);
			writeMissingMarks(writer, id);

			
			writer.WriteEndElement();
		}

		private void writeDataToXml(XmlTextWriter writer, int baseGroupID)
		{
			writer.WriteStartElement("Attendees");
			
			for(int j = 0; j < reportAttendees.Count; j ++)
			{
				// A baseGroupID of 0 keeps every attendee; otherwise only attendees whose GroupID
				// matches are written.
				if(reportAttendees[j].GroupID == baseGroupID || baseGroupID == 0)
				{
			
					writer.WriteStartElement("StudentDetail");
		
					int personID = reportAttendees[j].StudentIDAttribute.Value;
					writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
					writer.WriteAttributeString("ChosenNameAttribute", reportAttendees[j].DisplayName);
					writer.WriteAttributeString("ForenameAttribute", reportAttendees[j].Forename);
					writer.WriteAttributeString("SurnameAttribute", reportAttendees[j].Surname);
					writer.WriteAttributeString("LegalSurnameAttribute", reportAttendees[j].LegalSurname);
					writer.WriteAttributeString("RegGroup", reportAttendees[j].CurrentRegistrationGroup);
					writer.WriteAttributeString("House", reportAttendees[j].House);
					
					// The same personID links this student to their Mark rows and their overall
					// percentage.
					writeMarks(writer, personID, baseGroupID);
					writeOverallPercentage(writer, personID, baseGroupID);
					
					writer.WriteEndElement();
				}
			}
			
			writer.WriteEndElement();
		}
		
		private void writeAverage(XmlTextWriter writer)
		{
			double avg = Math.Round(totalMarks / count, 1);
			
			writer.WriteStartElement("Average");
			writer.WriteString(avg.ToString());
			writer.WriteEndElement();
		}

		private void writeParameter(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			// Dates are written day/month/year; CountAEAasPresent becomes TRUE or FALSE and
			// ShowHouse becomes T or F for the stylesheet.
			writer.WriteAttributeString("AttYearStart", _reportParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("AttYearEnd", _reportParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ScopeType", _reportParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("CountAEAasPresent", _reportParams.CountAEAAsPresent.ToString().ToUpper());
			writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());	
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName?"T":"F");	
			writer.WriteEndElement();

		}
		
		private void writeMissingMarks(XmlTextWriter writer, int baseGroupID)
		{
			// Writes the count of the first matching group only, then stops; with no match no
			// MissingMarks element appears, and with 0 the first row in the collection is used.
			for(int i = 0 ; i < atwReportGroups.Count; i++)
			{
				if(atwReportGroups[i].ID == baseGroupID || baseGroupID == 0)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteString(atwReportGroups[i].MissingMarkCount.ToString());
					writer.WriteEndElement();
					break;
				}
			}

		}

		private void writeSubjects(XmlTextWriter writer, int baseGroupID)
		{
			writer.WriteStartElement("Subjects");
			
			for(int i = 0 ; i < attendeeSubjectsCodes.Count; i++)
			{
				if(attendeeSubjectsCodes[i].BaseGroupID == baseGroupID || baseGroupID == 0)
				{
					writer.WriteStartElement("Subject");

					writer.WriteAttributeString("Code", attendeeSubjectsCodes[i].Code.ToString());
					writer.WriteAttributeString("Description", attendeeSubjectsCodes[i].Description);
					// Each subject's Total is the group-and-subject figure from
					// getTotalPercentageBySubject, or 0 when no row exists.
					double total = getTotalPercentageBySubject(baseGroupID, Convert.ToInt32(attendeeSubjectsCodes[i].Code));
					writer.WriteAttributeString("Total", total.ToString());

					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		private void writeMarks(XmlTextWriter writer, int personID, int baseGroupID)
		{
			writer.WriteStartElement("Marks");

			// Walks subjects in attendeeSubjectsCodes order and writes one Mark per subject of
			// this group, taking the first analysis row for this person and subject. Example:
			// group 5 has subjects 12 and 14, and person 101 has a row only for 12 at 87.5, so two
			// Marks are written, 87.5 then an empty Percentage.
			for(int i = 0; i < attendeeSubjectsCodes.Count; i++)
			{
				int subjectID = Convert.ToInt32(attendeeSubjectsCodes[i].Code);
				string subjectDescription = attendeeSubjectsCodes[i].Description;
				bool isFound = false;

				// Only subjects whose BaseGroupID equals the argument exactly get a Mark; 0
				// matches only subjects stored with group 0.
				if(attendeeSubjectsCodes[i].BaseGroupID == baseGroupID)
				{
					for(int j = 0; j < attendeeSubjectMarkAnalysiss.Count; j++)
					{
						// Validation if true, when I found the person and subject ID has a mark
						if(attendeeSubjectMarkAnalysiss[j].PersonID == personID &&
							attendeeSubjectMarkAnalysiss[j].SubjectID == subjectID)
						{
							writer.WriteStartElement("Mark");
				
							writer.WriteAttributeString("PersonID", attendeeSubjectMarkAnalysiss[j].PersonID.ToString());
							writer.WriteAttributeString("SubjectID", attendeeSubjectMarkAnalysiss[j].SubjectID.ToString());
							writer.WriteAttributeString("SubjectCode", attendeeSubjectMarkAnalysiss[j].Description);
							writer.WriteAttributeString("Percentage", attendeeSubjectMarkAnalysiss[j].AttendancePercent.ToString());

							writer.WriteEndElement();

							// Only found marks add to the running totals; missing ones leave
							// totalMarks and count unchanged.
							totalMarks = totalMarks + attendeeSubjectMarkAnalysiss[j].AttendancePercent;
							count ++;
							isFound = true;
							break;
						}
					}

					// Validation is true, when I could not find any mark in the subject ID
					if(isFound == false)
					{
						// A placeholder Mark with an empty Percentage is written when no row
						// exists, so each matched subject yields exactly one Mark.
						writer.WriteStartElement("Mark");

						writer.WriteAttributeString("PersonID", personID.ToString());
						writer.WriteAttributeString("SubjectID", subjectID.ToString());
						writer.WriteAttributeString("SubjectCode", subjectDescription);
						
						writer.WriteAttributeString("Percentage", "");

						writer.WriteEndElement();
					}

					isFound = false;			
	
				}
			}	

			writer.WriteEndElement();	
		}

		private void writeOverallPercentage(XmlTextWriter writer, int personID, int baseGroupID)
		{
			// Writes the first row matching both person and group; nothing is written when none
			// matches, and for the individual scope this needs rows stored with BaseGroupID 0.
			foreach(LessonMarkAnalysis item in overallPercentages)
			{
				if(item.PersonID == personID && item.BaseGroupID == baseGroupID)
				{
					writer.WriteStartElement("OverallPercentage");

					writer.WriteAttributeString("PersonID", personID.ToString());
					writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
					writer.WriteAttributeString("Percentage", item.AttendancePercent.ToString());

					writer.WriteEndElement();
					break;
				}
			}	

		}

		private double getTotalPercentageBySubject(int baseGroupID, int subjectId)
		{
			
			// The first row matching both group and subject wins; 0 is returned when none does, so
			// a missing figure and a true 0% look the same in the XML.
			double result = 0;
			foreach(AttendeeSubjectMarkAnalysis item in totalPercentagesBySubject)
			{
				if(item.BaseGroupID == baseGroupID && item.SubjectID == subjectId)
				{
					result = item.AttendancePercent;
					break;
				}
				
			}
			
			return result;
		}

		private double getTotalPercentageByGroup(int baseGroupID)
		{
			// Same first-match lookup keyed by group only, defaulting to 0.
			double result = 0;
			foreach(GroupMarkAnalysis item in totalPercentagesByGroup)
			{
				if(item.BaseGroupID == baseGroupID)
				{
					result = item.AttendancePercent;
					break;
				}
				
			}
			
			return result;
		}

		#endregion 

	}
}
