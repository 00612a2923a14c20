namespace SYMETRO.Entities
{
    using System.Collections;
    using System.Data;

    /// <summary>
    /// Used for storing the AcademicYears
    /// </summary>
    public class AcademicYearCache
    {
        /// <summary>
        /// the AcademicYears
        /// </summary>
        public static AcademicYears academicYears = new AcademicYears();

        /// <summary>
        /// academicYearsList
        /// </summary>
        static private EntityAttribute academicYearsList =
            new EntityAttribute(InformationDomainEnum.Unknown, new AbstractCollectionReference(GetAcademicYearsList));

        /// <summary>
        /// returns the AcademicYearsList
        /// </summary>
        static public EntityAttribute AcademicYearsListAttribute
        {
            get
            {
                return academicYearsList;
            }
        }

        /// <summary>
        /// Copies all cached academicYears into a new collection
        /// </summary>
        /// <returns></returns>
        static public AbstractCollection GetAcademicYearsList()
        {
            // A new collection is filled on every call, so each caller gets a snapshot that a
            // later Populate does not change.
            AbstractCollection academicYears2 = new AbstractCollection();

            foreach (AcademicYear academicYear in academicYears.Value)
            {
                ((IIDCodeDescriptionEntityCollection)academicYears2).Add(academicYear);
            }

            return academicYears2;
        }

        /// <summary>
        /// Replaces the cached AcademicYears
        /// </summary>
        /// <param name="dataTable">
        /// contains the Academic Year data 
        /// </param>
        public static void Populate(DataTable dataTable)
        {
            // The whole cache is replaced, not added to, and anyone holding the old collection
            // keeps the old years. The table must not be null, because the constructor reads its
            // rows.
            academicYears = new AcademicYears(dataTable);
        }

        /// <summary>
        /// Get the current academic year
        /// </summary>
        /// <returns>current academic year</returns>
        public AcademicYear ItemCurrent()
        {
            // An instance method that reads the static cache. It returns the first year flagged
            // current in table order, or null when none is.
            foreach (AcademicYear academicYear in academicYears.Value)
            {
                if (academicYear.Current)
                {
                    return academicYear;
                }
            }
            return null;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AcademicYearCache()
        {
        }
    }

    /// <summary>
    /// a list of AcademicYears
    /// </summary>
    [DataDictionary("")]
    public class AcademicYears : ListAttribute
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public AcademicYears()
            : base(InformationDomainEnum.Unknown)
        {
        }

        protected override System.Collections.IList createEmptyList()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataTable">
        /// data containing the academic year
        /// for this establishment
        /// </param>
        public AcademicYears(DataTable dataTable)
            : base(InformationDomainEnum.Unknown)
        {
            // One AcademicYear is made per row, in table order.
            foreach (DataRow row in dataTable.Rows)
            {
                Populate(row);
            }
        }

        /// <summary>
        /// Both Populate overloads append without checking for a year that is already present.
        /// </summary>
        public void Populate(DataRow dataRow)
        {
            Add(new AcademicYear(dataRow));
        }

        public void Populate(DataRowCollection dataRows)
        {
            foreach (DataRow row in dataRows)
            {
                Add(new AcademicYear(row));
            }
        }

        /// <summary>
        /// adds an AcademicYear to the AcademicYears collection
        /// </summary>
        /// <param name="year"></param>
        public void Add(AcademicYear year)
        {
            this.Value.Add(year);
        }
    }
}
