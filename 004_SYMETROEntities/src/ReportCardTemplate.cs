/*
 * Holds one report card template: its code, description, flags and saved-by details, plus its own
 * target and subject collections. A template is created new with a temporary negative ID, copied
 * with Assign or Clone, or loaded through Populate, which then clears change tracking. Changed
 * promotes a loaded template's Status to Updated. Valid, the BuildSave methods and the column-name
 * arrays produce the rows and XML the collection class sends for saving. Status moves through New,
 * Unchanged, Updated and Deleted, and each save builder writes it out as an integer.
 */
using System;
using System.Data;
using System.Linq;

namespace SYMETRO.Entities
{/// <summary>
/// Hold information about report card templates.
///  
/// </summary>
	public class ReportCardTemplate : IIDCodeDescriptionEntity
	{

		#region properties
	    
        /// <summary>
        /// Row state used by the collection and the save builders; Changed() may promote it from
        /// Unchanged to Updated.
        /// </summary>
        public EntityStatusEnum Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        #region attributes
        
        public int ID
        {
            get { return _mID.Value; }
            set { _mID.Value = value; }
        }
        public string SavedBy
        {
            get { return _mSavedBy.Value; }
            set { _mSavedBy.Value = value; }
        }
		public string Description
        {
            get { return _mDescription.Value; }
            set { _mDescription.Value = value; }
        }

		public string Code
        {
            get { return _mCode.Value; }
            set { _mCode.Value = value; }
        }
		public bool Active
        {
            get { return _mActive.Value; }
            set { _mActive.Value = value; }
        }

		public bool TargetsIncluded
        {
            get { return _mTargetsIncluded.Value; }
            set { _mTargetsIncluded.Value = value; }
        }
        public bool CommentsIncluded
        {
            get { return _mCommentsIncluded.Value; }
            set { _mCommentsIncluded.Value = value; }
        }
        public bool InitialsIncluded
        {
            get { return _mInitialsIncluded.Value; }
            set { _mInitialsIncluded.Value = value; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return _mID; }
        }
		public StringAttribute DescriptionAttribute
        {
            get { return _mDescription; }
        }

        public StringAttribute CodeAttribute
        {
            get { return _mCode; }
        }
        public StringAttribute SavedByAttribute
        {
            get { return _mSavedBy; }
        }
         
        public BoolAttribute ActiveAttribute
        {
            get { return _mActive; }
        }
        
        public BoolAttribute CommentsIncludedAttribute
        {
            get { return _mCommentsIncluded; }
        }
        public BoolAttribute InitialsIncludedAttribute
        {
            get { return _mInitialsIncluded; }
        }
		public BoolAttribute TargetsIncludedAttribute
        {
            get { return _mTargetsIncluded; }
        }
        /// <summary>
        /// Exposes the targets collection itself rather than a wrapped value, so callers edit it in
        /// place.
        /// </summary>
        public ReportCardTargets TargetsAttribute
        {
            get { return _mTargets; }
        }


        /// <summary>
        /// Populate can swap in a new StarSubjects instance, so callers should not hold on to this
        /// reference across a load.
        /// </summary>
        public StarSubjects SubjectsAttribute
        {
            get { return _mSubjects; }
        }

        #endregion

        #endregion
        #region member variables
        private readonly IntegerAttribute _mID = new IntegerAttribute(senInformationDomainEnum.SENUGReportCardTemplate);
		private readonly StringAttribute _mDescription = new StringAttribute(1, 50, senInformationDomainEnum.SENUGReportCardTemplate);

        private readonly StringAttribute _mCode = new StringAttribute(1, 3, senInformationDomainEnum.SENUGReportCardTemplate);
		private readonly StringAttribute _mSavedBy = new StringAttribute(0, 180, senInformationDomainEnum.SENUGReportCardTemplate);
        private readonly BoolAttribute _mTargetsIncluded = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);
        private readonly ReportCardTargets _mTargets = new ReportCardTargets(senInformationDomainEnum.SENUGReportCardTemplate);
        /// <summary>
        /// Not readonly, because Populate replaces the whole collection when subject rows exist for
        /// this template.
        /// </summary>
        private StarSubjects _mSubjects = new StarSubjects(senInformationDomainEnum.SENUGReportCardTemplate);
        private readonly BoolAttribute _mCommentsIncluded = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);

        private readonly BoolAttribute _mInitialsIncluded = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);

        /// <summary>
        /// Bound from the database in Populate, but BuildSaveXML writes the current user's PersonID
        /// instead of this field.
        /// </summary>
        private readonly IntegerAttribute _mSavedByPersonID = new IntegerAttribute(senInformationDomainEnum.SENUGReportCardTemplate);
        private readonly BoolAttribute _mActive = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);

        /// <summary>
        /// Filled by Valid(); cleared at the start of each call, so it only holds the errors from
        /// the latest validation.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

        private readonly BoolAttribute _mReportCardsAttached = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);
        /// <summary>
        /// Drives CanDelete; Assign copies the source's attribute reference rather than its value.
        /// </summary>
        private BoolAttribute _mCurrentFutureReportCardsPresent = new BoolAttribute(senInformationDomainEnum.SENUGReportCardTemplate);

        /// <summary>
        /// Shared by every instance, so each new template in the process gets a distinct negative
        /// ID that cannot clash with positive database IDs.
        /// </summary>
        private static int nextId = -1;
        private EntityStatusEnum m_Status = EntityStatusEnum.Unchanged;
        #endregion

        /// <summary>
        /// Decrements before returning: with nextId at -1, the first call returns -2 and the next
        /// returns -3.
        /// </summary>
        private static int getNextId()
        {
            nextId = nextId - 1;
            return nextId;
        }

        #region constructors

       
        /// <summary>
        /// Marks the template as New and gives it a temporary negative ID; the Populate constructor
        /// relies on this and then overwrites both.
        /// </summary>
        public ReportCardTemplate()
        {
            m_Status = EntityStatusEnum.New;
            initialiseAttributes();
            _mID.Value = getNextId();
        }

        /// <summary>
        /// Leaves Status at its field default of Unchanged until Assign copies the source's Status
        /// and ID.
        /// </summary>
        public ReportCardTemplate(ReportCardTemplate template):base()
        {
            initialiseAttributes();
            Assign(template);
        }

        /// <summary>
        /// Chains to the default constructor first, so a temporary ID is used up even though
        /// Populate replaces it with template_id.
        /// </summary>
        public ReportCardTemplate(DataRow dataRow,DataTable dtTargets,DataTable dtSubjects)
            : this()
        {
            Populate(dataRow,dtTargets,dtSubjects);
        }
        #endregion

        #region methods

        /// <summary>
        /// Sets the defaults: Description and Code required, SavedBy read-only, the saved-by person
        /// taken from the cached current user, and all four flags on.
        /// </summary>
        private void initialiseAttributes()
        {
            _mDescription.Required = true;
            _mCode.Required = true; //Just for forcing user to enter both
            _mActive.Value = true;

            //Default it to the user running the system and make readonly
            _mSavedBy.ReadOnly = true;
            SavedByAttribute.ReadOnly = true;
            _mSavedByPersonID.Value = Cache.CurrentUser.PersonID;
            _mInitialsIncluded.Value = _mCommentsIncluded.Value = _mTargetsIncluded.Value = _mActive.Value = true;


        }

        /// <summary>
        /// Binds the template attributes with the record obtained from the database
        /// </summary>
        /// <param name="dataRow">A datarow holding the details of the report card template</param>
        public void Populate(
         DataRow dataRow,DataTable dtTargets,DataTable dtSubjects
        )
        {

            // Binds the row's columns onto the attributes; template_id must be bound before the
            // filters below, which compare against _mID.
            SqlBinding.BindAttribute(dataRow, "template_id", _mID);
            SqlBinding.BindAttribute(dataRow, "description", _mDescription);
            SqlBinding.BindAttribute(dataRow, "code", _mCode);
            SqlBinding.BindAttribute(dataRow, "targets_included", _mTargetsIncluded);
            SqlBinding.BindAttribute(dataRow, "comments_included", _mCommentsIncluded);
            SqlBinding.BindAttribute(dataRow, "initials_included", _mInitialsIncluded);
            SqlBinding.BindAttribute(dataRow, "saved_by", _mSavedBy);
            SqlBinding.BindAttribute(dataRow,"saved_by_person_id",_mSavedByPersonID);
            SqlBinding.BindAttribute(dataRow, "active", _mActive);
            SqlBinding.BindAttribute(dataRow, "report_cards_attached", _mReportCardsAttached);
            SqlBinding.BindAttribute(dataRow, "current_future_report_cards_present", _mCurrentFutureReportCardsPresent);
            
            // Selects only the target rows whose Template_id matches this template, so a single
            // targets table can serve every template in a list.
            var drTargets = from row in dtTargets.AsEnumerable()
                         where Convert.ToInt32(row["Template_id"].ToString()) == _mID.Value
                         select row;

            // CopyToDataTable throws on an empty sequence, so the targets are only populated when
            // at least one row matched.
            if (drTargets.Count() > 0)
            {
                _mTargets.Populate(drTargets.CopyToDataTable());
            }

            var drSubjects = from row in dtSubjects.AsEnumerable()
                             where Convert.ToInt32(row["Template_id"].ToString()) == _mID.Value
                            select row;

            // If no subject rows match, the empty StarSubjects created with the field stays in
            // place.
            if (drSubjects.Count() > 0)
            {
                _mSubjects = new StarSubjects(senInformationDomainEnum.SENUGReportCardTemplate,drSubjects.CopyToDataTable());
              
            }

            // Runs last so that the binding above and the New status set by the constructor are
            // not reported as user changes.
            ClearChangeFlags();
        }

        /// <summary>
        /// Resets the attributes, both child collections and Status to Unchanged together, so
        /// Changed() returns false straight after.
        /// </summary>
        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
            _mTargets.ClearChangeFlag();
            _mSubjects.ClearChangeFlag();
            m_Status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// A template marked Deleted always passes. Target errors are only collected when all
        /// attribute validation has passed, so one call reports either attribute errors or target
        /// errors, never both.
        /// </summary>
        public bool Valid()
        {
            ValidationErrors.Clear();

            if (m_Status != EntityStatusEnum.Deleted)
            {
                if (AbstractAttribute.Valid(this, ValidationErrors))
                {
                    if (!_mTargets.Valid())
                    {
                        ValidationErrors.Add(_mTargets.Errors);
                    }
                }
            }

            return (ValidationErrors.Count == 0);
        }

        /// <summary>
        /// Has a side effect: an Unchanged template with edited attributes, targets or subjects is
        /// promoted to Updated. New and Deleted are never overwritten.
        /// </summary>
        public bool Changed()
        {
            bool changedFlag = AbstractAttribute.Changed(this)
                                || this.Status != EntityStatusEnum.Unchanged
                                || _mTargets.Changed()
                                || _mSubjects.Changed();

            if ((changedFlag) && (this.Status != EntityStatusEnum.New) && (this.Status != EntityStatusEnum.Deleted))
            {
                this.Status = EntityStatusEnum.Updated;
            }
            return changedFlag;
        }

        /// <summary>
        /// Returns Status to Unchanged whatever it was before, including New and Deleted, after
        /// undoing the attributes and both child collections.
        /// </summary>
        public void UndoChanges()
        {
            AbstractAttribute.UndoChanges(this);
            m_Status = EntityStatusEnum.Unchanged;
            _mTargets.UndoChanges();
            _mSubjects.UndoChanges();
        }

        // o	ID			
        // o	Code		
        // o	Description			
        // o	Targets included 			
        // o	Comments included		
        // o	Initials included			
        // o	Saved by - defaulted to current user (read only)		
        // o	Active 	
        public void BuildSaveXML(DatabaseXMLParameter xmlParam)
        {
            // Changed() runs first, so a template that was edited but still Unchanged is already
            // Updated by the time its status is written below.
            if (Changed() || (m_Status != EntityStatusEnum.Unchanged))
            {
                // Booleans are written as 1 or 0, and the values follow the order of
                // GetXMLColumnNames; a change to either must be matched in the other.
                xmlParam.AppendData(
                    _mID, 
                    _mDescription, 
                    _mTargetsIncluded.Value ? 1 : 0,
                    _mCommentsIncluded.Value ? 1 : 0,
                    _mInitialsIncluded.Value ? 1 : 0,
                    Cache.CurrentUser.PersonID, 
                    _mActive.Value ? 1 : 0,
                    (int)m_Status, 
                    _mCode,
                    null);
            }
        }


        /// <summary>
        /// Column order must match the argument order in BuildSaveXML exactly.
        /// </summary>
        public static string[] GetXMLColumnNames()
        {
            return new string[] { "template_id", "description", "targets_included", 
                "comments_included", "initials_included", "saved_by_person_id" ,"active",
                "status","code"};
        }

    /// <summary>
    /// Produces a single-column XML of subject IDs that leaves out subjects marked Deleted. This
    /// differs from BuildSaveSubjectXML, which writes every subject along with its status.
    /// </summary>
    public string GenerateSubjectXML()
        {

            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
            foreach (StarSubject chosenSubject in _mSubjects.Value)
            {
                if (chosenSubject.Status != EntityStatusEnum.Deleted)
                { 
                    xmlParameter.AppendData(chosenSubject.SubjectID);
                }
            }

            return xmlParameter.XMLContent(getXMLColumnNamesForChosenSubjects());
     
        }

    private static string[] getXMLColumnNamesForChosenSubjects()
    {
        return new string[] { "subject_id" };

    }

    /// <summary>
    /// Writes every subject, deleted ones included, with this template's ID and the subject's
    /// status as an integer, and only when the template itself counts as changed.
    /// </summary>
    public void BuildSaveSubjectXML(DatabaseXMLParameter xmlParam)
    {
        if (Changed() || (Status != EntityStatusEnum.Unchanged))
        {
            foreach (StarSubject subject in _mSubjects.Value)
            {
                xmlParam.AppendData(
                    _mID,
                    subject.SubjectID,
                    (int)subject.Status);
            }
        }
    }

        public static string[] GetXMLColumnNamesForSubject()
        {
            return new string[] { "template_id", "subject_id", "status"};
        }

        /// <summary>
        /// Same pattern as the subject rows: one row for each target, keyed by template ID and
        /// target type ID and carrying the target's status, and nothing when the template is
        /// unchanged.
        /// </summary>
        public void BuildSaveTargetXML(DatabaseXMLParameter xmlParam)
        {
            if (Changed() || (Status != EntityStatusEnum.Unchanged))
            {
                foreach (ReportCardTarget target in _mTargets.Value)
                {
                    xmlParam.AppendData(
                        _mID,
                        target.TargetType.ID,
                        (int)target.Status);
                }
            }
        }

        public static string[] GetXMLColumnNamesForTarget()
        {
            return new string[] { "template_id", "target_type_id", "status" };
        }

        /// <summary>
        /// Makes a full copy, including ID, Status, null flags and child item statuses, so the copy
        /// saves as the same database record. A null source leaves this template untouched.
        /// </summary>
        public void Assign(ReportCardTemplate source)
        {
            if (source != null)
            {
                ID = source.ID;
                Description = source.Description;
                Code = source.Code;
                TargetsIncluded = source.TargetsIncluded;
                CommentsIncluded = source.CommentsIncluded;
                InitialsIncluded = source.InitialsIncluded;
                Active = source.Active;
                ReportCardsAttached = source.ReportCardsAttached;

                DescriptionAttribute.IsNull = source.DescriptionAttribute.IsNull;
                CodeAttribute.IsNull = source.CodeAttribute.IsNull;
                TargetsIncludedAttribute.IsNull = source.TargetsIncludedAttribute.IsNull;            
                CommentsIncludedAttribute.IsNull = source.CommentsIncludedAttribute.IsNull;
                InitialsIncludedAttribute.IsNull = source.InitialsIncludedAttribute.IsNull;

                // Each target is rebuilt with its own Assign, and its Status is copied, so pending
                // deletes and additions carry over.
                TargetsAttribute.Value.Clear();
                foreach (ReportCardTarget target in source.TargetsAttribute.Value)
                {
                    ReportCardTarget targetToAdd = new ReportCardTarget();
                    targetToAdd.Assign(target);
                    targetToAdd.Status = target.Status;
                    _mTargets.Add(targetToAdd);
                }
                TargetsAttribute.IsNull = source.TargetsAttribute.IsNull;

                SubjectsAttribute.Value.Clear();
                foreach (StarSubject subject in source.SubjectsAttribute.Value)
                {
                    StarSubject subjectToAdd = new StarSubject();
                    subjectToAdd.Clone(subject);
                    subjectToAdd.Status = subject.Status;
                    _mSubjects.AddSubject(subjectToAdd);
                }
                // Status is set after the child collections have been rebuilt, so the copied state
                // is the last thing written.
                Status = source.Status;
                SubjectsAttribute.IsNull = source.SubjectsAttribute.IsNull;
                ActiveAttribute.IsNull = source.ActiveAttribute.IsNull;

                _mCurrentFutureReportCardsPresent = source._mCurrentFutureReportCardsPresent;
                SavedBy = source.SavedBy;
                SavedByAttribute.ReadOnly = true;
            }

        }

        /// <summary>
        /// Copies the settings and children of another template into this one as a new record. ID,
        /// Code and Description values are not copied, only their null flags, and SavedBy is
        /// cleared. A null source leaves this template untouched.
        /// </summary>
        public void Clone(ReportCardTemplate source)
        {
            if (source != null)
            {
                TargetsIncluded = source.TargetsIncluded;
                CommentsIncluded = source.CommentsIncluded;
                InitialsIncluded = source.InitialsIncluded;
                Active = source.Active;

                DescriptionAttribute.IsNull = source.DescriptionAttribute.IsNull;
                CodeAttribute.IsNull = source.CodeAttribute.IsNull;
                TargetsIncludedAttribute.IsNull = source.TargetsIncludedAttribute.IsNull;
                CommentsIncludedAttribute.IsNull = source.CommentsIncludedAttribute.IsNull;
                InitialsIncludedAttribute.IsNull = source.InitialsIncludedAttribute.IsNull;

                TargetsAttribute.Value.Clear();
                foreach (ReportCardTarget target in source.TargetsAttribute.Value)
                {
                    ReportCardTarget targetToAdd = new ReportCardTarget();
                    targetToAdd.Assign(target);
                    // Every copied target is forced to New, so it is inserted under this template
                    // rather than updating the source's rows.
                    targetToAdd.Status = EntityStatusEnum.New;
                    _mTargets.Add(targetToAdd);
                }
                TargetsAttribute.IsNull = source.TargetsAttribute.IsNull;

                SubjectsAttribute.Value.Clear();
                foreach (StarSubject subject in source.SubjectsAttribute.Value)
                {
                    StarSubject subjectToAdd = new StarSubject();
                    subjectToAdd.Clone(subject);
                    // Re-points each copied subject at this template's own ID, which is negative
                    // for a template that has not been saved.
                    subjectToAdd.TemplateID = _mID.Value;
                    _mSubjects.Add(subjectToAdd);
                }

                Status = EntityStatusEnum.New;

                SubjectsAttribute.IsNull = source.SubjectsAttribute.IsNull;
                ActiveAttribute.IsNull = source.ActiveAttribute.IsNull;
              
                SavedBy = string.Empty;  //We need to save the current user
            }
        }

        #endregion

        /// <summary>
        /// True unless the data reports current or future report cards; the collection's Delete and
        /// CanTemplatesBeDeleted both rely on it.
        /// </summary>
        public bool CanDelete
        {
            get 
            {
                return !_mCurrentFutureReportCardsPresent.Value; 
            }
        }

        public bool ReportCardsAttached
        {
            get { return _mReportCardsAttached.Value; }
            set { _mReportCardsAttached.Value = value; }
        }

        /// <summary>
        /// Returns the description so lists and combo boxes show readable text.
        /// </summary>
        public override string ToString() 
        {
            return Description; 
        }
	}
}
