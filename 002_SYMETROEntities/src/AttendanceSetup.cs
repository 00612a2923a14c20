/*
 * Holds school-wide attendance display settings: name display flags, name ordering flags,
 * date-of-birth exclusion dates, a boarders collection and a reason-for-change entity. The
 * constructor creates every attribute with the given domain, binds most of them from the first row
 * of one table through Populate, and then wraps a second table as the boarders collection. Each
 * setting is reachable two ways: an ...Attribute property returns the attribute object, and a
 * plain property reads or writes its Value. Changed, ClearChangeFlag and UndoChanges each cover
 * all 23 attribute fields.
 */
using System;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for AttendanceSetup.
    /// </summary>
    public class AttendanceSetup
	{
		/// <summary>
		/// Passed to every attribute the constructor creates; boarders and reasonForChange ignore
		/// it because their initialisers fix their own domains.
		/// </summary>
		private InformationDomainEnum informationDomain;
			
		private BoolAttribute showHouseAfterName;
		private BoolAttribute showForenameBeforeSurName;
		private BoolAttribute namesByYearGroup;
		private BoolAttribute namesByGender;
		private BoolAttribute namesByDOB;
		private DateAttribute excludeAboveDOB;
		private DateAttribute excludeBelowDOB;
		/// <summary>
		/// Created at declaration with SQL_ReadOnly and GroupCache.GetBoarders as its collection
		/// source, so it exists before the constructor body runs; the constructor later sets its
		/// Value from the boarders table.
		/// </summary>
		protected EntityCollectionAttribute boarders  = new EntityCollectionAttribute (InformationDomainEnum.SQL_ReadOnly, new AbstractCollectionReference (GroupCache.GetBoarders));
		private BoolAttribute showApplicants;
		/// <summary>
		/// Created at declaration with the GUI domain and AttendanceCache.GetReasonForChanges as
		/// its source; Populate binds it from the ReasonForChange column, and the ReasonForChange
		/// property reads it back as an entity.
		/// </summary>
		private EntityAttribute	reasonForChange = new EntityAttribute (InformationDomainEnum.GUI, new AbstractCollectionReference (AttendanceCache.GetReasonForChanges));
		private BoolAttribute showOMREntry;
		/// <summary>
		/// Not bound to any column: Populate computes it from the locale code.
		/// </summary>
		private BoolAttribute isWelshRegion;
		private BoolAttribute showPreferredForeName;
		private BoolAttribute showPreferredSurname;
		private BoolAttribute includeMiddleName;
		private BoolAttribute toggleMarks;
		private BoolAttribute missingMarksWithAbs;
		private BoolAttribute useWelsh;
        private BoolAttribute showPartTime;

        /// <summary>
        /// Bound from columns with the same names and covered by Changed, ClearChangeFlag and
        /// UndoChanges like the other flags.
        /// </summary>
        private BoolAttribute namesByPreferredSurname;
        private BoolAttribute namesByPreferredForename;
        private BoolAttribute namesByLegalForename;
        private BoolAttribute namesByLegalSurname;   
        
		/// <summary>
		/// All attributes must exist before Populate binds into them, so they are created first;
		/// tableBasic must hold at least one row, or the Rows indexer throws before Populate is
		/// reached.
		/// </summary>
		public AttendanceSetup(DataTable tableBasic, DataTable tableBoarders, InformationDomainEnum informationDomain)
		{	
			this.informationDomain = informationDomain;
			showHouseAfterName = new BoolAttribute(informationDomain);
            namesByYearGroup = new BoolAttribute(informationDomain);
            namesByGender = new BoolAttribute(informationDomain);
            namesByDOB = new BoolAttribute(informationDomain);
            excludeAboveDOB = new DateAttribute(informationDomain);
            excludeBelowDOB = new DateAttribute(informationDomain);
			showApplicants = new BoolAttribute(informationDomain);
            showForenameBeforeSurName = new BoolAttribute(informationDomain);
            namesByPreferredSurname = new BoolAttribute(informationDomain);
            namesByPreferredForename = new BoolAttribute(informationDomain);
            namesByLegalSurname = new BoolAttribute(informationDomain);
            namesByLegalForename = new BoolAttribute(informationDomain);
            showPreferredForeName = new BoolAttribute(informationDomain);
            showPreferredSurname = new BoolAttribute(informationDomain);
            includeMiddleName = new BoolAttribute(informationDomain);
			toggleMarks = new BoolAttribute(informationDomain);
			missingMarksWithAbs = new BoolAttribute(informationDomain);
			showOMREntry = new BoolAttribute(informationDomain);
			isWelshRegion = new BoolAttribute (informationDomain);
			useWelsh = new BoolAttribute(informationDomain);
            showPartTime = new BoolAttribute(informationDomain);

			// Only row 0 is used; any further rows in tableBasic are ignored.
			Populate(tableBasic.Rows[0]);
			
			// Runs after Populate and goes through the Boarders setter, which stores a new
			// Boarders built from tableBoarders in the boarders attribute.
			this.Boarders = new Boarders (tableBoarders);
		}

        /// <summary>
        /// Populates the AttendanceSetup data members
        /// </summary>
		private void Populate(DataRow row)
		{
			// Each BindAttribute call pairs one column of the row with one attribute, so these
			// column names must match the columns of the table passed to the constructor.
			if (row == null)
				throw new ArgumentNullException("row");

            SqlBinding.BindAttribute(row, "ShowHouseAfterName", showHouseAfterName);
            SqlBinding.BindAttribute(row, "NamesByYearGroup", namesByYearGroup);
            SqlBinding.BindAttribute(row, "NamesByGender", namesByGender);
            SqlBinding.BindAttribute(row, "NamesByDOB", namesByDOB);
            SqlBinding.BindAttribute(row, "ExcludeAboveDOB", excludeAboveDOB);
            SqlBinding.BindAttribute(row, "ExcludeBelowDOB", excludeBelowDOB);
            SqlBinding.BindAttribute(row, "ShowApplicants", showApplicants);
            SqlBinding.BindAttribute(row, "ReasonForChange", this.reasonForChange);
			SqlBinding.BindAttribute(row, "ShowForenameBeforeSurName", showForenameBeforeSurName);
			SqlBinding.BindAttribute(row, "ShowPreferredForename", showPreferredForeName);
			SqlBinding.BindAttribute(row, "ShowPreferredSurname", showPreferredSurname);
			SqlBinding.BindAttribute(row, "includeMiddleName", includeMiddleName);
            SqlBinding.BindAttribute(row, "ShowOMREntry", showOMREntry);
			SqlBinding.BindAttribute(row, "ToggleMarks", toggleMarks);
			SqlBinding.BindAttribute(row, "MissingMarksWithAbs", missingMarksWithAbs);
			SqlBinding.BindAttribute(row, "UseWelsh", useWelsh);
			SqlBinding.BindAttribute(row, "ShowPartTime", showPartTime);
            SqlBinding.BindAttribute(row, "NamesByPreferredSurname", namesByPreferredSurname);
            SqlBinding.BindAttribute(row, "NamesByPreferredForename", namesByPreferredForename);
            SqlBinding.BindAttribute(row, "NamesByLegalSurname", namesByLegalSurname);
            SqlBinding.BindAttribute(row, "NamesByLegalForename", namesByLegalForename);
			// Computed rather than bound: true only when LocaleCode equals "WALES" under ordinal,
			// case-sensitive string equality, so "Wales" or null gives false.
			isWelshRegion.Value = SystemConfigurationCache.LocaleCode == "WALES";
        }

        /// <summary>
        /// Returns attribute which encapsulates the ShowHouseAfterName field of AttendanceSetup.
        /// </summary>
        public BoolAttribute ShowHouseAfterNameAttribute
		{
			get 
			{
				return showHouseAfterName;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the ShowForenameBeforeSurName field of AttendanceSetup.
        /// </summary>
		public BoolAttribute ShowForenameBeforeSurNameAttribute
		{
			get 
			{
				return showForenameBeforeSurName;
			}
		}
        /// <summary>
        /// Like the attribute accessors above, these return the attribute objects rather than their
        /// values, so callers can bind them or inspect their change state; the plain-valued
        /// properties further down act on the same objects.
        /// </summary>
        public BoolAttribute NamesByYearGroupAttribute
        {
            get
            {
                return namesByYearGroup;
            }
        }
        public BoolAttribute NamesByGenderAttribute
        {
            get
            {
                return namesByGender;
            }
        }
        public BoolAttribute NamesByDOBAttribute
        {
            get
            {
                return namesByDOB;
            }
        }
        public BoolAttribute NamesByPreferredSurnameAttribute
        {
            get
            {
                return namesByPreferredSurname;
            }
        }
        public BoolAttribute NamesByPreferredForenameAttribute
        {
            get
            {
                return namesByPreferredForename;
            }
        }
        public BoolAttribute NamesByLegalForenameAttribute
        {
            get
            {
                return namesByLegalForename;
            }
        }
        public BoolAttribute NamesByLegalSurnameAttribute
        {
            get
            {
                return namesByLegalSurname;
            }
        }
        /// <summary>
        /// The two date attributes bound from the ExcludeAboveDOB and ExcludeBelowDOB columns; the
        /// DateTime properties of the same names read and write their Values.
        /// </summary>
        public DateAttribute ExcludeAboveDOBAttribute
        {
            get
            {
                return excludeAboveDOB;
            }
        }
        public DateAttribute ExcludeBelowDOBAttribute
        {
            get
            {
                return excludeBelowDOB;
            }
        }    
        public BoolAttribute ShowApplicantsAttribute
		{
			get
			{
				return showApplicants;
			}
		}
		/// <summary>
		/// Returns the collection attribute itself; the Boarders property returns its Value cast to
		/// Boarders.
		/// </summary>
		public EntityCollectionAttribute BoardersAttribute
		{
			get
			{
				return boarders;
			}
		}
		/// <summary>
		/// Returns the entity attribute bound from the ReasonForChange column; the
		/// GetReasonForChanges reference given at declaration is its collection source.
		/// </summary>
		public EntityAttribute ReasonForChangeAttribute
		{
			get
			{
				return this.reasonForChange;
			}
		}
		public BoolAttribute ShowOMREntryAttribute
		{
			get
			{
				return showOMREntry;
			}
		}
		/// <summary>
		/// Holds the value Populate derived from the locale code; it is still checked by Changed
		/// and rolled back by UndoChanges like the bound flags.
		/// </summary>
		public BoolAttribute IsWelshRegionAttribute
		{
			get
			{
				return isWelshRegion;
			}
		}
		public BoolAttribute UseWelshAttribute
		{
			get
			{
				return this.useWelsh;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the showPreferredForeName field of AttendanceSetup.
        /// </summary>
		public BoolAttribute ShowPreferredForeNameAttribute
		{
			get
			{
				return showPreferredForeName;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the showPreferredSurname field of AttendanceSetup.
        /// </summary>
		public BoolAttribute ShowPreferredSurnameAttribute
		{
			get
			{
				return showPreferredSurname;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the includeMiddleName field of AttendanceSetup.
        /// </summary>
		public BoolAttribute IncludeMiddleNameAttribute
		{
			get
			{
				return includeMiddleName;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the toggleMarks field of AttendanceSetup.
        /// </summary>
		public BoolAttribute ToggleMarksAttribute
		{
			get
			{
				return toggleMarks;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the missingMarksWithAbs field of AttendanceSetup.
        /// </summary>
		public BoolAttribute MissingMarksWithAbsAttribute
		{
			get
			{
				return missingMarksWithAbs;
			}
		}

        /// <summary>
        /// Returns attribute which encapsulates the showPartTime field of AttendanceSetup.
        /// </summary>
        public BoolAttribute ShowPartTimeAttribute 
        {
            get
            {
                return showPartTime;
            }
        }

        /// <summary>
        /// Gets/sets a flag that denotes whether to show the house after the name.
        /// </summary>
        public bool ShowHouseAfterName 
		{
			get
			{
				return showHouseAfterName.Value;
			}
			set 
			{
				showHouseAfterName.Value = value;
			}
		}
	
		/// <summary>
		/// Gets/sets a flag that denotes whether to show the forename before the surname.
		/// </summary>
		public bool ShowForenameBeforeSurName 
		{
			get
			{
				return showForenameBeforeSurName.Value;				
			}
			set 
			{
				showForenameBeforeSurName.Value = value;
			}
		}
        /// <summary>
        /// Each value property forwards directly to its attribute's Value, so a get or set here and
        /// one through the matching ...Attribute property act on the same state that Changed and
        /// UndoChanges consult.
        /// </summary>
        public bool NamesByYearGroup
        {
            get
            {
                return namesByYearGroup.Value;
            }
            set
            {
                namesByYearGroup.Value = value;
            }
        }
        public bool NamesByGender
        {
            get
            {
                return namesByGender.Value;
            }
            set
            {
                namesByGender.Value = value;
            }
        }
        public bool NamesByDOB
        {
            get
            {
                return namesByDOB.Value;
            }
            set
            {
                namesByDOB.Value = value;
            }
        }

        /// <summary>
        /// NameByLegalSurname, NameByLegalForename and NameByPreferredForename wrap
        /// namesByLegalSurname, namesByLegalForename and namesByPreferredForename; the attribute
        /// accessors for these fields use the NamesBy prefix.
        /// </summary>
        public bool NameByLegalSurname
        {
            get
            {
                return namesByLegalSurname.Value;
            }
            set
            {
                namesByLegalSurname.Value = value;
            }
        }
        public bool NameByLegalForename
        {
            get
            {
                return namesByLegalForename.Value;
            }
            set
            {
                namesByLegalForename.Value = value;
            }
        }
        public bool NameByPreferredForename
        {
            get
            {
                return namesByPreferredForename.Value;
            }
            set
            {
                namesByPreferredForename.Value = value;
            }
        }
        public bool NamesByPreferredSurname
        {
            get
            {
                return namesByPreferredSurname.Value;
            }
            set
            {
                namesByPreferredSurname.Value = value;
            }
        }
        /// <summary>
        /// DateTime wrappers over excludeAboveDOB and excludeBelowDOB; the constructor gives them
        /// no values apart from what Populate binds.
        /// </summary>
        public DateTime ExcludeAboveDOB
        {
            get
            {
                return excludeAboveDOB.Value;
            }
            set
            {
                excludeAboveDOB.Value = value;
            }
        }
        public DateTime ExcludeBelowDOB
        {
            get
            {
                return excludeBelowDOB.Value;
            }
            set
            {
                excludeBelowDOB.Value = value;
            }
        }
        public bool ShowApplicants
		{
			get
			{
				return showApplicants.Value;
			}
			set
			{
				showApplicants.Value = value;
			}
		}
		public Boarders Boarders
		{
			get
			{
				// The as cast yields null when Value is null or holds something other than a
				// Boarders instance.
				return this.boarders.Value as Boarders;
			}
			set
			{
				// Storing through the attribute means a replaced collection is covered by Changed,
				// ClearChangeFlag and UndoChanges.
				this.boarders.Value = value;
			}
		}
		public ReasonForChange ReasonForChange
		{
			get
			{
				// As with Boarders, the as cast returns null when no ReasonForChange entity is
				// held.
				return this.reasonForChange.Value as ReasonForChange;
			}
			set
			{
				this.reasonForChange.Value = value;
			}
		}
		public bool ShowOMREntry
		{
			get
			{
				return this.showOMREntry.Value;
			}
			set
			{
				this.showOMREntry.Value = value;
			}
		}
		public bool IsWelshRegion
		{
			get
			{
				return this.isWelshRegion.Value;
			}
			set
			{
				// Lets callers overwrite the locale-derived value Populate computed.
				this.isWelshRegion.Value = value;
			}
		}
		public bool UseWelsh
		{
			get
			{
				return this.useWelsh.Value;
			}
			set
			{
				this.useWelsh.Value = value;
			}
		}
		/// <summary>
		/// Gets/sets a flag that denotes whether to show the preferred forename.
		/// </summary>
		public bool ShowPreferredForeName 
		{
			get
			{
				return showPreferredForeName.Value;				
			}
			set 
			{
				showPreferredForeName.Value = value;
			}
		}

        /// <summary>
        /// Gets/sets a flag that denotes whether to show the preferred surname.
        /// </summary>
		public bool ShowPreferredSurname 
		{
			get
			{
				return showPreferredSurname.Value;				
			}
			set 
			{
				showPreferredSurname.Value = value;
			}
		}

        /// <summary>
        /// Gets/sets a flag that denotes whether to include the middle name in names display.
        /// </summary>
		public bool IncludeMiddleName
		{
			get
			{
				return includeMiddleName.Value;
			}
			set 
			{
				includeMiddleName.Value = value;
			}
		}

        /// <summary>
        /// Gets/sets the toggle marks flag.
        /// </summary>
		public bool ToggleMarks
		{
			get
			{
				return toggleMarks.Value;
			}
			set 
			{
				toggleMarks.Value = value;
			}
		}

        /// <summary>
        /// Gets/sets a flag that denotes whether to make missing mark default to ABS.
        /// </summary>
		public bool MissingMarksWithAbs
		{
			get
			{
				return missingMarksWithAbs.Value;
			}
			set 
			{
				missingMarksWithAbs.Value = value;
			}
		}

        /// <summary>
        /// Gets/sets the show part time flag.
        /// </summary>
        public bool ShowPartTime 
        {
            get
            {
                return showPartTime.Value;
            }
            set
            {
                showPartTime.Value = value;
            }
        }
        /// <summary>
        /// changed
        /// </summary>
        /// <returns>
        /// Have attributes changed (true/false)
        /// </returns>
        public bool Changed()
		{
			// Short-circuit OR over all 23 attribute fields: evaluation stops at the first
			// attribute that reports a change, so the later Changed calls are skipped. A new
			// attribute has to be added here, in ClearChangeFlag and in UndoChanges to be tracked.
			bool changed = showHouseAfterName.Changed() || showForenameBeforeSurName.Changed() || 
                namesByYearGroup.Changed() || namesByGender.Changed() || namesByDOB.Changed() || 
                excludeAboveDOB.Changed() || excludeBelowDOB.Changed() ||
                boarders.Changed() || showApplicants.Changed() || reasonForChange.Changed() || showOMREntry.Changed() || 
                isWelshRegion.Changed() || showPreferredForeName.Changed() || showPreferredSurname.Changed() || 
                includeMiddleName.Changed() || toggleMarks.Changed() || missingMarksWithAbs.Changed() || useWelsh.Changed() || 
                showPartTime.Changed() || namesByPreferredSurname.Changed() || namesByPreferredForename.Changed() || 
                namesByLegalSurname.Changed() || namesByLegalForename.Changed();
			return changed;
		}

        /// <summary>
        /// Clears the change flags of all attributes
        /// </summary>
		public virtual void ClearChangeFlag()
		{
			// Clears the same 23 attributes Changed checks; virtual so a subclass can extend it.
			showHouseAfterName.ClearChangeFlag();
			showForenameBeforeSurName.ClearChangeFlag();
            namesByYearGroup.ClearChangeFlag();
            namesByGender.ClearChangeFlag();
            namesByDOB.ClearChangeFlag();
            excludeAboveDOB.ClearChangeFlag();
            excludeBelowDOB.ClearChangeFlag();
			boarders.ClearChangeFlag();
			showApplicants.ClearChangeFlag();
			reasonForChange.ClearChangeFlag();
			showOMREntry.ClearChangeFlag();
			isWelshRegion.ClearChangeFlag();
			showPreferredForeName.ClearChangeFlag();
			showPreferredSurname.ClearChangeFlag();
			includeMiddleName.ClearChangeFlag();
			toggleMarks.ClearChangeFlag();
			missingMarksWithAbs.ClearChangeFlag();
			useWelsh.ClearChangeFlag();
			showPartTime.ClearChangeFlag();
            namesByPreferredSurname.ClearChangeFlag();
            namesByPreferredForename.ClearChangeFlag();
            namesByLegalSurname.ClearChangeFlag();
            namesByLegalForename.ClearChangeFlag();
        }

        /// <summary>
        /// Undo changes
        /// </summary>
		public void UndoChanges()
		{
			// Rolls back each of the same 23 attributes, including boarders and the locale-derived
			// isWelshRegion.
			showHouseAfterName.UndoChanges();
			showForenameBeforeSurName.UndoChanges();
            namesByYearGroup.UndoChanges();
            namesByGender.UndoChanges();
            namesByDOB.UndoChanges();
            excludeAboveDOB.UndoChanges();
            excludeBelowDOB.UndoChanges();
			boarders.UndoChanges();
			showApplicants.UndoChanges();
			reasonForChange.UndoChanges();
			showOMREntry.UndoChanges();
			isWelshRegion.UndoChanges();
			showPreferredForeName.UndoChanges();
			showPreferredSurname.UndoChanges();
			includeMiddleName.UndoChanges();
			toggleMarks.UndoChanges();
			missingMarksWithAbs.UndoChanges();
			useWelsh.UndoChanges();
			showPartTime.UndoChanges();
            namesByPreferredSurname.UndoChanges();
            namesByPreferredForename.UndoChanges();
            namesByLegalSurname.UndoChanges();
            namesByLegalForename.UndoChanges();
        }
    }
}
