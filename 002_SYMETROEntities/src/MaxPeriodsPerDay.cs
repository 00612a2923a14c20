/*
 * Reads a single whole number from the "max_in_a_day" column of a data row into an integer
 * attribute and exposes it both as the attribute and as a plain value; a null row is rejected.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class MaxPeriodsPerDay
	{
		private IntegerAttribute maxPeriods;

		public MaxPeriodsPerDay(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) throw new ArgumentNullException("row");
			this.maxPeriods = new IntegerAttribute(0, informationDomain);
			SqlBinding.BindAttribute(row, "max_in_a_day", this.maxPeriods);
		}

		public IntegerAttribute MaxPeriodsAttribute { get { return this.maxPeriods; } }
		public int MaxPeriods { get { return this.maxPeriods.Value; } }
	}
}
