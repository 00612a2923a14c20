/*
 * Loads unexplained session absences for a date range and scope, groups neighbouring marks into
 * absence instances, and lets edited marks be saved and regrouped. Populate calls one stored
 * procedure that returns attendees, session marks and session events. It sets column visibility on
 * each attendee from the user's set-up, then walks the marks to build UnexplainedAbsInstances.
 * After marks are edited, Save writes the changed valid marks and
 * RepopulateUnexplainedAbsenceInstances merges the edits into SessionMarks, rebuilding that one
 * student's instances. All these methods, and GenerateXml, read the fields Populate sets, so
 * Populate must run first.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;
using System.Collections;
using System.Collections.Generic;
using SYMETRO.Entities;
using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
	public sealed class UnexplainedSessionAbsencesProcess : AbstractProcess, IXmlReport
	{
		#region Private members

		/// <summary>
		/// Positions of the result tables returned by the load procedure; Populate rejects a result
		/// with fewer than three tables.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_SESSION_MARKS = 1;
		private const int TABLE_SESSION_EVENTS = 2;
		private ATWAttendees attendees;
		private ATWSessionMarks sessionMarks;
		private SessionEventInstances sessionEventInstances;
		/// <summary>
		/// Created once and cleared in place by clear rather than replaced, so
		/// UnexplainedAbsInstances returns the same collection object across reloads.
		/// </summary>
		private UnexplainedAbsenceInstances unexplainedAbsInstances = new UnexplainedAbsenceInstances();
		private StudentLessonMarkColumns unexAbsGridColumn;
		/// <summary>
		/// Last mark visited by the grouping loops; a mark joins the current instance only when
		/// compared against this one.
		/// </summary>
		private ATWSessionMark _previousMark;

		/// <summary>
		/// Date range and scope of the last Populate, written out as the DRAS entity by
		/// GenerateXml; null after clear.
		/// </summary>
		private DateRangeAndScope _dras;

		/// <summary>
		/// Parallel arrays: the report name at index i is rendered with the embedded XSL file at
		/// the same index.
		/// </summary>
		private string[] m_ReportNames = new string[] { "Default report" };
		private string[] m_Reports = new string[] { "DWUA.xsl" };

		/// <summary>
		/// Shared instance built when the type is first used, which runs the constructor and so
		/// fills the attendance cache at that point.
		/// </summary>
		private static readonly UnexplainedSessionAbsencesProcess _instance = new UnexplainedSessionAbsencesProcess();
		#endregion

		#region Constants

		public const string PROC_LOAD_UNEXPLAINED_ABSENCES = "symetro.att_pix_load_unexplained_absences";
		public const string UNEXPLAINED_ABSENCE_MARK		= "N";

		#endregion

		#region Construction

		public UnexplainedSessionAbsencesProcess()
		{
			// Under some circumstances this is called before the Attendance Cache has
			// an initial set-up, so let's make sure that we're ok. If the cache is already
			// populated, this will simply get ignored anyway.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

		#endregion Construction

		#region Public Properteis

		public ATWAttendees Attendees
		{
			get
			{
				return this.attendees;
			}
		}

		public ATWSessionMarks SessionMarks
		{
			get
			{
				return this.sessionMarks;
			}
		}

		public SessionEventInstances SessionEventInstances
		{
			get
			{
				return this.sessionEventInstances;
			}
		}

		public UnexplainedAbsenceInstances UnexplainedAbsInstances
		{
			get
			{
				return this.unexplainedAbsInstances;
			}
		}

		public StudentLessonMarkColumns UnexAbsGridColumn
		{
			get { return this.unexAbsGridColumn; }
		}

		public static UnexplainedSessionAbsencesProcess Instance
		{
			get
			{
				return UnexplainedSessionAbsencesProcess._instance;
			}
		}

		#endregion

		#region Public Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand(PROC_LOAD_UNEXPLAINED_ABSENCES)]
		public void Populate(DateRangeAndScope dras)
		{
			if(dras == null)
			{
				throw new ArgumentNullException("Date range and scope is null");
			}

			// Instances, the grid column and the stored scope are reset first; attendees, marks
			// and events keep their old values until they are replaced below.
			clear();
			_dras = dras;
			
			// The scope goes to the procedure as serialized XML alongside the two dates.
			string xml = _dras.ToXML().OuterXml;

			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 60;

				DatabaseCommandCreator.addCommandParameter(cmd, "@start_date", _dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@end_date", _dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", xml);			

				using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					// The three tables are read by position: attendees, session marks, then
					// session events.
					if (ds.Tables.Count < 3)
					{
						throw new InvalidOperationException("Invalid table count returned from procedure.");
					}				
					this.attendees = new ATWAttendees();
					this.attendees.Populate(ds.Tables[TABLE_ATTENDEES]);
					// Adjust the columns being displayed in the grid.
					int studentColumns = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
					bool displayHouse = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;
					foreach(ATWAttendee attendee in this.Attendees)
					{
						attendee.HouseAttribute.Visible =displayHouse;
						attendee.AdmissionNumberAttribute.Visible = (studentColumns & 0x0001) == 0x0001;
						attendee.CurrentYearGroupAttribute.Visible = (studentColumns & 0x0002) == 0x0002;
						attendee.GenderAttribute.Visible = (studentColumns & 0x0004) == 0x0004;
						attendee.DateOFBirthAttribute.Visible = (studentColumns & 0x008) == 0x008;
						attendee.SENAttribute.Visible = (studentColumns & 0x0010) == 0x0010;
						attendee.BehaviourAttribute.Visible = (studentColumns & 0x0020) == 0x0020;
						attendee.GiftedTalentedAttribute.Visible = (studentColumns & 0x0040) == 0x0040;
						attendee.AchievementAttribute.Visible = (studentColumns & 0x080) == 0x0080;
						attendee.QuickNoteIndicatorAttribute.Visible = (studentColumns & 0x0100) == 0x0100;
						attendee.BoarderAttribute.Visible = (studentColumns & 0x0200) == 0x0200;
						attendee.MedicalConditionIndicatorAttribute.Visible = (studentColumns & 0x0400) == 0x0400;
						// Pupil premium needs both its flag and a school region equal to
						// "England".
						attendee.PupilPremiumIndicatorAttribute.Visible = ((studentColumns & 0x0800) == 0x0800) & (Cache.CurrentSchool.Region.ToString() == "England");
						attendee.InterventionsAttribute.Visible = (studentColumns & 0x1000) == 0x1000;
					}

					this.sessionMarks = new ATWSessionMarks();
					this.sessionMarks.Populate(ds.Tables[TABLE_SESSION_MARKS]);

					this.sessionEventInstances = new SessionEventInstances();
					this.sessionEventInstances.Populate(ds.Tables[TABLE_SESSION_EVENTS]);

					// The Mark grid column is created only when attendees were returned; getColumn
					// on an instance relies on it existing.
					if(this.attendees.Count > 0)
					{
						createUnexplainedAbsenceMarkColumn();
					}

					// Grouping runs after all three collections are loaded, since it looks up
					// attendees by ID and asks the session events whether two marks are
					// continuous.
					populateUnexplainedAbsences();
					this.UnexplainedAbsInstances.Sort();
				}
			}
		}

		#endregion Public Methods

		#region Private Methods

		#region Populate collection

		/// <summary>
		/// Builds one instance per run of marks for the same person whose sessions are continuous.
		/// Runs form only from neighbours in SessionMarks order, so one student's marks split by
		/// another student's mark start a new instance. Example: person 7 at continuous sessions A
		/// and B, then person 9 at A, gives two instances, the first holding two marks.
		/// </summary>
		private void populateUnexplainedAbsences()
		{
			UnexplainedAbsenceInstance instance = null;
			_previousMark = null;
			foreach(ATWSessionMark mark in this.SessionMarks)
			{
				if(_previousMark != null && instance != null
                    && _previousMark.PersonID == mark.PersonID
                    && SessionEventInstances.IsContinuous(_previousMark.EventStart, mark.EventStart))
				{
					instance.AddMark(mark);
				}
				else
				{
					// A person ID that is not among the attendees gives null here, which addItem
					// rejects with ArgumentNullException.
					instance = addItem((ATWAttendee)Attendees.ItemByID(mark.PersonID));
					instance.AddMark(mark);
				}
				_previousMark = mark;
			}
		}

		/// <summary>
		/// Wraps an attendee in a new instance, registers it and takes the ID returned by Add as
		/// the instance's ID. The delegate lets the instance fetch the Mark column's ID when it
		/// asks for it, not at creation.
		/// </summary>
		private UnexplainedAbsenceInstance addItem(ATWAttendee attendee)
		{
			if(attendee == null)
			{
				throw new ArgumentNullException("attendee is null");
			}
		
			UnexplainedAbsenceInstance instance = new UnexplainedAbsenceInstance();
			instance.Attendee = attendee;
			instance.ID = UnexplainedAbsInstances.Add(instance);
			instance.GetColumnAttribute = new GetColumnAttributeDelegate(getColumn);
			return instance;
		}

		#endregion

		#region Unexplained Column methods

		/// <summary>
		/// A fresh single-column set named "Mark"; getColumn looks it up by that name.
		/// </summary>
		private void createUnexplainedAbsenceMarkColumn()
		{
			this.unexAbsGridColumn = new StudentLessonMarkColumns();
			this.unexAbsGridColumn.Clear();
			this.unexAbsGridColumn.Add("Mark");
		}

		private IntegerAttribute getColumn()
		{
			return this.unexAbsGridColumn["Mark"].IDAttribute;
		}
		#endregion
		private void clear()
		{
			this._previousMark = null;
			this.unexplainedAbsInstances.Clear();
			this._dras = null;
			this.unexAbsGridColumn = null;
		}

		#endregion

        #region Save

        /// <summary>
        /// Each changed mark is either appended to a data XML document or, when not valid, has its
        /// code added to invalidCodes; unchanged marks are skipped. If the set holds any code
        /// afterwards, including codes the caller put in before the call, nothing is written.
        /// </summary>
        public void Save(ref HashSet<string> invalidCodes)
        {
            SYMETROXmlDocument sessionMarks = new SYMETROXmlDocument();
            XmlNode rootNode = sessionMarks.CreateElement("data");
            sessionMarks.AppendChild(rootNode);
            foreach (ATWSessionMark mark in SessionMarks)
            {
                if (mark.Changed)
                {
                    if (mark.Valid())
                    {
                        sessionMarks.DocumentElement.AppendChild(mark.ToXml(sessionMarks));
                    }
                    else
                        invalidCodes.Add(mark.Mark);
                }
            }

            // Only save if there are no
            // invalid attendance codes
            if (invalidCodes.Count == 0)
            {
                // The transaction is committed even when no mark changed, in which case no
                // procedure runs.
                using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
                {
                    if (sessionMarks.DocumentElement != null && sessionMarks.DocumentElement.ChildNodes.Count > 0)
                        saveSessionMarks(sessionMarks);

                    transaction.Commit();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommand("symetro.att_pix_TakeRegister_SaveSessionMarks")]
        private void saveSessionMarks(SYMETROXmlDocument sessionMarks)
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;

                // All changed marks travel as one XML string, saved under the current user's ID.
                DatabaseCommandCreator.addCommandParameter(cmd, "@MarksXML", sessionMarks.OuterXml);
                DatabaseCommandCreator.addCommandParameter(cmd, "@UserID", Cache.CurrentUser.UserID);

                Cache.CurrentDatabase.ExecuteNoResult(cmd);
            }
        }

        /// <summary>
        /// The person ID comes from the first edited mark, so all marks passed are treated as one
        /// student's. Only that student's instances are removed and rebuilt, then the collection is
        /// sorted again as Populate does.
        /// </summary>
        public void RepopulateUnexplainedAbsenceInstances(IMarks sessionMarks)
        {
            // refresh session marks collection
            updateMarksCollection(sessionMarks);

            // clear unexplained absence instances for the student
            int personId = sessionMarks[0].PersonID;
            this.UnexplainedAbsInstances.RemoveByPersonId(personId);

            // refresh unexplained absence instances from the refreshed session marks collection
            refreshUnexplainedAbsencesForStudent(personId);
            this.UnexplainedAbsInstances.Sort();
        }

        /// <summary>
        /// Matches each edited mark to existing marks by person and session start. A match whose
        /// edited code is no longer "N" is removed; an edited "N" with no match is appended; an
        /// edited "N" that matches leaves the existing mark in place. Example: changing person 7's
        /// session from N to L removes that mark, so it drops out of the rebuilt instances.
        /// </summary>
        private void updateMarksCollection(IMarks editMarks)
        {
            ArrayList updateIndex = new ArrayList();
            foreach (ATWSessionMark editMark in editMarks)
            {
                bool markFound = false;
                foreach (ATWSessionMark sessionMark in this.SessionMarks)
                {
                    if (sessionMark.PersonID == editMark.PersonID 
                        && sessionMark.EventStart == editMark.EventStart)
                    {
                        markFound = true;
                        // saved mark in edit collection is valid - update the marks collection
                        if (!editMark.Mark.Equals(UNEXPLAINED_ABSENCE_MARK))
                            updateIndex.Add(sessionMark);
                    }
                }

                // saved mark in edit collection is invalid and it doesnt exist in marks collection - add mark to the collection
                if (!markFound && editMark.Mark.Equals(UNEXPLAINED_ABSENCE_MARK))             
                    this.SessionMarks.Add(editMark);                
            }

            // remove old marks if new mark is valid
            if (updateIndex.Count > 0)
            {
                for (int count = 0; count < updateIndex.Count; count++)
                {
                    ATWSessionMark mark = (ATWSessionMark)updateIndex[count];
                    this.SessionMarks.RemoveMarkAt(this.SessionMarks.IndexOf(mark));
                }
            }
        }

        /// <summary>
        /// Works like populateUnexplainedAbsences but for one person, and a run also breaks when
        /// the mark code changes. Other students' marks are skipped without touching _previousMark,
        /// so they do not split this student's runs. Each new instance copies Mark and StatComments
        /// from its first mark.
        /// </summary>
        private void refreshUnexplainedAbsencesForStudent(int personId)
        {
            UnexplainedAbsenceInstance instance = null;
            _previousMark = null;
            foreach (ATWSessionMark mark in this.SessionMarks)
            {
                if (personId == mark.PersonID)
                {
                    if (_previousMark != null && instance != null
                        && _previousMark.Mark == mark.Mark 
                        && SessionEventInstances.IsContinuous(_previousMark.EventStart, mark.EventStart))
                    {
                        instance.AddMark(mark);
                    }
                    else
                    {
                        // assume all unexplained absences are all of the same code
                        instance = addItem((ATWAttendee)Attendees.ItemByID(mark.PersonID));
                        instance.Mark.Mark = mark.Mark; 
                        instance.Mark.StatComments = mark.StatComments; 

                        instance.AddMark(mark);
                    }
                    _previousMark = mark;
                }
            }
        }

        #endregion
        #region XML Generation methods

        #region Reports

		public string[] PredefinedReports()
		{
			return m_ReportNames;
		}

		/// <summary>
		/// iIndex indexes m_Reports, so only 0 is in range; the XSL is read from an embedded
		/// resource under the Reports namespace prefix.
		/// </summary>
		public XslTransform PredefinedReport(int iIndex)
		{
			Assembly assembly = this.GetType().Assembly;
			Stream resourceStream =
				assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

			XslTransform transform = new XslTransform();
			transform.Load(new XmlTextReader(resourceStream), null, assembly.Evidence);
			return transform;
		}

		/// <summary>
		/// Writes a header through ATWXmlServices from the first instance and its attendee. All
		/// instances, all attendees and the date range and scope are written only when that call
		/// returns true. With no instances nothing is written.
		/// </summary>
		public void GenerateXml(XmlTextWriter xmlWriter)
		{
            bool firstCall = false;

            if (this.UnexplainedAbsInstances.Count > 0)
            {
                UnexplainedAbsenceInstance instance = this.UnexplainedAbsInstances[0];
                if (instance != null)
                    firstCall = ATWXmlServices.GenerateXML(xmlWriter, instance, instance.Attendee);
                
            }

            if(firstCall)
			{
				foreach( UnexplainedAbsenceInstance instance in this.UnexplainedAbsInstances )
				{				
					XmlReporter.AttributeEntityWriter(xmlWriter, "Marks", instance);
				}
				foreach(ATWAttendee attendee in this.Attendees)
				{
					XmlReporter.AttributeEntityWriter(xmlWriter, "Attendees", attendee);
				}
				XmlReporter.AttributeEntityWriter(xmlWriter, "DRAS", _dras);
			}
		}
		#endregion

		#endregion
	}
}
