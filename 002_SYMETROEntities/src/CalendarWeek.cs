/*
 * One calendar week as a marks-grid row, bound from a data row with its week number, year, start
 * and end dates, plus a per-week set of day-of-week entries whose counters can be reset together.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class CalendarWeek : StudentMarksRow
	{
		private IntegerAttribute weekNumber;
		private IntegerAttribute year;
		private DateTimeAttribute weekStart;
		private DateTimeAttribute weekEnd;

		public DayOfWeeks dayOfWeeks;

		public CalendarWeek(DataRow row, int ID, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			this.dayOfWeeks = new DayOfWeeks(informationDomain);
			this.weekNumber = new IntegerAttribute(1,53,informationDomain);
			this.year = new IntegerAttribute(informationDomain);
			this.weekStart = new DateTimeAttribute(informationDomain);
			// The embedded newline splits the column header over two lines.
			this.weekStart.Description = "Week \nBeginning";
			this.weekEnd = new DateTimeAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "week_number", this.weekNumber);
			SqlBinding.BindAttribute(row, "year_number", this.year);
			SqlBinding.BindAttribute(row, "week_start", this.weekStart);
			SqlBinding.BindAttribute(row, "week_end", this.weekEnd);
			
			// The ID is set after binding and hidden from display; it is the caller's sequence
			// number, not a database value.
			this.ID = new IntegerAttribute(0, informationDomain);
			this.ID.Value=ID;
			this.ID.Description = "ID";
			this.ID.Visible = false;
			
		}

		/// <summary>
		/// Calls ResetCount on each entry in dayOfWeeks, so every day's count starts over for this
		/// week.
		/// </summary>
		public void ResetColumnCounts()
		{
			foreach (DayOfWeek dow in dayOfWeeks)
			{
				dow.ResetCount();
			}
		}

		public IntegerAttribute WeekNumberAttribute
		{
			get { return this.weekNumber;}
		}

		public IntegerAttribute YearAttribute
		{
			get { return this.year;}
		}

		public DateTimeAttribute WeekStartAttribute
		{
			get { return this.weekStart;}
		}

		public DateTimeAttribute WeekEndAttribute
		{
			get { return this.weekEnd;}
		}

		public int WeekNumber
		{
			get { return this.weekNumber.Value; }
		}

		public int Year
		{
			get { return this.year.Value; }
		}

		public DateTime WeekStart
		{
			get { return this.weekStart.Value; }
		}

		public DateTime WeekEnd
		{
			get { return this.weekEnd.Value; }
		}

		public override AbstractAttribute[] Attributes
		{
			get
			{
				// Only the week-start date is offered as a display attribute.
				return new AbstractAttribute[] {this.WeekStartAttribute};
			}
		}

	}
}
