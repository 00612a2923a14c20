using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates the end user object representation of an absence instance, used as part of the AC reports.
	/// </summary>
	public class LessonAbsence
	{
		#region Constructor

		/// <summary>
		/// Constructor for the LessonAbsence class.
		/// </summary>
		public LessonAbsence(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}

			// Each attribute is created before binding, because BindAttribute fills the instance
			// it is given.
			this.total = new IntegerAttribute(informationDomain);
			this.personID = new IntegerAttribute(informationDomain);
			this.baseGroupID = new IntegerAttribute(informationDomain);
			this.groupName = new StringAttribute(0, 32, informationDomain);
			// The period number is held as text, so sorting on AbsencePeriod puts "10" before "2".
			this.absencePeriod = new StringAttribute(0, 3, informationDomain);
			this.periodName = new StringAttribute(0, 8, informationDomain);
			this.absenceDate = new DateAttribute(informationDomain);
			// The mark holds at most a single character.
			this.mark = new StringAttribute(0, 1, informationDomain);

			// bind the attributes to the data row
			SqlBinding.BindAttribute(row, "total", this.total);
			// Columns are bound by name, so the row must carry each of these columns.
			SqlBinding.BindAttribute(row, "person_id", this.personID);
			SqlBinding.BindAttribute(row, "base_group_id", this.baseGroupID);
			SqlBinding.BindAttribute(row, "short_name", this.groupName);
			SqlBinding.BindAttribute(row, "period_number", this.absencePeriod);
			SqlBinding.BindAttribute(row, "period_name", this.periodName);
			SqlBinding.BindAttribute(row, "absence_date", this.absenceDate);
			SqlBinding.BindAttribute(row, "mark", this.mark);
		}
		#endregion

		#region Attributes

		private IntegerAttribute total;
		/// <summary>
		/// Gets the attribute that encapsulates the number of times this event took place.
		/// </summary>
		public IntegerAttribute TotalAttribute
		{
			get{ return this.total; }
		}

		private IntegerAttribute personID;
		/// <summary>
		/// Gets the attribute that holds the id of the person to whom this absence applies.
		/// </summary>
		public IntegerAttribute PersonIDAttribute
		{
			get{ return this.personID; }
		}

		private IntegerAttribute baseGroupID;
		/// <summary>
		/// Gets the Attribute that stores the base group id.
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get{ return this.baseGroupID; }
		}

		private StringAttribute groupName;
		/// <summary>
		/// Gets the attribute that holds the name of the group to which the absenter belongs at the time of the offence.
		/// </summary>
		public StringAttribute GroupNameAttribute
		{
			get{ return this.groupName; }
		}

		private StringAttribute mark;
		/// <summary>
		/// Gets the Attribute for the mark.
		/// </summary>
		public StringAttribute MarkAttribute
		{
			get{ return this.mark; }
		}

		private StringAttribute absencePeriod;
		/// <summary>
		/// Gets the attribute that holds the period number at which the absence took place.
		/// </summary>
		public StringAttribute AbsencePeriodAttribute
		{
			get{ return this.absencePeriod; }
		}

		/// <summary>
		/// This has no attribute getter and is only exposed trimmed, through AbsencePeriodName.
		/// </summary>
		private StringAttribute periodName;

		private DateAttribute absenceDate;
		public DateAttribute AbsenceDateAttribute
		{
			get{ return this.absenceDate; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of times an absenter was absent or late.
		/// </summary>
		public int Total
		{
			get{ return this.total.Value; }
		}

		/// <summary>
		/// Gets the id of the person who was absent or late.
		/// </summary>
		public int PersonID
		{
			get{ return this.personID.Value; }
		}
		
		/// <summary>
		/// Gets the base group id.
		/// </summary>
		public int BaseGroupID
		{
			get{ return this.baseGroupID.Value; }
		}

		/// <summary>
		/// Gets the name of the group to which the absenter belonged.
		/// </summary>
		public string GroupName
		{
			get{ return this.groupName.Value; }
		}

		/// <summary>
		/// Gets the session code mark if availiable.
		/// </summary>
		public string Mark
		{
			get{ return this.mark.Value; }
		}

		/// <summary>
		/// Gets the number of the period/lesson to which this absence or lateness applied.
		/// </summary>
		public string AbsencePeriod
		{
			get{ return this.absencePeriod.Value; }
		}

		/// <summary>
		/// Gets the name of the period to which this absence or lateness applied.
		/// Name is formatted to drop everything up to the first colon, or else the first space.
		/// </summary>
		public string AbsencePeriodName
		{
			get
			{
				// A colon is looked for before a space. "Mon:P1" gives "P1", "Mon P1" gives "P1",
				// and "Mon P1:Am" gives "Am" because the colon wins. A name with neither comes
				// back whole, and a trailing separator gives an empty string.
				string periodName = this.periodName.Value;
				int pnIndex = periodName.IndexOf(':');
				if (pnIndex < 0)
				{
					pnIndex = periodName.IndexOf(' ');
				}
				if (pnIndex < 0)
				{
					return periodName;
				}
				return periodName.Substring(pnIndex + 1);
			}
		}

		/// <summary>
		/// Gets the date on which this absence took place.
		/// </summary>
		public DateTime AbsenceDate
		{
			get{ return this.absenceDate.Value; }
		}
		#endregion
	}
}
