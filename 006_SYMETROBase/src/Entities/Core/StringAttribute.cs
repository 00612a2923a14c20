using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A text attribute with inclusive minimum and maximum lengths.
	/// </summary>
	public class StringAttribute : AbstractAttribute
	{
		private int minLength;
		private int maxLength = int.MaxValue;

		public StringAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public StringAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public StringAttribute(int minLength, int maxLength, InformationDomainEnum informationDomain = InformationDomainEnum.Unknown) : base(informationDomain)
		{
			this.minLength = minLength;
			this.maxLength = maxLength;
		}

		/// <summary>
		/// Starts with the given text as its unchanged value.
		/// </summary>
		public StringAttribute(string initial, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			initialValue(initial);
		}

		/// <summary>
		/// A text that is shown, not entered, such as a name or an age beside a record.
		/// </summary>
		public StringAttribute(bool readOnly, InformationDomainEnum informationDomain) : base(informationDomain)
		{
			ReadOnly = readOnly;
		}

		/// <summary>
		/// The text, or null while the attribute is null.
		/// </summary>
		public new string Value
		{
			get { return isNull ? null : (string)value; }
			set { setValue(value); }
		}

		/// <summary>
		/// The text of the baseline that Changed and UndoChanges refer to.
		/// </summary>
		public string PreviousValue
		{
			get { return previousIsNull ? null : (string)previousValue; }
		}

		public int MinLength
		{
			get { return minLength; }
			set { minLength = value; }
		}

		public int MaxLength
		{
			get { return maxLength; }
			set { maxLength = value; }
		}

		protected override object DefaultValue
		{
			get { return string.Empty; }
		}

		internal override void bind(object databaseValue)
		{
			setValue(Convert.ToString(databaseValue));
		}

		protected override string checkLimits()
		{
			if (Value.Length < minLength || Value.Length > maxLength)
				return "must be between " + minLength + " and " + maxLength + " characters long";
			return null;
		}

		public void Assign(StringAttribute attribute)
		{
			setValue(attribute.isNull ? null : attribute.value);
		}

		public int CompareTo(StringAttribute attribute)
		{
			return string.Compare(Value, attribute.Value);
		}
	}
}
