/*
 * Keeps a double that fails validation when it lies outside inclusive limits; the defaults span
 * the whole double range, so an attribute made without limits never fails that check, and a null
 * value is never checked.
 */
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A floating-point attribute with inclusive lower and upper limits.
	/// </summary>
	public class DoubleAttribute : AbstractAttribute
	{
		private double minValue = double.MinValue;
		private double maxValue = double.MaxValue;

		public DoubleAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public DoubleAttribute(double minValue, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.minValue = minValue;
		}

		public DoubleAttribute(double minValue, double maxValue, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
		}

		/// <summary>
		/// The value, or 0 while the attribute is null.
		/// </summary>
		public new double Value
		{
			get { return isNull ? 0d : (double)value; }
			set { setValue(value); }
		}

		protected override object DefaultValue
		{
			get { return 0d; }
		}

		internal override void bind(object databaseValue)
		{
			// Converted first because the Value getter unboxes with a cast to double, which fails
			// on a boxed decimal or int.
			setValue(Convert.ToDouble(databaseValue));
		}

		protected override string checkLimits()
		{
			// With limits 0 and 100, 100 passes and 100.5 fails.
			if (Value < minValue || Value > maxValue)
				return "must be between " + minValue + " and " + maxValue;
			return null;
		}

		public int CompareTo(DoubleAttribute attribute)
		{
			return Value.CompareTo(attribute.Value);
		}
	}
}
