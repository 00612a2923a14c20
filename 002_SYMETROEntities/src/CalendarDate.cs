/*
 * One calendar day as a marks-grid row, holding the bound date, its short day name and a per-day
 * counter.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class CalendarDate : StudentMarksRow
	{
		private DateTimeAttribute date;
		private int count = 0;
		public bool ThickLine = false;
		private StringAttribute dayName;
		
		public CalendarDate(DataRow row, int ID, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// The inherited ID is set from the caller's sequence number and hidden from display.
			this.ID = new IntegerAttribute(0, informationDomain);
			this.ID.Value = ID;
			this.ID.Description = "ID";
			this.ID.Visible = false;

			this.date = new DateTimeAttribute(informationDomain);
			this.date.Description = "Date";

			this.dayName = new StringAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "calendar_date", this.date);
			
			this.dayName.Description = "Day";
			// Must come after the binding, since the day name is derived from the bound date; the
			// "ddd" format gives the culture's abbreviated name, such as Mon.
			this.dayName.Value = this.Date.ToString("ddd");
		}

		public DateTimeAttribute DateAttribute
		{
			get { return this.date;}
		}

		public DateTime Date
		{
			get { return this.date.Value; }
		}

		public StringAttribute DayNameAttribute
		{
			get { return this.dayName;}
		}

		public string DayName
		{
			get { return this.dayName.Value; }
		}

		/// <summary>
		/// Pre-increment, so the first call on a new date returns 1.
		/// </summary>
		public int IncCount()
		{
			return ++this.count;
		}

		public int Count
		{
			get { return this.count; }
		}

		public override AbstractAttribute[] Attributes
		{
			get
			{
				// The day name is listed first, so it appears ahead of the date.
				return new AbstractAttribute[] {this.DayNameAttribute,this.DateAttribute};
			}
		}

	}
}
