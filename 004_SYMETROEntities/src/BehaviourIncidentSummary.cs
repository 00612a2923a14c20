/*
 * Holds a summary of one behaviour incident, with each value wrapped in an attribute object that
 * tracks null, change and validity state. A summary can be filled from a data row by Populate,
 * built from a NegativeBehaviour, or copied from another summary by Assign. The three-argument row
 * constructor also attaches the students whose rows in a second table carry the same id. Populate
 * ends by clearing the change flags, so a freshly loaded summary reports no changes until a
 * property is set. Change detection, validation and undo are delegated to AbstractAttribute, which
 * is handed the whole entity.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary entity for a behaviour incident
    /// </summary>
    public class BehaviourIncidentSummary : IIDEntity
    {

        // Attributes
        protected IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.ApplicationConfiguration);
        protected IntegerAttribute academicyeariD = new IntegerAttribute(1, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute code = new StringAttribute(0, 10, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute description = new StringAttribute(0, 100, InformationDomainEnum.ApplicationConfiguration);
        protected IntegerAttribute typeiD = new IntegerAttribute(1, InformationDomainEnum.ApplicationConfiguration);
        protected IntegerAttribute statusiD = new IntegerAttribute(1, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute comments = new StringAttribute(0, 500, InformationDomainEnum.ApplicationConfiguration);
        protected IntegerAttribute locationiD = new IntegerAttribute(1, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute type = new StringAttribute(1, 100, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute status = new StringAttribute(1, 100, InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute location = new StringAttribute(1, 100, InformationDomainEnum.ApplicationConfiguration);
        protected DateAttribute eventDate = new DateAttribute(InformationDomainEnum.ApplicationConfiguration);
        protected StringAttribute academicyear = new StringAttribute(1, 100, InformationDomainEnum.ApplicationConfiguration);

        //Properties
        public int ID
        {
            get { return iD.Value; }
            set { iD.Value = value; }
        }

        public int AcademicYearID
        {
            get { return academicyeariD.Value; }
            set { academicyeariD.Value = value; }
        }

        public int TypeID
        {
            get { return typeiD.Value; }
            set { typeiD.Value = value; }
        }

        public DateTime EventDate
        {
            get { return eventDate.Value; }
            set { eventDate.Value = value; }
        }

        public int LocationID
        {
            get { return locationiD.Value; }
            set { locationiD.Value = value; }
        }

        public int StatusID
        {
            get { return statusiD.Value; }
            set { statusiD.Value = value; }
        }

        public string Description
        {
            get { return code.Value; }
            set { code.Value = value; }
        }

        public string Comments
        {
            get { return comments.Value; }
            set { comments.Value = value; }
        }
        public string Type
        {
            get { return type.Value; }
            set { type.Value = value; }
        }

        public string Location
        {
            get { return location.Value; }
            set { location.Value = value; }
        }

        public string Status
        {
            get { return status.Value; }
            set { status.Value = value; }
        }

        public string AcademicYear
        {
            get { return academicyear.Value; }
            set { academicyear.Value = value; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return iD; }
        }

        public IntegerAttribute BehaviourIDAttribute
        {
            get { return typeiD; }
        }

        public IntegerAttribute AcademicYearIDAttribute
        {
            get { return academicyeariD; }
        }
        public IntegerAttribute LocationIDAttribute
        {
            get { return locationiD; }
        }

        public DateAttribute EventDateAttribute
        {
            get { return eventDate; }
        }

        public StringAttribute CodeAttribute
        {
            get { return code; }
        }

        public StringAttribute DescriptionAttribute
        {
            get { return code; }
        }

        public StringAttribute CommentAttribute
        {
            get { return comments; }
        }
        public StringAttribute AcademicYearAttribute
        {
            get { return academicyear; }
        }

        #region Fields
        /// <summary>
        /// Subject, recorded-by and student count are filled only by Populate or Assign, because
        /// their plain properties below have getters only.
        /// </summary>
        private readonly StringAttribute m_Subject = new StringAttribute(true, InformationDomainEnum.ApplicationConfiguration);
        private readonly StringAttribute m_RecordedBy = new StringAttribute(true, InformationDomainEnum.ApplicationConfiguration);
        private readonly IntegerAttribute m_NumOfStudents = new IntegerAttribute(InformationDomainEnum.ApplicationConfiguration);
        #endregion

        #region Read Only Properties
        public StringAttribute SubjectAttribute
        {
            get { return m_Subject; }
        }
        public StringAttribute RecordedByAttribute
        {
            get { return m_RecordedBy; }
        }
        public IntegerAttribute NumOfStudentsAttribute
        {
            get { return m_NumOfStudents; }
        }

        public string Subject
        {
            get { return m_Subject.Value; }
        }
        public string RecordedBy
        {
            get { return m_RecordedBy.Value; }
        }
        public int NumOfStudents
        {
            get { return m_NumOfStudents.Value; }
        }

        /// <summary>
        /// List of involved students
        /// </summary>
        public PersonSummaryCollection IncidentStudents { get; private set; }

        #endregion
        /// <summary>
        /// Default constructors
        /// </summary>
        public BehaviourIncidentSummary() { }

        /// <summary>
        /// Create an behaviour incident from a dataRow
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="dataColumns"></param>
        public BehaviourIncidentSummary(DataRow dataRow, DataColumnCollection dataColumns)
        {
            this.Populate(dataRow, dataColumns);
        }

        /// <summary>
        /// Create an behaviour incident from a dataRow
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="dataColumns"></param>
        /// <param name="dataTableStudents"></param>
        public BehaviourIncidentSummary(DataRow dataRow, DataColumnCollection dataColumns, DataTable dataTableStudents) : this(dataRow, dataColumns)
        {

            // The chained constructor has already run Populate, so ID holds this incident's id
            // when the filter is built. DefaultView is the table's one shared view, so the filter
            // set here stays on it and is replaced when the next summary is built from the same
            // table.
            DataView viewStudents = dataTableStudents.DefaultView;
            // Keeps only student rows whose id column equals this incident's ID; for ID 42 the
            // filter text is "id = 42".
            viewStudents.RowFilter = "id = " + this.ID.ToString();
            // ToTable copies the filtered rows into a new table, so the student collection is not
            // affected by later changes to the shared view's filter.
            DataTable newTable = viewStudents.ToTable();

            this.IncidentStudents = new PersonSummaryCollection(newTable);
        }


        /// <summary>
        /// Customized Constructor based on NegativeBehaviour
        /// </summary>
        /// <param name="incident"></param>
        public BehaviourIncidentSummary(NegativeBehaviour incident)
        {
            // Only the ID, the display texts, the date and the comments come from the incident;
            // subject, recorded-by and student count stay unset.
            this.ID = incident.ID;

            type.Value = incident.BehaviourType.Description;
            // The linked Description is read only when the attribute is not null; otherwise the
            // location text is an empty string rather than null.
            location.Value = (incident.LocationSubjectAttribute.IsNull) ? "" : incident.LocationSubject.Description;
            eventDate.Value = incident.EventDate;
            // Uses the same null guard as location, so a null status becomes an empty string.
            status.Value = (incident.StatusAttribute.IsNull) ? "" : incident.Status.Description;
            comments.Value = incident.Comments;
        }

        /// <summary>
        /// Copies the display fields of another summary into this one; academic year and the
        /// numeric type, location and status ids are not copied and keep their current values.
        /// </summary>
        public void Assign(BehaviourIncidentSummary copyof)
        {
            this.ID = copyof.ID;
            type.Value = copyof.type.Value;
            // IsNull is copied after Value so that this attribute ends with the source's null
            // state, whatever the Value setter did to it.
            type.IsNull = copyof.type.IsNull;
            location.Value = copyof.location.Value;
            location.IsNull = copyof.location.IsNull;
            eventDate.Value = copyof.eventDate.Value;
            eventDate.IsNull = copyof.eventDate.IsNull;
            status.Value = copyof.status.Value;
            status.IsNull = copyof.status.IsNull;
            this.Comments = copyof.Comments;
            // These three are copied by value only, through the read-only properties, without
            // their null flags.
            m_Subject.Value = copyof.Subject;
            m_RecordedBy.Value = copyof.RecordedBy;
            m_NumOfStudents.Value = copyof.NumOfStudents;
        }

        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            // Each attribute is bound from the row column named here; the last three use
            // lower-case, underscored column names.
            SqlBinding.BindAttribute(dataRow, "ID", iD);
            SqlBinding.BindAttribute(dataRow, "Type", type);
            SqlBinding.BindAttribute(dataRow, "Location", location);
            SqlBinding.BindAttribute(dataRow, "EventDate", eventDate);
            SqlBinding.BindAttribute(dataRow, "Status", status);
            SqlBinding.BindAttribute(dataRow, "Comments", comments);
            SqlBinding.BindAttribute(dataRow, "subject", m_Subject);
            SqlBinding.BindAttribute(dataRow, "recorded_by", m_RecordedBy);
            SqlBinding.BindAttribute(dataRow, "num_of_students", m_NumOfStudents);
            // Clearing the flags last makes the loaded values the baseline, so Changed reports
            // only edits made after loading.
            this.ClearChangeFlags();
        }

        #region AbstractEntity Methods

        /// <summary>
        /// Clear all attributes "changed" flags.
        /// </summary>
        public virtual void ClearChangeFlags()
        {
            // This method is virtual so a derived entity can reset its own state too; this version
            // leaves the reset to AbstractAttribute, which is handed this object.
            AbstractAttribute.ClearChangeFlags(this);
        }

        /// <summary>
        /// Validate the attributes
        /// </summary>
        /// <returns></returns>
        public virtual bool Valid()
        {
            // Returns the AbstractAttribute verdict for this entity; no error list is kept here,
            // unlike entities that pass in a ValidationErrors object.
            return AbstractAttribute.Valid(this);
        }

        /// <summary>
        /// Returns true if any attribute has changed.
        /// </summary>
        /// <returns></returns>
        public virtual bool Changed()
        {
            // Only attribute changes count here, because this class keeps no separate entity
            // status.
            return AbstractAttribute.Changed(this);
        }

        /// <summary>
        /// Undo changes to all attributes.
        /// </summary>
        public virtual void UndoChanges()
        {
            // Restoring values is left to AbstractAttribute; this class holds no other state to
            // reset.
            AbstractAttribute.UndoChanges(this);
        }
        #endregion

    }
}
