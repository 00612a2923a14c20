using System;
using System.Collections;
using System.Resources;


namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for StudentSessionMonthViewMark.
    /// </summary>
    public class StudentSessionMonthViewMark : IGridCellAttributes
    {
        /// <summary>
        /// One cell of the month grid holds the AM and PM session marks for a single date; either
        /// mark may stay null.
        /// </summary>
        private DateTime sessionDate;
        private StudentSessionMark amMark = null;
        private StudentSessionMark pmMark = null;
        private IntegerAttribute id;
        private StudentSessionMonthViewColumn sessionViewCol;
        private SessionMonth sessionMonth;

        public StudentSessionMonthViewMark(DateTime sessionDate, SessionMonth sessionMonth, StudentSessionMonthViewColumn sessionViewCol, Int32 id, InformationDomainEnum informationDomain)
        {
            if(sessionMonth==null)
                throw new ArgumentNullException("sessionMonth");
            if(sessionViewCol==null)
                throw new ArgumentNullException("sessionViewCol");
            this.id = new IntegerAttribute(0,informationDomain);
            this.id.Value = id;
            this.sessionViewCol = sessionViewCol;
            this.sessionMonth =sessionMonth;
            this.sessionDate = sessionDate;
        }
      

        public StudentSessionMark AMMark
        {
            get { return amMark; }
            set { amMark = value; }
        }

        public StudentSessionMark PMMark
        {
            get { return pmMark; }
            set { pmMark = value; }
        }

        public DateTime SessionDate
        {
            get { return sessionDate; }
        }

        /// <summary>
        /// These properties are required to fulfil the Row Structure as this
        /// cell does not encapsulate any rows
        /// </summary>

        public bool Blank
        {
            get { return false; }
        }

        /// <summary>
        /// These properties are required to fulfil the IGridCellAttributes as this is not truly
        /// a Row/Column based object and as such does not support everything
        /// </summary>
        public IntegerAttribute RowIDAttribute
        {
            // All cells of one month share the month's ID as their row ID, and the column comes
            // from the view column passed in.
            get { return sessionMonth.IDAttribute; }
        }

        public IntegerAttribute ColumnIDAttribute
        {
            get { return sessionViewCol.IDAttribute; }
        }

        public bool isReadOnly
        {
            get { return true; }
        }

        public bool IsValidValue(string value)
        {
            return true;
        }

        public Boolean IsStatCommentRequired(string value)
        {
            return false;
        }

        /// <summary>
        /// ASPMark
        /// </summary>
        public bool lengthofValidExternalCode(string value, bool checkCount)
        {
            return true;
        }
        
        /// <summary>
        /// Returns the attendance mark associated with this column on this day
        /// </summary>
        public StringAttribute AttendanceMark
        {
            get 
            {
                StringAttribute attendanceMark = new StringAttribute(0,2,InformationDomainEnum.AttendanceMarking);
                // Always two characters, AM first then PM, with a space where a mark is missing or
                // empty; e.g. an AM mark "X" with no PM mark gives "X ". It is rebuilt on every
                // read.
                attendanceMark.Value =  ( (AMMark!=null && AMMark.Mark!="") ? AMMark.Mark : " " ) +
                                        ( (PMMark!=null && PMMark.Mark!="") ? PMMark.Mark : " " );
                       
                return attendanceMark; 
            }
            // Assignments are ignored; this cell is read-only and its value always comes from
            // AMMark and PMMark.
            set {}
        }

        /// <summary>
        /// Redundant - never displayed
        /// </summary>
        public IntegerAttribute MinutesLate
        {
            get { return new IntegerAttribute(0,InformationDomainEnum.AttendanceMarking); }
            set {}
        }

        /// <summary>
        /// Redundant - never displayed
        /// </summary>
        public StringAttribute Comments
        {
            get { return new StringAttribute(0,0,InformationDomainEnum.AttendanceMarking); }
            set {}
        }

        /// <summary>
        /// Redundant - never displayed
        /// </summary>
        public StringAttribute StatComments
        {
            get { return new StringAttribute(0,0,InformationDomainEnum.AttendanceMarking); }
            set {}
        }

        /// <summary>
        /// Redundant - never displayed
        /// </summary>
        public StringAttribute SubCode
        {
            get { return new StringAttribute(0,0,InformationDomainEnum.AttendanceMarking); }
            set {}
        }

        /// <summary>
        /// Redundant - never displayed
        /// </summary>
        public StringAttribute SubCodeDesc
        {
            get { return new StringAttribute(0,0,InformationDomainEnum.AttendanceMarking); }
            set {}
        }

        public StringAttribute ExceptionalCircumstanceDescription 
        {
            get {return new StringAttribute( 0, 0, InformationDomainEnum.AttendanceMarking );}
            set {}
        }

        /// <summary>
        /// Returns a single attribute that contains the day of the session
        /// </summary>
        public AbstractAttribute[] Attributes
        {
            get 
            { 
                IntegerAttribute dayAttribute = new IntegerAttribute(1,31,InformationDomainEnum.AttendanceMarking);
                // Carries the day of the month of sessionDate.
                dayAttribute.Value = sessionDate.Day;
                return new AbstractAttribute[] {dayAttribute};
            }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get
            {
                return new AbstractAttribute[] {};
            }
        }

        public IntegerAttribute IDAttribute
        {
            get { return id; }
        }
    }

    /// <summary>
    /// Summary description for StudentSessionMonthViewMarks.
    /// </summary>
    public class StudentSessionMonthViewMarks : System.Collections.ReadOnlyCollectionBase
    {
        /// <summary>
        /// Starts at 0 and rises only when a new date gets a cell, so IDs run 0, 1, 2 in order of
        /// first appearance.
        /// </summary>
        private int nextID;

        public StudentSessionMonthViewMarks()
        {
        }

        /// <summary>
        /// Add a student mark to the viewMarks.
        /// Will add an item to the list if the mark is for an un-added date in the month.  Will add a
        /// new property to the already added view mark if not.
        /// </summary>
    public void Add(StudentSessionMark sessionMark,SessionMonth sessionMonth, StudentSessionMonthViewColumn col)
        {
            if(sessionMark==null)
                throw new ArgumentNullException("sessionMark");
            if(sessionMonth==null)
                throw new ArgumentNullException("sessionMonth");
            if(col == null)
                throw new ArgumentNullException("col");
            // Dates are compared with DateTime equality, so a mark with a different time of day on
            // the same date gets its own cell.
            bool added = false;
            IEnumerator enumerator = InnerList.GetEnumerator();
            StudentSessionMonthViewMark viewMark = null;
            while(enumerator.MoveNext())
            {
                viewMark = (StudentSessionMonthViewMark)enumerator.Current;
                if(viewMark.SessionDate == sessionMark.SessionDate)
                {
                    added = true;
                    break;
                }
            }
            // sessionMonth and col are used only when a cell is created; for a date that already
            // has a cell they are ignored.
            if(!added)
            {
                viewMark = new StudentSessionMonthViewMark(sessionMark.SessionDate,sessionMonth,col,nextID++,InformationDomainEnum.AttendanceMarking);
                InnerList.Add(viewMark);
            }
            // A later mark for the same half-day replaces the earlier one. A mark whose AMPM is
            // neither "AM" nor "PM" still creates the date's cell but sets neither mark.
            if(sessionMark.AMPM =="AM")
                viewMark.AMMark = sessionMark;
            else if(sessionMark.AMPM =="PM")
                viewMark.PMMark = sessionMark;
        }

    }
}
