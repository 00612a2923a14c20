/*
 * Reads the reg_week_pattern value from the first row of a data table into a string attribute.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class CompositeWeeklyPattern
	{
		private StringAttribute weeklyPattern;
		public CompositeWeeklyPattern(DataTable table, InformationDomainEnum informationDomain)
		{
			this.weeklyPattern = new StringAttribute(informationDomain);
            
			// Only row 0 is read and any other rows are ignored; an empty table makes the Rows
			// indexer throw before the null check runs.
			DataRow row = table.Rows[0];

			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			SqlBinding.BindAttribute(row, "reg_week_pattern", this.weeklyPattern);
		}

		public StringAttribute WeeklyPatternAttribute
		{
			get { return this.weeklyPattern;}
		}

		public string WeeklyPattern
		{
			get { return this.weeklyPattern.Value; }
			set { this.weeklyPattern.Value = value; }
		}

	}
}
