/*
 * Holds attendance display settings read from a single row: a student-column count, a
 * weeks-to-display choice, two middle-name flags, a selected UDF type and a collection of
 * user-defined fields. The constructor binds the scalar settings, falls back to the week option
 * with ID 1 when the weeks column is null, and wraps a second table as the UDF collection.
 * Changed, ClearChangeFlag and UndoChanges each cover a different subset of these attributes.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendanceUserSetup.
	/// </summary>
	public class AttendanceUserSetup
    {
		private InformationDomainEnum informationDomain;
        /// <summary>
        /// Static, so every instance shares one WeekDisplays collection built with the GUI domain;
        /// GetWeekDisplays hands it to numberofWeeksToDisplay as its lookup source, and the
        /// constructor takes its default entry from it.
        /// </summary>
        private static AbstractCollection weekDisplays = new WeekDisplays(InformationDomainEnum.GUI);
			
		private IntegerAttribute studentColumns;

        private BoolAttribute includeMiddleName;
        private BoolAttribute includeMiddleName_SchoolLevel;
        /// <summary>
        /// Created at declaration with AttendanceCache.GetUDFs as its collection source; the
        /// constructor then replaces its Value through the UDFs setter.
        /// </summary>
        protected EntityCollectionAttribute udfs  = new EntityCollectionAttribute (InformationDomainEnum.GUI, new AbstractCollectionReference (AttendanceCache.GetUDFs));
		private EntityAttribute numberofWeeksToDisplay = new EntityAttribute (InformationDomainEnum.GUI, new AbstractCollectionReference (GetWeekDisplays));

        private StringAttribute selectedUDFType;
		
		public AttendanceUserSetup(DataTable tableBasic, DataTable tableUDFs, InformationDomainEnum informationDomain)
		{	
			this.informationDomain = informationDomain;
			// Constructed with 0 and 127; the other attributes built here take only the domain.
			this.studentColumns = new IntegerAttribute(0, 127, informationDomain);
            this.includeMiddleName = new BoolAttribute(informationDomain);
            this.includeMiddleName_SchoolLevel = new BoolAttribute(informationDomain);
            this.selectedUDFType = new StringAttribute(informationDomain);

            // Only the first row of tableBasic is read; an empty table makes the Rows indexer
            // throw before the null check below.
            DataRow row = tableBasic.Rows[0];
			if (row == null)
				throw new ArgumentNullException("row");

			SqlBinding.BindAttribute( row, "StudentCols", this.studentColumns);
			SqlBinding.BindAttribute( row, "ESMWeeks", this.numberofWeeksToDisplay);
			SqlBinding.BindAttribute( row, "IncludeMiddleName", this.includeMiddleName);
            SqlBinding.BindAttribute(row, "IncludeMiddleName_SchoolLevel", this.includeMiddleName_SchoolLevel);
            SqlBinding.BindAttribute(row, "SelectedUDFType", this.selectedUDFType);

			// Must follow the ESMWeeks binding: when that column was null, the attribute gets the
			// item with ID 1 from the shared weekDisplays instead.
			if( this.numberofWeeksToDisplay.IsNull )
				this.numberofWeeksToDisplay.Value = weekDisplays.ItemByID(1);

			// Goes through the UDFs setter, storing a new UserDefinedFields built from tableUDFs
			// in the udfs attribute.
			this.UDFs = new UserDefinedFields (tableUDFs);
		}

		public static AbstractCollection GetWeekDisplays()
		{
			return weekDisplays;
		}

		/// <summary>
		/// Returns attribute which encapsulates the studentColumns field of AttendanceUserSetup.
		/// Attribute is used to construct the columns when building the attendance page list
		/// </summary>
		public IntegerAttribute StudentColumnsAttribute 
		{
			get 
			{
				return studentColumns;
			}
		}

		/// <summary>
		/// Returns attribute which encapsulates the numberofWeekToDisplay field of AttendanceUserSetup.
		/// Attribute is used to construct the columns when building the attendance page list
		/// </summary>
		public EntityAttribute NumberofWeeksToDisplayAttribute 
		{
			get
			{
				return this.numberofWeeksToDisplay;
			}
		}

		/// <summary>
		/// Returns attribute which encapsulates the includeMiddleName field of AttendanceUserSetup.
		/// Attribute is used to construct the columns when building the attendance page list
		/// </summary>
		public BoolAttribute IncludeMiddleNameColumnsAttribute 
		{
			get 
			{
				return includeMiddleName;
			}
		}

        public BoolAttribute IncludeMiddleNameSchoolLevelColumnsAttribute
        {
            get
            {
                return includeMiddleName_SchoolLevel;
            }
        }
        public StringAttribute SelectedUDFTypeAttribute
        {
            get
            {
                return this.selectedUDFType;
            }
        }
        public EntityCollectionAttribute UDFsAttribute
        {
            get
            {
                return this.udfs;
            }
        }

        public int StudentColumns
        {
            get
            {
                return studentColumns.Value;
            }
            set
            {
                studentColumns.Value = value;
            }
        }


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
        public bool IncludeMiddleNameSchoolLevel
        {
            get
            {
                return includeMiddleName_SchoolLevel.Value;
            }
            set
            {
                includeMiddleName_SchoolLevel.Value = value;
            }
        }

        public string SelectedUDFType
        {
            get
            {
                return this.selectedUDFType.Value;
            }
            set
            {
                this.selectedUDFType.Value = value;
            }
        }

        public UserDefinedFields UDFs
        {
            get
            {
                // The as cast returns null when udfs holds no UserDefinedFields instance.
                return this.udfs.Value as UserDefinedFields;
            }
            set
            {
                this.udfs.Value = value;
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
			// Checks only studentColumns, numberofWeeksToDisplay, includeMiddleName and udfs,
			// stopping at the first true; includeMiddleName_SchoolLevel and selectedUDFType are
			// not consulted.
			bool changed = studentColumns.Changed() || numberofWeeksToDisplay.Changed()  || 
                           includeMiddleName.Changed() || udfs.Changed();
			return changed;
		}

        /// <summary>
        /// Clears the change flags of all attributes
        /// </summary>
		public virtual void ClearChangeFlag()
		{
			// Clears five attributes: the four Changed checks plus includeMiddleName_SchoolLevel;
			// selectedUDFType is not included.
			studentColumns.ClearChangeFlag();
			numberofWeeksToDisplay.ClearChangeFlag();
			includeMiddleName.ClearChangeFlag();
            includeMiddleName_SchoolLevel.ClearChangeFlag();
            udfs.ClearChangeFlag();
        }

        /// <summary>
        /// Undo changes
        /// </summary>
		public void UndoChanges()
		{
			// Rolls back the same five attributes ClearChangeFlag clears.
			studentColumns.UndoChanges();
			numberofWeeksToDisplay.UndoChanges();
			includeMiddleName.UndoChanges();
            includeMiddleName_SchoolLevel.UndoChanges();
			udfs.UndoChanges();
		}
    }
}
