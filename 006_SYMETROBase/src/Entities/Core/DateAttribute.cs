using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A date attribute with inclusive earliest and latest values.
	/// </summary>
	public class DateAttribute : AbstractAttribute
	{
		private DateTime minValue = DateTime.MinValue;
		private DateTime maxValue = DateTime.MaxValue;

		public DateAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public DateAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		/// <summary>
		/// Attaches rule as the first ValidationDelegate.
		/// </summary>
		public DateAttribute(InformationDomainEnum informationDomain, Valid rule) : base(informationDomain)
		{
			ValidationDelegate += rule;
		}

		public DateAttribute(DateTime minValue, DateTime maxValue, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
		}

		/// <summary>
		/// The value, or DateTime.MinValue while the attribute is null.
		/// </summary>
		public new DateTime Value
		{
			get { return isNull ? DateTime.MinValue : (DateTime)value; }
			set { setValue(value); }
		}

		public DateTime MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public DateTime MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		protected override object DefaultValue
		{
			get { return DateTime.MinValue; }
		}

		internal override void bind(object databaseValue)
		{
			setValue(Convert.ToDateTime(databaseValue));
		}

		protected override string checkLimits()
		{
			if (Value < minValue || Value > maxValue)
				return "must be between " + minValue.ToShortDateString() + " and " + maxValue.ToShortDateString();
			return null;
		}

		/// <summary>
		/// The value in format; empty while the attribute is null.
		/// </summary>
		public string ToString(string format)
		{
			return isNull ? string.Empty : Value.ToString(format);
		}

		public int CompareTo(DateAttribute attribute)
		{
			return Value.CompareTo(attribute.Value);
		}
	}
}
