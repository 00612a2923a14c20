/*
 * Represents one attendance mark cell in a register grid. It holds the mark code, comments,
 * statutory comments, a sub code, minutes late, event times and related names as typed attributes.
 * CreateEntities builds fresh attribute objects, and ConfigureAttributes then normalises nulls,
 * turns the stored mark into its external session code, clears change flags and wires change
 * handlers. After that, each attribute edit calls the markChanged callback, and mark edits also
 * run OnAttributeValueChanged, which keeps the sub code and minutes late consistent with the new
 * mark. Changed, CommitChanges and UndoChanges use the collection that ConfigureAttributes builds,
 * so ConfigureAttributes must have run before they are called.
 */
using System;
using SYMETRO.Entities;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The grid reads this object through both interfaces: row and column identity, the editable
	/// cell attributes, and the mark as the only grid attribute.
	/// </summary>
	public abstract class MarkBase : IGridCellAttributes, IGridAttributes
	{
		#region Attributes

		private BoolAttribute readOnly;
		private IntegerAttribute markID;
		private IntegerAttribute eventInstanceID;
		private IntegerAttribute personID;
		private StringAttribute mark;
		private StringAttribute comments;
		private StringAttribute statComments;
		private StringAttribute subCode;
		private StringAttribute subCodeDesc;
		private IntegerAttribute minutesLate;
		private DateTimeAttribute eventStart;
		private DateTimeAttribute eventEnd;
		private StringAttribute baseGroupName;
		private StringAttribute teacherName;
        private StringAttribute bestqualitymark;
		
		#endregion
		
		/// <summary>
		/// Compared with RegisterView.Current by IsActive and IsCellReadOnly; only a mark in the
		/// current view can be active.
		/// </summary>
		private RegisterView registerView;
		/// <summary>
		/// Stays null until ConfigureAttributes runs, because the second constructor does not call
		/// it.
		/// </summary>
		private AttributesCollection attributes;
		/// <summary>
		/// Called with this mark whenever any attribute in the collection changes; a null value
		/// means no notification.
		/// </summary>
		private MarkChangedCallBack markChanged;
		/// <summary>
		/// True when the mark was loaded or restored with a non-blank value; cleared as soon as the
		/// mark value changes.
		/// </summary>
		private bool saved = false;

        /// <summary>
        /// When true, Changed reports true even if no attribute was edited.
        /// </summary>
        private bool manuallyAdded = false;
        /// <summary>
        /// Set by the Marks populate methods on manually added marks.
        /// </summary>
        public bool isExtranameMark = false;

        /// <summary>
        /// Used only by CanBeBlank; a null value lets every mark be blank.
        /// </summary>
        private ATWPeriod timelineEvent;
        private StringAttribute excCircumstanceDesc;

        private StringAttribute linkedSessionType;

        #region Abstract Methods
        public abstract XmlElement ToXml(IRegisterData registerData, SYMETROXmlDocument doc);
        public abstract XmlElement ToXml(SYMETROXmlDocument doc);
        public abstract bool IsValidValue(string value);
        public abstract bool IsStatCommentRequired(string value);
        public abstract bool lengthofValidExternalCode(string value, bool checkCount);
        public abstract bool Valid();
        #endregion

        #region Constructor
        /// <summary>
        /// CreateEntities must run before ConfigureAttributes, because ConfigureAttributes reads
        /// and rewrites those attribute objects; the view is always Current here.
        /// </summary>
        public MarkBase(InformationDomainEnum informationDomain)
        {
			CreateEntities(informationDomain);
			registerView = RegisterView.Current;
            ConfigureAttributes();
		}

        /// <summary>
        /// This constructor neither normalises values nor attaches handlers, so ConfigureAttributes
        /// has to be called afterwards before change tracking works.
        /// </summary>
        public MarkBase(InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, RegisterView registerView
            , ATWPeriod timelineEvent
            , bool manuallyAdded)
        {
			CreateEntities(informationDomain);
			this.markChanged = markChanged;
			this.registerView = registerView;
            
            this.timelineEvent = timelineEvent;
            this.manuallyAdded = manuallyAdded;
		}

        public bool ManuallyAdded
        {
            get
            {
                return this.manuallyAdded;
            }
        }

        #endregion
		
		#region CreateEntities
		/// <summary>
		/// Replaces every attribute object with a new, unbound one, so any handlers attached to the
		/// old objects are lost; it runs before values are loaded and before ConfigureAttributes.
		/// </summary>
		private void CreateEntities(InformationDomainEnum informationDomain)
		{			
			eventInstanceID = new IntegerAttribute(1, informationDomain);			
			personID = new IntegerAttribute(1, informationDomain);
			markID = new IntegerAttribute(1, informationDomain);
			mark = new StringAttribute(1, 500, informationDomain);
			comments = new StringAttribute(0, 200, informationDomain);
			statComments = new StringAttribute(0, 500, informationDomain);
			subCode = new StringAttribute(0, 20, informationDomain);
			subCodeDesc = new StringAttribute(0, 400, informationDomain);
			minutesLate = new IntegerAttribute(0, 255, informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			eventEnd = new DateTimeAttribute(informationDomain);
			readOnly = new BoolAttribute(informationDomain, true);
			teacherName = new StringAttribute(1, 32, informationDomain);
            baseGroupName = new StringAttribute(1, 75, informationDomain);
            excCircumstanceDesc = new StringAttribute(informationDomain);
            linkedSessionType = new StringAttribute(1, 2, informationDomain);
            bestqualitymark = new StringAttribute(1, 500, informationDomain);
        }
		#endregion

        /// <summary>
        /// Configures attribute
        /// </summary>
		protected void ConfigureAttributes()
		{
			// convert NULL values to default values
			if (comments.IsNull || comments.Value == null)
				comments.Value = String.Empty;
			if (statComments.IsNull || statComments.Value == null)
				statComments.Value = String.Empty;
			if (minutesLate.IsNull)
				minutesLate.Value = 0;
			// The description is cleared together with the code, so a description is never left
			// without its code.
			if (subCode.IsNull || subCode.Value == null)
			{
				subCode.Value = String.Empty;
				subCodeDesc.Value = String.Empty;
			}

			// Kept aside so that the value read from storage survives the mark rewriting below.
			int originalMinsLate= minutesLate.Value ;
            // default marks to "-"
			if (mark.IsNull || mark.Value  == null || mark.Value == String.Empty)
			{
				// After this, Blank is true and no sub code remains for a blank mark.
				mark.Value = "-";
				subCode.Value = String.Empty;
				subCodeDesc.Value = String.Empty;
			}
				// translate the mark to its external code
			else 
			{
		        // Linear scan: the first session code whose internal code equals the mark and that
		        // has an external code replaces the mark, so a stored internal code X with
		        // external code Y becomes Y; a mark with no match is left unchanged.
		        foreach (SessionCode s in AttendanceCache.Instance.GetAllSessionCodes())
                {
                    if ((s.ExternalCodeAttribute.Value != null) && (s.CodeAttribute.Value == mark.Value))
                    {
                        mark.Value = s.ExternalCode.ToString();
                        break;
                    }
                }

			}	
			// setting the mark may reset minutes late, so restore it
			if (minutesLate.Value != originalMinsLate)
				minutesLate.Value = originalMinsLate;
		
			// catch any change to the attributes collection, any change must be
			// noted to cause a cascade update to all children registerObjects
			attributes = new AttributesCollection(this);
			// Clearing flags after the defaults and the translation keeps those rewrites from
			// counting as user edits, so Changed is false here unless the mark was manually added.
			attributes.ClearChangeFlags();
			// Handlers are attached only after normalisation, so the rewrites above never reach
			// the markChanged callback.
			foreach (AbstractAttribute a in this.attributes)
				a.AttributeValueChanged += new AttributeValueChangedHandler(this.AttributeValueChanged);
			// The mark gets its own extra handler, which runs the mark-specific rules in
			// OnAttributeValueChanged.
			mark.AttributeValueChanged += new AttributeValueChangedHandler(this.mark_AttributeValueChanged);
			// A mark loaded as "-" is treated as never saved.
			saved = !Blank;
		}

        public StringAttribute BaseGroupNameAttribute 
        { 
			get {return baseGroupName; }
        }

        public BoolAttribute ReadOnlyAttribute 
        { 
			get {return readOnly; }
        }
        public IntegerAttribute  MarkIDAttribute  
        { 
			get {return markID; }  
        }
		
        public IntegerAttribute  EventInstanceIDAttribute  
        { 
			get {return eventInstanceID; }  
        }
		
        public StringAttribute  MarkAttribute  
        { 
			get {return mark; }  
        }

        public StringAttribute BestQualityMarkAttribute
        {
            get { return this.bestqualitymark; }
            
        }

        public IntegerAttribute  PersonIDAttribute  
        { 
			get {return personID; }  
        }

        public StringAttribute  CommentsAttribute  
        { 
			get {return comments; }  
        }

        public StringAttribute  StatCommentsAttribute  
        { 
			get {return statComments; }  
        }

        public StringAttribute  SubCodeAttribute  
        { 
			get {return subCode; }  
        }

        public StringAttribute  SubCodeDescAttribute  
        { 
			get {return subCodeDesc; }  
        }

        public IntegerAttribute  MinutesLateAttribute  
        { 
			get {return minutesLate; }  
        }

        public DateTimeAttribute  EventStartAttribute  
        { 
			get {return eventStart; }  
        }

        public DateTimeAttribute  EventEndAttribute  
        { 
			get {return eventEnd; }  
        }

		public StringAttribute TeacherNameAttribute 
		{ 
			get {return teacherName; }  
		}
		public RegisterView RegisterView 
		{
			get { return registerView; }
		}

        public int MarkID { get { return markID.Value; } }
        public int EventInstanceID { get { return eventInstanceID.Value; } }
        public string Mark { get { return mark.Value; } set { mark.Value = value; } }

        public string BestqualityMark
        {
            get{ return this.bestqualitymark.Value;}
            set{ this.bestqualitymark.Value = value;}
        }

        public string BaseGroupName { get { return baseGroupName.Value; } }
		public string TeacherName { get { return teacherName.Value; } }
		public int PersonID { get { return personID.Value; } }
		public string Comments { get { return comments.Value; } set { comments.Value = value; } }
		public string StatComments { get { return statComments.Value; } set { statComments.Value = value; } }
		public string SubCode { get { return subCode.Value; } set { subCode.Value = value; } }
		public string SubCodeDesc { get { return subCodeDesc.Value; } set { subCodeDesc.Value = value; } }
		public int MinutesLate { get { return minutesLate.Value; } set { minutesLate.Value = value; } }
		public DateTime EventStart { get { return eventStart.Value; } }  
		public DateTime EventEnd { get { return eventEnd.Value; } }

		/// <summary>
		/// Helper for derived ToXml implementations to build a named attribute with its value on
		/// the given document.
		/// </summary>
		protected XmlAttribute CreateAttribute(SYMETROXmlDocument doc, string name, string value)
		{
			XmlAttribute attribute = doc.CreateAttribute(name);
			attribute.Value = value;
			return attribute;
		}

		/// <summary>
		/// Manually added marks always report a change, so they are never skipped when changes are
		/// collected.
		/// </summary>
		public bool Changed 
		{ 
			get 
			{ 
				//return true if attributes changed of if the mark is manually added.
				return (this.attributes.Changed() || manuallyAdded); 
			} 
		}		
		/// <summary>
		/// Only resets change flags; the saved state is left as it was.
		/// </summary>
		public void CommitChanges() 
		{ 
			attributes.ClearChangeFlags(); 
		}
		
		/// <summary>
		/// Restores the attribute values first, then recomputes saved from the restored mark.
		/// </summary>
		public void UndoChanges() 
		{ 
			attributes.UndoChanges();
			saved = !Blank;
		}	
		
		/// <summary>
		/// Editable only when the read-only flag is off and the mark belongs to the current view.
		/// </summary>
		public bool IsActive 
		{ 
			get {return !readOnly.Value && (registerView == SYMETRO.Entities.RegisterView.Current);}
		}

		public bool Saved 
		{ 
			get {return saved;} 
		}
		
		/// <summary>
		/// For a blankable mark, "-" disallows minutes late even if "-" passes IsValidValue; for
		/// the mark of the timeline event, only the validity of the mark decides.
		/// </summary>
		public bool AllowMinutesLate
		{
			get 
			{
				if (ReadOnly) return false;
				return CanBeBlank ? !this.Blank && this.IsValidValue(this.Mark):this.IsValidValue(this.Mark);
			}
		}

		/// <summary>
		/// A sub code needs a valid, non-blank mark listed in the mapped sub codes, and only
		/// EditSessionMark and ATWSessionMark instances qualify; any other subclass gets false.
		/// </summary>
		public bool AllowSubCode
		{
			get 
			{			

			    if (ReadOnly) return false;
				if((CanBeBlank) && (this.Blank) ) return false;
                return this.IsValidValue(this.Mark) && AttendanceCache.MappedSubCodes.Contains(this.Mark)
                    &&((this is EditSessionMark)|| (this is ATWSessionMark));
           }
		}

		public bool AllowComments
		{			
			get 
			{			
				if (ReadOnly) return false;
				return  this.IsValidValue(this.Mark);
			}
		}
		
		/// <summary>
		/// Statutory comments need a valid mark that the subclass says requires them.
		/// </summary>
		public bool AllowStatComments
		{			
			get 
			{				
				if (ReadOnly) return false;
				return  this.IsValidValue(this.Mark) && this.IsStatCommentRequired(this.Mark) ;
			}
		}

		/// <summary>
		/// Empty string, "-" and null all count as no mark.
		/// </summary>
		public bool Blank			
		{
			get {return (this.mark.Value == String.Empty) || (this.mark.Value == "-") || (this.mark.Value == null);}
		}
		
		/// <summary>
		/// A mark for the timeline event itself cannot be blank. For example, with a timeline event
		/// ID of 42 and an EventInstanceID of 42 this returns false; any other ID, or no timeline
		/// event, returns true.
		/// </summary>
		public bool CanBeBlank 
		{ 
            get
            {
                return ((this.timelineEvent == null) || (this.EventInstanceID != this.timelineEvent.ID)); 
            }
		}

		/// <summary>
		/// Goes through the explicit interface to the virtual IsCellReadOnly, so a subclass
		/// override there also changes ReadOnly and every Allow property.
		/// </summary>
		public virtual bool ReadOnly { get { return ((IGridCellAttributes) this).isReadOnly; } }

		/// <summary>
		/// Grid rows are keyed by person and columns by event instance; subclasses can override
		/// either key.
		/// </summary>
		protected virtual IntegerAttribute GetRowIDAttribute() 
		{ 
			return personID; 
		}
		protected virtual IntegerAttribute GetColumnIDAttribute() 
		{ 
			return eventInstanceID; 
		}

		public MarkChangedCallBack MarkChangedDelegate
		{
			get { return this.markChanged; }
			set { this.markChanged = value; }
		}
		
		#region IGridCellAttributes Members
				
		IntegerAttribute IGridCellAttributes.RowIDAttribute { get { return this.GetRowIDAttribute(); } }
		IntegerAttribute IGridCellAttributes.ColumnIDAttribute { get { return this.GetColumnIDAttribute(); } }

		/// <summary>
		/// Outside the current view, this returns false whatever the read-only flag says; only
		/// current-view marks respect the flag.
		/// </summary>
		public virtual bool IsCellReadOnly
		{
			get
			{
				if (registerView != RegisterView.Current) return false;
				return readOnly.Value;  
			}
		}
		bool IGridCellAttributes.isReadOnly { get { return this.IsCellReadOnly; } }

		/// <summary>
		/// The interface setters are empty, so the grid can edit the values of these attribute
		/// objects but cannot replace the objects.
		/// </summary>
		StringAttribute IGridCellAttributes.AttendanceMark 
		{
			get{return mark;} 
			set{}
		}
		IntegerAttribute IGridCellAttributes.MinutesLate
		{
			get{return minutesLate;} 
			set{}
		}
		StringAttribute IGridCellAttributes.Comments
		{
			get{return comments;} 
			set{}
		}
		StringAttribute IGridCellAttributes.StatComments
		{
			get{return statComments;} 
			set{}
		}
     
		StringAttribute IGridCellAttributes.SubCode
		{
			get{return subCode;} 
			set{}
		}
		StringAttribute IGridCellAttributes.SubCodeDesc
		{
			get{return subCodeDesc;} 
			set{}
		}
		#endregion

		#region IGridAttributes Members

		/// <summary>
		/// Only the mark is exposed as a grid attribute; a new array is built on each read.
		/// </summary>
		AbstractAttribute[] IGridAttributes.Attributes
		{
			get
			{
				return (new AbstractAttribute[]{mark});
			}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				return (new AbstractAttribute[]{});
			}
		}

		IntegerAttribute IGridAttributes.IDAttribute
		{
			get
			{
				return markID;
			}
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Shared by every attribute in the collection; it only forwards this mark to the callback.
		/// </summary>
		private void AttributeValueChanged(object sender, AttributeValueChangedEventArgs args)
		{
            if (this.markChanged != null)
                this.markChanged(this);
        }

        private void mark_AttributeValueChanged(object sender, AttributeValueChangedEventArgs args)
        {
            this.OnAttributeValueChanged(args);
        }

        /// <summary>Event triggered when the mark is changed</summary>
        /// <param name="args">Arguments that determines why the attendance mark changed</param>
        protected virtual void OnAttributeValueChanged(AttributeValueChangedEventArgs args)
        {
            // Runs for each mark change: the mark becomes unsaved, an empty or whitespace-only
            // mark becomes "-", and dependent values are checked.
            this.saved = false;

            if (this.mark.Value.Trim() == "") this.mark.Value = "-";

            // A sub code is kept only when its first character equals the new mark. For example,
            // sub code "X1" survives the mark "X", but changing the mark to "Y" clears both the
            // code and its description.
            if ((this.subCode.Value != "") && (this.subCode.Value.Substring(0, 1) != this.mark.Value))
            {
                this.subCode.Value = "";
                this.subCodeDesc.Value = "";
            }

            // For example, changing a blankable mark to "-" resets minutes late to 0.
            if (!this.AllowMinutesLate) this.minutesLate.Value = 0;
        }

        /// <summary>
        /// Turns a mark of exactly one space into an empty string; other values are untouched.
        /// </summary>
        protected virtual void OnAttributeValueChanged()
        {
            if (this.mark.Value == " ") this.mark.Value = String.Empty;
        }
		#endregion

        /// <summary>
        /// The setter replaces the attribute object itself, so handlers attached to the old object
        /// do not carry over.
        /// </summary>
        public StringAttribute ExceptionalCircumstanceDescription {
            get { return this.excCircumstanceDesc; }
            set { this.excCircumstanceDesc = value; }
        }

        public StringAttribute LinkedSessionTypeAttribute
        {
            get { return this.linkedSessionType; }
        }

        public string LinkedSessionType
        {
            get { return this.linkedSessionType.Value; }
            set { this.linkedSessionType.Value = value; }
        }
    }
}
