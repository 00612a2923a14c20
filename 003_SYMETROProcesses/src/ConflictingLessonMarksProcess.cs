using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Xml.Xsl;
using System.Resources;

using SYMETRO.XMLServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Conflicting lesson marks functions
	/// </summary>
	public sealed class ConflictingLessonMarksProcess : AbstractProcess, IXmlReport
	{
        /// <summary>
        /// Result sets must come back from the load procedure in this order: attendees first, then
        /// the conflicting marks.
        /// </summary>
        const int TABLE_ATTENDEES = 0;
        const int TABLE_CONFLICTING_LESSON_MARKS = 1;
        const string PROC_LOAD_CONFLICTING_LESSON_MARKS = "symetro.att_pix_load_conflicting_lesson_marks";
        const string PROC_SAVE_CONFLICTING_LESSON_MARKS = "symetro.att_pix_save_conflicting_lesson_marks";
        
        private ATWAttendees attendees;
        private ConflictingLessonMarks lessonMarks;
        private DateRangeAndScope dras;
        private AttendanceUserSetupProcess atwUserSetupProcess = null;
        private string[] m_ReportNames = new string[] { "Default report" };
        private string[] m_Reports = new string[] { "ConflictingLessonMarks.xsl" };

        /// <summary>
        /// Default constructor
        /// </summary>
        public ConflictingLessonMarksProcess()
        {
            // Populate reads the attendance user setup and setup through
            // AttendanceCacheProcess.Instance, so the cache is filled here before any load can
            // run.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

		/// <summary>
		/// Populate the collection
		/// </summary>
		/// <param name="dras"></param>
        [DatabaseCommandAttribute(PROC_LOAD_CONFLICTING_LESSON_MARKS)]
		public void Populate(DateRangeAndScope dras)
		{
            if (dras == null)
                throw new ArgumentNullException("Date range and scope is null");

            // The previous scope is dropped before the new one is stored. If the argument check
            // above throws, the old scope is kept.
            clear();
            this.dras = dras;

            string scope = dras.ToXML().OuterXml;

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Timeout is in seconds (300 = five minutes), because a wide date range and scope
                // can make the procedure slow.
                cmd.CommandTimeout = 300;
                DatabaseCommandCreator.addCommandParameter(cmd, "@scope_xml", scope);

                using(DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // Only the first two tables are read. Any extra tables are ignored, but fewer
                    // than two is an error.
                    if (ds.Tables.Count < 2)
                        throw new InvalidOperationException("Invalid table count returned from procedure.");

                    // get the user setup data to work out what columns/headings are visible
                    atwUserSetupProcess = new AttendanceUserSetupProcess();
                    atwUserSetupProcess.Populate();
                    // The user-defined fields from the freshly loaded user setup go into the
                    // shared cache before the attendee grid is built from the first table.
                    AttendanceCache.Instance.AtwUserSetup.UDFs = atwUserSetupProcess.ATWUserSetup.UDFs;

                    // populate the attendee grid.
                    attendees = new ATWAttendees();
                    attendees.Populate(ds.Tables[TABLE_ATTENDEES]);

                    // now populate the visible setting for all the columns parsed back from the database.
                    int _pref = AttendanceCacheProcess.Instance.ATWUserSetup.StudentColumnsAttribute.Value;
                    // House visibility comes from the school-wide setup, not from the user's
                    // column mask.
                    bool _showHouse = AttendanceCacheProcess.Instance.ATWSetup.ShowHouseAfterName;

                    foreach(ATWAttendee _attendee in attendees)
                    {
                        _attendee.HouseAttribute.Visible = _showHouse;
                        _attendee.AdmissionNumberAttribute.Visible = ((_pref & (int)StudentColumnOption.AdmissionNumber) == (int)StudentColumnOption.AdmissionNumber);                        
                        _attendee.CurrentYearGroupAttribute.Visible = ((_pref & (int)StudentColumnOption.CurYearGroup) == (int)StudentColumnOption.CurYearGroup);
                        _attendee.GenderAttribute.Visible = ((_pref & (int)StudentColumnOption.Gender) == (int)StudentColumnOption.Gender);
                        _attendee.DateOFBirthAttribute.Visible = ((_pref & (int)StudentColumnOption.DateOfBirth) == (int)StudentColumnOption.DateOfBirth);
                        _attendee.SENAttribute.Visible = ((_pref & (int)StudentColumnOption.SEN) == (int)StudentColumnOption.SEN);
                        _attendee.BehaviourAttribute.Visible = ((_pref & (int)StudentColumnOption.Behaviour) == (int)StudentColumnOption.Behaviour);
                        _attendee.GiftedTalentedAttribute.Visible = ((_pref & (int)StudentColumnOption.GiftedTalented) == (int)StudentColumnOption.GiftedTalented);
                        _attendee.AchievementAttribute.Visible = ((_pref & (int)StudentColumnOption.Achievement) == (int)StudentColumnOption.Achievement);
                        _attendee.QuickNoteIndicatorAttribute.Visible = ((_pref & (int)StudentColumnOption.QuickNote) == (int)StudentColumnOption.QuickNote);
                        _attendee.BoarderAttribute.Visible = ((_pref & (int)StudentColumnOption.Boarder) == (int)StudentColumnOption.Boarder);
                        _attendee.MedicalConditionIndicatorAttribute.Visible = ((_pref & (int)StudentColumnOption.MedicalCondition) == (int)StudentColumnOption.MedicalCondition);
                        _attendee.InterventionsAttribute.Visible = ((_pref & (int)StudentColumnOption.Interventions) == (int)StudentColumnOption.Interventions);
                    }

                    // populate the mark grid.
                    lessonMarks = new ConflictingLessonMarks();
                    // The attendee collection built above is passed in, so attendees must be
                    // populated before the marks.
                    lessonMarks.Populate(ds.Tables[TABLE_CONFLICTING_LESSON_MARKS], InformationDomainEnum.Attendance, null, RegisterView.Inform, false, attendees);
                }
            }
		}
        /// <summary>
        /// Clears the date range and scope
        /// </summary>
        private void clear()
        {
            dras = null;
        }

        /// <summary>
        /// Saves changes and returns true for success
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Populate must have run first. Save, Changed, UndoChanges, ClearChangedFlags and
            // Valid all use lessonMarks without a null check.
            bool _success = false;

            // generate an XML document which contains the data to save
            SYMETROXmlDocument xmlData = new SYMETROXmlDocument();

            XmlNode _element = xmlData.CreateElement("data");
            xmlData.AppendChild(_element);

            // Only marks flagged as changed are sent, so an untouched load produces an empty data
            // element.
            foreach (ATWLessonMark _mark in lessonMarks.Value)
            {
                if (_mark.Changed)
                    xmlData.DocumentElement.AppendChild(_mark.ToXml(xmlData));
            }

            using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
            {
                // With no changed marks the procedure is not called, but the empty transaction is
                // still committed and Save returns true.
                if (xmlData.DocumentElement != null && xmlData.DocumentElement.ChildNodes.Count > 0)
                    SaveLessonMarks(xmlData);

                // If SaveLessonMarks throws, Commit is skipped and the exception leaves the
                // method, so the return below is not reached.
                transaction.Commit();
                _success = true;
            }

            return _success;
        }

        /// <summary>
        /// Save marks.
        /// </summary>
        /// <param name="lessonMarks"></param>
        [DatabaseCommandAttribute(PROC_SAVE_CONFLICTING_LESSON_MARKS)]
        private void SaveLessonMarks(SYMETROXmlDocument lessonMarks)
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                addCommandParameter(cmd, "@LessonMarks", lessonMarks.OuterXml);
                // The saving user's ID goes with the marks so the procedure can record who made
                // the change.
                addCommandParameter(cmd, "@user_ID", Cache.CurrentUser.UserID);

                Cache.CurrentDatabase.ExecuteNoResult(cmd);
            }
        }

        /// <summary>
        /// Indicates whether there are any changes in the collections.
        /// </summary>
        /// <returns></returns>
        public bool Changed()
        {
            return lessonMarks.Changed();
        }

        /// <summary>
        /// Undo changes in the collections.
        /// </summary>
        /// <returns></returns>
        public void UndoChanges()
        {
            lessonMarks.UndoChanges();
        }

        /// <summary>
        /// Clears the changed flags in the collections.
        /// </summary>
        /// <returns></returns>
        public void ClearChangedFlags()
        {
            lessonMarks.ClearChangeFlags();
        }

        /// <summary>
        /// Is valid check
        /// </summary>
        /// <returns></returns>
        public bool Valid()
        {
            return lessonMarks.Valid();
        }
        #region Conflicting Lesson Marks related
        /// <summary>
        /// Determines whether any other marks in the colection will be retained based on the Selected flag overriting the passed mark.
        /// </summary>
        /// <param name="lm"></param>
        /// <returns></returns>
        private bool retainedMarkExists(ConflictingLessonMark lm)
        {
            bool _retained = false;

            foreach (ConflictingLessonMark _mark in lessonMarks.Value)
            {
                if (_mark.PersonID == lm.PersonID && _mark.EventInstanceID == lm.EventInstanceID && _mark.Period == lm.Period
                    && _mark.MarkID != lm.MarkID && _mark.Selected == true)
                {
                    _retained = true;
                    break;
                }
            }
            return _retained;
        }

        /// <summary>
        /// Indicates if the save button can be enabled based on whether there are changed marks which will be retained.
        /// </summary>
        /// <returns></returns>
        public bool CanbeSaved()
        {
            // Saving is allowed only when there is at least one changed mark and every changed
            // mark has some other selected mark in its slot. A single changed mark without one
            // disables saving.
            bool _enableSave = false;
            // get changed marks and examine whether at least one of the marks will be retained.
            ConflictingLessonMarks _changedMarks = lessonMarks.ChangedMarksCollections();

            if (_changedMarks.Count <= 0)
                return _enableSave;

            foreach(ConflictingLessonMark _mark in _changedMarks.Value)
            {
                if (!this.retainedMarkExists(_mark))
                    return _enableSave;
            }

            _enableSave = true;
            return _enableSave;
        }
        #endregion
        #region Accessors

        /// <summary>
        /// Return the class type attendee collection.
        /// </summary>
        public ATWAttendees Attendees
        {
            get { return attendees; }
        }

		/// <summary>
		/// Return the lesson mark collection.
		/// </summary>
        public ConflictingLessonMarks LessonMarks
		{
            get { return lessonMarks; }
		}
		#endregion

        #region IXmlReport Members

        public string[] PredefinedReports()
        {
            return m_ReportNames;
        }

        /// <summary>
        /// iIndex indexes m_Reports, which has only entry 0. Any other index throws. The stylesheet
        /// is read from an embedded resource under the SYMETRO.Processes.Reports namespace prefix.
        /// </summary>
        public XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembly = this.GetType().Assembly;
            Stream stream = assembly.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

            XslTransform xfmr = new XslTransform();
            xfmr.Load(new XmlTextReader(stream), null, assembly.Evidence);

            return xfmr;
        }

        public void GenerateXml(XmlTextWriter xmlWriter)
        {
            // The header is written from the first mark alone. When there are no marks, or header
            // generation returns false, no mark, attendee or scope records are written.
            bool _success = false;
            
            if(this.lessonMarks.Count > 0)
            {
                // just grab the first attribute, because they all pertain to the same day and period.
                ConflictingLessonMark _mark = this.lessonMarks[0];
                if(_mark != null)
                    _success = ATWXmlServices.GenerateXML(xmlWriter, _mark, _mark.Attendee);
            }

            if (_success)
            {
                // add conflicting lesson mark records
                foreach (ConflictingLessonMark _mark in this.lessonMarks.Value)
                {
                    // Every mark and every attendee is written after the header, followed by the
                    // date range and scope as one record.
                    XmlReporter.AttributeEntityWriter(xmlWriter, "Marks", _mark);
                }
                // add attendee records
                foreach (ATWAttendee _attendee in this.attendees)
                {
                    XmlReporter.AttributeEntityWriter(xmlWriter, "Attendees", _attendee);
                }
                // add the date range and scope
                XmlReporter.AttributeEntityWriter(xmlWriter, "DRAS", dras);
            }
        }

        #endregion
    }
}
