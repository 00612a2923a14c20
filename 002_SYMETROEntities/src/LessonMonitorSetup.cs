/*
 * Holds one lesson monitor configuration loaded from a database row: thirteen settings, eleven
 * true/false flags and two short strings, each wrapped in an attribute object built with the same
 * information domain. The constructor creates every attribute first and then fills them from the
 * row's columns through SqlBinding. Each setting is exposed twice: once as the attribute itself,
 * and once as a plain value property that reads and writes the attribute's Value. Changed,
 * ClearChangeFlag and UndoChanges each apply the same operation to all thirteen attributes. So a
 * new setting has to be added to the fields, the constructor, Populate, both property groups and
 * all three of those methods.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// This is an object that represents a lesson monitor setup.  Large parts of the system work in the context of such an object
	/// </summary>
	public class LessonMonitorSetup
	{
        #region Private Data
        /// <summary>
        /// Kept from the constructor, and the same value is given to every attribute built there.
        /// </summary>
        private InformationDomainEnum informationDomain;

        private BoolAttribute copyLessonMarksAM; // copy marks entered during AM session to other AM lessons
        private BoolAttribute copyLessonMarksPM; // copy marks entered during PM session to other PM lessons
        private BoolAttribute sessionAutoupdateAM; // update AM session mark from lesson marks
        private BoolAttribute sessionAutoupdatePM; // update PM session mark from lesson marks
        private StringAttribute sessionAutoupdateValueAM; // AM session mark to allow autoupdating
        private StringAttribute sessionAutoupdateValuePM; // PM session mark to allow autoupdating
        private BoolAttribute reasonForAbsence; // whether to use lesson attendance reasons for session attendance
        private BoolAttribute earliestAM; // whether to use earliest or latest code for AM autoupdates
        private BoolAttribute earliestPM; // whether to use earliest or latest code for PM autoupdates
        /// <summary>
        /// Bound from the AllowNullRoom column like the other flags.
        /// </summary>
        private BoolAttribute allowNullRoom;
        private BoolAttribute copySessionBMark; //Copy Session B Marks
        private BoolAttribute copySessionDMark; //Copy Session D Marks
        private BoolAttribute copyLessonToSessionMarkForExternalClasses;


        
        #endregion

        #region Constructor
        /// <summary>
        /// Every attribute must exist before Populate runs, because each binding call fills the
        /// attribute object passed to it. A null row still throws ArgumentNullException, but only
        /// after all thirteen attributes have been created.
        /// </summary>
        public LessonMonitorSetup(DataRow row, InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
            this.copyLessonMarksAM = new BoolAttribute(informationDomain);
            this.copyLessonMarksPM = new BoolAttribute(informationDomain);
            this.sessionAutoupdateAM = new BoolAttribute(informationDomain);
            this.sessionAutoupdatePM = new BoolAttribute(informationDomain);
            this.sessionAutoupdateValueAM = new StringAttribute(1, 10, informationDomain);
            this.sessionAutoupdateValuePM = new StringAttribute(1, 10, informationDomain);
            this.reasonForAbsence = new BoolAttribute(informationDomain);
            this.earliestAM = new BoolAttribute(informationDomain);
            this.earliestPM = new BoolAttribute(informationDomain);
            this.allowNullRoom = new BoolAttribute(informationDomain);
            this.copySessionBMark = new BoolAttribute(informationDomain);
            this.copySessionDMark = new BoolAttribute(informationDomain);
            this.copyLessonToSessionMarkForExternalClasses = new BoolAttribute(informationDomain);

            // Populate is private, so the row is loaded only here, once. Later edits go through
            // the value properties.
            Populate(row);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Populate the object from a database row
        /// </summary>
        /// <param name="row">A row returned from a stored procedure</param>
        private void Populate(DataRow row)
        {
            // The row is checked here rather than in the constructor, so the error names the row
            // parameter of this method.
            if (row == null)
                throw new ArgumentNullException("row");

            // Each column name is passed exactly as it must appear in the row. A renamed column in
            // the stored procedure result would have to be changed in the matching call here.
            SqlBinding.BindAttribute(row, "CopyLessonMarksAM", this.copyLessonMarksAM);
            SqlBinding.BindAttribute(row, "CopyLessonMarksPM", this.copyLessonMarksPM);
            SqlBinding.BindAttribute(row, "SessionAutoupdateAM", this.sessionAutoupdateAM);
            SqlBinding.BindAttribute(row, "SessionAutoupdatePM", this.sessionAutoupdatePM);
            // The two string settings are bound the same way as the flags, into the
            // StringAttribute objects built in the constructor.
            SqlBinding.BindAttribute(row, "SessionAutoupdateValueAM", this.sessionAutoupdateValueAM);
            SqlBinding.BindAttribute(row, "SessionAutoupdateValuePM", this.sessionAutoupdateValuePM);
            SqlBinding.BindAttribute(row, "ReasonForAbsence", this.reasonForAbsence);
            SqlBinding.BindAttribute(row, "EarliestAM", this.earliestAM);
            SqlBinding.BindAttribute(row, "EarliestPM", this.earliestPM);
            SqlBinding.BindAttribute(row, "AllowNullRoom", this.allowNullRoom);
            SqlBinding.BindAttribute(row, "CopySessionBMark", this.copySessionBMark);
            SqlBinding.BindAttribute(row, "CopySessionDMark", this.copySessionDMark);
            // This setting is read from the LimitCopyLessonToSession column, not from a column
            // named after the field or property. A search for the property name will not find this
            // binding.
            SqlBinding.BindAttribute(row, "LimitCopyLessonToSession", this.copyLessonToSessionMarkForExternalClasses);
        }
        #endregion

        #region Properties

        /// <summary>
        /// The Attribute properties return the live attribute objects rather than copies of their
        /// values. Any change a caller makes through them lands in the same objects that Changed,
        /// ClearChangeFlag and UndoChanges work on.
        /// </summary>
        public BoolAttribute CopyLessonMarksAMAttribute
        {
            get { return this.copyLessonMarksAM; }
        }

        public BoolAttribute CopyLessonMarksPMAttribute
        {
            get { return this.copyLessonMarksPM; }
        }

        public BoolAttribute SessionAutoupdateAMAttribute
        {
            get { return this.sessionAutoupdateAM; }
        }
        public BoolAttribute SessionAutoupdatePMAttribute
        {
            get { return this.sessionAutoupdatePM; }
        }
        public StringAttribute SessionAutoupdateValueAMAttribute
        {
            get { return this.sessionAutoupdateValueAM; }
        }
        public StringAttribute SessionAutoupdateValuePMAttribute
        {
            get { return this.sessionAutoupdateValuePM; }
        }
        /// <summary>
        /// Despite the AM in its name, this returns the single reasonForAbsence attribute, which
        /// has no separate AM or PM counterpart.
        /// </summary>
        public BoolAttribute ReasonForAbsenceAMAttribute
        {
            get { return this.reasonForAbsence; }
        }
        public BoolAttribute EarliestAMAttribute
        {
            get { return this.earliestAM; }
        }
        public BoolAttribute EarliestPMAttribute
        {
            get { return this.earliestPM; }
        }
        public BoolAttribute AllowNullRoomAttribute
        {
            get { return this.allowNullRoom; }
        }
        public BoolAttribute CopySessionBMarkAttribute
        {
            get { return this.copySessionBMark; }
        }
        public BoolAttribute CopySessionDMarkAttribute
        {
            get { return this.copySessionDMark; }
        }
        public BoolAttribute CopyLessonToSessionMarkForExternalClassesAttribute
        {
            get { return this.copyLessonToSessionMarkForExternalClasses; }
        }

        /// <summary>
        /// Each value property reads and writes the Value of the same attribute that its Attribute
        /// property returns. So a value set here and the attribute seen through the matching
        /// Attribute property always agree.
        /// </summary>
        public bool CopyLessonMarksAM
        {
            get { return this.copyLessonMarksAM.Value; }
            set { this.copyLessonMarksAM.Value = value; }
        }
        public bool CopyLessonMarksPM
        {
            get { return this.copyLessonMarksPM.Value; }
            set { this.copyLessonMarksPM.Value = value; }
        }
        public bool SessionAutoupdateAM
        {
            get { return this.sessionAutoupdateAM.Value; }
            set { this.sessionAutoupdateAM.Value = value; }
        }
        public bool SessionAutoupdatePM
        {
            get { return this.sessionAutoupdatePM.Value; }
            set { this.sessionAutoupdatePM.Value = value; }
        }

        /// <summary>
        /// The two string settings follow the same pattern as the flags, passing the string through
        /// to the StringAttribute's Value.
        /// </summary>
        public string SessionAutoupdateValueAM
        {
            get { return this.sessionAutoupdateValueAM.Value; }
            set { this.sessionAutoupdateValueAM.Value = value; }
        }
        public string SessionAutoupdateValuePM
        {
            get { return this.sessionAutoupdateValuePM.Value; }
            set { this.sessionAutoupdateValuePM.Value = value; }
        }

        /// <summary>
        /// ReasonForAbsence has no AM or PM split, unlike most other settings here, and covers both
        /// through one attribute.
        /// </summary>
        public bool ReasonForAbsence
        {
            get { return this.reasonForAbsence.Value; }
            set { this.reasonForAbsence.Value = value; }
        }

        public bool EarliestAM
        {
            get { return this.earliestAM.Value; }
            set { this.earliestAM.Value = value; }
        }
        public bool EarliestPM
        {
            get { return this.earliestPM.Value; }
            set { this.earliestPM.Value = value; }
        }
        public bool AllowNullRoom
        {
            get { return this.allowNullRoom.Value; }
            set { this.allowNullRoom.Value = value; }
        }

        public bool CopySessionBMark
        {
            get { return this.copySessionBMark.Value; }
            set { this.copySessionBMark.Value = value; }
        }

        public bool CopySessionDMark
        {
            get { return this.copySessionDMark.Value; }
            set { this.copySessionDMark.Value = value; }
        }

        public bool CopyLessonToSessionMarkForExternalClasses 
        {
            get { return this.copyLessonToSessionMarkForExternalClasses.Value; }
            set { this.copyLessonToSessionMarkForExternalClasses.Value = value; }
        }

        #endregion

        #region attribute related methods
        public bool Changed()
        {
            // The operands are joined with ||, so evaluation stops at the first attribute that
            // reports a change. For example, if copyLessonMarksAM has changed, the other twelve
            // are not asked at all. The result is true when any one of the thirteen settings
            // reports a change.
            bool changed = this.copyLessonMarksAM.Changed()
                || this.copyLessonMarksPM.Changed()
                || this.sessionAutoupdateAM.Changed()
                || this.sessionAutoupdatePM.Changed()
                || this.sessionAutoupdateValueAM.Changed()
                || this.sessionAutoupdateValuePM.Changed()
                || this.reasonForAbsence.Changed()
                || this.earliestAM.Changed()
                || this.earliestPM.Changed()
                || this.allowNullRoom.Changed()
                || this.copySessionBMark.Changed()
                || this.copySessionDMark.Changed()
                || this.copyLessonToSessionMarkForExternalClasses.Changed();

            return changed;
        }

        /// <summary>
        /// Declared virtual, while Changed and UndoChanges are not, so an override changes only
        /// this method. Unlike Changed, it visits each of the thirteen attributes in turn and skips
        /// none.
        /// </summary>
        public virtual void ClearChangeFlag()
        {
            this.copyLessonMarksAM.ClearChangeFlag();
            this.copyLessonMarksPM.ClearChangeFlag();
            this.sessionAutoupdateAM.ClearChangeFlag();
            this.sessionAutoupdatePM.ClearChangeFlag();
            this.sessionAutoupdateValueAM.ClearChangeFlag();
            this.sessionAutoupdateValuePM.ClearChangeFlag();
            this.reasonForAbsence.ClearChangeFlag();
            this.earliestAM.ClearChangeFlag();
            this.earliestPM.ClearChangeFlag();
            this.allowNullRoom.ClearChangeFlag();
            this.copySessionBMark.ClearChangeFlag();
            this.copySessionDMark.ClearChangeFlag();
            this.copyLessonToSessionMarkForExternalClasses.ClearChangeFlag();
        }

        public void UndoChanges()
        {
            // UndoChanges is applied to every attribute, whether or not it reports a change. What
            // each call restores depends on that attribute's own tracking.
            this.copyLessonMarksAM.UndoChanges();
            this.copyLessonMarksPM.UndoChanges();
            this.sessionAutoupdateAM.UndoChanges();
            this.sessionAutoupdatePM.UndoChanges();
            this.sessionAutoupdateValueAM.UndoChanges();
            this.sessionAutoupdateValuePM.UndoChanges();
            this.reasonForAbsence.UndoChanges();
            this.earliestAM.UndoChanges();
            this.earliestPM.UndoChanges();
            this.allowNullRoom.UndoChanges();
            this.copySessionBMark.UndoChanges();
            this.copySessionDMark.UndoChanges();
            this.copyLessonToSessionMarkForExternalClasses.UndoChanges();
        }
        # endregion
    }
}
