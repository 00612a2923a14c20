using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A day of the week, identified by its name.
	/// </summary>
	/// 
	public class ATWCalendarDay : StudentMarksRow
	{
		private StringAttribute dayName;
		private System.DayOfWeek dayOfWeek;


		#region Constructor

		/* example row
DayName
	 Sunday
	 Monday
	 Tuesday
	 Wednesday
	 Thursday
	 Friday
	 Saturday
		*/
		public ATWCalendarDay(DataRow row, int ID, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Hidden ID supplied by the owning collection rather than read from the row.
			this.ID = new IntegerAttribute(0, informationDomain);
			this.ID.Value = ID;
			this.ID.Description = "ID";
			this.ID.Visible = false;

			dayName = new StringAttribute(informationDomain);
			dayName.Description = "Week day";
			SqlBinding.BindAttribute(row, "day_name", dayName);

			// Matches the row's day name against the DayOfWeek names, case-sensitively. If nothing
			// matches, dayOfWeek keeps its default value, Sunday.
			Array days = Enum.GetValues(typeof(System.DayOfWeek));

			foreach(System.DayOfWeek day in days)
			{
				if (dayName.Value == day.ToString())
				{
					dayOfWeek = day;
					break;
				}
			}
		} // Constructor

		#endregion Constructor

		#region Properties

		public StringAttribute DayNameAttribute
		{
			get
			{
				return dayName;
			}
		}

		public string DayName
		{
			get
			{
				return dayName.Value;
			}
		}

		public System.DayOfWeek DayOfWeek
		{
			get
			{
				return dayOfWeek;
			}
		}

		#endregion Properties


		#region Overriden AbstractAttribute abstract members

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public override AbstractAttribute[] Attributes
		{
			get
			{
				AbstractAttribute[] attArray = new AbstractAttribute[]
					{
						DayNameAttribute
					};

				return(attArray);
			}
		} // Attributes
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -


		#endregion Overriden AbstractAttribute abstract members


	}// class ATWCalendarDay


	/// <summary>
	/// A collection of weekdays.
	/// </summary>
	public class ATWCalendarDays 
		: System.Collections.CollectionBase
	{
		private InformationDomainEnum informationDomain;
		/// <summary>
		/// Starts at 0 and is never reset, so IDs keep counting across Populate calls. For example,
		/// two loads of 7 rows get IDs 0–6, then 7–13.
		/// </summary>
		private int lastID;

		#region Constructor

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public ATWCalendarDays(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		} // Constructor
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#endregion Constructor

		#region public methods

		// hashtable containing ATWCalendarDays indexed by their
		// day.
		private System.Collections.Hashtable hashTableATWCalendarDays = new System.Collections.Hashtable();

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		/// <summary>
		/// Populate the collection with a calendar day for each row.
		/// </summary>
		/// <param name="data">DataTable containing the day names</param>
		public void Populate(DataTable data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			// Rows become days in table order, each with the next lastID.
			foreach(DataRow row in data.Rows)
			{
				ATWCalendarDay dSummaryRow = new ATWCalendarDay(row, lastID++, informationDomain);
				InnerList.Add(dSummaryRow);
				hashTableATWCalendarDays[dSummaryRow.DayOfWeek] = dSummaryRow;
			}
		} //Populate
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#endregion public methods

		#region Operators

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public ATWCalendarDay this[int index]  
		{
			get { return (ATWCalendarDay)InnerList[index];}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		/// <summary>
		/// Indexer that locates by date.
		/// </summary>
		public ATWCalendarDay this[DateTime findDate] 
		{
			// Hashtable lookup by the date's day of the week. It returns null when there is no entry for
			// that value.
			get {
				ATWCalendarDay dSummaryRow = null;
				dSummaryRow = (ATWCalendarDay)hashTableATWCalendarDays[findDate.DayOfWeek];
				return dSummaryRow;
			}
		}// getter
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#region methods from CollectionBase class
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public int IndexOf(ATWCalendarDay ATWCalendarDay)
		{
			return InnerList.IndexOf(ATWCalendarDay);
		} // IndexOf
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		#endregion methods from CollectionBase class

		#endregion Operators

	}// class ATWCalendarDays
}
