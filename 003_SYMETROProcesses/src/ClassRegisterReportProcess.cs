/*
 * Builds the Class Register Report. Populate sends the report's date range and selected groups as
 * XML to a stored procedure and loads its positional result tables into entity collections held in
 * fields. GenerateXml then walks the selected groups and, for each one, filters those collections
 * by group ID and writes student rows, mark columns, missing-mark counts, supervisors, optional
 * present counts and column headers. After that it writes a Parameter element and, optionally, a
 * three-column key to lesson codes. PredefinedReports must run before PredefinedReport, because it
 * sets the stylesheet name that PredefinedReport loads from the assembly's embedded resources.
 */
namespace SYMETRO.Processes
{
	using System;
	using SYMETRO.Entities;
	using System.Xml;
	using System.Xml.Xsl;
	using System.IO;
	using System.Data;
	using System.Collections;
	using System.Reflection;

	/// <summary>
	/// This process gets all information for Class Register Report.
	/// </summary>
	[ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.Resource)]
	sealed internal class ClassRegisterReportProcess : ATWAbstractXMLReport
	{
		/// <summary>
		/// Stored procedure name, bound to Populate through its DatabaseCommand attribute and used
		/// by createDatabaseCommandFromAttribute.
		/// </summary>
		private const string CLASS_REGISTER_REPORT = "symetro.att_pix_Class_Register_Report";
		private const string TITLE_OF_REPORT = "Class Register Report";
		/// <summary>
		/// Positions of the result tables in the DataSet returned by the procedure. Populate reads
		/// tables by these indexes, so the procedure's result sets must come back in this order.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_LESSON_MARKS = 1;
		private const int TABLE_EVENT_INSTANCES = 2;
		private const int TABLE_MISSING_MARK_COUNT = 3;
		private const int TABLE_SUPERVISORS_DETAIL = 4;
		private const int TABLE_GROUP_MARK_ANALYSIS = 5;
		private const int TABLE_EVENT_INSTANCE_ANALYSIS = 6;
		/// <summary>
		/// Default cell mark for an event instance where the student has no mark. The constructor
		/// also adds it to the lesson codes so it can appear in the key.
		/// </summary>
		private static readonly string CHARACTER_NO_LESSON_TIMETABLED = "□";
				
		private const string REPORT_NAME = "Class Register Report";
		/// <summary>
		/// Embedded stylesheet file name. PredefinedReports copies it into m_Reports, and
		/// PredefinedReport appends it to the resource prefix.
		/// </summary>
		private const string XSL_NAME = "Class_Register_Report.xsl";

		/// <summary>
		/// Result collections filled by Populate and scanned by the write methods. Each stays null
		/// until Populate runs, and the two analysis collections stay null unless ShowTotals is
		/// set.
		/// </summary>
		private ATWReportAttendees atwReportAttendees;
		private StudentLessonMarks studentLessonMarks;
		private AttendeeGroupMarkAnalysiss attendeeGroupMarkAnalysiss;
		private EventInstanceAnalysisByClassCollection eventInstanceAnalysisByClassCollection;
		private ATWReportGroups atwReportGroupsMissingMarks;
		private ATWReportGroups atwReportGroupsSupervisors;
		/// <summary>
		/// Date range and scope taken from ReportParams in Populate. ToXML, GenerateXml,
		/// writeParameters and writeMarks' callers all read it, so Populate must run first.
		/// </summary>
		private DateRangeAndScope	_dras;
		private GroupRegEventInstances groupRegEventInstances;
		/// <summary>
		/// Lesson codes from the attendance cache, with the "+" and no-lesson entries added in the
		/// constructor. writeKeyCodes enumerates this collection.
		/// </summary>
		private LessonCodes codes;	
		
		private ClassRegisterReportParams _reportParams;

		//For getting predefined reports.
		private string m_ReportNames;
		/// <summary>
		/// Set only by PredefinedReports and read by PredefinedReport to build the manifest
		/// resource name.
		/// </summary>
		private string m_Reports;

		/// <summary>
		/// Constructor
		/// </summary>
		public ClassRegisterReportProcess()
		{
			// Both caches are populated before LessonCodes is read, so the codes come from the
			// populated cache.
			LookupCache.Populate();
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			this.codes = AttendanceCache.Instance.LessonCodes;
			this.AddSpecialCharactersToLessonCodes(this.codes);
		}

		/// <summary>
		/// Populates the process.
		/// </summary>
		/// <returns>True if populated</returns>
		[DatabaseCommandCreator.DatabaseCommand(CLASS_REGISTER_REPORT)]
		public override bool Populate()
		{
			// Both fields are set here before the null check and ToXML, which dereferences _dras.
			_reportParams = this.ReportParams as ClassRegisterReportParams;
			_dras = this.ReportParams.DateRange;

			if(_dras == null)
			{
				throw new ArgumentNullException("Date range and scope is null");
			}

			// The scope XML holds the start and end dates and the selected groups, and is sent as
			// @scope_xml.
			string reportXML = this.ToXML().OuterXml;

			using(IDbCommand cmd = this.createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// Allows the procedure up to 500 seconds.
				cmd.CommandTimeout = 500;

				DatabaseCommandCreator.addCommandParameter(cmd,"@scope_xml",reportXML);
				// Boolean options are passed as integers, 1 for true and 0 for false.
				DatabaseCommandCreator.addCommandParameter(cmd,"@show_totals",_reportParams.ShowTotals ?1:0);
				DatabaseCommandCreator.addCommandParameter(cmd,"@count_aea_as_present",_reportParams.CountAEA ?1:0);

				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					long lTicks = 0;
					TimeSpan timeSpan = new TimeSpan(lTicks);
                    
					//Fill Business Class
					atwReportAttendees = new ATWReportAttendees();
					
					// Each collection is created even when its table is empty, so the write loops
					// later see Count 0 rather than null. Populate on the collection is called
					// only when rows exist.
					if (ds.Tables[TABLE_ATTENDEES].Rows.Count > 0)
					{
						atwReportAttendees.Populate(ds.Tables[TABLE_ATTENDEES], InformationDomainEnum.ClassRegisterReport);
					}

					studentLessonMarks = new StudentLessonMarks(InformationDomainEnum.ClassRegisterReport);

					if (ds.Tables[TABLE_LESSON_MARKS].Rows.Count > 0)
					{
						studentLessonMarks.Populate(ds.Tables[TABLE_LESSON_MARKS]);
					}
					
					groupRegEventInstances = new GroupRegEventInstances();

					if (ds.Tables[TABLE_EVENT_INSTANCES].Rows.Count > 0)
					{
						groupRegEventInstances.Populate(ds.Tables[TABLE_EVENT_INSTANCES], InformationDomainEnum.ClassRegisterReport);
					}

					// The analysis tables are read only under ShowTotals. GenerateXml and
					// writeDataToXML guard writePresent and writeTotalMarks with the same flag,
					// because the fields are null otherwise.
					if (_reportParams.ShowTotals)
					{
						attendeeGroupMarkAnalysiss = new AttendeeGroupMarkAnalysiss();

						if (ds.Tables[TABLE_GROUP_MARK_ANALYSIS].Rows.Count > 0)
						{
							attendeeGroupMarkAnalysiss.Populate(ds.Tables[TABLE_GROUP_MARK_ANALYSIS], InformationDomainEnum.ClassRegisterReport);
						}

						eventInstanceAnalysisByClassCollection = new EventInstanceAnalysisByClassCollection();


						if (ds.Tables[TABLE_EVENT_INSTANCE_ANALYSIS].Rows.Count > 0)
						{
							eventInstanceAnalysisByClassCollection.Populate(ds.Tables[TABLE_EVENT_INSTANCE_ANALYSIS], InformationDomainEnum.ClassRegisterReport);
						}
					}

					atwReportGroupsMissingMarks = new ATWReportGroups();

					if (ds.Tables[TABLE_MISSING_MARK_COUNT].Rows.Count > 0)
					{
						atwReportGroupsMissingMarks.Populate(ds.Tables[TABLE_MISSING_MARK_COUNT], InformationDomainEnum.ClassRegisterReport);
					}

					atwReportGroupsSupervisors = new ATWReportGroups();

					if (ds.Tables[TABLE_SUPERVISORS_DETAIL].Rows.Count > 0)
					{
						atwReportGroupsSupervisors.Populate(ds.Tables[TABLE_SUPERVISORS_DETAIL], InformationDomainEnum.ClassRegisterReport);
					}

				}

			}
			
			// The report counts as populated only when at least one attendee row came back. Empty
			// mark or event tables do not affect the result.
			return atwReportAttendees != null && atwReportAttendees.Count > 0;
		}

		/// <summary>
		/// Add special characters into the lesson codes collection.
		/// </summary>
		/// <remarks>
		/// Exising lessons codes will <b>not</b> be overwritten.
		/// </remarks>
		/// <param name="codes">The existing lesson codes collection.</param>
		private void AddSpecialCharactersToLessonCodes(LessonCodes codes) 
		{
			LessonCode lc;

			// ExistsCode guards each add, so a code already in the collection is neither replaced
			// nor added twice.
			if(!codes.ExistsCode("+")) 
			{
				lc = new LessonCode("+","More than one mark", InformationDomainEnum.ClassRegisterReport);
				codes.Add(lc);
			}

			if(!codes.ExistsCode(CHARACTER_NO_LESSON_TIMETABLED)) 
			{
				lc = new LessonCode(CHARACTER_NO_LESSON_TIMETABLED,"No lesson timetabled", InformationDomainEnum.ClassRegisterReport);
				codes.Add(lc);
			}
		}


		/// <summary>
		/// Gets the student lesson marks collection
		/// </summary>
		public StudentLessonMarks StudentLessonMarks
		{
			get { return studentLessonMarks; }
		}
		
		/// <summary>
		/// Gets the SchoolAttendance.AttendeesCollection collection
		/// </summary>
		public ATWReportAttendees ATWReportAttendees
		{
			get { return atwReportAttendees; }
		}
		
		/// <summary>
		/// Gets the EventInstances collection
		/// </summary>
		public GroupRegEventInstances GroupRegEventInstances
		{
			get { return groupRegEventInstances; }
		}
		
		/// <summary>
		/// Gets the AttendeeGroupMarkAnalysiss collection
		/// </summary>
		public AttendeeGroupMarkAnalysiss AttendeeGroupMarkAnalysiss
		{
			get { return attendeeGroupMarkAnalysiss; }
		}
		
		/// <summary>
		/// Gets the EventInstanceAnalysisByClassCollection collection
		/// </summary>
		public EventInstanceAnalysisByClassCollection EventInstanceAnalysisByClassCollection
		{
			get { return eventInstanceAnalysisByClassCollection; }
		}
		
		/// <summary>
		/// Gets the ATWReportGroupsMissingMarks class
		/// </summary>
		public ATWReportGroups ATWReportGroupsMissingMarks
		{
			get { return atwReportGroupsMissingMarks; }
		}
		
		/// <summary>
		/// Gets the ATWReportGroupsSupervisors class
		/// </summary>
		public ATWReportGroups ATWReportGroupsSupervisors
		{
			get { return atwReportGroupsSupervisors; }
		}

		/// <summary>
		/// Converts class and it's properties to xml.
		/// </summary>
		/// <returns>Xml object of any class and it's properties</returns>
		public XmlDocument ToXML()
		{
			// Produces a root element with start_date and end_date in year-month-day
			// hour:minute:second form. The selected groups' own XML follows.
			XmlDocument xmlDoc	= new XmlDocument();

			XmlElement root = xmlDoc.CreateElement("root");

			XmlElement startDate = xmlDoc.CreateElement("start_date");
			startDate.InnerText = _dras.StartDate.ToString("yyyy-MM-dd HH:mm:ss");
			root.AppendChild(startDate);

			XmlElement endDate = xmlDoc.CreateElement("end_date");
			endDate.InnerText = _dras.EndDate.ToString("yyyy-MM-dd HH:mm:ss");
			root.AppendChild(endDate);

			// The selected group collection appends its elements under root. Root is attached to
			// the document only after all children are added.
			_dras.SelectedBrowserGroups.ToXML(xmlDoc, root);

			xmlDoc.AppendChild(root);
			
			return xmlDoc;		
		}

		/// <summary>
		/// Gets the names of custom reports.
		/// </summary>
		/// <returns>The names of the custom reports.</returns>
		public override string[] PredefinedReports()
		{
			// Returns a single report name and, as a side effect, stores the stylesheet file name
			// that PredefinedReport needs.
			string[] sReports = null;
			m_ReportNames  = null;
			m_Reports = null;

			m_ReportNames  = REPORT_NAME;
			m_Reports      = XSL_NAME;

			sReports = new string[]{m_ReportNames};

			return sReports;
		}

		/// <summary>
		/// Gets the xml transformation.
		/// </summary>
		/// <param name="iIndex">Index of predefined reports (not used in this implementation)</param>
		/// <returns>The Xsl transform</returns>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly myAssembly = this.GetType().Assembly;
			// The resource name is the fixed namespace prefix plus m_Reports. iIndex is not
			// consulted, so every index loads the same stylesheet.
			Stream stylesheet = myAssembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports);

			XslTransform temp = new XslTransform();
			// Loads the stylesheet with a null resolver and the assembly's evidence.
			temp.Load(new XmlTextReader(stylesheet), null, myAssembly.Evidence);
			return temp;
		}

		/// <summary>
		/// Outputs the business layer to xml. It calls other methods to 
		/// write individual xml elements.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		public override void GenerateXml(XmlTextWriter writer)
		{			
			//Loop through all the provided group ids
			writer.WriteStartElement("Header");

			// Each selected group gets one BaseGroup element. Inside it come student details, then
			// MissingMarks, Supervisors, CountOfPresents when totals are shown, and finally
			// Columns.
			foreach(ATWBaseGroup atwBaseGroup in _dras.SelectedBrowserGroups)
			{
				int baseGroupID = atwBaseGroup.BaseGroupID;

				writer.WriteStartElement("BaseGroup");
				writer.WriteAttributeString("BaseGroupID", baseGroupID.ToString());
				writer.WriteAttributeString("BaseGroupDescription", atwBaseGroup.Description);
				
				writeDataToXML(writer, baseGroupID);
				writeMissingMarks(writer, baseGroupID);
				writeSupervisorsDetail(writer, baseGroupID);

				// writePresent reads eventInstanceAnalysisByClassCollection, which is only created
				// when ShowTotals is true.
				if(_reportParams.ShowTotals)
				{
					writePresent(writer, baseGroupID);
				}

				writeEventInstance(writer, baseGroupID);				
				
				writer.WriteEndElement();
			}			
			
			writer.WriteEndElement();

			//Parameters
			writeParameters(writer);

			//Key to codes
			if(_reportParams.ShowKeyToCodes)
			{
				// KeyToCodes is written after the Parameter element, outside the Header element.
				writeKeyCodes(writer);
			}
		}

		/// <summary>
		/// Writes the parameters provided for the report.
		/// </summary>
		/// <param name="writer">XML writer</param>
		private void writeParameters(XmlTextWriter writer)
		{
			//Parameters
			writer.WriteStartElement("Parameter");
			// Dates here are day/month/year, unlike the year-first format sent to the procedure in
			// ToXML.
			writer.WriteAttributeString("StartDate", _dras.StartDate.ToString("dd/MM/yyyy"));
			writer.WriteAttributeString("EndDate", _dras.EndDate.ToString("dd/MM/yyyy"));
			// bool.ToString gives "True" or "False", so after ToUpper the attribute is "TRUE" or
			// "FALSE".
			writer.WriteAttributeString("CountAEA", _reportParams.CountAEA.ToString().ToUpper());
			writer.WriteAttributeString("ShowTotals", _reportParams.ShowTotals.ToString().ToUpper());
			writer.WriteAttributeString("ShowKeyToCodes", _reportParams.ShowKeyToCodes.ToString().ToUpper());
			writer.WriteAttributeString("Title", _reportParams.ReportTitle.ToString());
			// This flag is written as "T" or "F", not in the upper-case form used above.
			writer.WriteAttributeString("ShowHouse", AttendanceCache.Instance.AtwSetup.ShowHouseAfterName ? "T" : "F" );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Generates the data for the attendees. It includes personal details
		/// as well as marks.
		/// </summary>
		/// <param name="writer">Xml writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		private void writeDataToXML(XmlTextWriter writer, int baseGroupID)
		{
			// Scans every attendee for each group. An attendee whose rows carry several selected
			// group IDs gets a StudentDetail under each matching group.
			for (int i=0; i < atwReportAttendees.Count; i++)
			{
				if (atwReportAttendees[i].GroupID == baseGroupID)
				{
					int personID = atwReportAttendees[i].StudentIDAttribute.Value;
					
					//Personal details
					writer.WriteStartElement("StudentDetail");
					writer.WriteAttributeString("PersonIDAttribute", personID.ToString());
					writer.WriteAttributeString("ChosenNameAttribute", atwReportAttendees[i].DisplayName);
					writer.WriteAttributeString("Forename", atwReportAttendees[i].LegalForename);
					writer.WriteAttributeString("Surname", atwReportAttendees[i].Surname);
					writer.WriteAttributeString("LegalSurnameAttribute", atwReportAttendees[i].LegalSurname);
					writer.WriteAttributeString("RegGroup", atwReportAttendees[i].CurrentRegistrationGroup);
					writer.WriteAttributeString("House", atwReportAttendees[i].House);
					writer.WriteAttributeString("BaseGroupID", atwReportAttendees[i].GroupID.ToString());
			
					// Marks and, under ShowTotals, the TotalMarks element are nested inside
					// StudentDetail before it is closed.
					writeMarks(writer, baseGroupID, personID);
					
					//Total
					if(_reportParams.ShowTotals)
					{
						writeTotalMarks(writer, baseGroupID, personID);
					}
					
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Generates marks for the event instances.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Group ID</param>
		/// <param name="personID">Student who has a mark</param>
		private void writeMarks(XmlTextWriter writer, int baseGroupID, int personID)
		{
			// Column index restarts at 0 for each student.
			int iID = 0;

			ArrayList alStudentLessonMarks = new ArrayList();
			ArrayList distinctEventInstanceCollection = new ArrayList();

			//Select current student lesson marks only
			for (int i=0; i < studentLessonMarks.Count; i++) 
			{
				// Keeps only the marks belonging to this student within this group.
				if (studentLessonMarks[i].BaseGroupID == baseGroupID && studentLessonMarks[i].PersonID == personID) 
				{
					alStudentLessonMarks.Add(studentLessonMarks[i]);
				}
			}

			//Select current event instances only
			for (int i=0; i < groupRegEventInstances.Count; i++) 
			{
				// Removes duplicate event instances by EventInstanceID, keeping each first
				// occurrence in result order. writeEventInstance uses the same pass, so
				// IDAttribute numbers match the Columns header.
				bool bFound = false;

				if (groupRegEventInstances[i].BaseGroupID == baseGroupID) 
				{
					for (int j=0; j < distinctEventInstanceCollection.Count; j++)
					{
						if (((SYMETRO.Entities.GroupRegEventInstance) distinctEventInstanceCollection[j]).EventInstanceID == groupRegEventInstances[i].EventInstanceID) 
						{
							bFound = true;
						}
					}

					if (!bFound) 
					{
						distinctEventInstanceCollection.Add(groupRegEventInstances[i]);
					}
				}
			}

			// Loop through number of event instances
			for (int i=0; i < distinctEventInstanceCollection.Count; i++) 
			{
				// The default mark to be assigned should be CHARACTER_NO_LESSON_TIMETABLED, the unicode 25A1
				string sAttendanceMark = CHARACTER_NO_LESSON_TIMETABLED;

				// Example: if the group's rows hold instances A, B, A and the student has a mark
				// only for B, two columns are written. Column 0 (A) gets the default character,
				// and column 1 (B) gets B's mark.
				writer.WriteStartElement("Column");

				writer.WriteAttributeString("IDAttribute", iID.ToString());
				writer.WriteAttributeString("EventInstance", ((SYMETRO.Entities.GroupRegEventInstance) distinctEventInstanceCollection[i]).EventInstanceID.ToString());

				//Change default mark to corresponding student lesson mark
				for (int j=0; j < alStudentLessonMarks.Count; j++) 
				{
					if (((SYMETRO.Entities.GroupRegEventInstance) distinctEventInstanceCollection[i]).EventInstanceID == ((SYMETRO.Entities.StudentLessonMark) alStudentLessonMarks[j]).EventInstanceID)
					{
						// The loop does not break, so when several marks share an event instance,
						// the last one in the list wins.
						sAttendanceMark = ((SYMETRO.Entities.StudentLessonMark) alStudentLessonMarks[j]).Mark;
					}
				}

				writer.WriteAttributeString("AttendanceMark", sAttendanceMark);
				writer.WriteAttributeString("EventStart", ((SYMETRO.Entities.GroupRegEventInstance) distinctEventInstanceCollection[i]).EventInstanceStart.ToString("dd/MM/yyyy"));
				writer.WriteEndElement();
				iID++;
			}
		}

		/// <summary>
		/// Generates the percentage total of the group.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		/// <param name="personID">Student who has a mark</param>
		private void writeTotalMarks(XmlTextWriter writer, int baseGroupID, int personID)
		{
			// Writes only the first row matching both person and group. With no match, no
			// TotalMarks element appears for the student.
			for (int i=0; i < attendeeGroupMarkAnalysiss.Count; i++)
			{
				if (attendeeGroupMarkAnalysiss[i].PersonID == personID && attendeeGroupMarkAnalysiss[i].BaseGroupID == baseGroupID)
				{
					writer.WriteStartElement("TotalMarks");
					writer.WriteAttributeString("PresentAttendance", attendeeGroupMarkAnalysiss[i].Present.ToString());
					writer.WriteAttributeString("PossibleAttendance", attendeeGroupMarkAnalysiss[i].PossibleAttendance.ToString());
					writer.WriteEndElement();

					break;
				}
			}
		}

		/// <summary>
		/// Generates the total number of missing marks of the group.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		private void writeMissingMarks(XmlTextWriter writer, int baseGroupID)
		{
			// The count is written as text content of MissingMarks for the first matching group
			// row. If no row matches, the element is omitted.
			for (int i=0; i < atwReportGroupsMissingMarks.Count; i++)
			{
				if (atwReportGroupsMissingMarks[i].ID == baseGroupID)
				{
					writer.WriteStartElement("MissingMarks");
					writer.WriteString(atwReportGroupsMissingMarks[i].MissingMarkCount.ToString());
					writer.WriteEndElement();

					break;
				}
			}
		}
		
		/// <summary>
		/// Generates supervisors that are associated with the base group.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		private void writeSupervisorsDetail(XmlTextWriter writer, int baseGroupID)
		{
			// The Supervisors element is always written, even when no group row matches.
			writer.WriteStartElement("Supervisors");
			for (int i=0; i < atwReportGroupsSupervisors.Count; i++)
			{
				if (atwReportGroupsSupervisors[i].ID == baseGroupID)
				{
					writer.WriteStartElement("Supervisor");
					writer.WriteAttributeString("Title", atwReportGroupsSupervisors[i].Supervisors[i].TitleAttribute.ToString());
					writer.WriteAttributeString("Surname", atwReportGroupsSupervisors[i].Supervisors[i].SurnameAttribute.ToString());
					writer.WriteAttributeString("Forename", atwReportGroupsSupervisors[i].Supervisors[i].Forename);
					writer.WriteEndElement();	
				}
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Generates the event instances for the report
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		private void writeEventInstance(XmlTextWriter writer, int baseGroupID)
		{
			// iID advances only when a new distinct event instance is written, so column IDs run
			// 0, 1, 2 with no gaps.
			int iID = 0;
			ArrayList alGetEventInstanceCollection = new ArrayList();

			writer.WriteStartElement("Columns");
			for (int i=0; i < groupRegEventInstances.Count; i++)
			{
				bool bFound = false;

				if (groupRegEventInstances[i].BaseGroupID == baseGroupID) 
				{
					for (int j=0; j < alGetEventInstanceCollection.Count; j++)
					{
						if (((SYMETRO.Entities.GroupRegEventInstance) alGetEventInstanceCollection[j]).EventInstanceID == groupRegEventInstances[i].EventInstanceID )
						{
							bFound = true;
						}
					}

					if (!bFound)
					{
						alGetEventInstanceCollection.Add(groupRegEventInstances[i]);
						
						writer.WriteStartElement("Column");
						writer.WriteAttributeString("IDAttribute", iID.ToString());
						writer.WriteAttributeString("EventInstanceID", groupRegEventInstances[i].EventInstanceID.ToString());
						writer.WriteAttributeString("EventStart", groupRegEventInstances[i].EventInstanceStart.ToString("dd/MM/yyyy"));
						writer.WriteAttributeString("EventEnd", groupRegEventInstances[i].EventInstanceEnd.ToString("dd/MM/yyyy"));
						// EventMonth is the abbreviated month name from the current culture.
						writer.WriteAttributeString("EventMonth", groupRegEventInstances[i].EventInstanceStart.ToString("MMM"));
						writer.WriteEndElement();
					
						iID = iID + 1;
					}
					
				}
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Generates the number of student counted present for the base group.
		/// </summary>
		/// <param name="writer">Xml Writer</param>
		/// <param name="baseGroupID">Contains group ID</param>
		private void writePresent(XmlTextWriter writer, int baseGroupID)
		{
			// Rows are written in collection order without removing duplicates. IDAttribute counts
			// from 0 within this group only.
			int iID = 0;

			writer.WriteStartElement("CountOfPresents");

			for (int i=0; i < this.eventInstanceAnalysisByClassCollection.Count; i++)
			{
				if (this.eventInstanceAnalysisByClassCollection[i].BaseGroupID == baseGroupID)
				{
					writer.WriteStartElement("Column");
					writer.WriteAttributeString("IDAttribute", iID.ToString());
					writer.WriteAttributeString("EventInstanceID", this.eventInstanceAnalysisByClassCollection[i].EventInstanceID.ToString());
					writer.WriteAttributeString("Present", this.eventInstanceAnalysisByClassCollection[i].Present.ToString());
					writer.WriteEndElement();
					iID = iID + 1;					
				}
			}
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Adds all distinct codes to a collection and writes them to XML.
		/// </summary>
		/// <param name="xmlWriter">Xml Writer</param>
		private void writeKeyCodes(XmlTextWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("KeyToCodes");

			int iKey = 0;
			// Keys are consecutive integers from 0 in enumeration order, counting only codes valid
			// for the report's date range. This lets the layout below address codes by position.
			Hashtable htKeyCodes = new Hashtable();

			foreach (LessonCode lc in codes)
			{
				// Validity is checked against the range's start and end attribute values converted
				// to strings.
				if (codes.isKeyToCodeValid(lc, ReportParams.DateRange.StartDateTimeAttribute.Value.ToString(), ReportParams.DateRange.EndDateTimeAttribute.Value.ToString()))
				{
					htKeyCodes.Add(iKey++, lc);	
				}
			}

			// The codes are split into three columns filled top to bottom. Example: for 7 codes,
			// iKeySize is ceil(7/3) = 3, giving rows with keys 0,3,6; then 1,4; then 2,5.
			int iKeySize = Convert.ToInt32(Math.Ceiling(htKeyCodes.Count / 3.0));

			for (int i = 0; i < iKeySize; i++) 
			{
				xmlWriter.WriteStartElement("Keycode");

				xmlWriter.WriteStartElement("Key1");
				xmlWriter.WriteAttributeString("code", ((SessionCode)htKeyCodes[i]).ExternalCode.ToString());
				xmlWriter.WriteAttributeString("description", ((SessionCode)htKeyCodes[i]).ExternalDescriptionAttribute.Value);
				xmlWriter.WriteEndElement();
				
				// The second and third columns can be shorter than the first, so each is written
				// only when its key exists.
				if (htKeyCodes.ContainsKey(i + iKeySize)) 
				{
					xmlWriter.WriteStartElement("Key2");
					xmlWriter.WriteAttributeString("code", ((SessionCode)htKeyCodes[i + iKeySize]).ExternalCode.ToString());
					xmlWriter.WriteAttributeString("description", ((SessionCode)htKeyCodes[i + iKeySize]).ExternalDescriptionAttribute.Value);
					xmlWriter.WriteEndElement();
				}
				
				if (htKeyCodes.ContainsKey(i + (iKeySize*2))) 
				{
					xmlWriter.WriteStartElement("Key3");
					xmlWriter.WriteAttributeString("code", ((SessionCode)htKeyCodes[i + (iKeySize*2)]).ExternalCode.ToString());
					xmlWriter.WriteAttributeString("description", ((SessionCode)htKeyCodes[i + (iKeySize*2)]).ExternalDescriptionAttribute.Value);
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
			}
			
			xmlWriter.WriteEndElement();
		}

	}
}
