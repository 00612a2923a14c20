/*
 * Holds one attendance mark bound from a data row, with its person, base group, period, event and
 * a total value. Each field is an attribute object paired with a plain-value property; only the
 * Mark property changes what it returns, turning the stored code into its external code through
 * the lesson codes in the shared attendance cache.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class ChosenCodeMark
	{
		private IntegerAttribute personID;
		private IntegerAttribute total;
		private IntegerAttribute baseGroupID;
		/// <summary>
		/// Named periodStart but bound from the event_start column and exposed as EventStart.
		/// </summary>
		private DateTimeAttribute periodStart;
		private StringAttribute eventDescription;
		private IntegerAttribute periodNumber;
		private StringAttribute periodName;
		private StringAttribute mark;

		public ChosenCodeMark(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			this.personID = new IntegerAttribute(informationDomain);
			this.baseGroupID = new IntegerAttribute(informationDomain);
			this.total = new IntegerAttribute(informationDomain);
			this.periodNumber = new IntegerAttribute(informationDomain);
			this.periodName = new StringAttribute(informationDomain);
			this.periodStart = new DateTimeAttribute(informationDomain);
			this.eventDescription = new StringAttribute(0,32,informationDomain);
			this.mark = new StringAttribute(0,1,informationDomain);
			
			// Binding happens only after every attribute exists, since each call writes into an
			// attribute object.
			SqlBinding.BindAttribute(row, "person_id", this.personID);
			SqlBinding.BindAttribute(row, "base_group_id", this.baseGroupID);
			SqlBinding.BindAttribute(row, "total_value", this.total);
			SqlBinding.BindAttribute(row, "event_start", this.periodStart);
			SqlBinding.BindAttribute(row, "period_number", this.periodNumber);
			SqlBinding.BindAttribute(row, "period_name", this.periodName);
			SqlBinding.BindAttribute(row, "event_description", this.eventDescription);
			SqlBinding.BindAttribute(row, "attendance_mark", this.mark);
		}

		public IntegerAttribute PersonIDAttribute
		{
			get {return this.personID;}
		}

		public IntegerAttribute BaseGroupIdAttribute
		{
			get {return this.baseGroupID;}
		}

		public IntegerAttribute TotalAttribute
		{
			get {return this.total;}
		}

		public IntegerAttribute PeriodNumberAttribute
		{
			get {return this.periodNumber;}
		}

		public StringAttribute PeriodNameAttribute
		{
			get {return this.periodName;}
		}

		public DateTimeAttribute EventStartAttribute
		{
			get {return this.periodStart;}
		}

		public StringAttribute EventDescriptionAttribute
		{
			get {return this.eventDescription;}
		}

		public StringAttribute MarkAttribute
		{
			get {return this.mark;}
		}

		public int PersonID
		{
			get { return this.personID.Value; }
			set { this.personID.Value = value; }
		}
		
		public int BaseGroupId
		{
			get { return this.baseGroupID.Value; }
			set { this.baseGroupID.Value = value; }
		}

		public int Total
		{
			get { return this.total.Value; }
			set { this.total.Value = value; }
		}

		public int PeriodNumber
		{
			get { return this.periodNumber.Value; }
			set { this.periodNumber.Value = value; }
		}

		public string PeriodName
		{
			get { return this.periodName.Value; }
			set { this.periodName.Value = value; }
		}

		public DateTime EventStart
		{
			get { return this.periodStart.Value; }
			set { this.periodStart.Value = value; }
		}

		public string EventDescription
		{
			get { return this.eventDescription.Value; }
			set { this.eventDescription.Value = value; }
		}

		/// <summary>
		/// Get and set are not symmetric: set stores the raw code, while get returns the external
		/// code looked up for it, so a value written and read back can differ.
		/// </summary>
		public string Mark
		{
            get { return this.MarkCode(this.mark.Value.ToString()); }
			set { this.mark.Value = value; }
		}

        /// <summary>
        /// Looks the code up in AttendanceCache.Instance.LessonCodes on every call and returns that
        /// lesson code's ExternalCode as a string; inside this method the parameter hides the Mark
        /// property.
        /// </summary>
        public string MarkCode(string Mark)
        {
            LessonCodes lessonCodes = AttendanceCache.Instance.LessonCodes;
            LessonCode lc = lessonCodes.GetExternalCodeByCode(Mark);

            return lc.ExternalCode.ToString();
        }

	}
}
