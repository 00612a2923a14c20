/*
 * Wraps one data row describing a registration session or period as a grid cell that the
 * attendance screen can bind to, and collects such cells. The row constructor creates the
 * attributes, binds them from named columns, copies the period number into the column index and
 * hides the event ID. Change tracking covers only the attendance mark and the AM/PM value. The
 * collection runs Changed, ClearChangedFlags and UndoChanges across its items, and its ToXML
 * writes one record per item under the names from GetIDXMLColumnNames. Several interface members
 * return fresh attributes or fixed values, and their setters discard input.
 */
using System;
using System.Collections;

using System.Data;

namespace SYMETRO.Entities
{
    /*
   * When marking attendance create a pattern object usually a DataRow 
   * containing an event and period. Put these Patterns in a RegAndPeriodsPatterns object. 
   * 
   * The attendance screen can use this object to build a grid of values.
   * 
   * Each pattern represents either am,pm or a single period. This class 
   * adapts an attendance about a period with a class that provides a marking (attendance) value.
   * 
   * The marking is exposed as an attribute the attendance screen can template against.
   */
    public class RegAndPeriodsPattern : IGridCellAttributes, IGridAttributes
    {
        /// <summary>
        /// These three codes are the only values IsValidValue and lengthofValidExternalCode accept.
        /// The comparison is exact and case-sensitive, so "a" is rejected.
        /// </summary>
        public const string AM_PERIOD = "A";
        public const string PM_PERIOD = "P";
        public const string END_OF_DAY = "N";

        IntegerAttribute event_id;
	    IntegerAttribute period_number;
        StringAttribute period_name;
        IntegerAttribute day_event_id;
        IntegerAttribute aMPM;
        StringAttribute sessionLink;

        StringAttribute attendanceMark;

        IntegerAttribute segment_id;
        IntegerAttribute column_index;
            
        /// <summary>
        /// Leaves every attribute field null. Reading any value property, or calling Changed,
        /// ClearChangeFlag, UndoChanges or ToXML, on an instance made this way throws
        /// NullReferenceException.
        /// </summary>
        public RegAndPeriodsPattern() : base()
        {
        }

        public RegAndPeriodsPattern(DataRow row, InformationDomainEnum informationDomainEnum)
        {
            if (row == null)
                throw new ArgumentNullException("row");
            this.event_id = new IntegerAttribute (1, informationDomainEnum);
            this.period_number = new IntegerAttribute (1, informationDomainEnum);
            this.period_name = new StringAttribute (informationDomainEnum);
            this.day_event_id = new IntegerAttribute (1, informationDomainEnum);
            this.aMPM = new IntegerAttribute(informationDomainEnum);
            this.sessionLink = new StringAttribute(informationDomainEnum);
            this.attendanceMark = new StringAttribute(informationDomainEnum);
            this.segment_id = new IntegerAttribute(1, informationDomainEnum);
            this.column_index = new IntegerAttribute(1, informationDomainEnum);

            SqlBinding.BindAttribute(row, "PeriodEventID", this.event_id);
            SqlBinding.BindAttribute(row, "PeriodNumber", this.period_number);
            SqlBinding.BindAttribute(row, "PeriodName", this.period_name);
            SqlBinding.BindAttribute(row, "DayEventID", this.day_event_id);
            SqlBinding.BindAttribute(row, "AMPM", this.aMPM);
            SqlBinding.BindAttribute(row, "SessionLink", this.sessionLink);
            // attendanceMark is bound from the same SessionLink column as sessionLink, so both
            // start with the same value but are separate attributes. Only attendanceMark is
            // checked by Changed and written by ToXML.
            SqlBinding.BindAttribute(row, "SessionLink", this.attendanceMark);
            // segment_id is the last attribute bound from the row. column_index has no column and
            // is filled from the period number below.
            SqlBinding.BindAttribute(row, "SegmentId", this.segment_id);

            
            // Must follow the binding, so that the period number read from the row is what gets
            // copied. For example, a row with PeriodNumber 3 gives ColumnIDAttribute the value 3,
            // placing the cell in column 3 of the day's row.
            this.column_index.Value = this.period_number.Value;
            this.event_id.Description = "ID";
            this.event_id.Visible = false;
            // The mark is flagged as not null after binding, whatever the bound column held.
            this.attendanceMark.IsNull = false;
        }

        public IntegerAttribute EventIDAttribute
        {
            get { return this.event_id; }
        }
        public int EventID
        {
            get { return this.event_id.Value; }
        }
        public IntegerAttribute PeriodNumberAttribute
        {
            get { return this.period_number; }
        }
        public StringAttribute PeriodNameAttribute
        {
            get { return this.period_name; }
        }
        public int PeriodNumber
        {
            get { return this.period_number.Value; }
        }
        public string PeriodName
        { 
            get { return this.period_name.Value;  }
        }
        public IntegerAttribute DayEventIDAttribute
        {
            get { return this.day_event_id; }
        }
        public int DayEventID
        {
            get { return this.day_event_id.Value; }
        }
        public IntegerAttribute AMPMAttribute
        {
            get { return this.aMPM; }
        }

        public IntegerAttribute ColumnIndexAttribute
        {
            get { return this.column_index; }
        }
        
        public int AMPM
        {
            get { return this.aMPM.Value;  }
            set { this.aMPM.Value = value;  }
        }
        public StringAttribute SessionLinkAttribute
        {
            get { return this.sessionLink;  }
        }
        public string SessionLink
        {
            get         { return this.sessionLink.Value;            }
            set         { this.sessionLink.Value = value;           }
        }

        public IntegerAttribute SegmentIDAttribute
        {
            get { return this.segment_id; }
        }

        public int SegmentID
        {
            get { return this.segment_id.Value; }
            set { this.segment_id.Value = value; }
        }

        #region IGridCellAttributes Members
        /// <summary>
        /// True if either the mark or the AM/PM value differs from its tracked state. Edits to the
        /// event, period or segment attributes do not count.
        /// </summary>
        public bool Changed()
        {
            bool changed = this.attendanceMark.Changed() || this.aMPM.Changed ();
            return changed;
        }

        /// <summary>
        /// Virtual, so subclasses can clear further flags. Clearing makes a later ToXML write false
        /// for both change columns.
        /// </summary>
        public virtual void ClearChangeFlag()
        {
            this.attendanceMark.ClearChangeFlag();
            this.aMPM.ClearChangeFlag();
        }

        public void UndoChanges()
        {
            this.attendanceMark.UndoChanges();
            this.aMPM.UndoChanges();
        }

        /// <summary>
        /// Appends five values in the order of GetIDXMLColumnNames: event ID, mark, AM/PM, then the
        /// two change flags as they stand at the moment of the call.
        /// </summary>
        public void ToXML(DatabaseXMLParameter xmlParameter)
        {
            xmlParameter.AppendData(this.event_id, this.attendanceMark, this.aMPM, this.attendanceMark.Changed(), aMPM.Changed());
        }
        #endregion

        /// <summary>
        /// The order of these names must stay aligned with the values appended in ToXML. The
        /// "session_link" column carries the attendanceMark value, not sessionLink.
        /// </summary>
        public static string[] GetIDXMLColumnNames()
        {
            return new string[] { "event_id", "session_link", "am_pm", "linkChanged", "am_pmChanged" };
        }

        #region IGridCellAttributes Members
        /// <summary>
        /// The setter ignores its value. Callers change the mark through the returned attribute
        /// instance, which is what change tracking watches.
        /// </summary>
        public StringAttribute AttendanceMark
        {
            get { return this.attendanceMark; }
            set { }
        }

        public bool Blank
        {
            get { return false; }
        }

        public IntegerAttribute ColumnIDAttribute
        {
            get { return this.column_index; }
        }

        public bool isReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IGridAttributes Members

        /// <summary>
        /// Each get builds a new attribute, so anything set on it is lost and two reads never
        /// return the same instance. The setter discards its value. The same holds for the other
        /// members in this region.
        /// </summary>
        public IntegerAttribute MinutesLate
        {
            get
            {
                return new IntegerAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }

        public StringAttribute Comments
        {
            get
            {
                return new StringAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }

        public StringAttribute StatComments
        {
            get
            {
                return new StringAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }

        public StringAttribute SubCode
        {
            get
            {
                return new StringAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }

        public StringAttribute SubCodeDesc
        {
            get
            {
                return new StringAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }

        public StringAttribute ExceptionalCircumstanceDescription
        {
            get
            {
                return new StringAttribute(InformationDomainEnum.Attendance);
            }
            set
            {
            }
        }
        #endregion

        #region IGridAttributes Members


        /// <summary>
        /// The grid row is keyed by the day event ID, so all periods of one day share a row while
        /// column_index separates them.
        /// </summary>
        public IntegerAttribute RowIDAttribute
        {
            get { return this.day_event_id; }
        }

        #endregion

        #region IGridCellAttributes Members


        /// <summary>
        /// Returns true only for "A", "P" or "N". A null value throws NullReferenceException at
        /// ToString.
        /// </summary>
        public bool IsValidValue(string value)
        {
            bool valid = false;
            valid = value.ToString() == RegAndPeriodsPattern.AM_PERIOD 
                 || value.ToString() == RegAndPeriodsPattern.PM_PERIOD 
                 || value.ToString() == RegAndPeriodsPattern.END_OF_DAY;
            return valid;
        }

        #endregion

        #region IGridCellAttributes Members


        public bool IsStatCommentRequired(string value)
        {
            return false;
        }

        #endregion

        #region IGridCellAttributes Members

        /// <summary>
        /// Gives the same result as IsValidValue for any value of checkCount.
        /// </summary>
        public bool lengthofValidExternalCode(string value, bool checkCount)
        {
            bool valid = false;
            valid = value.ToString() == RegAndPeriodsPattern.AM_PERIOD
                 || value.ToString() == RegAndPeriodsPattern.PM_PERIOD
                 || value.ToString() == RegAndPeriodsPattern.END_OF_DAY;
            return valid;
        }

        #endregion

        #region IGridAttributes Members

        /// <summary>
        /// Both properties return a new empty array on each read.
        /// </summary>
        public AbstractAttribute[] Attributes
        {
            get 
            {
                return new AbstractAttribute[0]; 
            }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get 
            {
                return new AbstractAttribute[0]; 
            }
        }
	    /// <summary>
	    /// Returns the same event ID attribute as EventIDAttribute.
	    /// </summary>
	    public IntegerAttribute IDAttribute
	    {
		    get
		    {
			    return this.event_id;
            }
        }
    #endregion
    }

    public class RegAndPeriodsPatterns : CollectionBase
    {
        /// <summary>
        /// Passed to every pattern that Populate creates. After the parameterless constructor it
        /// keeps the enum's default value.
        /// </summary>
        InformationDomainEnum informationDomainEnum;
        
        public RegAndPeriodsPatterns()
        {        
        }

        public RegAndPeriodsPatterns(InformationDomainEnum informationDomainEnum)
        {
            this.informationDomainEnum = informationDomainEnum;
        }

        /// <summary>
        /// A null table throws ArgumentNullException. Rows are appended to the existing items, and
        /// the collection is never cleared first.
        /// </summary>
        public void Populate(DataTable dataTable)
        {
            if (dataTable == null)
                throw new ArgumentNullException ("dataTable");
            foreach (DataRow row in dataTable.Rows)
            {
                InnerList.Add (new RegAndPeriodsPattern(row, this.informationDomainEnum));
            }
        }

        public void Add (RegAndPeriodsPattern regAndPeriodsPattern)
        {
            this.InnerList.Add (regAndPeriodsPattern);
        }


        public void ClearChangedFlags()
        {
            foreach (RegAndPeriodsPattern item in this)
            {
                item.ClearChangeFlag ();
            }

        }

        /// <summary>
        /// Stops at the first changed item. An empty collection returns false.
        /// </summary>
        public bool Changed()
        {
            foreach (RegAndPeriodsPattern item in this)
            {
                if (item.Changed())
                    return true;
            }
            return false;
        }

        public void UndoChanges()
        {
            foreach (RegAndPeriodsPattern item in this)
            {
                item.UndoChanges();
            }
        }

        /// <summary>
        /// When nothing has changed, returns the XMLContent built from the column names with no
        /// data rows. Otherwise every item is written, changed or not, each carrying its own change
        /// flags so the receiver can tell which ones changed.
        /// </summary>
        public string ToXML()
        {
            DatabaseXMLParameter param = new DatabaseXMLParameter();
            if (!this.Changed())
                return param.XMLContent(RegAndPeriodsPattern.GetIDXMLColumnNames());
            foreach (RegAndPeriodsPattern item in this)
            {
                item.ToXML(param);
            }
            return param.XMLContent(RegAndPeriodsPattern.GetIDXMLColumnNames());
        }

        /// <summary>
        /// Read-only indexer that casts the stored object. The index must be within 0 to Count - 1.
        /// </summary>
        public RegAndPeriodsPattern this[int index]
        {
            get { return (RegAndPeriodsPattern)InnerList[index]; }
        }
    }
}
