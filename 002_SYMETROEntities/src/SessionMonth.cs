/*
 * Turns one row into a grid entry for a calendar month. It binds month number, name and year from
 * the row and takes its ID from the caller. It then rewrites the name into a short label. The grid
 * shows only that label and keys rows by the supplied ID.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class SessionMonth : IGridAttributes
	{
		private IntegerAttribute	monthNumber;
		private StringAttribute		monthName;
		private IntegerAttribute	year;
		private IntegerAttribute	monthID;

		/// <summary>
		/// monthID comes from the caller, not from the row, so its uniqueness depends on how the
		/// caller numbers rows.
		/// </summary>
		public SessionMonth ( DataRow row, int monthID, InformationDomainEnum informationDomain  )
		{
			if( row == null )
			{
				throw new ArgumentNullException ( "row" );
			}

			monthNumber = new IntegerAttribute ( 1, 12, informationDomain  );
			monthName = new StringAttribute ( 1, 10, informationDomain  );
			year = new IntegerAttribute ( 1900, informationDomain  );
			this.monthID = new IntegerAttribute ( 0, informationDomain );

			SqlBinding.BindAttribute ( row, "session_month", monthNumber );
			SqlBinding.BindAttribute ( row, "month_name", monthName );
			SqlBinding.BindAttribute ( row, "session_year", year );
			this.monthID.Value = monthID;

			this.monthID.Description = "ID";
			monthName.Description = "Month";
			// The bound name needs at least three characters. A name of September becomes "Sep", a
			// space and the year digits. The label replaces the bound name, so MonthName and the
			// grid return this short form.
			monthName.Value=monthName.Value.Substring(0,3)+" "+year.Value.ToString();
		}

		public IntegerAttribute MonthNumberAttribute
		{
			get
			{
				return monthNumber;
			}
		}
		public StringAttribute MonthNameAttribute
		{
			get
			{
				return monthName;
			}
		}
		public IntegerAttribute YearAttribute
		{
			get
			{
				return year;
			}
		}
		public IntegerAttribute MonthIDAttribute
		{
			get
			{
				return monthID;
			}
		}
		public int MonthNumber
		{
			get
			{
				return monthNumber.Value;
			}
		}
		public string MonthName
		{
			get
			{
				return monthName.Value;
			}
		}
		public int MonthID
		{
			get
			{
				return monthID.Value;
			}
		}
		public int Year
		{
			get
			{
				return year.Value;
			}
		}
		public AbstractAttribute[] Attributes
		{
			get
			{
				// The grid shows only the short month label.
				return new AbstractAttribute[]{monthName};
			}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				return new AbstractAttribute[0];
			}
		}

		public IntegerAttribute IDAttribute
		{
			get
			{
				return monthID;
			}
		}
	}
}
