namespace SYMETRO.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;


    #region AbsencesTier

    /// <summary>
    /// Strongly typed collection of Absence Analysis details records
    /// for use in the Absence Analysis reports
    /// </summary>
    public class AbsencesTier : IList<AbsenceTier>
    {
        /// <summary>
        /// internal List
        /// </summary>
        private readonly List<AbsenceTier> _list = new List<AbsenceTier>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AbsencesTier(DataTable data)
        {
            // Building from a table runs Populate, so a null table throws ArgumentNullException
            // from the constructor.
            this.Populate(data);
        }

        /// <summary>
        /// Populate method
        /// </summary>
        /// <param name="data">DataTable</param>
        public void Populate(DataTable data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Rows are appended in table order. Calling Populate again adds every row a second
            // time.
            foreach (DataRow row in data.Rows)
            {
                this.Add(new AbsenceTier(row));
            }
        }

        #region IList<AbsenceTier>

        /// <summary>
        /// Index of
        /// </summary>
        /// <param name="item">Item to compare</param>
        /// <returns>Integer</returns>
        public int IndexOf(AbsenceTier item)
        {
            // AbsenceTier does not override Equals, so IndexOf, Contains and Remove match only the
            // same instance. A tier built from an identical row is not found.
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="item">Item to insert</param>
        public void Insert(int index, AbsenceTier item)
        {
            _list.Insert(index, item);
        }

        /// <summary>
        /// Remove at index
        /// </summary>
        /// <param name="index">Index</param>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        /// <summary>
        /// Indexer of AbsenceTier
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>AbsenceTier</returns>
        public AbsenceTier this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                _list[index] = value;
            }
        }

        #endregion

        #region IEnumerable<AbsenceTier> Members

        /// <summary>
        /// returns the enumerator
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<AbsenceTier> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// returns the non-generic enumerator
        /// </summary>
        /// <returns>IEnumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator hands back the generic one, so both walk the same list.
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection<AbsenceTier> Members

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="item">Item</param>
        public void Add(AbsenceTier item)
        {
            _list.Add(item);
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Contains
        /// </summary>
        /// <param name="item">Item to check</param>
        /// <returns>True or False</returns>
        public bool Contains(AbsenceTier item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copy To
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="arrayIndex">Array Index</param>
        public void CopyTo(AbsenceTier[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Count
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Is Read Only
        /// </summary>
        public bool IsReadOnly
        {
            // Always writable: Add, Insert, Remove, Clear and the indexer setter all change the
            // list.
            get { return false; }
        }

        /// <summary>
        /// Remove Item
        /// </summary>
        /// <param name="item">Item to remove</param>
        /// <returns>True or False</returns>
        public bool Remove(AbsenceTier item)
        {
            return _list.Remove(item);
        }

        /// <summary>
        /// Sort Method
        /// </summary>
        /// <param name="comparer">Comparer</param>
        public void Sort(IComparer<AbsenceTier> comparer)
        {
            // List.Sort is unstable. With a null comparer the default one uses
            // AbsenceTier.CompareTo, which is an ordinal sort by name.
            _list.Sort(comparer);
        }
        #endregion
    }

    #endregion

    #region AbsencesTierTotals

    /// <summary>
    /// Stongly Typed collection of Absence Analysis details records
    /// for use in Absence Analysis reports
    /// </summary>
    public class AbsencesTierTotals : IList<AbsenceTierTotals>
    {
        /// <summary>
        /// internal List
        /// </summary>
        private readonly List<AbsenceTierTotals> _list = new List<AbsenceTierTotals>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AbsencesTierTotals(DataTable data)
        {
            // As with AbsencesTier, a null table throws ArgumentNullException from the
            // constructor.
            this.Populate(data);
        }

        /// <summary>
        /// Populate method
        /// </summary>
        /// <param name="data">DataTable</param>
        public void Populate(DataTable data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Rows are appended in table order, so a second call duplicates every row.
            foreach (DataRow row in data.Rows)
            {
                this.Add(new AbsenceTierTotals(row));
            }
        }

#region IList<AbsenceTierTotals>

        /// <summary>
        /// Index of
        /// </summary>
        /// <param name="item">Item to compare</param>
        /// <returns>Integer</returns>
        public int IndexOf(AbsenceTierTotals item)
        {
            // AbsenceTierTotals does not override Equals, so IndexOf, Contains and Remove match
            // only the same instance.
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="item">Item to insert</param>
        public void Insert(int index, AbsenceTierTotals item)
        {
            _list.Insert(index, item);
        }

        /// <summary>
        /// Remove at index
        /// </summary>
        /// <param name="index">Index</param>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        /// <summary>
        /// Indexer of AbsenceTierTotals
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>AbsenceTierTotals</returns>
        public AbsenceTierTotals this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                _list[index] = value;
            }
        }

#endregion

#region IEnumerable<AbsenceTierTotals> Members

        /// <summary>
        /// returns the enumerator
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<AbsenceTierTotals> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

#endregion

#region IEnumerable Members

        /// <summary>
        /// returns the non-generic enumerator
        /// </summary>
        /// <returns>IEnumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

#endregion

#region ICollection<AbsenceTierTotals> Members

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="item">Item</param>
        public void Add(AbsenceTierTotals item)
        {
            _list.Add(item);
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Contains
        /// </summary>
        /// <param name="item">Item to check</param>
        /// <returns>True or False</returns>
        public bool Contains(AbsenceTierTotals item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copy To
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="arrayIndex">Array Index</param>
        public void CopyTo(AbsenceTierTotals[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Count
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Is Read Only
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Remove Item
        /// </summary>
        /// <param name="item">Item to remove</param>
        /// <returns>True or False</returns>
        public bool Remove(AbsenceTierTotals item)
        {
            return _list.Remove(item);
        }

        /// <summary>
        /// Sort Method
        /// </summary>
        /// <param name="comparer">Comparer</param>
        public void Sort(IComparer<AbsenceTierTotals> comparer)
        {
            // AbsenceTierTotals implements no IComparable. A null comparer therefore makes
            // List.Sort throw InvalidOperationException once two items must be compared.
            _list.Sort(comparer);
        }
        #endregion
    }

    #endregion

    #region AbsenceTier

    /// <summary>
    /// Strongly typed Analysis class for use in the Absence Analysis reports
    /// </summary>
    public class AbsenceTier : IComparable
    {
        #region Fields
        /// <summary>
        /// Each field is tagged with the information domain of what it holds, such as basic
        /// details, free school meals, SEN, in care, ethnicity or attendance. All of them are
        /// marked Required.
        /// </summary>
        private readonly StringAttribute _name = new StringAttribute(InformationDomainEnum.StudentBasicDetails) { Required = true };
        private readonly StringAttribute _gender = new StringAttribute(InformationDomainEnum.StudentBasicDetails) { Required = true };
        private readonly StringAttribute _fsm = new StringAttribute(InformationDomainEnum.StudentFreeSchoolMeals) { Required = true };
        private readonly StringAttribute _sen = new StringAttribute(InformationDomainEnum.StudentSEN) { Required = true };
        private readonly StringAttribute _lookedAfter = new StringAttribute(InformationDomainEnum.StudentInCare) { Required = true };
        private readonly StringAttribute _ethinicity = new StringAttribute(InformationDomainEnum.StudentEthnicity) { Required = true };
        private readonly StringAttribute _yearGroup = new StringAttribute(InformationDomainEnum.StudentBasicDetails) { Required = true };
        private readonly StringAttribute _regGroup = new StringAttribute(InformationDomainEnum.StudentBasicDetails) { Required = true };
        private readonly DoubleAttribute _percentSessionsMissed = new DoubleAttribute(InformationDomainEnum.StudentAttendance) { Required = true };
        private readonly IntegerAttribute _numberSessionsMissed = new IntegerAttribute(InformationDomainEnum.StudentAttendance) { Required = true };
        private readonly IntegerAttribute _possibleSessions = new IntegerAttribute(InformationDomainEnum.StudentAttendance) { Required = true };
        private readonly IntegerAttribute _tierid = new IntegerAttribute(InformationDomainEnum.StudentAttendance) { Required = true };
        #endregion

        #region Public Properties
        /// <summary>
        /// Free School Meals
        /// </summary>
        public string FSM { get { return _fsm.Value; } }

        /// <summary>
        /// Special Educational Needs
        /// </summary>
        public string SEN { get { return _sen.Value; } }

        /// <summary>
        /// Looked After
        /// </summary>
        public string LookedAfter { get { return _lookedAfter.Value; } }

        /// <summary>
        /// Ethinicity
        /// </summary>
        public string Ethinicity { get { return _ethinicity.Value; } }        

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get { return _name.Value; } }

        /// <summary>
        /// Gender
        /// </summary>
        public string Gender { get { return _gender.Value; } }

        /// <summary>
        /// YearGroup
        /// </summary>
        public string YearGroup { get { return _yearGroup.Value; } }

        /// <summary>
        /// RegGroup
        /// </summary>
        public string RegGroup { get { return _regGroup.Value; } }

        /// <summary>
        /// PercentSessionMissed
        /// </summary>
        public double PercentSessionsMissed { get { return _percentSessionsMissed.Value; } }

        /// <summary>
        /// Number of Sessions missed
        /// </summary>
        public int NumberSessionsMissed { get { return _numberSessionsMissed.Value; } }

        /// <summary>
        /// Number of Possible Sessions
        /// </summary>
        public int PossibleSessions { get { return _possibleSessions.Value; } }

        /// <summary>
        /// Tier ID
        /// </summary>
        public int TierId { get { return _tierid.Value; } }
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AbsenceTier(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            Populate(row);
        }
	
        /// <summary>
        /// Populate Method
        /// </summary>
        /// <param name="row">DataRow</param>
        private void Populate(DataRow row)
        {
            // Column names must match the tier result set exactly as written, including
            // "ethinicity".
            SqlBinding.BindAttribute(row, "tier_id", _tierid);
            SqlBinding.BindAttribute(row, "Name", _name);
            SqlBinding.BindAttribute(row, "gender", _gender);
            SqlBinding.BindAttribute(row, "is_FSM_present", _fsm);
            SqlBinding.BindAttribute(row, "is_SEN_present", _sen);
            SqlBinding.BindAttribute(row, "is_looked_after", _lookedAfter);
            SqlBinding.BindAttribute(row, "ethinicity", _ethinicity);
            SqlBinding.BindAttribute(row, "YearGroup", _yearGroup);
            SqlBinding.BindAttribute(row, "RegGroup", _regGroup);
            SqlBinding.BindAttribute(row, "percent_missed", _percentSessionsMissed);
            SqlBinding.BindAttribute(row, "sessions_missed", _numberSessionsMissed);
            SqlBinding.BindAttribute(row, "possible_sessions", _possibleSessions);      
        }

        /// <summary>
        /// Comparator
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>int</returns>
        public int CompareTo(object obj)
        {
            // obj must be a non-null AbsenceTier. Another type throws InvalidCastException, and a
            // null fails when Name is read.
            AbsenceTier comparedTo = (AbsenceTier)obj;

            // The sort is ordinal and case-sensitive: "Zed" sorts before "abe", because upper-case
            // letters have lower code points. A null Name sorts before any string.
            return String.CompareOrdinal(this.Name, comparedTo.Name);
        }
    }

    #endregion

    #region AbsenceTierReportParams
    /// <summary>
    /// Contains Additional Report Parameters
    /// </summary>
    public class AbsenceTierReportParams : ATWReportParams
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public AbsenceTierReportParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
        }

        /// <summary>
        /// creates attributes
        /// </summary>
        /// <param name="informationDomain"></param>
        protected override void createAttributes(InformationDomainEnum informationDomain)
        {
            // The base attributes are made first. pupilsWithNoAbsence is assigned only here, so
            // both of its properties rely on this override having run.
            base.createAttributes(informationDomain);
            this.pupilsWithNoAbsence = new BoolAttribute(InformationDomainEnum.Unknown);            
        }

        /// <summary>
        /// Show pupils who have not missed any sessions and are in the cohort
        /// </summary>
        public bool PupilsWithNoAbsence
        {
            get { return this.pupilsWithNoAbsence.Value; }
            set { this.pupilsWithNoAbsence.Value = value; }
        }

        /// <summary>
        /// Show pupils who miss no sessions
        /// </summary>
        public BoolAttribute PupilsWithNoAbsenceAttribute
        {
            get { return this.pupilsWithNoAbsence; }
        }

        private BoolAttribute pupilsWithNoAbsence;
    }    
    #endregion

    #region AbsenceTierTotals
    /// <summary>
    /// Class that contains the Absence Tier Totals
    /// </summary>
    public class AbsenceTierTotals
    {
        #region private member variables
        private readonly IntegerAttribute _tierId = new IntegerAttribute(InformationDomainEnum.Unknown);
        private readonly StringAttribute _tierName = new StringAttribute(InformationDomainEnum.Unknown);
        private readonly DoubleAttribute _percentOfStudentsInAbsenceTier = new DoubleAttribute(InformationDomainEnum.Unknown);
        private readonly IntegerAttribute _noOfStudentsInAbsenceTier = new IntegerAttribute(InformationDomainEnum.Unknown);
        private readonly DoubleAttribute _percentOfStudentsInAbsenceTierAndFSM = new DoubleAttribute(InformationDomainEnum.StudentSEN);
        private readonly IntegerAttribute _noOfStudentsInAbsenceTierAndFSM = new IntegerAttribute(InformationDomainEnum.StudentFreeSchoolMeals);
        private readonly DoubleAttribute _percentOfStudentsInAbsenceTierAndSEN = new DoubleAttribute(InformationDomainEnum.StudentSEN);
        private readonly IntegerAttribute _noOfStudentsInAbsenceTierAndSEN = new IntegerAttribute(InformationDomainEnum.StudentSEN);
        private readonly IntegerAttribute _noOfStudentsInCohort = new IntegerAttribute(InformationDomainEnum.Unknown);
        #endregion

        #region public properties TierId, TierName, PercentOfStudentsInAbsenceTier, NoOfStudentsInAbsenceTier,PercentOfStudentsInAbsenceTierAndFSM,NoOfStudentsInAbsenceTierAndFSM,PercentOfStudentsInAbsenceTierAndSEN,NoOfStudentsInAbsenceTierAndSEN
        /// <summary>
        /// TierId
        /// </summary>
        public int TierId
        {
            get { return _tierId.Value; }
        }

        /// <summary>
        /// TierName
        /// </summary>
        public string TierName 
        {
            get { return _tierName.Value; }
        }

        /// <summary>
        /// PercentOfStudentsInAbsenceTier
        /// </summary>
        public double PercentOfStudentsInAbsenceTier
        {
            get { return _percentOfStudentsInAbsenceTier.Value; }
        }

        /// <summary>
        /// NoOfStudentsInAbsenceTier
        /// </summary>
        public int NoOfStudentsInAbsenceTier
        {
            get { return _noOfStudentsInAbsenceTier.Value; }
        }

        /// <summary>
        /// PercentOfStudentsInAbsenceTierAndFSM
        /// </summary>
        public double PercentOfStudentsInAbsenceTierAndFSM
        {
            get { return _percentOfStudentsInAbsenceTierAndFSM.Value; }
        }

        /// <summary>
        /// NoOfStudentsInAbsenceTierAndFSM
        /// </summary>
        public int NoOfStudentsInAbsenceTierAndFSM
        {
            get { return _noOfStudentsInAbsenceTierAndFSM.Value; }
        }

        /// <summary>
        /// PercentOfStudentsInAbsenceTierAndSEN
        /// </summary>
        public double PercentOfStudentsInAbsenceTierAndSEN
        {
            get { return _percentOfStudentsInAbsenceTierAndSEN.Value; }
        }

        /// <summary>
        /// NoOfStudentsInAbsenceTierAndSEN
        /// </summary>
        public int NoOfStudentsInAbsenceTierAndSEN
        {
            get { return _noOfStudentsInAbsenceTierAndSEN.Value; }
        }

        /// <summary>
        /// NoOfStudentsInCohort
        /// </summary>
        public int NoOfStudentsInCohort
        {
            get { return _noOfStudentsInCohort.Value; }
        }
        #endregion     

        /// <summary>
        /// Populates the object
        /// </summary>
        /// <param name="row">Data Row</param>
        public AbsenceTierTotals(DataRow row)  
        {
            // Each value comes from the column named here, and the names must match the totals
            // result set.
            SqlBinding.BindAttribute(row, "tier_id", _tierId);
            SqlBinding.BindAttribute(row, "tier_name", _tierName);
            SqlBinding.BindAttribute(row, "percent_of_students_in_absence_tier", _percentOfStudentsInAbsenceTier); 
            SqlBinding.BindAttribute(row, "no_of_students_in_absence_tier", _noOfStudentsInAbsenceTier); 
            SqlBinding.BindAttribute(row, "percent_of_students_in_absence_tier_and_FSM", _percentOfStudentsInAbsenceTierAndFSM); 
            SqlBinding.BindAttribute(row, "no_of_students_in_absence_tier_and_FSM", _noOfStudentsInAbsenceTierAndFSM); 
            SqlBinding.BindAttribute(row, "percent_of_students_in_absence_tier_and_SEN", _percentOfStudentsInAbsenceTierAndSEN);
            SqlBinding.BindAttribute(row, "no_of_students_in_absence_tier_and_SEN", _noOfStudentsInAbsenceTierAndSEN);
            SqlBinding.BindAttribute(row, "no_of_students_in_cohort", _noOfStudentsInCohort);                                              
        }
    }    
    #endregion
}
