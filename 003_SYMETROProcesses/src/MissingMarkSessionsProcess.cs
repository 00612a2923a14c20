/*
 * Loads missing session attendance marks for a date range and scope, lets them be edited and saved
 * back, serves an XSL report over them, and can fetch one student's details by ID.
 * PopulateMissingSessionMarks must run before Save, ListofInvalidcode or GenerateXml, since it
 * creates the attendee list, the mark collection and the shared Mark column they use. Save writes
 * only changed ATWSessionMark entries as XML to one stored procedure inside a transaction.
 * LoadStudentDetailForErrorNavigation stands apart and needs no prior load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	public sealed class MissingMarkSessionsProcess : AbstractProcess, IXmlReport
	{
		/// <summary>
		/// Filled before any load because PopulateMissingSessionMarks reads the column bitmask and
		/// house setting from this cache.
		/// </summary>
		public MissingMarkSessionsProcess()
		{
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();	
        }
		/// <summary>
		/// Positions of the result sets used from the load procedure: attendees first, then missing
		/// session marks.
		/// </summary>
		const int TABLE_ATTENDEES 			= 0;
		const int TABLE_SESSION_MARKS 		= 1;

		ATWAttendees atwAttendees;
		MissingMarks missingMarks;
		/// <summary>
		/// Created only when the load found at least one mark, and read through getColumn by every
		/// mark's delegate.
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
		/// Date range and scope of the last load; GenerateXml writes it into the report as DRAS.
		/// </summary>
		DateRangeAndScope dras = null;
		AttendanceUserSetupProcess atwUserSetupProcess;

		private const string LOADSTUDENTDETAILFORERRORNAVIGATION = "symetro.attr_pix_MissingMarkSessionsProcess_LoadStudentDetailForErrorNavigation";

		/// <summary>
		/// Runs its procedure with a 120-second timeout and builds an attendee from the first row
		/// of the first table, ignoring any further rows. Returns null when no table or no row
		/// comes back.
		/// </summary>
		[DatabaseCommandCreator.DatabaseCommand(LOADSTUDENTDETAILFORERRORNAVIGATION)]
		public ATWAttendee LoadStudentDetailForErrorNavigation(int studentID)
		{
			using (IDbCommand loadDetailCommand = createDatabaseCommandFromAttribute())
			{
				loadDetailCommand.CommandType = CommandType.StoredProcedure;
				loadDetailCommand.CommandTimeout = 120;
				DatabaseCommandCreator.addCommandParameter(loadDetailCommand, "@studentID", studentID);

				ATWAttendee atwAttendee = null;
				using (DataSet dsStudents = Cache.CurrentDatabase.RetrieveDataSet(loadDetailCommand))
				{
					if (dsStudents.Tables.Count > 0 && dsStudents.Tables[0].Rows.Count > 0)
					{
						atwAttendee = new ATWAttendee(dsStudents.Tables[0].Rows[0], InformationDomainEnum.ATTENDANCE_PORTABLE);
						return atwAttendee;
					}
				}
			}
			return null;
		}


		private const string LOAD_MISSING_SESSION_MARKS = "symetro.att_pix_load_missing_marks";

		[DatabaseCommandCreator.DatabaseCommand(LOAD_MISSING_SESSION_MARKS)]
		public void PopulateMissingSessionMarks(DateRangeAndScope _dras)
		{
			ResourceManager resourceManager = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());
			string tableCountErrorMessage = "";
			
			dras = _dras;
			string dranXml = dras.ToXML().OuterXml;

			using(IDbCommand command = createDatabaseCommandFromAttribute())	
			{
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@from_date", dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(command, "@to_date", dras.EndDate);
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
				// AttendanceCache before the attendee rows are read.
				atwUserSetupProcess = new AttendanceUserSetupProcess();
				atwUserSetupProcess.Populate();
				AttendanceCache.Instance.AtwUserSetup.UDFs = atwUserSetupProcess.ATWUserSetup.UDFs;

				atwAttendees.Populate(data.Tables[TABLE_ATTENDEES], InformationDomainEnum.ATTENDANCE_PORTABLE);
				missingMarks.PopulateSessionMissingMarks(data.Tables[TABLE_SESSION_MARKS], InformationDomainEnum.ATTENDANCE_PORTABLE);						

				if(missingMarks.Count > 0)
				{
					markColumn = new StudentLessonMarkColumns(InformationDomainEnum.ATTENDANCE_PORTABLE);
					markColumn.Add("Mark");
				}

				// Each bit of this value toggles one attendee attribute below. For example, 0x1001
				// shows admission number and interventions and hides the others, while house
				// visibility follows ShowHouseAfterName.
				int attendeeGridColumns = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
				bool showHouse = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;

                foreach (MissingMark missingMark in missingMarks)
				{
					// Links the mark to its attendee by PersonID and gives it the delegate that
					// resolves the shared Mark column.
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
		/// Reachable only through delegates set during a load that also created markColumn, so the
		/// Mark column lookup has a column to read.
		/// </summary>
		private IntegerAttribute getColumn()
		{
			return markColumn["Mark"].IDAttribute;
		}


		private const string TAKE_REGISTER_SAVE_SESSION_MARKS = "symetro.att_pix_TakeRegister_SaveSessionMarks";
		/// <summary>
		/// Changed ATWSessionMark entries are gathered into the document named lessonMarks under a
		/// data root and sent through SaveSessionMarks. At the first changed mark that fails Valid
		/// it returns false with nothing saved. It returns true after commit, even if no mark had
		/// changed.
		/// </summary>
		public bool Save()
		{
			SYMETROXmlDocument lessonMarks = new SYMETROXmlDocument();
			XmlNode lessonMarksNode = lessonMarks.CreateElement("data");
			lessonMarks.AppendChild(lessonMarksNode);
            
			bool markChanged = false;
			foreach(MissingMark mark in missingMarks)
			{
				if(mark.Changed == true)
				{
					if(!mark.Valid())
					{
						return markChanged;
					}
                    if (mark.Mark.GetType() == typeof(ATWSessionMark))
					{
                        lessonMarks.DocumentElement.AppendChild(mark.Mark.ToXml(lessonMarks));
					}
				}
			}

			
			// The procedure runs only when at least one mark was gathered. If it throws, Commit
			// and ClearChanges are not reached and the change flags remain set.
			using (DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				if(lessonMarks.DocumentElement!=null && lessonMarks.DocumentElement.ChildNodes.Count>0)
				{
					this.SaveSessionMarks(lessonMarks);
				}

				trans.Commit();
				// Clearing the flags after commit keeps a later Save from resending marks that are
				// already stored.
				missingMarks.ClearChanges();
				markChanged = true;
			}			

			return markChanged;
		}
		
		 /// <summary>
		 /// Gathers the distinct codes of changed marks that fail Valid and joins them with commas,
		 /// or returns an empty string when there are none. For example, invalid codes A, B and A
		 /// produce A and B once each.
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
		/// Sends the whole session-mark document as one XML string with the current user's ID; it
		/// is called only from within Save's transaction.
		/// </summary>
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
		/// Reads the stylesheet named at iIndex from embedded resources under
		/// SYMETRO.Processes.Reports. Only index 0 exists, and any other value throws
		/// IndexOutOfRangeException.
		/// </summary>
		public XslTransform PredefinedReport(int iIndex)
		{
			Assembly Assembly = this.GetType().Assembly;
			Stream Stream = Assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

			XslTransform Reporter = new XslTransform();
            Reporter.Load(new XmlTextReader(Stream), null, Assembly.Evidence);

			return Reporter;
		}

		/// <summary>
		/// Writes nothing without marks. Otherwise the first mark and its attendee go to
		/// ATWXmlServices.GenerateXML, and only a true result adds every mark, every attendee and
		/// the stored date range.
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
        /// Parallel arrays: each display name matches the stylesheet at the same index in
        /// m_Reports.
        /// </summary>
        private string[] m_ReportNames = {"Default report"};
		private string[] m_Reports = {"DWMM.xsl"};

       

    }
}
