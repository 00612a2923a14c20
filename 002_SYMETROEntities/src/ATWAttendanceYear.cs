/*
 * Wraps one attendance year row. Start and end dates, the description, the first and last term
 * dates, the event instance id and a code are each bound from a named column into attribute
 * objects that carry the information domain. Callers can read the attribute objects or their plain
 * values. The class implements an id/code/description interface on top of these fields: ID comes
 * from the event instance id, and both Code and Description read the description.
 */
using System;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	#endregion

	/// <summary>
	/// No destructor or clone methods added.
	/// </summary>
	public class ATWAttendanceYear : IIDCodeDescriptionEntity
	{
		#region Construcor and Destructor

		public ATWAttendanceYear(DataRow row, InformationDomainEnum informationDomain)
		{
			// The null check comes before any attribute is created, so a null row never yields a
			// partly built object.
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			this.attYearStart = new DateTimeAttribute(informationDomain);
			this.attYearEnd = new DateTimeAttribute(informationDomain);
			this.yearDesc = new StringAttribute(0,32,informationDomain);
			this.firstTermFirstDate = new DateTimeAttribute(informationDomain);
			this.lastTermLastDate = new DateTimeAttribute(informationDomain);
            this.eventInstanceId = new IntegerAttribute(informationDomain);
            this.code = new StringAttribute(informationDomain);

			// Each column is bound into an attribute created just above; creating the attributes
			// after binding would hand null attributes to the binder.
			SqlBinding.BindAttribute(row, "att_year_start", this.attYearStart);
			SqlBinding.BindAttribute(row, "att_year_end", this.attYearEnd);
			SqlBinding.BindAttribute(row, "year_description", this.yearDesc);
			SqlBinding.BindAttribute(row, "FirstTermFirstDate", this.firstTermFirstDate);
			SqlBinding.BindAttribute(row, "LastTermLastDate", this.lastTermLastDate);
			SqlBinding.BindAttribute(row, "event_instance_id", this.eventInstanceId);
			SqlBinding.BindAttribute(row, "code", this.code);
		}
		#endregion

		#region Public Properties / attributes

		#region Public Attributes

		public DateTimeAttribute AttYearStartAttribute
		{
			get {return this.attYearStart;}
		}

		public DateTimeAttribute AttYearEndAttribute
		{
			get {return this.attYearEnd;}
		}

		public StringAttribute YearDescAttribute
		{
			get {return this.yearDesc;}
		}


		public DateTimeAttribute FirstTermFirstDateAttribute
		{
			get {return this.firstTermFirstDate;}
		}

		public DateTimeAttribute LastTermLastDateAttribute
		{
			get {return this.lastTermLastDate;}
		}
		#endregion

		/// <summary>
		/// These plain accessors return the attributes' Value, which the collections' date-range
		/// checks compare against.
		/// </summary>
		public DateTime AttYearStart
		{
			get{return this.attYearStart.Value;}
		}

		public DateTime AttYearEnd
		{
			get{return this.attYearEnd.Value;}
		}

		public string YearDesc
		{
			get{return this.yearDesc.Value;}
		}

		public DateTime FirstTermFirstDate
		{
			get{return this.firstTermFirstDate.Value;}
		}

		public DateTime LastTermLastDate
		{
			get{return this.lastTermLastDate.Value;}
		}
		#region Implementation of IIDCodeDescriptionEntity

		/// <summary>
		/// The collections match an academic year by this string, so it has to stay the
		/// description.
		/// </summary>
		public override string ToString()
		{
			return YearDesc;
		}

		public int ID
		{
			get
			{ 
				return this.eventInstanceId.Value; 
			}
		}

		public string Description
		{
			get
			{
				return this.yearDesc.Value;
			}
			// Writes straight through to the description attribute, so Code and ToString see the
			// new text as well.
			set
			{
				this.yearDesc.Value = value;
			}
		}

		/// <summary>
		/// Reads the description attribute, giving the same value as Description rather than the
		/// bound code column.
		/// </summary>
		public string Code
		{
			get
			{
				return this.yearDesc.Value;
			}
		}

		#endregion

		#endregion

		#region Private fields
		private DateTimeAttribute attYearStart;
		private DateTimeAttribute attYearEnd;
		private StringAttribute yearDesc;
		private DateTimeAttribute firstTermFirstDate;
		private DateTimeAttribute lastTermLastDate;
		private IntegerAttribute eventInstanceId;
        private StringAttribute code;
		#endregion

	}
}
