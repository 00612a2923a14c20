using System;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Runtime.CompilerServices;

using SYMETRO.Entities;
using SYMETRO.XMLServices;
using System.Resources;
using System.Reflection;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Summary description for LessonMarksbyCategoryProcess.
	///   <para>This is the process class that populates and retrieves the data
	///	   required by the lesson marks by category report.  It also contains
	///	   all the logic required to produce the xml required for the report transform.</para>
	/// </summary>
	///	<remarks>p7.1</remarks>
	internal sealed class LessonMarksbyCategoryProcess : ATWAbstractXMLReport
	{
		#region constants

		//attendance reports stored procedures
		private const string LOAD_LESSON_REPORT_BY_CATEGORY = "symetro.att_pix_lesson_marks_by_category_report";

		//Return tables from the lesson marks by category report stored procedure
		private const int TABLE_PERSON_DETAILS = 0;
		private const int TABLE_LESSON_MARKS   = 1;
		private const int TABLE_ATTENDANCE_STATISTICS = 2;
		#endregion constants

		#region sequence session marks by category variables
		//Names and types of reports available. Used for the actual
		//generation of the reports.
		private const string PUPILS_ANA_BY_ATT_CATEGORY_REPORT = "symetro.att_pix_PupilAnalysisByAttendanceCategory_Populate";
		private const string REPORT_NAME = "Pupil Analysis By Attendance Category";
		private const string XSL_NAME = "PupilAnalysisByAttendanceCategory.xsl";

		//Error message to be displayed when we have selected pupils in scope but there is missing marks so the process is unable to calc percentages
		private const string NO_RECORDS_EXIST ="No records found for the selected scope.";
		private const string MISSING_MARKS = "Missing marks have been found";
		
		//Parameters for the stored procedure to extract the data required.
		private string scope_xml =string.Empty;

		//Return tables from the pupil anal by attendance category data.
		private const int TABLE_ATTENDEE_INFO  = 0;
		private const int TABLE_MISSING_MARKS = 1;
		#endregion sequence session marks by category variables
		
		#region lesson marks by category variables
		//The entities returned by the stored procedure
		private ATWReportAttendees atwReportAttendees;
		private AttendeeGroupMarkAnalysiss attendeeGroupMarkAnalysiss;
		private LessonMarksbyCategorys lessonMarksbyCategorys;
		// the report parameters
		private LessonMarksbyCategoryParams lessonMarksbyCategoryParams;
		#endregion lesson marks by category variables

		// Entities for the seq session report
		private ATWReportAttendeeDetailCollection m_ATWReportAttendeeInformations;
		private SessionMarkAnalysiss m_SessionMarkAnalysiss;
		private ATWReportGroups m_ATWReportGroups;

		//General Gumph.
		private string m_ReportNames;
		private string m_Reports;


		/// <summary>Constructor for the LessonMarksbyCategoryProcess Class.</summary>
		/// <remarks>p7.2</remarks>
		public LessonMarksbyCategoryProcess()
		{		
			// The report XML is written as UTF-16, so the stylesheet and any consumer of the raw
			// output must read it with that encoding.
			XmlReporter.XmlEncoding=System.Text.Encoding.Unicode;
		}

		/// <summary>Get the pupil details from the stored procedure.</summary>
		/// <remarks>p7.1</remarks>
		public ATWReportAttendees ATWReportAttendees
		{
			get
			{
				return atwReportAttendees;
			}
		}

		/// <summary>Get the various attendance marks from the stored procedure.</summary>
		/// <remarks>p7.1</remarks>
		public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysiss
		{
			get
			{
				return attendeeGroupMarkAnalysiss;
			}
		}

		/// <summary>Get the various attendance stats from the stored procedure.</summary>
		/// <remarks>p7.1</remarks>
		public LessonMarksbyCategorys LessonMarksbyCategorys
		{
			get
			{
				return lessonMarksbyCategorys;
			}
		}

		/// <summary>Get the seq session report returned object.</summary>
		/// <remarks>p7.6 </remarks>
		public SessionMarkAnalysiss SessionMarkAnalysiss
		{
			get
			{
				return this.m_SessionMarkAnalysiss;
			}
		}

		/// <summary>Get the seq session report returned object.</summary>
		/// <remarks>p7.6 </remarks>
		public ATWReportAttendeeDetailCollection ATWReportAttendeeDetailCollection
		{
			get
			{
				return this.m_ATWReportAttendeeInformations;
			}
		}

		/// <summary>Get the seq session report returned object.</summary>
		/// <remarks>p7.6 </remarks>
		public ATWReportGroups ATWReportGroups
		{
			get
			{
				return this.m_ATWReportGroups;
			}
		}

		#region Xml Populate

		/// <summary>Override of base abstract class method.</summary>
		/// <remarks>p7.1</remarks>
		/// <returns>
		///   <para><b>True;</b> If the population was successful.</para>
		///   <para><b>False;</b> If the population was unsuccessful.</para>
		/// </returns>
		public override bool Populate()
		{
		#region lesson marks by category
			// cast the report params
			this.lessonMarksbyCategoryParams = ReportParams as LessonMarksbyCategoryParams;

			// the startand end dates for the data
			DateRangeAndScope dateRange = this.lessonMarksbyCategoryParams.DateRange;

			// SessionsOnly must be set before ToXML below, so that the scope XML sent to the
			// stored procedure carries the sessions-only flag.
			if (this.lessonMarksbyCategoryParams.ViewType == ViewTypeEnum.Sessions)
				dateRange.SessionsOnly = true;

			if (dateRange==null)
				throw new ArgumentNullException("Date Range and scope is null");

			// The scope is serialised once here and reused as the @scope_xml parameter by both the
			// lesson and the session population paths.
			this.scope_xml = dateRange.ToXML().OuterXml;

			// check the view type
			if(this.lessonMarksbyCategoryParams.ViewType == ViewTypeEnum.Sessions)
				return PopulateSessions();
			// Any view type other than Sessions falls through to the lesson marks path.
			return PopulateLessons();
		#endregion lesson marks by category
		}
		#endregion Xml

		#region lesson marks by cat functions
		/// <summary>Calls the stored procedure to populate the data objects.</summary>
		/// <remarks>
		///   <para>This method queries the database via a stored procedure.</para>
		///   <para>It then populates the dataobject from the result tables of the data.</para>
		///	</remarks>
		///<returns>
		///		<para><b>true: </b>If the cursor is populated </para>
		///		<para><b>false: </b>if the cursor was empty</para>
		///</returns>
		///	<remarks>p7.4</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute(LOAD_LESSON_REPORT_BY_CATEGORY)]
		public bool PopulateLessons()
		{
			// The resource manager only supplies the error text used when the dataset comes back
			// with no tables.
			ResourceManager manager = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			string error;
			using ( IDbCommand cmd = createDatabaseCommandFromAttribute() )
			{ 
				cmd.CommandType = CommandType.StoredProcedure;
	
				// The AEA counting rule and the numbers-or-percentages choice are passed to the
				// procedure, so the counts and percentages it returns already reflect them.
				DatabaseCommandCreator.addCommandParameter(cmd,"@count_AEA_as_present",lessonMarksbyCategoryParams.CountAEAAsPresent);
				DatabaseCommandCreator.addCommandParameter(cmd,"@view_as_numbers",lessonMarksbyCategoryParams.ShowDataAsNumbers);
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", this.scope_xml);
			
				DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd);    				
	
				// This guards only against a dataset with no tables at all, and the resource text
				// becomes the exception message.
				if(ds.Tables.Count<1)
				{
					error=manager.GetString("TABLE_COUNT");
					throw new System.InvalidOperationException(error);
				}
						
				// Result tables are read by position: person details, then lesson marks, then
				// statistics, following the table constants.
				this.atwReportAttendees = new ATWReportAttendees();
				atwReportAttendees.Populate(ds.Tables[TABLE_PERSON_DETAILS],InformationDomainEnum.AttendanceCurriculum);
				
				this.attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();
				attendeeGroupMarkAnalysiss.Populate(ds.Tables[TABLE_LESSON_MARKS],InformationDomainEnum.AttendanceCurriculum);
				
				this.lessonMarksbyCategorys = new LessonMarksbyCategorys();
				lessonMarksbyCategorys.Populate(ds.Tables[TABLE_ATTENDANCE_STATISTICS],InformationDomainEnum.AttendanceCurriculum);

				bool populated=false;
				// The report counts as populated only when there is at least one attendee and at
				// least one mark analysis row. The statistics table alone is not enough.
				if (atwReportAttendees.Count > 0 && AttendeeGroupMarkAnalysiss.Count>0)
				{
					populated=true;
					// An empty message clears any earlier status text once data has been found.
					Cache.StatusMessage("",UserMessageEventEnum.Info);
				}
				else
					Cache.StatusMessage("No attendees exist for the selected period",UserMessageEventEnum.Info);
				return populated;
			}
		}
		#endregion lesson marks by cat

		#region seq ses functions
		/// <summary>Calls the stored procedure to populate the data objects.</summary>
		/// <remarks>
		///   <para>This method queries the database via a stored procedure.</para>
		///   <para>It then populates the dataobject from the result tables of the data.</para>
		///	</remarks>
		///<returns>
		///		<para><b>true: </b>If the cursor is populated </para>
		///		<para><b>false: </b>if the cursor was empty</para>
		///</returns>
		///	<remarks>p7.4</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommandAttribute(PUPILS_ANA_BY_ATT_CATEGORY_REPORT)]
		public bool PopulateSessions()
		{
			//Create a new command that is all prepared to call the appropriate
			//stored procedure and retrieve the correct data.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				//Set the command parameters up that are required in order to 
				//call the stored procedure
				cmd.CommandType=CommandType.StoredProcedure;
				// The command timeout is 500 seconds, which allows for long date ranges or large
				// scopes.
				cmd.CommandTimeout = 500;
				// The procedure's flag means "percent", so it is the inverse of ShowDataAsNumbers.
				// Asking for numbers sends "F", and asking for percentages sends "T".
				DatabaseCommandCreator.addCommandParameter(cmd, "@percent", (this.lessonMarksbyCategoryParams.ShowDataAsNumbers) ? "F" : "T" );
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", this.scope_xml);

				//Retrieve the dataset from the database for the selected
				//Stored procedure.
				using (DataSet ds = Entities.Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					//if the dataset is empty return false.
					if (ds.Tables.Count == 0)
						return false;
			
					// get the group analysis collection (if pupil then it will be empty)
					this.m_ATWReportGroups = new ATWReportGroups();
					// For an individual-pupil scope this table is empty, so the group collection
					// stays created but has no items.
					if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
						this.m_ATWReportGroups.Populate(ds.Tables[TABLE_MISSING_MARKS],InformationDomainEnum.AttendanceCurriculum);

					// create a new object for the result set
					this.m_ATWReportAttendeeInformations = new ATWReportAttendeeDetailCollection();
					// Both collections are created before the row check, so they are never null
					// after a dataset with tables has been read.
					this.m_SessionMarkAnalysiss = new SessionMarkAnalysiss();
					// read the results into the process object
					if (ds.Tables[TABLE_ATTENDEE_INFO].Rows.Count > 0)
					{
						this.m_ATWReportAttendeeInformations.Populate(ds.Tables[TABLE_ATTENDEE_INFO],InformationDomainEnum.AttendanceCurriculum);
						// The same attendee table feeds both the detail collection and the mark
						// analysis collection.
						this.m_SessionMarkAnalysiss.Populate(ds.Tables[TABLE_ATTENDEE_INFO],InformationDomainEnum.AttendanceCurriculum);
						// For group scopes, the missing-marks warning comes from the per-group
						// totals in the missing marks table.
						if (this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code != "INDIVL")
						{
							if (ds.Tables[TABLE_MISSING_MARKS].Rows.Count > 0)
							{
								foreach(ATWReportGroup l in this.m_ATWReportGroups)
								{
									if (l.MissingMarkCount > 0)
									{
										Cache.StatusMessage(MISSING_MARKS , UserMessageEventEnum.Info);
										// One warning is enough. Stop at the first group that has
										// missing marks.
										break;
									}
								}
							}
						}
						else if(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code == "INDIVL")
						{
							// For individual pupils, the warning comes from each pupil's own
							// missing mark count instead.
							foreach(SessionMarkAnalysis b in this.m_SessionMarkAnalysiss)
							{
								if(b.MissingMarks > 0)
								{
									Cache.StatusMessage(MISSING_MARKS, UserMessageEventEnum.Info);
									break;
								}
							}
						}
						else
						{
							Cache.StatusMessage(" " , UserMessageEventEnum.Info);
						}
					}
					else
					{
						// A scope with no attendee rows shows the no-records message, and the
						// report is reported as not populated.
						Cache.StatusMessage(NO_RECORDS_EXIST , UserMessageEventEnum.Info);
						return false;
					}
				}
			}
			// Reaching this point means the attendee rows were read, so both collections have been
			// created and the method returns true.
			if (this.m_ATWReportAttendeeInformations != null && this.m_SessionMarkAnalysiss != null)
				return true;
			return false;
		}
		#endregion seq ses functions

		#region Reports

		/// <summary>Abstract method returns the list of embedded xslt report names.</summary>
		/// <remarks>p7.4</remarks>
		public override string[] PredefinedReports()
		{
			// This sets m_Reports, which PredefinedReport uses to pick the stylesheet, so this
			// method must run before PredefinedReport.
			if (this.lessonMarksbyCategoryParams.ViewType == ViewTypeEnum.Sessions)
			{
				this.m_ReportNames = REPORT_NAME;
				this.m_Reports = XSL_NAME;
			}
			else
			{
				this.m_ReportNames = "Lesson Marks by Category";
				this.m_Reports = "LessonMarksbyCategory.xsl";
			}

			// Only one report name is ever offered, matching the single stylesheet chosen above.
			string[] rep={this.m_ReportNames };
			return rep;
		}

		/// <summary>Abstract method to return the appropriate report.</summary>
		/// <remarks>p7.4 </remarks>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly=this.GetType().Assembly;
			
			// The stylesheet is an embedded resource under the SYMETRO.Processes.Reports
			// namespace. Its file name comes from m_Reports.
			System.IO.Stream xslStream=assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + this.m_Reports);
			
			XslTransform xsl=new XslTransform();
			xsl.Load(new XmlTextReader(xslStream), null, assembly.Evidence) ;
			
			return xsl;
		}

		/// <summary>
		///   <para>This methods generates the Xml output required to run the
		///	   transformation for the standard attendance seq report.</para></summary>
		/// <remarks>p7.2 </remarks>
		public override void GenerateXml(XmlTextWriter writer)
		{
			// it will be all elements apart
			if(this.lessonMarksbyCategoryParams.ViewType == ViewTypeEnum.Sessions)
			{
				// The sessions view writes a different element layout, rooted at Header, for its
				// own stylesheet.
				this.generateSessionsXml(writer);
				return;
			}
			// write the parameter bit
			this.writeUIParameters(writer);
			// Every Category element, for a group or for a pupil, is written inside this one
			// Categorys element.
			writer.WriteStartElement("Categorys");
			// do we have a group or individuals
			if (this.ReportParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				this.writeGroupLessonMarks(writer);
			}
			else
			{
				this.writeStudentLessonMarks(writer);
			}
			writer.WriteEndElement();
		}
		/// <summary>Writes the Ui parameter node</summary>
		/// <remarks>p7.1</remarks>
		private void writeUIParameters(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("ReportTitle",this.lessonMarksbyCategoryParams.ReportTitle);
			// The Parameter dates use a fixed dd/MM/yyyy format. The sessions view uses the
			// culture's short date instead.
			writer.WriteAttributeString("FromDate", this.lessonMarksbyCategoryParams.DateRange.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("ToDate", this.lessonMarksbyCategoryParams.DateRange.EndDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("Scope", this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Description);
			writer.WriteAttributeString("CountAEAAs", this.lessonMarksbyCategoryParams.CountAEAAsPresent.ToString());
			writer.WriteAttributeString("ShowDataAsNumbers", this.lessonMarksbyCategoryParams.ShowDataAsNumbers.ToString());
			writer.WriteEndElement();
		}
		/// <summary>Writes the group node</summary>
		/// <remarks></remarks>
		private void writeGroupLessonMarks(XmlTextWriter writer)
		{
			// loop round the groups
			foreach(ATWBaseGroup g in	this.ReportParams.DateRange.SelectedBrowserGroups)
			{
				// match the student with a group
				LessonMarksbyCategory l = this.getLessonCategory(g.BaseGroupID);
				// A selected group with no matching statistics row is left out of the XML
				// completely.
				if (l != null)
				{
					writer.WriteStartElement("Category");
					writer.WriteAttributeString("BaseGroupID",l.ID.ToString());
					writer.WriteAttributeString("Description",g.Description);
					writer.WriteAttributeString("Scope",this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Description);
					writer.WriteAttributeString("PersonCount",l.PersonCountAttribute.Value.ToString());
					// The "00.00" format pads to two integer digits and two decimals. For example,
					// 5.5 becomes "05.50" and 100 becomes "100.00".
					writer.WriteAttributeString("PercentAttend",l.PercentAttendAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("MissingMarkCount",l.MissingMarkCount.ToString());
					writer.WriteAttributeString("TotalPresentCount",l.PresentCountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalAEACount",l.AEACountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalAuthorisedCount",l.AuthorisedCountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalUnauthorisedCount",l.UnauthorisedCountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalPossibleCount",l.PossibleCountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalLateMarkCount",l.LateMarkCountAttribute.Value.ToString());
					writer.WriteAttributeString("TotalPercentPresentCount",l.PercentPresentCountAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("TotalPercentAEACount",l.PercentAEACountAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("TotalPercentAuthorisedCount",l.PercentAuthorisedCountAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("TotalPercentUnauthorisedCount",l.PercentUnauthorisedCountAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("TotalPercentPossibleCount",l.PercentPossibleCountAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("TotalPercentLateMarkCount",l.PercentLateMarkCountAttribute.Value.ToString("00.00"));

					// grab the students for this group
					ATWReportAttendees atwa = this.atwReportAttendees.GetAttendeesForGroup(l.ID);
					// loop round the students
					foreach(ATWReportAttendee a in atwa)
					{
						writer.WriteStartElement("GroupStudent");
						writer.WriteAttributeString("BaseGroupID",a.GroupID.ToString());
						writer.WriteAttributeString("Surname",a.Surname);
						writer.WriteAttributeString("Forename",a.Forename);
						writer.WriteAttributeString("DisplayName",a.DisplayName);
						writer.WriteAttributeString("RegGroup",a.CurrentRegistrationGroup);
						// Marks are matched on both group and person, because the same pupil can
						// appear in more than one group.
						AttendeeGroupMarkAnalysis	t = this.attendeeGroupMarkAnalysiss.FilterAnalysisbyGroupAndPerson(l.ID, a.StudentIDAttribute.Value);
						if (t!=null)
						{
							writer.WriteAttributeString("PercentAttend",t.AttendancePercent.ToString("00.00"));
							writer.WriteAttributeString("PresentCount",t.Present.ToString());
							writer.WriteAttributeString("AEACount",t.AEA.ToString());
							writer.WriteAttributeString("AuthorisedCount",t.Authorised.ToString());
							writer.WriteAttributeString("UnauthorisedCount",t.Unauthorised.ToString());
							writer.WriteAttributeString("PossibleCount",t.PossibleAttendance.ToString());
							writer.WriteAttributeString("LateCount",t.Lates.ToString());
							writer.WriteAttributeString("PercentPresentCount",t.PercentPresentAttribute.Value.ToString("00.00"));
							writer.WriteAttributeString("PercentAEACount",t.PercentAEAAttribute.Value.ToString("00.00"));
							writer.WriteAttributeString("PercentAuthorisedCount",t.PercentAuthorisedAttribute.Value.ToString("00.00"));
							writer.WriteAttributeString("PercentUnauthorisedCount",t.PercentUnAuthorisedAttribute.Value.ToString("00.00"));
							writer.WriteAttributeString("PercentPossibleCount",t.PercentPossibleAttendanceAttribute.Value.ToString("00.00"));
							writer.WriteAttributeString("PercentLateCount",t.PercentLatesAttribute.Value.ToString("00.00"));
						}
						// A GroupStudent with no matching analysis row is still written, with name
						// attributes only.
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>Writes the student node</summary>
		/// <remarks>p7.2</remarks>
		private void writeStudentLessonMarks(XmlTextWriter writer)
		{
			// it will only find one
			if(this.lessonMarksbyCategorys.Count<1)
				return;
			// In individual scope only the first statistics row is used, as the summary for all
			// the selected pupils.
			LessonMarksbyCategory l = this.lessonMarksbyCategorys.GetItemAtIndex(0);
			writer.WriteStartElement("Category");
			writer.WriteAttributeString("BaseGroupID",l.ID.ToString());
			writer.WriteAttributeString("PersonCount",l.PersonCountAttribute.Value.ToString());
			writer.WriteAttributeString("PercentAttend",l.PercentAttendAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("MissingMarkCount",l.MissingMarkCount.ToString());
			writer.WriteAttributeString("TotalPresentCount",l.PresentCountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalAEACount",l.AEACountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalAuthorisedCount",l.AuthorisedCountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalUnauthorisedCount",l.UnauthorisedCountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalPossibleCount",l.PossibleCountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalLateMarkCount",l.LateMarkCountAttribute.Value.ToString());
			writer.WriteAttributeString("TotalPercentPresentCount",l.PercentPresentCountAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("TotalPercentAEACount",l.PercentAEACountAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("TotalPercentAuthorisedCount",l.PercentAuthorisedCountAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("TotalPercentUnauthorisedCount",l.PercentUnauthorisedCountAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("TotalPercentPossibleCount",l.PercentPossibleCountAttribute.Value.ToString("00.00"));
			writer.WriteAttributeString("TotalPercentLateMarkCount",l.PercentLateMarkCountAttribute.Value.ToString("00.00"));
			
			// Every returned attendee is listed here, with no filtering by group.
			foreach(ATWReportAttendee a in this.atwReportAttendees)
			{
				writer.WriteStartElement("GroupStudent");
				writer.WriteAttributeString("BaseGroupID",a.GroupID.ToString());
				writer.WriteAttributeString("Surname",a.Surname);
				writer.WriteAttributeString("Forename",a.Forename);
				writer.WriteAttributeString("DisplayName",a.DisplayName);
				writer.WriteAttributeString("RegGroup",a.CurrentRegistrationGroup);
				// Group ID 0 is passed for the lookup in individual scope instead of the
				// attendee's group.
				AttendeeGroupMarkAnalysis t = this.attendeeGroupMarkAnalysiss.FilterAnalysisbyGroupAndPerson(0, a.StudentIDAttribute.Value);
				if (t!= null)
				{
					writer.WriteAttributeString("PercentAttend",t.AttendancePercent.ToString("00.00"));
					writer.WriteAttributeString("PresentCount",t.Present.ToString());
					writer.WriteAttributeString("AEACount",t.AEA.ToString());
					writer.WriteAttributeString("AuthorisedCount",t.Authorised.ToString());
					writer.WriteAttributeString("UnauthorisedCount",t.Unauthorised.ToString());
					writer.WriteAttributeString("PossibleCount",t.PossibleAttendance.ToString());
					writer.WriteAttributeString("LateCount",t.Lates.ToString());
					writer.WriteAttributeString("PercentPresentCount",t.PercentPresentAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("PercentAEACount",t.PercentAEAAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("PercentAuthorisedCount",t.PercentAuthorisedAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("PercentUnauthorisedCount",t.PercentUnAuthorisedAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("PercentPossibleCount",t.PercentPossibleAttendanceAttribute.Value.ToString("00.00"));
					writer.WriteAttributeString("PercentLateCount",t.PercentLatesAttribute.Value.ToString("00.00"));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>Matches the collection value</summary>
		/// <remarks>p7.2</remarks>
		private LessonMarksbyCategory getLessonCategory(int groupId)
		{
			// This is a linear scan that returns the first category whose ID matches, or null when
			// none does.
			foreach(LessonMarksbyCategory l in this.lessonMarksbyCategorys)
			{
				if (l.ID == groupId)
					return l;
			}
			return null;
		}
		/// <summary>Writes the xml for sequential session marks by category</summary>
		private void generateSessionsXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Header");
			//insert the show house flag
			writer.WriteStartElement("ShowHouseName");
			// This flag tells the stylesheet whether HouseName elements follow the pupil names.
			// The same setting controls whether those elements are written further down.
			writer.WriteString((AttendanceCache.Instance.AtwSetup.ShowHouseAfterName) ? "T" :"F");
			writer.WriteEndElement();
			writer.WriteStartElement("ReportTitle");
			writer.WriteString(this.lessonMarksbyCategoryParams.ReportTitle);
			writer.WriteEndElement();
			writer.WriteStartElement("Percent");
			// Percent is the inverse of ShowDataAsNumbers, in the same way as the @percent
			// procedure parameter.
			writer.WriteString((this.lessonMarksbyCategoryParams.ShowDataAsNumbers) ? "F" : "T");
			writer.WriteEndElement();
	
			writer.WriteStartElement("Period");
			writer.WriteStartElement("Start");
			// ToShortDateString follows the current culture, so the date layout here depends on
			// the machine's settings.
			writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.StartDate.ToShortDateString());
			writer.WriteEndElement();
			writer.WriteStartElement("End");
			writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.EndDate.ToShortDateString());
			writer.WriteEndElement();
			writer.WriteEndElement();//end period
			
			if(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code != "INDIVL")
			{
				writer.WriteStartElement("SelectedScope");
				writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code);
				writer.WriteEndElement();
				writer.WriteStartElement("SelectedScopeDescription");
				writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Description);
				writer.WriteEndElement();
				writer.WriteStartElement("Groups");
				foreach(ATWBaseGroup g in this.lessonMarksbyCategoryParams.DateRange.SelectedBrowserGroups)
				{
					writer.WriteStartElement("Group");
					writer.WriteStartElement("GroupName");
					writer.WriteString(g.Description);
					writer.WriteEndElement();
					// If no group row matches, TotalMissingMarks is written as an empty element.
					writer.WriteStartElement("TotalMissingMarks");
					foreach(ATWReportGroup group in this.m_ATWReportGroups)
					{
						if (group.ID == g.BaseGroupID)
						{
							writer.WriteString(group.MissingMarkCount.ToString());
							break;
						}
					}
					writer.WriteEndElement();
					// Attendee rows are filtered to this group, so a pupil in several selected
					// groups appears under each of them.
					foreach(ATWReportAttendeeDetail a in this.m_ATWReportAttendeeInformations)
					{
						if (a.GroupID == g.BaseGroupID)
						{
							//start attendee marks
							writer.WriteStartElement("PupilInformation");
							writer.WriteStartElement("FullName");
							writer.WriteString(a.DisplayName);
							writer.WriteEndElement();
							if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
							{
								//insert the house code
								writer.WriteStartElement("HouseName");
								writer.WriteString(a.House);
								writer.WriteEndElement();
							}
							writer.WriteStartElement("YearReg");
							writer.WriteString(a.CurrentRegistrationGroup);
							writer.WriteEndElement();
							// Marks are looked up by person and group, so each group shows only
							// that pupil's marks for that group.
							writePupilAttendanceMarks(a.PersonID ,g.BaseGroupID, writer); 
							writer.WriteEndElement();//End Pupil Info Element
						}
					}
					writer.WriteEndElement();//End Group
				}
				writer.WriteEndElement();//end groups
			}
			else if(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code == "INDIVL")
			{
				writer.WriteStartElement("SelectedScope");
				writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Code);
				writer.WriteEndElement();
				writer.WriteStartElement("SelectedScopeDescription");
				writer.WriteString(this.lessonMarksbyCategoryParams.DateRange.SelectedScope.Description);
				writer.WriteEndElement();
				// In individual scope there is no Groups wrapper. Pupil elements sit directly
				// under Header.
				foreach(ATWReportAttendeeDetail r in this.m_ATWReportAttendeeInformations)
				{
					// start attendee marks
					writer.WriteStartElement("PupilInformation");
					writer.WriteStartElement("FullName");
					writer.WriteString(r.DisplayName);
					writer.WriteEndElement();
					if (AttendanceCache.Instance.AtwSetup.ShowHouseAfterName)
					{
						//insert the house code
						writer.WriteStartElement("HouseName");
						writer.WriteString(r.House);
						writer.WriteEndElement();
					}
					writer.WriteStartElement("YearReg");
					writer.WriteString(r.CurrentRegistrationGroup);
					writer.WriteEndElement();
					this.writePupilAttendanceMarks(r.PersonID,r.GroupID, writer); 
					writer.WriteEndElement();
						//End Pupil Info Element
				}
			}
			//end header
			writer.WriteEndElement();
		}

		/// <summary>Writes an item of xml for this object in the SeqSes</summary>
		/// <remarks>p7.2</remarks>
		private void writePupilAttendanceMarks(int personId, int basegroupID ,XmlTextWriter writer)
		{				

			//loop around the collection to find the pupil attendance marks
			// that belong to this pupil.
			foreach( SessionMarkAnalysis s in this.m_SessionMarkAnalysiss)
			{	
				// Only the first row matching both person and group is written. If nothing
				// matches, the pupil gets no mark elements at all.
				if(s.PersonID == personId && s.BaseGroupID == basegroupID)
				{
					//write the return if match found
					//start Node
					writer.WriteStartElement("Present");				
					// In number mode the raw counts are written. Otherwise the matching percentage
					// is written with the "0.0" format, so for example 87.24 becomes "87.2".
					if(lessonMarksbyCategoryParams.ShowDataAsNumbers)
					{
						writer.WriteString(s.Present.ToString());
					}
					else
					{
						writer.WriteString(s.PercentPresent.ToString("0.0"));
					}
					writer.WriteEndElement();

					writer.WriteStartElement("AEA");
					if(lessonMarksbyCategoryParams.ShowDataAsNumbers)
					{
						writer.WriteString(s.AEA.ToString());
					}
					else
					{
						writer.WriteString(s.PercentAEA.ToString("0.0"));
					}

					writer.WriteEndElement();

					writer.WriteStartElement("AuthorisedAbsences");
					if(lessonMarksbyCategoryParams.ShowDataAsNumbers)
					{
						writer.WriteString(s.Authorised.ToString());
					}
					else
					{
						writer.WriteString(s.PercentAuthorised.ToString("0.0"));
					}
					writer.WriteEndElement();

					writer.WriteStartElement("UnauthorisedAbsences");
					if(lessonMarksbyCategoryParams.ShowDataAsNumbers)
					{
						writer.WriteString(s.Unauthorised.ToString());
					}
					else
					{
						writer.WriteString(s.PercentUnauthorised.ToString("0.0"));
					}
					writer.WriteEndElement();

					writer.WriteStartElement("Possible");
					if(lessonMarksbyCategoryParams.ShowDataAsNumbers)
					{
						writer.WriteString(s.PossibleAttendance.ToString());
					}
					else
					{
						writer.WriteString(s.PercentPossibleAttendance.ToString("0.0"));
					}

					writer.WriteEndElement();

					// The attendance percentage and the missing mark count are always written the
					// same way, whichever display mode is chosen.
					writer.WriteStartElement("PercAttended");
					writer.WriteString(s.AttendancePercent.ToString("0.0"));
					writer.WriteEndElement();

					writer.WriteStartElement("MissingMarks");
					writer.WriteString(s.MissingMarks.ToString());
					writer.WriteEndElement();

					return;
				}
			}
		}
		#endregion
	}
}
