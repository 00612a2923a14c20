/*
 * Holds a set of lesson attendance marks loaded from data rows, records which of them have pending
 * edits, and builds the grid cell objects the marks are shown through. StudentLessonMarks sets
 * itself as the change callback of each mark it creates in Populate. Edits therefore flow back
 * into its changes list, which UndoChanges, CommitChanges, the invalid-code reports and
 * SerializeChanges all read. StudentLessonViewMark wraps a single lesson or session mark as one
 * grid cell and hands out the wrapped mark's attribute objects. StudentLessonViewMarks numbers
 * those cells in order and indexes them by person, row and column for lookup.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;



namespace SYMETRO.Entities
{
    #region Student Lesson Marks Collection
    /// <summary>
    /// The base is read-only, so public adding goes through Populate and Add. The list of marks and
    /// the list of pending changes are kept apart, and a mark sits in changes only while it reports
    /// itself changed.
    /// </summary>
    public class StudentLessonMarks : ReadOnlyCollectionBase, IMarks, IDisposable
    {
        /// <summary>
        /// Marks with pending edits. markChanged keeps this list free of duplicates, and
        /// UndoChanges and CommitChanges empty it. The Changes property returns this same list.
        /// </summary>
        private ArrayList changes = new ArrayList();
        /// <summary>
        /// Passed on to every mark that Populate creates.
        /// </summary>
        private InformationDomainEnum informationDomain;

        public StudentLessonMarks(InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
        }

        /// <summary>
        /// Populates the marks collection from a datatable
        /// </summary>
        /// <param name="data">
        /// The data table to populate from
        /// </param>
        public void Populate(DataTable data)
        {
            // A null table throws, while an empty one leaves the collection unchanged.
            if (data == null)
                throw new ArgumentNullException("data");

            StudentLessonMark lessonMark;

            foreach (DataRow row in data.Rows)
            {
                // Each mark gets markChanged as its callback, which is how later edits to it reach
                // the changes list. Add gives no callback to the marks passed to it.
                lessonMark = new StudentLessonMark(row, new MarkChangedCallBack(markChanged), informationDomain);
                // Committed before it joins the list, so the values just bound from the row start
                // as the mark's committed state rather than as an edit.
                lessonMark.CommitChanges();
                InnerList.Add(lessonMark);
                lessonMark = null;
            }
        }
        public StudentLessonMark this[int index]
        {
            get
            {
                // Throws ArgumentOutOfRangeException for an index outside the list, and
                // InvalidCastException if the entry is not a StudentLessonMark.
                return (StudentLessonMark)InnerList[index];
            }
        }

        /// <summary>
        /// No null or duplicate check is made, and no change callback is attached, so this
        /// collection does not track edits to the added mark unless something else wired it.
        /// </summary>
        public void Add(StudentLessonMark lessonMark)
        {
            InnerList.Add(lessonMark);
        }

        public int IndexOf(StudentLessonMark lessonMark)
        {
            // Matches by Equals and returns -1 when the mark is absent.
            return InnerList.IndexOf(lessonMark);
        }

        /// <summary>
        /// Indexer that returns the marks a particular attendee has attended 
        /// </summary>
        public StudentLessonMarks this[ATWAttendee attendee]
        {
            get
            {
                // The subset is always created with the SYMETRO information domain, whatever domain
                // this collection has. It holds the same mark objects, but its own change list
                // starts empty and stays so.
                StudentLessonMarks attendeeCollection = new StudentLessonMarks(InformationDomainEnum.INFDOMAIN_SYMETRO);

                // Linear scan. The result keeps this list's order and is an empty collection, not
                // null, when the attendee has no marks.
                foreach (StudentLessonMark mark in InnerList)
                {
                    if (attendee.StudentIDAttribute.Value == mark.PersonID)
                    {
                        attendeeCollection.Add(mark);
                    }
                }
                return attendeeCollection;
            }
        }

        public ATWLessonMark this[int _eventInstanceId, int _personId]
        {
            get
            {
                // Returns the first mark matching both the event instance and the person, cast to
                // ATWLessonMark, or null if none; a later mark for the same pair is never reached.
                foreach (var mark in InnerList.Cast<StudentLessonMark>())
                {
                    if (_eventInstanceId == mark.EventInstanceID && _personId == mark.PersonID)
                    {
                        ATWLessonMark _mark = (ATWLessonMark)mark;
                        return _mark;
                    }
                }
                return null;
            }
        }

        #region IMarks Members

        /// <summary>
        /// Explicit IMarks view of the positional indexer, returning the same object typed as
        /// MarkBase.
        /// </summary>
        MarkBase IMarks.this[int index]
        {
            get
            {
                return (StudentLessonMark)InnerList[index];
            }
        }

        int IMarks.IndexOf(MarkBase mark)
        {
            return InnerList.IndexOf(mark);
        }
        #endregion

        /// <summary>
        /// Callback each mark invokes when its state changes. Changed true adds the mark once, and
        /// Changed false removes it, so a mark whose edits are undone drops out of the pending
        /// list. Membership uses Contains, that is Equals on the mark.
        /// </summary>
        protected void markChanged(MarkBase mark)
        {
            if (mark.Changed == true)
            {
                if (!(changes.Contains(mark)))
                    changes.Add(mark);
            }
            else
            {
                if (changes.Contains(mark))
                    changes.Remove(mark);
            }
        }

        /// <summary>
        /// Asks every pending mark to undo, then empties the list. CommitChanges below does the
        /// same with commit, and either way Changed() is false afterwards.
        /// </summary>
        public void UndoChanges()
        {
            foreach (MarkBase mark in changes)
            {
                mark.UndoChanges();
            }
            changes.Clear();
        }

        public void CommitChanges()
        {
            foreach (MarkBase mark in changes)
            {
                mark.CommitChanges();
            }
            changes.Clear();
        }

        /// <summary>
        /// Callers get the live list, so anything they add or remove changes what CommitChanges and
        /// SerializeChanges act on.
        /// </summary>
        public ArrayList Changes { get { return changes; } }

        public bool Changed()
        {
            // True when at least one mark has pending edits.
            return (changes.Count > 0);
        }

        // return the list of invalid marks from the changes (used for error messaging)
        public string ListofInvalidcode()
        {
            // The HashSet keeps each code once. For example, pending invalid marks X, X and Y give
            // a string holding X and Y separated by a comma. Valid marks are skipped, and no
            // invalid ones gives an empty string.
            HashSet<string> string_list = new HashSet<string>();
            foreach (MarkBase mark in changes.Cast<MarkBase>().Where(mark => !mark.Valid()))
            {
                // Find if marks are invalid
                string_list.Add(mark.Mark.ToString());
            }
            if (string_list.Count() > 0)
            {
                return string.Join(",", string_list);
            }
            else
            {
                return string.Empty;
            }
        }
        // validate the change values against the Statutory Comment Required flag
        public string ListofInvalidStatutorycode()
        {
            // Collects the codes of pending marks whose code needs a statutory comment while
            // StatComments is null or empty. Duplicates collapse as in ListofInvalidcode, and an
            // empty string means none.
            HashSet<string> string_list = new HashSet<string>();
            foreach (MarkBase mark in changes)
            {
                if (mark.IsStatCommentRequired(mark.Mark)
                      && string.IsNullOrEmpty(mark.StatComments))
                {
                    string_list.Add(mark.Mark.ToString());
                }
            }
            if (string_list.Count() > 0)
            {
                return string.Join(",", string_list);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Build up a xml representation of the changes
        /// </summary>
        /// <returns>bool true if xml valid else false if it is empty due to changes being invalid</returns>
        public bool SerializeChanges(SYMETROXmlDocument marksXMLDoc)
        {
            // Adds a new data root to the given document, so the document must not already have a
            // document element. XmlDocument allows only one, and AppendChild would throw.
            XmlNode xmlRoot = marksXMLDoc.CreateElement("data");
            marksXMLDoc.AppendChild(xmlRoot);

            foreach (MarkBase mark in changes)
            {
                // Each valid pending mark becomes one child element. Every pending entry must be a
                // StudentLessonMark, or the cast throws.
                if (mark.Valid())
                {
                    marksXMLDoc.DocumentElement.AppendChild(
                             ((StudentLessonMark)mark).ToXml(marksXMLDoc));
                }
                else
                {
                    // The first invalid mark wipes everything appended so far and stops, leaving
                    // an empty data element in the document. With no pending marks the method
                    // returns true, and the root is likewise empty.
                    marksXMLDoc.DocumentElement.RemoveAll();
                    return false;
                }
            }
            return true;
        }

        public void Clear()
        {
            // Empties the marks but not the changes list.
            InnerList.Clear();
        }

        #region IDisposable Members

        /// <summary>
        /// Reached through an IDisposable reference, such as a using block. Like Clear, it leaves
        /// changes untouched.
        /// </summary>
        void IDisposable.Dispose()
        {
            InnerList.Clear();
        }

        #endregion 
    }
    #endregion

    #region Student Lesson View Mark Class
    /// <summary>
    /// One grid cell wrapping either a lesson mark or a session mark. Each constructor rejects a
    /// null mark, row or column, so exactly one of the two mark fields is set and the other stays
    /// null. The attribute properties below try the session mark first, then the lesson mark.
    /// </summary>
    public class StudentLessonViewMark : IGridCellAttributes
    {
        private StudentLessonMark lessonMark;
        private StudentSessionMark sessionMark;
        private PeriodType perType;
        private StudentMarksRow row;
        private StudentLessonMarkColumn col;
        /// <summary>
        /// Cell ID supplied by the owning collection, held as an attribute so the grid can read it
        /// through IDAttribute.
        /// </summary>
        private IntegerAttribute markID;

        public StudentLessonViewMark(StudentLessonMark lessonMark, PeriodType perType, StudentMarksRow row, StudentLessonMarkColumn col
            , int markID)
        {
            if (lessonMark == null)
                throw new ArgumentNullException("lessonMark");

            if (row == null)
                throw new ArgumentNullException("row");

            if (col == null)
                throw new ArgumentNullException("col");

            this.lessonMark = lessonMark;
            this.perType = perType;
            this.row = row;
            this.col = col;
            this.markID = new IntegerAttribute(1, InformationDomainEnum.INFDOMAIN_SYMETRO);
            this.markID.Value = markID;
        }

        public StudentLessonViewMark(StudentSessionMark sessionMark, PeriodType perType, StudentMarksRow row, StudentLessonMarkColumn col
            , int markID)
        {
            if (sessionMark == null)
                throw new ArgumentNullException("sessionMark");

            if (row == null)
                throw new ArgumentNullException("row");

            if (col == null)
                throw new ArgumentNullException("col");

            this.sessionMark = sessionMark;
            this.perType = perType;
            this.row = row;
            this.col = col;
            this.markID = new IntegerAttribute(1, InformationDomainEnum.INFDOMAIN_SYMETRO);
            this.markID.Value = markID;
        }

        public StudentLessonMark ATWLessonMark { get { return lessonMark; } }
            // added to ensure grouping marks does not interfere with the normal attendance marks
        public StudentSessionMark ATWSessionMark { get { return sessionMark; } }

        #region IGridCellAttributes Members

        public bool Blank { get { return false; }}

        public IntegerAttribute ColumnIDAttribute
        {
            get {
                // The column ID comes from the column object passed in, not from the mark.
                return col.IDAttribute;
             }
        }

        public bool isReadOnly
        {
            get 
            {
                // Read-only only when the period type matches the wrapped mark and that mark is
                // read-only. For example, a lesson mark wrapped with PeriodType.SESSION is
                // reported editable whatever its own flag.
                bool readOnly = false;

                if (perType == PeriodType.SESSION && sessionMark != null && sessionMark.ReadOnly)
                    readOnly = true;
                else if (perType == PeriodType.LESSON && lessonMark != null && lessonMark.ReadOnly)
                    readOnly = true;

                return readOnly;
            }
        }

        /// <summary>
        /// This is interfaced with the UI so the mark attributes can be changed for grid collection.        
        /// </summary>
        public StringAttribute AttendanceMark 
        {
            get 
            {
                // Hands out the mark's own attribute object, so the grid works on the mark's
                // attribute itself. The setter ignores assigned values, as do the setters of the
                // properties below.
                if (sessionMark != null)
                    return sessionMark.MarkAttribute;
                else if (lessonMark != null)
                    return lessonMark.MarkAttribute;

                // Not reached through the constructors, which always set one of the two marks.
                return null;
            }
            set { }
        }

        /// <summary>
        /// This is used to transfer the mark from the controller, then back to the
        /// setter in the service. The coding for the mark uses this so it can display the
        /// text easily
        /// </summary>
        public StringAttribute BestqualityMark
        {
            get
            {
                if (sessionMark != null)
                    return sessionMark.BestQualityMarkAttribute;
                else if (lessonMark != null)
                    return lessonMark.BestQualityMarkAttribute;

                return null;
            }
            set { }
        }

        public IntegerAttribute MinutesLate 
        {
            get 
            {
                if (sessionMark != null)
                    return sessionMark.MinutesLateAttribute;
                else if (lessonMark != null)
                    return lessonMark.MinutesLateAttribute;

                return null;
            }
            set { }
        }

        public StringAttribute Comments 
        {
            get 
            {
                if (sessionMark != null)
                    return sessionMark.CommentsAttribute;
                else if (lessonMark != null)
                    return lessonMark.CommentsAttribute;

                return null;
            }
            set { }
        }

        public StringAttribute StatComments
        {
            get
            {
                if (sessionMark != null)
                    return sessionMark.StatCommentsAttribute;
                else if (lessonMark != null)
                    return lessonMark.StatCommentsAttribute;

                return null;
            }
            set { }
        }

        public StringAttribute SubCode
        {
            get
            {
                if (sessionMark != null)
                    return sessionMark.SubCodeAttribute;
                else if (lessonMark != null)
                    return lessonMark.SubCodeAttribute;

                return null;
            }
            set { }
        }

        public StringAttribute SubCodeDesc
        {
            get
            {
                if (sessionMark != null)
                    return sessionMark.SubCodeDescAttribute;
                else if (lessonMark != null)
                    return lessonMark.SubCodeDescAttribute;

                return null;
            }
            set { }
        }

        public StringAttribute ExceptionalCircumstanceDescription
        {
            get
            {
                if (sessionMark != null)
                    return sessionMark.ExceptionalCircumstanceDescription;
                else if (lessonMark != null)
                    return lessonMark.ExceptionalCircumstanceDescription;

                return null;
            }
            set { }
        }

        #endregion

        #region IGridAttributes Members

        public AbstractAttribute[] Attributes
        {
            // A new empty array on each call, so this cell lists no generic attributes to the
            // grid.
            get { return new AbstractAttribute[] { }; }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get { return new AbstractAttribute[] { }; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return markID; }
        }

        public IntegerAttribute RowIDAttribute
        {
            // The row ID comes from the row object the cell was built with.
            get { return row.IDAttribute; }
        }

        #endregion

        #region IMark Members

        public bool IsValidValue(string value)
        {
            // Validation is forwarded to whichever mark is wrapped. It returns false when neither
            // is set, which the constructors rule out; the two methods below follow the same
            // pattern.
            if (sessionMark != null)
                return sessionMark.IsValidValue(value);
            else if (lessonMark != null)
                return lessonMark.IsValidValue(value);
            return false;
        }

        public bool IsStatCommentRequired(string value)
        {
            if (sessionMark != null)
                return sessionMark.IsStatCommentRequired(value);
            else if (lessonMark != null)
                return lessonMark.IsStatCommentRequired(value);
            return false;
        }

        public bool lengthofValidExternalCode(string value, bool checkCount)
        {
            if (sessionMark != null)
                return sessionMark.lengthofValidExternalCode(value, checkCount);
            else if (lessonMark != null)
                return lessonMark.lengthofValidExternalCode(value, checkCount);
            return false;
        }
        #endregion

        #region PeriodType enum

        public enum PeriodType { SESSION, LESSON }

        public PeriodType PerType { get { return perType; } }

        public StringAttribute PeriodTypeAttribute
        {
            get
            {
                // Builds a fresh attribute on each call whose value is the enum name, "SESSION" or
                // "LESSON". Changing that attribute does not change the cell's period type.
                StringAttribute periodTypeAttribute = new StringAttribute(InformationDomainEnum.INFDOMAIN_SYMETRO);
                if (perType == PeriodType.SESSION)
                    periodTypeAttribute.Value = PeriodType.SESSION.ToString();
                else if (perType == PeriodType.LESSON)
                    periodTypeAttribute.Value = PeriodType.LESSON.ToString();
                return periodTypeAttribute;
            }
        }
        #endregion

        public StudentLessonMarkColumn Col { get { return col; } }
    }
    #endregion

    #region Student Lesson View Marks Collection
    /// <summary>
    /// Builds view cells for the grid and numbers them from 1 in the order they are added. It also
    /// keeps a hash lookup from person, row ID and column ID to the first cell added for that
    /// triple.
    /// </summary>
    public class StudentLessonViewMarks : CollectionBase
    {
        /// <summary>
        /// Next cell ID. Both Add overloads share it, so a lesson cell added after two session
        /// cells gets ID 3.
        /// </summary>
        private int lastID = 1;
        /// <summary>
        /// Keyed by StudentMarkByRowColumn, and holds only the first cell for any key.
        /// </summary>
        private Hashtable hashTable = new Hashtable();

        public void Add(StudentLessonMark lessonMark, StudentLessonViewMark.PeriodType periodType, StudentMarksRow row, StudentLessonMarkColumn col,
            InformationDomainEnum informationDomain)
        {
            StudentLessonViewMark mark = new StudentLessonViewMark(lessonMark, periodType, row, col, lastID++);

            InnerList.Add(mark);

            // The key is the mark's person plus the IDs of the row and column objects. A second
            // cell with the same three values still joins the list and gets an ID, but
            // MarkByRowColumn keeps returning the first.
            StudentMarkByRowColumn key = new StudentMarkByRowColumn(lessonMark.PersonID, row.IDAttribute.Value, col.IDAttribute.Value);

            if (!(hashTable.ContainsKey(key)))
                hashTable.Add(key, mark);
        }

        public void Add(StudentSessionMark sessionMark, StudentLessonViewMark.PeriodType periodType, StudentMarksRow row, StudentLessonMarkColumn col,
            InformationDomainEnum informationDomain)
        {
            StudentLessonViewMark mark = new StudentLessonViewMark(sessionMark, periodType, row, col, lastID++);

            InnerList.Add(mark);

            // Same keying as the lesson overload, using the session mark's person.
            StudentMarkByRowColumn key = new StudentMarkByRowColumn(sessionMark.PersonID, row.IDAttribute.Value, col.IDAttribute.Value);

            if (!(hashTable.ContainsKey(key)))
                hashTable.Add(key, mark);
        }

        public StudentLessonViewMark this[int index]
        {
            get
            {
                return (StudentLessonViewMark)InnerList[index];
            }
        }

        public StudentLessonViewMark MarkByRowColumn(int personID, int row, int col)
        {
            StudentMarkByRowColumn key = new StudentMarkByRowColumn(personID, row, col);
            // Hashtable returns null for a missing key, so an unknown person, row or column yields
            // null rather than an exception.
            StudentLessonViewMark mark = (StudentLessonViewMark)hashTable[key];

            return mark;
        }

        #region StudentMarkByRowColumn class
        /// <summary>
        /// Value key for the lookup table. Two keys are equal when person, row and column all
        /// match.
        /// </summary>
        private class StudentMarkByRowColumn
        {
            private int personId;
            private int rowId;
            private int colId;

            public StudentMarkByRowColumn(int personId, int row, int col)
            {
                this.personId = personId;
                this.rowId = row;
                this.colId = col;
            }

            public override int GetHashCode()
            {
                // Example: person 5, row 2, column 3 gives 5 + 300 + 40 = 345. Person 15, row 2,
                // column 2 also gives 15 + 300 + 30 = 345. Such collisions only slow the lookup,
                // because Equals below tells the keys apart.
                int rowCol = (rowId + 1) * 100;
                int col = (colId + 1) * 10;

                long seed = personId + rowCol + col;

                return seed.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                bool isEqual = false;
                // Anything that is not a StudentMarkByRowColumn, null included, is unequal.
                StudentMarkByRowColumn key = obj as StudentMarkByRowColumn;

                if (key != null)
                {
                    if (key.personId == personId && key.rowId == rowId && key.colId == colId)
                        isEqual = true;
                }
                return isEqual;
            }

        }
        #endregion
    }
    #endregion
}
