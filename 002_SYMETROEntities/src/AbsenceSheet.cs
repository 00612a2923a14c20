namespace SYMETRO.Entities
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;


    /// <summary>
    /// used for holding records from the sp_OMRAbsenceSheetNamesWithNames which is an
    /// sp used for producing the student names and details for the absence seet at the
    /// same time as filling out the sheet.
    /// </summary>
    public class AbsenceSheet
    {
        private IntegerAttribute groupID;
        private IntegerAttribute studentID;

        private StringAttribute admissionNumber;
        private StringAttribute surname;
        private StringAttribute legalsurname;
        private StringAttribute forename;
        private StringAttribute legalforename;
        private StringAttribute house;

        private StringAttribute gender;
        private StringAttribute boarder;
        private StringAttribute yearReg;

        private DateTimeAttribute dateOFBirth;

        private StringAttribute sessions;
        private StringAttribute missing;
        private StringAttribute startDate;
        private StringAttribute endDate;
        private StringAttribute startSession;
        private StringAttribute endSession;
        private IntegerAttribute sheetID;
        private IntegerAttribute rowNumber;
        private DateTimeAttribute sessionStart;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AbsenceSheet(DataRow row, InformationDomainEnum informationDomain)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Every attribute is created before any binding, because BindAttribute fills an
            // existing attribute. The attributes not bound below still need an instance for their
            // setters.
            this.groupID = new IntegerAttribute(1, informationDomain);
            this.studentID = new IntegerAttribute(1, informationDomain);
            this.dateOFBirth = new DateTimeAttribute(informationDomain);
            this.gender = new StringAttribute(1, 6, informationDomain);
            this.yearReg = new StringAttribute(1, 12, informationDomain);
            this.admissionNumber = new StringAttribute(1, 6, informationDomain);
            this.legalsurname = new StringAttribute(1, 60, informationDomain);
            this.legalforename = new StringAttribute(1, 60, informationDomain);
            this.surname = new StringAttribute(1, 60, informationDomain);
            this.forename = new StringAttribute(0, 60, informationDomain);
            this.house = new StringAttribute(1, 10, informationDomain);
            this.boarder = new StringAttribute(0, 60, informationDomain);
            this.sessions = new StringAttribute(informationDomain);
            this.missing = new StringAttribute(0, 60, informationDomain);
            // Start and end dates, start and end sessions, sheet ID and row number are not read
            // from the row. They stay unset until a caller assigns them through the setters.
            this.startDate = new StringAttribute(informationDomain);
            this.endDate = new StringAttribute(informationDomain);
            this.startSession = new StringAttribute(informationDomain);
            this.endSession = new StringAttribute(informationDomain);
            this.sheetID = new IntegerAttribute(informationDomain);
            this.rowNumber = new IntegerAttribute(informationDomain);
            this.sessionStart = new DateTimeAttribute(informationDomain);

            // Column names must match the result set exactly as written here.
            SqlBinding.BindAttribute(row, "PersonGroupID", this.groupID);
            SqlBinding.BindAttribute(row, "Person_ID", this.studentID);
            
            SqlBinding.BindAttribute(row, "AdNo", this.admissionNumber);
            // The columns map crosswise. "legalsurname" fills the legal surname and "Surname" the
            // preferred one. "forename" fills the legal forename and "chosen_forename" the
            // preferred one. Swapping these swaps what FullName and the comparer see.
            SqlBinding.BindAttribute(row, "legalsurname", this.legalsurname);
            SqlBinding.BindAttribute(row, "forename", this.legalforename);
            SqlBinding.BindAttribute(row, "Surname", this.surname);
            SqlBinding.BindAttribute(row, "chosen_forename", this.forename);
            SqlBinding.BindAttribute(row, "House_Name", this.house);
            SqlBinding.BindAttribute(row, "Gender", this.gender);
            SqlBinding.BindAttribute(row, "boarder", this.boarder);
            SqlBinding.BindAttribute(row, "DOB", this.dateOFBirth);
            SqlBinding.BindAttribute(row, "sessions", this.sessions);
            SqlBinding.BindAttribute(row, "missing", this.missing);
            SqlBinding.BindAttribute(row, "YearReg", this.yearReg);
            SqlBinding.BindAttribute(row, "SessionStart", this.sessionStart);
        }

        #region IntegerAttributes

        /// <summary>
        /// GroupIDAttribute
        /// </summary>
        public IntegerAttribute GroupIDAttribute
        {
            get
            {
                return this.groupID;
            }
        }

        /// <summary>
        /// StudentIDAttribute
        /// </summary>
        public IntegerAttribute StudentIDAttribute
        {
            get
            {
                return this.studentID;
            }
        }

        #endregion

        #region StringAttributes

        /// <summary>
        /// SurnameAttribute
        /// </summary>
        public StringAttribute SurnameAttribute
        {
            get
            {
                return this.surname;
            }
        }

        /// <summary>
        /// LegalSurnameAttribute
        /// </summary>
        public StringAttribute LegalSurnameAttribute
        {
            get
            {
                return this.legalsurname;
            }
        }

        /// <summary>
        /// LegalForenameAttribute
        /// </summary>
        public StringAttribute LegalForenameAttribute
        {
            get
            {
                return this.legalforename;
            }
        }

        /// <summary>
        /// ForenameAttribute
        /// </summary>
        public StringAttribute ForenameAttribute
        {
            get
            {
                return this.forename;
            }
        }

        /// <summary>
        /// AdmissionNumberAttribute
        /// </summary>
        public StringAttribute AdmissionNumberAttribute
        {
            get
            {
                return this.admissionNumber;
            }
        }

        #endregion

        #region OtherAttributes

        /// <summary>
        /// DateOFBirthAttribute
        /// </summary>
        public DateTimeAttribute DateOFBirthAttribute
        {
            get
            {
                return this.dateOFBirth;
            }
        }

        /// <summary>
        /// HouseAttribute
        /// </summary>
        public StringAttribute HouseAttribute
        {
            get
            {
                return this.house;
            }
        }

        /// <summary>
        /// GenderAttribute
        /// </summary>
        public StringAttribute GenderAttribute
        {
            get
            {
                return this.gender;
            }
        }

        /// <summary>
        /// BoarderAttribute
        /// </summary>
        public StringAttribute BoarderAttribute
        {
            get
            {
                return this.boarder;
            }
        }

        /// <summary>
        /// YearRegAttribute
        /// </summary>
        public StringAttribute YearRegAttribute
        {
            get
            {
                return this.yearReg;
            }
        }

        /// <summary>
        /// SessionsAttribute
        /// </summary>
        public StringAttribute SessionsAttribute
        {
            get
            {
                return this.sessions;
            }
        }

        /// <summary>
        /// missingAttribute
        /// </summary>
        public StringAttribute missingAttribute
        {
            get
            {
                return this.missing;
            }
        }

        /// <summary>
        /// StartDateAttribute
        /// </summary>
        public StringAttribute StartDateAttribute
        {
            get
            {
                return this.startDate;
            }
        }

        /// <summary>
        /// EndDateAttribute
        /// </summary>
        public StringAttribute EndDateAttribute
        {
            get
            {
                return this.endDate;
            }
        }

        /// <summary>
        /// StartSessionAttribute
        /// </summary>
        public StringAttribute StartSessionAttribute
        {
            get
            {
                return this.startSession;
            }
        }

        /// <summary>
        /// EndSessionAttribute
        /// </summary>
        public StringAttribute EndSessionAttribute
        {
            get
            {
                return this.endSession;
            }
        }

        /// <summary>
        /// SheetIDAttribute
        /// </summary>
        public IntegerAttribute SheetIDAttribute
        {
            get
            {
                return this.sheetID;
            }
        }

        /// <summary>
        /// RowNumberAttribute
        /// </summary>
        public IntegerAttribute RowNumberAttribute
        {
            get
            {
                return this.rowNumber;
            }
        }

        /// <summary>
        /// SessionStartAttribute
        /// </summary>
        public DateTimeAttribute SessionStartAttribute
        {
            get
            {
                return this.sessionStart;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// GroupID
        /// </summary>
        public int GroupID
        {
            get
            {
                return this.groupID.Value;
            }
        }

        /// <summary>
        /// StudentID
        /// </summary>
        public int StudentID
        {
            get
            {
                return this.studentID.Value;
            }
        }

        /// <summary>
        /// Surname
        /// </summary>
        public string Surname
        {
            get
            {
                return this.surname.Value;
            }
        }

        /// <summary>
        /// LegalSurname
        /// </summary>
        public string LegalSurname
        {
            get
            {
                return this.legalsurname.Value;
            }
        }

        /// <summary>
        /// Forename
        /// </summary>
        public string Forename
        {
            get
            {
                return this.forename.Value;
            }
        }

        /// <summary>
        /// LegalForename
        /// </summary>
        public string LegalForename
        {
            get
            {
                return this.legalforename.Value;
            }
        }

        /// <summary>
        /// AdmissionNumber
        /// </summary>
        public string AdmissionNumber
        {
            get
            {
                return this.admissionNumber.Value;
            }
        }

        /// <summary>
        /// DateOFBirth
        /// </summary>
        public DateTime DateOFBirth
        {
            get
            {
                return this.dateOFBirth.Value;
            }
        }

        /// <summary>
        /// House
        /// </summary>
        public string House
        {
            get
            {
                return this.house.Value;
            }
        }

        /// <summary>
        /// Gender
        /// </summary>
        public string Gender
        {
            get
            {
                return this.gender.Value;
            }
        }

        /// <summary>
        /// Boarder
        /// </summary>
        public string Boarder
        {
            get
            {
                return this.boarder.Value;
            }
        }

        /// <summary>
        /// YearReg
        /// </summary>
        public string YearReg
        {
            get
            {
                return this.yearReg.Value;
            }
        }

        /// <summary>
        /// Sessions
        /// </summary>
        public string Sessions
        {
            get
            {
                return this.sessions.Value;
            }
        }

        /// <summary>
        /// Missing
        /// </summary>
        public string Missing
        {
            get
            {
                return this.missing.Value;
            }
        }

        /// <summary>
        /// StartDate
        /// </summary>
        public string StartDate
        {
            get
            {
                return this.startDate.Value; 
            }
            set
            {
                this.startDate.Value = value;
            }
        }

        /// <summary>
        /// EndDate
        /// </summary>
        public string EndDate
        {
            get
            {
                return this.endDate.Value;
            }
            set
            {
                this.endDate.Value = value;
            }
        }

        /// <summary>
        /// StartSession
        /// </summary>
        public string StartSession
        {
            get
            {
                return this.startSession.Value;
            }
            set
            {
                this.startSession.Value = value;
            }
        }

        /// <summary>
        /// EndSession
        /// </summary>
        public string EndSession
        {
            get
            {
                return this.endSession.Value;
            }
            set
            {
                this.endSession.Value = value;
            }
        }

        /// <summary>
        /// SheetID
        /// </summary>
        public int SheetID
        {
            get
            {
                return this.sheetID.Value;
            }
            set
            {
                this.sheetID.Value = value;
            }
        }

        /// <summary>
        /// RowNumber
        /// </summary>
        public int RowNumber
        {
            get
            {
                return this.rowNumber.Value;
            }
            set
            {
                this.rowNumber.Value = value;
            }
        }

        /// <summary>
        /// SessionStart
        /// </summary>
        public DateTime SessionStart
        {
            get
            {
                return this.sessionStart.Value;
            }
        }


        /// <summary>
        /// gets the full name of the student, respecting the ATWSetup
        /// display name preferences.
        /// </summary> 
        public string FullName
        {
            get 
            {
                // join together the surname and forename
                StringBuilder fullName = new StringBuilder();
                // The preferred surname is used only when it is non-empty and the setup asks for
                // it. Otherwise the legal surname is used, or nothing if that is empty too.
                if (this.Surname != null && this.Surname.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredSurname)
                {
                    fullName.Append(this.Surname);
                }
                else if (this.LegalSurname != null && this.LegalSurname.Length > 0)
                {
                    fullName.Append(this.LegalSurname);
                }

                // The comma is always added, so with both surnames empty the name starts with ",".
                fullName.Append(",");

                if (this.Forename != null && this.Forename.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredForeName)
                {
                    // The space goes in only with a forename, so a pupil with no forename gives
                    // "Lee,". Example: preferred surname "Lee", legal surname "Leigh", legal
                    // forename "Sam", preferred surname turned off, gives "Leigh, Sam".
                    fullName.Append(" ");
                    fullName.Append(this.Forename);
                }
                else if (this.LegalForename != null && this.LegalForename.Length > 0)
                {
                    fullName.Append(" ");
                    fullName.Append(this.LegalForename);
                }

                return fullName.ToString();
            }
        }               

        #endregion
    }

    /// <summary>
    /// Implementing comparer for StudentSessions
    /// </summary>
    public class AbsenceSheetOrderComparer : IComparer
    {
        /// <summary>
        /// The order the student names should be sorted by, descending priority
        /// </summary>
        public enum OrderStudents
        {
            /// <summary>Year Group</summary>
            Year,
            /// <summary>Gender</summary>
            Gender,
            /// <summary>Date of Birth</summary>
            DOB,
            /// <summary>Name</summary>
            Name,
            /// <summary>LegalSurname</summary>
            LegalSurname,
            /// <summary>LegalForename</summary>
            LegalForename,
            /// <summary>Forename</summary>
            Forename,
            /// <summary>Surname</summary>
            Surname,
            /// <summary>Year group, ordered as Year</summary>
            YearGroup = Year,
            /// <summary>Preferred surname, ordered as Surname</summary>
            PreferredSurname = Surname,
            /// <summary>Preferred forename, ordered as Forename</summary>
            PreferredForename = Forename
        }

        /// <summary>
        /// Held by reference. Every entry must be an OrderStudents value, because the foreach casts
        /// each one and any other type throws InvalidCastException.
        /// </summary>
        private ArrayList arr;

        /// <summary>
        /// Create a new instance of <b>AbsenceSheetOrderComparer</b> which will
        /// use the array of order fields to compare two absencesheets
        /// </summary>
        /// <param name="orderFields">A array of <see cref="OrderStudents"/> for purposes of ordering</param>
        public AbsenceSheetOrderComparer(ArrayList orderFields)
        {
            arr = orderFields;
        }

        /// <summary>
        /// Compare 2 Absences.  Uses sort order as passed in during our construction 
        /// </summary>
        /// <param name="x">First AbsenceSheet</param>
        /// <param name="y">Second AbsenceSheet</param>
        /// <returns>-1, 0, or 1</returns>
        public int Compare(Object x, Object y)
        {
            // A null argument also fails the as-cast, so null gives ArgumentException, not
            // ArgumentNullException.
            AbsenceSheet studentX = x as AbsenceSheet;
            AbsenceSheet studentY = y as AbsenceSheet;

            if (studentX == null)
            {
                throw new ArgumentException("x does not inherit from AbsenceSheet.", "x");
            }

            if (studentY == null)
            {
                throw new ArgumentException("Y is does not inherit from AbsenceSheet.", "y");
            }

            int i = 0;

            // The loop runs over every entry but only compares while the result is still zero, so
            // the first field that differs decides. Name has no case and adds nothing.
            foreach (OrderStudents order in arr)
            {
                if (i == 0)
                {
                    // Each case calls CompareTo on the first sheet's value, so that value must be
                    // non-null for the chosen field.
                    switch (order)
                    {
                        case OrderStudents.Year:
                            // Year is compared as text with culture rules, so "10" sorts before
                            // "9".
                            i = studentX.YearReg.CompareTo(studentY.YearReg);
                            break;
                        case OrderStudents.Gender:
                            i = studentX.Gender.CompareTo(studentY.Gender);
                            break;
                        case OrderStudents.DOB:
                            i = studentX.DateOFBirth.CompareTo(studentY.DateOFBirth);
                            break;
                        case OrderStudents.Surname:
                            i = studentX.Surname.CompareTo(studentY.Surname);
                            break;
                        case OrderStudents.LegalSurname:
                            i = studentX.LegalSurname.CompareTo(studentY.LegalSurname);
                            break;
                        case OrderStudents.Forename:
                            i = studentX.Forename.CompareTo(studentY.Forename);
                            break;
                        case OrderStudents.LegalForename:
                            i = studentX.LegalForename.CompareTo(studentY.LegalForename);
                            break;
                    }
                }
            }
            // Full name and then session start break any remaining tie, so one pupil's rows come
            // out in session-start order.
            if (i == 0)
                i = studentX.FullName.CompareTo(studentY.FullName);

            if (i == 0)
                i = studentX.SessionStart.CompareTo(studentY.SessionStart);

            return i;
        }
    }

    /// <summary>
    /// This is a collection class for all the records extracted from the 
    /// the sp_OMRAbsenceSheetNamesWithNames stored procedure which is 
    /// used for populating the Absence Sheet i.e Paper OMR.
    /// </summary>
    public class AbsenceSheets : AbstractCollection
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public AbsenceSheets()
        {
        }

        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="data">
        /// data table containing the attendees absence session data for a 
        /// period of time. This is retrieved by the 
        /// Attendance.GetOMRAbsenceSheetNamesWithNamesTable method
        /// </param>
        /// <param name="informationDomain">information domain of the data</param>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // One AbsenceSheet is made per row, in table order. Rows are appended, so calling
            // twice holds each row twice, and an empty table adds nothing.
            foreach (DataRow row in data.Rows)
            {
                AbsenceSheet absenceSheet = new AbsenceSheet(row, informationDomain);
                this.InnerList.Add(absenceSheet);
            }
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="absenceSheet">absenceSheet</param>
        /// <returns>index of the item added</returns>
        public int Add(AbsenceSheet absenceSheet)
        {
            return this.InnerList.Add(absenceSheet);
        }
   
        /// <summary>
        /// Returns the Absencesheet which exists in row <i>row</i> sheetID <i>sheetID</i>.  Returns null if no match.
        /// </summary>
        /// <param name="sheetID">The SheetId to match</param>
        /// <param name="row">The Row to match</param>
        /// <param name="groupID">The current group reference ID</param>
        /// <returns>AbsenceSheet or Null</returns>
        public AbsenceSheet OMRAbsenceSheetRow(int sheetID, int row, int groupID)
        {
            // A linear scan returning the first sheet that matches all three keys, or null.
            // SheetID and RowNumber are not read from the row, so a match depends on those values
            // having been assigned afterwards.
            foreach (AbsenceSheet absenceSheet in this.InnerList)
            {
                if (absenceSheet.SheetID == sheetID &&
                    absenceSheet.RowNumber == row &&
                    absenceSheet.GroupID == groupID)
                {
                    return absenceSheet;
                }
            }

            return null;
        }

        /// <summary>
        /// Indexer for getting hold of an AbsenceSheet object from the collection
        /// </summary>
        public AbsenceSheet this[int index]
        {
            get
            {
                return (AbsenceSheet)InnerList[index];
            }
        }

        /// <summary>
        /// Sorts using the supplied comparer
        /// </summary>
        /// <param name="studentOrderComparer"></param>
        public void Sort(IComparer studentOrderComparer)
        {
            // ArrayList.Sort is unstable, so items the comparer calls equal may change places.
            this.InnerList.Sort(studentOrderComparer);
        }
    }
}
