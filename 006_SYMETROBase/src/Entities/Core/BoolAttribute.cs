using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A yes/no attribute.
	/// </summary>
	public class BoolAttribute : AbstractAttribute
	{
		public BoolAttribute() : base(InformationDomainEnum.Unknown)
		{
		}

		public BoolAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		/// <summary>
		/// Starts with the given value as its unchanged value.
		/// </summary>
		public BoolAttribute(InformationDomainEnum informationDomain, bool initial) : base(informationDomain)
		{
			initialValue(initial);
		}

		/// <summary>
		/// The value, or false while the attribute is null.
		/// </summary>
		public new bool Value
		{
			get { return !isNull && (bool)value; }
			set { setValue(value); }
		}

		protected override object DefaultValue
		{
			get { return false; }
		}

		internal override void bind(object databaseValue)
		{
			setValue(Convert.ToBoolean(databaseValue));
		}

		public new BoolAttribute MemberwiseClone()
		{
			return (BoolAttribute)base.MemberwiseClone();
		}
	}
}
