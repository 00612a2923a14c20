/*
 * Loads students' missing lesson and session attendance marks for a date range and scope from one
 * stored procedure, lets them be edited, writes the changed ones back, and feeds them to an XSL
 * report. PopulateMissingLessonMarks must run first, because it fills the attendee list, the
 * missing-mark collection and the shared mark column that every other member reads. Save sorts
 * changed marks by their exact type into two XML documents and sends each to its own stored
 * procedure inside one database transaction. GenerateXml and PredefinedReport serve the report
 * interface: one writes the loaded data and the other supplies the embedded stylesheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;


namespace SYMETRO.Processes
{
	public sealed class MissingMarkLessonsProcess : AbstractProcess, IXmlReport
	{
		/// <summary>
		/// The cache must be filled here because PopulateMissingLessonMarks later reads the student
		/// column bitmask and the house setting from AttendanceCacheProcess.Instance.
		/// </summary>
		public MissingMarkLessonsProcess()
            : base()
        {
            //caching attendance and related properties to enhance performance
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }
		
		/// <summary>
		/// Positions of the result sets returned by the load procedure: attendees first, then
		/// missing session marks, then missing lesson marks.
		/// </summary>
		const int TABLE_ATTENDEES 			= 0;
		const int TABLE_SESSION_MARKS 		= 1;
		const int TABLE_LESSON_MARKS 		= 2;
		
		AttendanceUserSetupProcess atwUserSetupProcess;
		ATWAttendees atwAttendees;
		MissingMarks missingMarks;
		/// <summary>
		/// A single column named Mark, created only when at least one missing mark was loaded; each
		/// mark's GetColumnAttribute delegate resolves through it.
		/// </summary>
		StudentLessonMarkColumns markColumn;

		public ATWAttendees ATWAttendees
		{
			get{return atwAttendees;}
		}

		public MissingMarks MissingMarks
		{
			get{return missingMarks;}
			set{missingMarks = value;}
		}

		public StudentLessonMarkColumns MarkColumn
		{
			get{return markColumn;}
		}
		/// <summary>
		/// Date range and scope of the last load, kept so GenerateXml can write it into the report
		/// as DRAS.
		/// </summary>
		DateRangeAndScope dras = null;

		private const string LOAD_MISSING_SESSION_MARKS = "symetro.att_pix_load_missing_marks";

		[DatabaseCommandCreator.DatabaseCommand(LOAD_MISSING_SESSION_MARKS)]
		public void PopulateMissingLessonMarks(DateRangeAndScope _dras)
		{
			ResourceManager resourceManager = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			string tableCountErrorMessage = "";
			
			dras = _dras;
			string dranXml = _dras.ToXML().OuterXml;

			using(IDbCommand command = this.createDatabaseCommandFromAttribute())	
			{
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@from_date", _dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(command, "@to_date", _dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(command, "@lessons", 1);
                DatabaseCommandCreator.addCommandParameter(command, "@scope_xml", dranXml);
				
				DataSet data = Cache.CurrentDatabase.RetrieveDataSet(command);

				if(data.Tables.Count < 1)
				{
					tableCountErrorMessage = resourceManager.GetString("TABLE_COUNT");
					throw new InvalidOperationException(tableCountErrorMessage);
				}

				atwAttendees = new ATWAttendees();
				missingMarks = new MissingMarks();
				// User setup is reloaded on every call and its UDFs are copied onto the shared
				// AttendanceCache before attendees are populated from the returned rows.
				atwUserSetupProcess = new AttendanceUserSetupProcess();
				atwUserSetupProcess.Populate();
				AttendanceCache.Instance.AtwUserSetup.UDFs = atwUserSetupProcess.ATWUserSetup.UDFs;

				atwAttendees.Populate(data.Tables[TABLE_ATTENDEES], default(InformationDomainEnum));
				missingMarks.PopulateSessionMissingMarks(data.Tables[TABLE_SESSION_MARKS], InformationDomainEnum.ATTENDANCE_PORTABLE);						
				missingMarks.PopulateLessonMissingMarks(data.Tables[TABLE_LESSON_MARKS], InformationDomainEnum.ATTENDANCE_PORTABLE);									

				if(missingMarks.Count > 0)
				{
					markColumn = new StudentLessonMarkColumns(InformationDomainEnum.ATTENDANCE_PORTABLE);
					markColumn.Add("Mark");
				}

				// Bitmask of student columns to show, with one bit per attendee attribute below.
				// For example, 0x0005 shows admission number and gender and hides the rest. House
				// visibility comes from the separate ShowHouseAfterName setting instead.
				int attendeeGridColumns = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
				bool showHouse = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;

                foreach (MissingMark missingMark in missingMarks)
				{
					missingMark.Attendee = (ATWAttendee)atwAttendees.ItemByID(missingMark.Mark.PersonID);
					missingMark.GetColumnAttribute = new GetColumnAttributeDelegate(getColumn);

					//set the visibility for the attribute columns
					missingMark.Attendee.HouseAttribute.Visible					= showHouse;
					missingMark.Attendee.AdmissionNumberAttribute.Visible		= (attendeeGridColumns & 0x0001) == 0x0001;
					missingMark.Attendee.CurrentYearGroupAttribute.Visible		= (attendeeGridColumns & 0x0002) == 0x0002;
					missingMark.Attendee.GenderAttribute.Visible				= (attendeeGridColumns & 0x0004) == 0x0004;
					missingMark.Attendee.DateOFBirthAttribute.Visible			= (attendeeGridColumns & 0x0008) == 0x0008;
					missingMark.Attendee.SENAttribute.Visible					= (attendeeGridColumns & 0x0010) == 0x0010;
					missingMark.Attendee.BehaviourAttribute.Visible				= (attendeeGridColumns & 0x0020) == 0x0020;
					missingMark.Attendee.GiftedTalentedAttribute.Visible		= (attendeeGridColumns & 0x0040) == 0x0040;
					missingMark.Attendee.AchievementAttribute.Visible			= (attendeeGridColumns & 0x0080) == 0x0080;
					missingMark.Attendee.QuickNoteIndicatorAttribute.Visible		= (attendeeGridColumns & 0x0100) == 0x0100;
					missingMark.Attendee.BoarderAttribute.Visible				= (attendeeGridColumns & 0x0200) == 0x0200;
					missingMark.Attendee.MedicalConditionIndicatorAttribute.Visible = (attendeeGridColumns & 0x0400) == 0x0400;
					missingMark.Attendee.InterventionsAttribute.Visible			= (attendeeGridColumns & 0x1000) == 0x1000;
				}
			}
		}

		/// <summary>
		/// Handed to every mark as a delegate. markColumn always exists when this runs, because
		/// delegates are assigned only in the same load that creates the column.
		/// </summary>
		private IntegerAttribute getColumn()
		{
			return markColumn["Mark"].IDAttribute;
		}


		private const string TAKE_REGISTER_SAVE_LESSON_MARKS = "symetro.att_pix_TakeRegister_SaveLessonMarks";
		private const string TAKE_REGISTER_SAVE_SESSION_MARKS = "symetro.att_pix_TakeRegister_SaveSessionMarks";
		/// <summary>
		/// Collects changed marks into lesson and session documents, each rooted at a data element,
		/// and saves both in one transaction. At the first changed mark that fails Valid it returns
		/// false before any database call, so nothing is saved, and ListofInvalidcode can then
		/// report the failing codes. After a commit it returns true, even when nothing had changed
		/// and neither procedure ran.
		/// </summary>
		public bool Save()
		{
			SYMETROXmlDocument lessonMarks = new SYMETROXmlDocument();
			XmlNode lessonMarksNode = lessonMarks.CreateElement("data");
			lessonMarks.AppendChild(lessonMarksNode);			

			bool markChanged = false;

			SYMETROXmlDocument sessionMarks = new SYMETROXmlDocument();
			XmlNode sessionMarksNode = sessionMarks.CreateElement("data");
			sessionMarks.AppendChild(sessionMarksNode);	

			

			foreach(MissingMark mark in missingMarks)
			{
				if(mark.Changed == true)
				{
					if(!mark.Valid())
					{
						return markChanged;
					}

					// This is an exact type comparison, so a mark of any other type, including a
					// subclass, goes into neither document.
					if(mark.Mark.GetType()==typeof(ATWLessonMark))
					{
						lessonMarks.DocumentElement.AppendChild(mark.Mark.ToXml(lessonMarks));
					}
						
					else if(mark.Mark.GetType()==typeof(ATWSessionMark))
					{
						sessionMarks.DocumentElement.AppendChild(mark.Mark.ToXml(sessionMarks));
					}
				}
			}

			
			// Both procedures run before Commit. If either throws, Commit and ClearChanges are not
			// reached and the change flags stay set.
			using (DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				if(lessonMarks.DocumentElement!=null && lessonMarks.DocumentElement.ChildNodes.Count>0)
				{
					this.SaveLessonMarks(lessonMarks);
				}
			

				if(sessionMarks.DocumentElement!=null && sessionMarks.DocumentElement.ChildNodes.Count>0)
				{
					this.SaveSessionMarks(sessionMarks);
				}
				trans.Commit();
				// Change flags are cleared only after the commit, so the next Save sends only
				// marks edited since then.
				missingMarks.ClearChanges();
				markChanged = true;
			}			
			
			return markChanged;
		}
		
		/// <summary>
		/// Returns the distinct codes of changed marks that fail Valid, joined by commas, or an
		/// empty string when there are none. For example, three invalid marks coded A, A and B
		/// yield each code once, such as A,B.
		/// </summary>
		public string ListofInvalidcode()
        {
			//Constructing the unique codes which are invalid 
			HashSet<string> lstUniqueCodes = new HashSet<string>();
			foreach (MissingMark mark in missingMarks)
            {
				if (mark.Changed == true && !mark.Valid())
				{
					lstUniqueCodes.Add(mark.Mark.Mark.ToString());
				}
			}
			if(lstUniqueCodes.Count()>0)
            {
				return string.Join(",", lstUniqueCodes);
			}
			else
            {
				return string.Empty;
			}
			
		}

		/// <summary>
		/// Sends all lesson marks as one XML string together with the current user's ID; it is
		/// called only from inside the transaction opened by Save.
		/// </summary>
		[DatabaseCommandCreator.DatabaseCommand(TAKE_REGISTER_SAVE_LESSON_MARKS)]
		private void SaveLessonMarks(SYMETROXmlDocument lessonMarks)
		{
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				
				DatabaseCommandCreator.addCommandParameter(command, "@LessonMarks", lessonMarks.OuterXml);
				DatabaseCommandCreator.addCommandParameter(command, "@UserID", Cache.CurrentUser.UserID);
				
				Cache.CurrentDatabase.ExecuteNoResult					
					(command);
			}
		}

		[DatabaseCommandCreator.DatabaseCommand(TAKE_REGISTER_SAVE_SESSION_MARKS)]
		private void SaveSessionMarks(SYMETROXmlDocument sessionMarks)
		{
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType										= CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@MarksXML", sessionMarks.OuterXml);
				DatabaseCommandCreator.addCommandParameter(command, "@UserID", Cache.CurrentUser.UserID);
				Cache.CurrentDatabase.ExecuteNoResult					
					(command);
            }
        }

        #region IXmlReport Members

		public string[] PredefinedReports()
		{
			return m_ReportNames;
		}

		/// <summary>
		/// Loads the stylesheet named at iIndex from the assembly's embedded resources under
		/// SYMETRO.Processes.Reports. Indexes follow m_ReportNames, so with one entry only 0 is in
		/// range and any other value throws IndexOutOfRangeException.
		/// </summary>
		public XslTransform PredefinedReport(int iIndex)
		{
			Assembly Assembly = this.GetType().Assembly;
			System.IO.Stream Stream = Assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

			XslTransform Reporter = new XslTransform();
            Reporter.Load(new XmlTextReader(Stream), null, Assembly.Evidence);

			return Reporter;
		}

		/// <summary>
		/// Writes nothing when there are no marks. Otherwise ATWXmlServices.GenerateXML is given
		/// the first mark and its attendee, and only if it returns true are all marks, all
		/// attendees and the stored date range written after it.
		/// </summary>
		public void GenerateXml(XmlTextWriter xmlWriter)
		{
			bool missingMarksLessonGenerated = false;

			if(MissingMarks.Count > 0)
			{
                MissingMark mark = MissingMarks[0];
				if(mark != null )
				{
					missingMarksLessonGenerated = ATWXmlServices.GenerateXML(xmlWriter, mark, mark.Attendee);
				}
			}
			if(missingMarksLessonGenerated)
			{
				foreach(MissingMark missingMark in MissingMarks)
				{
                    XmlReporter.AttributeEntityWriter(xmlWriter, "Marks", missingMark);
				}
				foreach(ATWAttendee student in ATWAttendees)
				{
					XmlReporter.AttributeEntityWriter(xmlWriter, "Attendees", student);
				}
				XmlReporter.AttributeEntityWriter(xmlWriter, "DRAS", dras);
			}
		}

        #endregion
        /// <summary>
        /// Parallel arrays: the display name at each index labels the stylesheet at the same index
        /// in m_Reports.
        /// </summary>
        private string[] m_ReportNames = {"Default report"};
		private string[] m_Reports = {"DWMM.xsl"};
	}
}
