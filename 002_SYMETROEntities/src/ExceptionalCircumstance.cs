/*
 * Models one exceptional circumstance record as a set of attribute objects that are bound from a
 * DataRow, validated against each other and tracked for changes. The constructor creates every
 * attribute, marks the dates and description as required, and hooks up the date and session
 * validators. The DataRow constructor then calls Populate, which binds each column and clears the
 * change flags, so a freshly loaded record reports no changes. Each validator reads both the start
 * and the end values, so each check depends on the other attribute's current value. Changed,
 * ClearChangeFlags and UndoChanges all delegate to the AttributesCollection built over this
 * instance.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	#region ExceptionalCircumstance
	/// <summary>
	/// Summary description for ExceptionalCircumstance.
	/// </summary>
	public class ExceptionalCircumstance
	{
		protected IntegerAttribute circumstanceID;
		protected DateAttribute startDate;
		protected DateAttribute endDate;
		protected StringAttribute description;
        protected IntegerAttribute userID;
		/// <summary>
		/// Created empty in the constructor. Populate does not fill it.
		/// </summary>
		protected ATWAttendees attendees;
		/// <summary>
		/// Built last in the constructor, over this instance. The three change-tracking methods
		/// below all forward to it.
		/// </summary>
		protected AttributesCollection attributes;
		private EntityAttribute startSessionType;
		private EntityAttribute endSessionType;
		private EntityAttribute exceptionalCodes;
		protected StringAttribute statComment;
       
        #region Construction

        public ExceptionalCircumstance(InformationDomainEnum informationDomain)
        {
            this.circumstanceID = new IntegerAttribute(1, informationDomain);
			this.startDate = new DateAttribute(informationDomain,new Valid(validateStartDate));
			this.endDate = new DateAttribute(informationDomain, new Valid(validateEndDate));
            this.description = new StringAttribute(1, 200, informationDomain);
            this.userID = new IntegerAttribute(0, informationDomain);
			// Both session attributes take their values from the session-type lookup supplied by
			// AttendanceCache. The session validators later cast those values to SessionType to
			// compare DisplayOrder.
			this.startSessionType = new EntityAttribute(informationDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
			this.endSessionType = new EntityAttribute(informationDomain, new AbstractCollectionReference(AttendanceCache.GetSessionTypes));
			// Unlike the session types, the codes lookup is reached through
			// AttendanceCache.Instance rather than a static member.
			this.exceptionalCodes = new EntityAttribute(informationDomain, new AbstractCollectionReference(AttendanceCache.Instance.GetExceptionalCircumstancesCodes));
			this.statComment=new StringAttribute(0, 500, informationDomain);

			// This is required by the business rules for the Excep Circs new Screens but not of course by the database
            this.startDate.Required=true;
			this.endDate.Required=true; 
			this.description.Required=true; 
			this.statComment.Required=false;
			// We want to make these conditional on the dates not being different between each other
			this.startSessionType.ValidationDelegate+=new Valid(validateStartSession);
			this.endSessionType.ValidationDelegate+=new Valid(validateEndSession);

			this.attendees = new ATWAttendees();
			this.attributes = new AttributesCollection(this);
        }

        /// <summary>
        /// Construct a new Exceptional Circumstance using data from the 
        /// supplied DataRow.
        /// </summary>
        /// <param name="row">The data row containing exceptional circumstance information.</param>
        public ExceptionalCircumstance(DataRow row, InformationDomainEnum informationDomain) 
            : this(informationDomain)
        {
            // Runs after the chained constructor, so every attribute already exists when Populate
            // binds into it.
            Populate(row);
        }

        #endregion

        public void Populate(DataRow row)
        {
            SqlBinding.BindAttribute(row, "exceptional_circumstance_id", this.circumstanceID);
            SqlBinding.BindAttribute(row, "start_date", this.startDate);
            SqlBinding.BindAttribute(row, "end_date", this.endDate);
			SqlBinding.BindAttribute(row, "start_session_type_id", this.startSessionType);
            SqlBinding.BindAttribute(row, "end_session_type_id", this.endSessionType);
            SqlBinding.BindAttribute(row, "description", this.description);
            SqlBinding.BindAttribute(row, "user_id", this.userID);
			SqlBinding.BindAttribute(row, "exceptional_circumstance_code", this.exceptionalCodes);
			SqlBinding.BindAttribute(row, "stat_comment", this.statComment);
		
			// Binding sets attribute values, so the flags are cleared afterwards. Without this
			// step, Changed would report a record that was just loaded as edited.
			this.ClearChangeFlags();
		}

		//&&&&&&&&&&&&&& Internal Validation Methods

		private bool validateStartDate()
		{
			// Equal dates pass. For example, a start of 5 March with an end of 3 March fails here
			// and sets the message on the start date attribute.
			if (this.StartDate>this.EndDate)
			{
				startDate.ValidationFailureDescription="The start date must be before or the same as the end date!";
				return false;
			}
			return true;
		}

		private bool validateEndDate()
		{
			// Mirrors the start check, so the same out-of-order pair is also reported against the
			// end date attribute.
			if (this.EndDate<this.StartDate)
			{
				endDate.ValidationFailureDescription="The end date must be after or the same as the start date!";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Session order is only checked when the start and end fall on the same day. For example,
		/// the same date with start DisplayOrder 3 and end DisplayOrder 1 fails, while different
		/// dates pass whatever the sessions are.
		/// </summary>
		private bool validateStartSession()
		{
			// Checked DisplayOrder not a string DB values
			if ((this.endDate.Value==this.startDate.Value) && (((SessionType)startSessionType.Value).DisplayOrder>
				((SessionType)endSessionType.Value).DisplayOrder))
			{
				startSessionType.ValidationFailureDescription="The start session must be before or the same as the end session!";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes the same same-day DisplayOrder comparison from the end session's side, so an
		/// inverted pair marks both session attributes as invalid.
		/// </summary>
		private bool validateEndSession()
		{
			// Checked DisplayOrder not a string DB values
			if ((this.endDate.Value==this.startDate.Value) && (((SessionType)endSessionType.Value).DisplayOrder<
				((SessionType)startSessionType.Value).DisplayOrder))
			{
				endSessionType.ValidationFailureDescription="The end session must be after or the same as the start session!";
				return false;
			}
			return true;
		}

		//&&&&&&&&&&&& Standard Methods &&&&&&&&&&&&&&&&&

		/// <summary>
		/// Returns a flag indicating if the contained attributes as changed.
		/// </summary>
		/// <returns>True if any attributes have changed, false otherwise.</returns>
		public bool Changed()
		{
			return this.attributes.Changed();
		}

		/// <summary>
		/// Reset the changed flags for the contained attributes.
		/// </summary>
		public void ClearChangeFlags()
		{
			this.attributes.ClearChangeFlags();
		}

		/// <summary>
		/// Return all the changed attributes to their original values.
		/// </summary>
		public void UndoChanges()
		{
			this.attributes.UndoChanges();
		}

		//&&&&&&&&&&&&& Properties &&&&&&&&&&&&&&&&&&&&&&&&&&

		public int CircumstanceID
		{
			get
			{
				// There is no setter here. The ID comes from Populate or through
				// CircumstanceIDAttribute.
				return this.circumstanceID.Value;
			}
		}

		public IntegerAttribute CircumstanceIDAttribute
		{
			get
			{
				return this.circumstanceID;
			}
		}

		public DateTime StartDate
		{
			get
			{
				// Returns the raw attribute value that the date and session validators compare.
				return this.startDate.Value;
			}
		}

		public DateAttribute StartDateAttribute
		{
			get
			{
				return this.startDate;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return this.endDate.Value;
			}
		}

		public DateAttribute EndDateAttribute
		{
			get
			{
				return this.endDate;
			}
		}

		/// <summary>
		/// The session types are exposed only as attributes. There is no typed value property for
		/// them.
		/// </summary>
		public EntityAttribute StartSessionTypeAttribute
		{
			get
			{
				return this.startSessionType;
			}
		}

		public EntityAttribute EndSessionTypeAttribute
		{
			get
			{
				return this.endSessionType;
			}
		}

		public string Description
		{
			get
			{
				return this.description.Value;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return this.description;
			}
		}

		public StringAttribute StatCommentAttribute
		{
			get
			{
				return this.statComment;
			}
		}

		public ATWAttendees Attendees
		{
			get
			{
				// Returns the instance created in the constructor, so callers change this entity's
				// own list.
				return this.attendees;
			}
		}

		public EntityAttribute ExceptionalCodeAttribute
		{
			get
			{
				return this.exceptionalCodes;
			}
		}
	}
	#endregion
}
