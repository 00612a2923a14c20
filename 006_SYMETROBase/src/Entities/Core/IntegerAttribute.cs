/*
 * An integer attribute limited by inclusive bounds that checkLimits reports against. Value reads 0
 * while the attribute is null, bind converts a database value with Convert.ToInt32, and Assign
 * copies another attribute's value or null state through setValue.
 */
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A whole-number attribute with inclusive lower and upper limits.
	/// </summary>
	public class IntegerAttribute : AbstractAttribute
	{
		/// <summary>
		/// Starts at the full int range, so an attribute given no limits passes checkLimits for any
		/// value.
		/// </summary>
		private int minValue = int.MinValue;
		private int maxValue = int.MaxValue;

		public IntegerAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public IntegerAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		/// <summary>
		/// Sets only the lower limit; the upper stays int.MaxValue.
		/// </summary>
		public IntegerAttribute(int minValue, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.minValue = minValue;
		}

		public IntegerAttribute(int minValue, int maxValue, InformationDomainEnum informationDomain = InformationDomainEnum.Unknown) : base(informationDomain)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
		}

		/// <summary>
		/// The value, or 0 while the attribute is null.
		/// </summary>
		public new int Value
		{
			get { return isNull ? 0 : (int)value; }
			set { setValue(value); }
		}

		public int MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		protected override object DefaultValue
		{
			get { return 0; }
		}

		internal override void bind(object databaseValue)
		{
			setValue(Convert.ToInt32(databaseValue));
		}

		protected override string checkLimits()
		{
			// Both ends are inclusive: with limits 1 and 10, the value 10 passes and 11 gives
			// "must be between 1 and 10".
			if (Value < minValue || Value > maxValue)
				return "must be between " + minValue + " and " + maxValue;
			return null;
		}

		/// <summary>
		/// Takes the value and null state of another attribute.
		/// </summary>
		public void Assign(IntegerAttribute attribute)
		{
			setValue(attribute.isNull ? null : attribute.value);
		}

		public int CompareTo(IntegerAttribute attribute)
		{
			// Uses Value, so a null attribute orders as 0.
			return Value.CompareTo(attribute.Value);
		}

		public new IntegerAttribute MemberwiseClone()
		{
			return (IntegerAttribute)base.MemberwiseClone();
		}
	}
}
