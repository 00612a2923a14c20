using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A date and time attribute with inclusive earliest and latest values.
	/// </summary>
	public class DateTimeAttribute : AbstractAttribute
	{
		private DateTime minValue = DateTime.MinValue;
		private DateTime maxValue = DateTime.MaxValue;

		public DateTimeAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public DateTimeAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public DateTimeAttribute(DateTime minValue, DateTime maxValue, InformationDomainEnum informationDomain) : base(informationDomain)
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
				return "must be between " + minValue + " and " + maxValue;
			return null;
		}

		public void Assign(DateTimeAttribute attribute)
		{
			setValue(attribute.isNull ? null : attribute.value);
		}

		public int CompareTo(DateTimeAttribute attribute)
		{
			return Value.CompareTo(attribute.Value);
		}

		/// <summary>
		/// The value as written to the database XML, in format (yyyy-MM-ddTHH:mm:ss when format is
		/// null); empty while the attribute is null.
		/// </summary>
		public string ToDatabaseXMLParameter(string format)
		{
			if (isNull)
				return string.Empty;
			return Value.ToString(format ?? "yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}

		public new DateTimeAttribute MemberwiseClone()
		{
			return (DateTimeAttribute)base.MemberwiseClone();
		}
	}
}
