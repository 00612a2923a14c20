/*
 * Represents one editable cell of a student's timetable marking grid, either a lesson cell built
 * from a TTPeriod or a session cell built from a PeriodSessionLink. The cell sits on the row of
 * its TTDay and the column of its StudentLessonMarkColumn. The typed mark lives in one
 * StringAttribute, whose change handler rewrites certain entries according to the cell type. The
 * validation methods and MarkCode consult AttendanceCache, choosing its lesson codes or session
 * codes by the stored cell type. ToSessionXml or ToLessonXml then serialise the mark as its
 * internal code, and TTCells creates the cells and numbers them in order of addition.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Xml;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for TTCell.
    /// </summary>
    public class TTCell : IGridCellAttributes
    {
        /// <summary>
        /// Set only by the lesson constructor and left null for session cells; ToLessonXml reads
        /// it.
        /// </summary>
        private TTPeriod ttPeriod = null;
        /// <summary>
        /// Set only by the session constructors and left null for lesson cells; ToSessionXml reads
        /// it and may change it.
        /// </summary>
        private PeriodSessionLink periodSessionLink = null;
        /// <summary>
        /// Supplies RowIDAttribute, so cells sharing a TTDay fall on the same grid row.
        /// </summary>
        private TTDay ttDay;
        private StudentLessonMarkColumn col;
        /// <summary>
        /// Grid identity of the cell, returned by IDAttribute; its value comes from the caller,
        /// which in TTCells is a running counter.
        /// </summary>
        private IntegerAttribute markID;
        /// <summary>
        /// Chooses between the lesson and session branches of every validation, lookup and
        /// serialisation method; it must agree with the link field the constructor filled, because
        /// those branches dereference that field.
        /// </summary>
        private PeriodEventType cellType;

        /// <summary>
        /// The mark as entered in the grid, held as an external code; the grid edits its Value, and
        /// the handler subscribed in each constructor reacts to each change.
        /// </summary>
        private StringAttribute attendanceMark;
        /// <summary>
        /// Created empty by each constructor; callers fill it through EventStartAttribute, and its
        /// string form is the date argument of the code lookups in IsValidValue and
        /// lengthofValidExternalCode.
        /// </summary>
        private DateTimeAttribute eventStartAttribute;

        /// <summary>
        /// Session type for a session that follows a lesson; ToSessionXml writes it out as PM and
        /// the change handler treats it like a PM session.
        /// </summary>
        private const string SESSION_AFTER_LESSON = "NN";
        private const string PM_SESSION = "PM";

        /// <summary>
        /// Cell for a lesson event
        /// </summary>
        /// <param name="period"></param>
        /// <param name="ttDay"></param>
        /// <param name="col"></param>
        /// <param name="informationDomain"></param>
        public TTCell(TTPeriod period, TTDay ttDay, StudentLessonMarkColumn col, Int32 markID, InformationDomainEnum informationDomain)
        {
            // Each reference is required because later members dereference them: ttDay in
            // RowIDAttribute and period in ToLessonXml.
            if(period == null)
                throw new ArgumentNullException("period");
            if(ttDay == null)
                throw new ArgumentNullException("ttDay");
            if(col == null)
                throw new ArgumentNullException("col");

            this.ttPeriod = period;
            // Marks the cell as a lesson, so every branching method uses LessonCodes.
            this.cellType = PeriodEventType.Lesson;
            this.ttDay = ttDay;
            this.col = col;
            
            this.markID = new IntegerAttribute(1, informationDomain);
            this.markID.Value = markID;
            this.attendanceMark = new StringAttribute(1, 10, informationDomain);
            // The blank value is assigned before the handler is attached on the next line, so this
            // first assignment does not run the mark rewriting.
            this.attendanceMark.Value = "";
            this.attendanceMark.AttributeValueChanged += new AttributeValueChangedHandler(attendanceMark_AttributeValueChanged);

            this.eventStartAttribute = new DateTimeAttribute( informationDomain );		   
        }

        /// <summary>
        /// Cell for a session
        /// </summary>
        /// <param name="session"></param>
        /// <param name="ttDay"></param>
        /// <param name="col"></param>
        public TTCell(PeriodSessionLink session, TTDay ttDay, StudentLessonMarkColumn col, Int32 markID, InformationDomainEnum informationDomain)
        {
            // Same checks as the lesson constructor; this overload does not set the mark's
            // ReadOnly flag.
            if(session == null)
                throw new ArgumentNullException("session");
            if(ttDay == null)
                throw new ArgumentNullException("ttDay");
            if(col == null)
                throw new ArgumentNullException("col");
            
            this.periodSessionLink = session;
            // Session cells use SessionCodes in every branching method.
            this.cellType = PeriodEventType.Session;
            this.ttDay = ttDay;
            this.col = col;
            
            this.markID = new IntegerAttribute(1, informationDomain);
            this.markID.Value = markID;
            this.attendanceMark = new StringAttribute(1, 10, informationDomain);
            this.attendanceMark.Value = "";
            this.attendanceMark.AttributeValueChanged += new AttributeValueChangedHandler(attendanceMark_AttributeValueChanged);

            this.eventStartAttribute = new DateTimeAttribute( informationDomain ); 
        }

		/// <summary>
		/// Cell for a session
		/// </summary>
		/// <param name="session"></param>
		/// <param name="ttDay"></param>
		/// <param name="col"></param>
		public TTCell(PeriodSessionLink session, TTDay ttDay, StudentLessonMarkColumn col, Int32 markID, InformationDomainEnum informationDomain, bool readOnly)
		{
			if(session == null)
				throw new ArgumentNullException("session");
			if(ttDay == null)
				throw new ArgumentNullException("ttDay");
			if(col == null)
				throw new ArgumentNullException("col");
            
			this.periodSessionLink = session;
			this.cellType = PeriodEventType.Session;
			this.ttDay = ttDay;
			this.col = col;
            
			this.markID = new IntegerAttribute(1, informationDomain);
			this.markID.Value = markID;
			this.attendanceMark = new StringAttribute(1, 10, informationDomain);
			this.attendanceMark.Value = "";
			this.attendanceMark.AttributeValueChanged += new AttributeValueChangedHandler(attendanceMark_AttributeValueChanged);
			// Only this overload sets ReadOnly on the mark; the cell's own isReadOnly still
			// returns false, so the lock is held by the attribute alone.
			this.attendanceMark.ReadOnly = readOnly;

			this.eventStartAttribute = new DateTimeAttribute( informationDomain ); 
		}

        /// <summary>
        /// Properties
        /// </summary>
        public TTPeriod TTPeriod { get { return this.ttPeriod; } }
        public PeriodSessionLink PeriodSessionLink { get { return this.periodSessionLink; } }

        /// <summary>
        /// Interface methods - Required
        /// </summary>
        public IntegerAttribute RowIDAttribute
        {
            // Returns the day's event_id attribute, so the row key is the timetable day.
            get { return this.ttDay.IDAttribute; }
        }

        /// <summary>
        /// Returns a PeriodType for this cell
        /// </summary>
        public PeriodEventType PeriodType
        {
            get { return this.cellType; }
            // Changing the type switches which code set later checks use, but does not change
            // which link field is filled.
            set{ this.cellType = value; }
        }

        /// <summary>
        /// Returns a eventStart attribute for this cell
        /// </summary>
        public DateTimeAttribute EventStartAttribute
        {
            // Returns the same attribute object each time, so setting its Value changes the date
            // used by later code lookups.
            get { return this.eventStartAttribute; }
        }

        /// <summary>
        /// Returns a XML element for a session marked as 'am' or 'pm'.
        /// </summary>
        public XmlElement ToSessionXml(SYMETROXmlDocument doc)
        {
            XmlElement row = doc.CreateElement("row");

            // Needs a session cell, because periodSessionLink is null on lesson cells.
            row.Attributes.Append(createAttribute(doc, "Session_Event_ID", periodSessionLink.SessionEventID.ToString()));

            // Change AMPM value from 'NN' to 'PM' for sessions after a lesson on the timetable
            if (periodSessionLink.SessionAMPM == SESSION_AFTER_LESSON)
            {
                // This writes into the PeriodSessionLink object itself, so afterwards the link
                // reports PM to every holder of it, not only in this XML.
                periodSessionLink.SessionAMPMAttribute.Value = PM_SESSION; 
            }
            
            row.Attributes.Append(createAttribute(doc, "Session_Type", periodSessionLink.SessionAMPM));
            // MarkCode reads Code from the lookup result directly, so the mark must resolve to a
            // session code before this is called.
            row.Attributes.Append(createAttribute(doc, "AttendanceMark", MarkCode(this.AttendanceMark.ToString())));

            return row;
        }

        /// <summary>
        /// Returns a XML element for a lesson.
        /// </summary>
        public XmlElement ToLessonXml(SYMETROXmlDocument doc)
        {
            XmlElement row = doc.CreateElement("row");

            // Needs a lesson cell, because ttPeriod is null on session cells.
            row.Attributes.Append(createAttribute(doc, "Period_Event_ID", ttPeriod.EventID.ToString()));
            row.Attributes.Append(createAttribute(doc, "Period_Number", ttPeriod.PeriodNumber.ToString()));
            // Same precondition as in ToSessionXml: the mark must resolve to a lesson code.
            row.Attributes.Append(createAttribute(doc, "Mark", MarkCode(this.AttendanceMark.ToString())));

            return row;
        }

        private XmlAttribute createAttribute(SYMETROXmlDocument doc, string name, string value)
        {
            // Creates an attribute that is not yet attached; the callers append it to their row
            // element.
            XmlAttribute att = doc.CreateAttribute(name);
            att.Value = value;

            return att;
        }

        /// <summary>
        /// The below function sets out the default actions for the various keys.
        /// For Sessions: 
        /// PM Session - Alters Whole day of am/pm to pm mark
        /// AM/PM Session - Alters am/pm values
        /// Default - Alters am values
        /// </summary>
        private void attendanceMark_AttributeValueChanged(object sender, AttributeValueChangedEventArgs args)
        {
            // Get resource manager
            ResourceManager resource = new ResourceManager("SYMETRO.Entities.AttendanceEntities",Assembly.GetExecutingAssembly());
            
            // Handle Sessions differently... no partial marks.
            if(this.cellType == PeriodEventType.Session)
            {
                // For a session cell, entering the PM mark on an AM session is replaced by the AM
                // mark. Entering the AM mark on a PM or after-lesson session is replaced by the PM
                // mark, and a single space clears the cell. The mark strings come from the
                // AttendanceEntities resources, loaded on each change.
                if(this.attendanceMark.Value == resource.GetString("PM_MARK") &&
                    this.periodSessionLink.SessionAMPM == resource.GetString("AM_DESCRIPTION") )
                {
                    // If this assignment raises the handler again, the new value matches no
                    // rewriting branch for an AM session, so the rewriting stops after one step.
                    this.attendanceMark.Value = resource.GetString("AM_MARK");
                    return;
                }
                else if(this.attendanceMark.Value == resource.GetString("AM_MARK"))
                {
                    if( this.periodSessionLink.SessionAMPM == resource.GetString("PM_DESCRIPTION") || 
                        this.periodSessionLink.SessionAMPM == SESSION_AFTER_LESSON )
                    {
                        // The PM mark on a PM or after-lesson session matches none of the session
                        // branches, so a repeated call changes nothing.
                        this.attendanceMark.Value = resource.GetString("PM_MARK");
                        return;
                    }
                }
                else if(this.attendanceMark.Value == " " )
                {
                    // Clear Mark
                    this.attendanceMark.Value = string.Empty;
                    // Empty matches no branch, so clearing does not trigger further rewriting.
                    return;
                }
            }
            else if(this.cellType == PeriodEventType.Lesson )
            {
                // Lesson cells take no PM mark: within this branch it is always replaced by the AM
                // mark, whatever the period.
                if(this.attendanceMark.Value == resource.GetString("PM_MARK") )
                {
                    this.attendanceMark.Value = resource.GetString("AM_MARK");
                    return;
                }
                else if(this.attendanceMark.Value == " ")
                {
                    // A single space clears the mark; any other lesson value is left as typed.
                    this.attendanceMark.Value = string.Empty;
                    return;
                }
            }
        }	
        
        /// <summary>
        /// Returns a value indicating whether this cell has a valid value. 
        /// </summary>
        /// <returns></returns>
        public bool Valid()
        {
            // if the mark value is empty then its valid
            bool blankmark = false ;
            // Trim makes a mark of only spaces count as blank, and a blank mark passes whichever
            // code check follows.
            if(this.AttendanceMark.Value.Trim()=="")           
            {
                blankmark = true;
            }            
            if(this.cellType == PeriodEventType.Session)
            {
                SessionCodes codes = AttendanceCache.Instance.SessionCodes;
                // Passes null for the date, whereas IsValidValue passes the cell's
                // EventStartAttribute.
                SessionCode code = codes.GetCodeByExternalCode(this.AttendanceMark.Value, null);
                // True when the mark is blank, or when the external code resolves and its internal
                // code also passes ExistsCode.
                return blankmark || (code != null && AttendanceCache.Instance.SessionCodes.ExistsCode(code.Code.ToString()));          
            }
            else
            {
                if(this.cellType == PeriodEventType.Lesson)
                {
                    LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
                    LessonCode lsncode = lsncodes.GetCodeByExternalCode(this.AttendanceMark.Value, null);
                    return blankmark || (lsncode != null && AttendanceCache.Instance.LessonCodes.ExistsCode(lsncode.Code.ToString()));
                }
            }
            // Reached only for a cell type that is neither Session nor Lesson.
            return false;
        }

        public bool ValidForDateRange(DateTime startDate, DateTime endDate)
        {
            bool blankmark = false ;
            // Unlike in Valid, blank here only skips the ExistsCode check: the lookup must still
            // return a code, so a blank mark passes only if the date-range lookup resolves it.
            if(this.AttendanceMark.Value.Trim()=="")           
            {
                blankmark = true;
            }            
            if(this.cellType == PeriodEventType.Session)
            {
                SessionCodes codes = AttendanceCache.Instance.SessionCodes;
                // Both dates are passed as DateTime.ToString() text, so their format follows the
                // current culture.
                SessionCode code = codes.GetCodeByExternalCodeForDateRange(this.AttendanceMark.Value, startDate.ToString(), endDate.ToString());          
                return (code != null && (blankmark || AttendanceCache.Instance.SessionCodes.ExistsCode(code.Code.ToString())));
            }
            else if(this.cellType == PeriodEventType.Lesson)
            {
                LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
                LessonCode lsncode = lsncodes.GetCodeByExternalCodeForDateRange(this.AttendanceMark.Value, startDate.ToString(), endDate.ToString()); 
                return (lsncode != null && (blankmark || AttendanceCache.Instance.LessonCodes.ExistsCode(lsncode.Code.ToString())));
            }
            return false;
        }

		/// <summary>
		/// Returns a value indicating whether the given value is valid for the attendance code.
		/// </summary>
		public bool IsValidValue( string value )
		{
			// Stays false for a cell type other than Lesson or Session, so such a cell rejects
			// every value.
			bool exists = false;

			if(this.cellType == PeriodEventType.Lesson)
			{
				LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
				// Tries an exact external-code match for the cell's event date first, then
				// GetCodeStartwithExternalCode when that finds nothing.
				LessonCode lsncode = lsncodes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                if (lsncode == null)
                {
                    lsncode = lsncodes.GetCodeStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                }

                if (lsncode != null)
                {
                    // A resolved code is rejected when it is not available, and when it is
                    // inactive unless Cache.RegionCheckForAttendanceCodeExtension is set.
                    if(!lsncode.IsAvailableCode)
                        return false;

                    if ((!Cache.RegionCheckForAttendanceCodeExtension) && (!lsncode.Active))
                        return false;
                }

                if (lsncode != null)
                {
                    // A code that passes both checks is still accepted only if ExistsCode finds
                    // its internal code.
                    exists = lsncodes.ExistsCode(lsncode.Code.ToString());
                }
                else
                {
                    // No match by either lookup rejects the value.
                    return false;
                }
			}
			else if(this.cellType == PeriodEventType.Session)
			{
				SessionCodes codes = AttendanceCache.Instance.SessionCodes;
				// The session branch follows the same order as the lesson branch: exact match, the
				// StartwithExternalCode fallback, availability, activity, then existence.
				SessionCode code = codes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                if (code == null)
                {
                    code = codes.GetCodeStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                }

                if (code != null)
                {
                    if (!code.IsAvailableCode)
                        return false;

                    if ((!Cache.RegionCheckForAttendanceCodeExtension) && (!code.Active))
                        return false;
                }

                if (code != null)
                {
                    exists = codes.ExistsCode(code.Code.ToString());
                }
                else
                {
                    return false;
                }
			}

			return exists;
		}

        /// <summary>
        /// A statistical comment is never required for a single value.
        /// </summary>
        public bool IsStatCommentRequired(string value)
        {
            // Ignores value and always returns false; IsStatCommentRequiredForDateRange decides
            // from the stored mark and a date range.
            return false;
        }

        public bool IsStatCommentRequiredForDateRange( DateTime startDate, DateTime endDate)
        {
            // Checks the current mark, not a passed value, against the lesson or session codes for
            // the two dates.
            if(this.cellType == PeriodEventType.Lesson)
            {
                LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
                return lsncodes.IsStatCommentRequiredForDateRange(this.AttendanceMark.Value, startDate.ToString(), endDate.ToString());
            }
            else if(this.cellType == PeriodEventType.Session)
            {
                SessionCodes codes = AttendanceCache.Instance.SessionCodes;
                return codes.IsStatCommentRequiredForDateRange(this.AttendanceMark.Value, startDate.ToString(), endDate.ToString());
            }
            return false;
        }

        /// <summary>
        /// ASPMark - called when code is used and MARKING_EXTCODE_ERROR_LENGTH is more than 1
        // This function return true if available  valid code is exists for input value(Length = Actual code length eg. 1).
        // else return false if available code are more than one , it can be resolve by avaialble other cache function.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool lengthofValidExternalCode(string value, bool checkCount )
        {
            // Create variable
            bool exists = false;
            // Receives the result of GetCodeCountStartwithExternalCode for the cell's event date.
            int lengthofcodes = 0;
            if(this.cellType == PeriodEventType.Lesson)
            {
                LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
                lengthofcodes = lsncodes.GetCodeCountStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString()); 
                // Without checkCount, a value is accepted only when that count is 1 and the exact
                // match resolves and passes ExistsCode. Example: a count of 2 returns false even
                // when an exact match exists.
                LessonCode lsncode = lsncodes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                // With checkCount set, the count is ignored: the result is true exactly when an
                // exact match exists and passes ExistsCode.
                if (checkCount) // SubCode Popup can not open on Code Count (DTD Issue.)
                {
                    if (lsncode == null)
                        return false;
                    //  Check if this code exists, if so return true
                    if (lsncodes.ExistsCode(lsncode.Code.ToString()) )
                        return true;
                    else
                        return false;
                }
                //if count is 1, and the code is valid
                if(lengthofcodes==1 && lsncode!=null)
                { 
                    //  Check if this code exists, if so return true
                    if (lsncodes.ExistsCode(lsncode.Code.ToString()) )
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else if(this.cellType == PeriodEventType.Session)
            {
                SessionCodes codes = AttendanceCache.Instance.SessionCodes;
                // The session branch repeats the lesson rules using SessionCodes.
                lengthofcodes = codes.GetCodeCountStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                SessionCode code = codes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
                if (checkCount) // SubCode Popup can not open on Code Count (DTD Issue.)
                {
                    if (code == null)
                        return false;
                    //  Check if this code exists, if so return true
                    if (codes.ExistsCode(code.Code.ToString()))
                        return true;
                    else
                        return false;
                }

                //if count is 1, and the code is valid
                if (lengthofcodes == 1 && code != null)
                {
                    //  Check if this code exists, if so return true
                    if (codes.ExistsCode(code.Code.ToString()))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            // exists is never set to true, so a cell type other than Lesson or Session returns
            // false.
            return exists;
        }

        /// <summary>
        /// This method is to retrieve Mark Code.
        /// </summary>
        /// <param name="Mark"></param>
        /// <returns></returns>
        public string MarkCode(string Mark)
        {
            // Translates an external mark into its internal code text; cell types other than
            // Lesson or Session return the mark unchanged.
            if(this.cellType == PeriodEventType.Lesson)
            {
                LessonCodes lsncodes = AttendanceCache.Instance.LessonCodes;
                LessonCode lsncode = lsncodes.GetCodeByExternalCode(Mark,null);
                // Reads Code from the lookup result directly, so Mark must match a lesson code.
                Mark = lsncode.Code.ToString();
            }
            else if(this.cellType == PeriodEventType.Session)
            {
                SessionCodes codes = AttendanceCache.Instance.SessionCodes;
                SessionCode code = codes.GetCodeByExternalCode(Mark, null);
                Mark = code.Code.ToString();
            }
            return Mark;
        }
		#region IGridCellAttributes Members

        public StringAttribute AttendanceMark			
        {
            // The grid edits the mark through this returned attribute's Value; the setter ignores
            // assignment, so the attribute object itself never changes.
            get { return attendanceMark; }
            set { ; }
        }

        public bool Blank
        {
            get { return false; }
        }

        public IntegerAttribute ColumnIDAttribute
        {
            // Column key of the grid, taken from the StudentLessonMarkColumn.
            get { return this.col==null ? null : this.col.IDAttribute; }
        }

        public bool isReadOnly
        {
            get { return false; }
        }

        public IntegerAttribute MinutesLate
        {
            // These cells carry no lateness, comments or sub-codes: these getters return null and
            // the setters discard values, so callers must check for null.
            get { return null; }
            set { }
        }

        public StringAttribute Comments
        {
            get { return null; }
            set { }
        }		

        public StringAttribute StatComments
        {
            get { return null; } 
            set { }
        }	

        public StringAttribute SubCode
        {
            get { return null; }
            set { }
        }

        public StringAttribute SubCodeDesc
        {
            get { return null; }
            set { }
        }

        public StringAttribute ExceptionalCircumstanceDescription
        {
            get { return null; }
            set { }
        }

        public AbstractAttribute[] Attributes
        {
            // No extra attributes are shown for this cell.
            get{ return new AbstractAttribute[]{ }; }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get 
            { 
                return new AbstractAttribute[]{ }; 
            }
        }

        public IntegerAttribute IDAttribute
        {
            // Key assigned at construction; it is distinct per cell when the cells are created
            // through TTCells.
            get{ return this.markID; }
        }
		#endregion
	}


    /// <summary>
    /// Summary description for TTCells.
    /// </summary>
    public class TTCells : System.Collections.CollectionBase
    {
        /// <summary>
        /// Next ID to hand out; it starts at 1 and grows with each Add of any overload, so IDs
        /// follow insertion order and are not reused after Clear.
        /// </summary>
        private int lastID = 1;

        public TTCells()
        {
        }

        public void Add(TTPeriod period, TTDay ttDay, StudentLessonMarkColumn col, InformationDomainEnum informationDomain )
        {
            // lastID++ is evaluated before the TTCell constructor runs, so an Add that throws on a
            // null argument still uses up an ID.
            this.InnerList.Add( new TTCell(period, ttDay, col, lastID++, informationDomain) );
        }
        
        public void Add(PeriodSessionLink session, TTDay ttDay, StudentLessonMarkColumn col, InformationDomainEnum informationDomain )
        {
            this.InnerList.Add( new TTCell(session, ttDay, col, lastID++, informationDomain) );
        }

		public void Add(PeriodSessionLink session, TTDay ttDay, StudentLessonMarkColumn col, InformationDomainEnum informationDomain, bool readOnly )
		{
			// Only this overload passes readOnly through to the cell.
			this.InnerList.Add( new TTCell(session, ttDay, col, lastID++, informationDomain, readOnly) );
		}
    }
}
