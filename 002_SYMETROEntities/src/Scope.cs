/*
 * A code-and-description pair held in two string attributes for one information domain; ToString
 * shows it by its description, and it can be cloned.
 */
using System;

namespace SYMETRO.Entities
{
	public class Scope : ICloneable
	{
		private InformationDomainEnum	informationDomain;
		private StringAttribute			code;
		private StringAttribute			description;

		public Scope(InformationDomainEnum informationDomain)
		{
			this.informationDomain	= informationDomain;
			this.code				= new StringAttribute(0, 12, informationDomain);
			this.description		= new StringAttribute(0, 32, informationDomain);
		}

		/// <summary>
		/// Builds the attributes first through the other constructor and then sets their values.
		/// </summary>
		public Scope(InformationDomainEnum informationDomain, string code, string description) : this(informationDomain)
		{
			this.code.Value			= code;
			this.description.Value	= description;
		}

		public string Code
		{
			get { return code.Value;  }
		}

		public string Description
		{
			get { return description.Value;  }
		}

		public StringAttribute CodeAttribute
		{
			get { return code;        }
		}

		public StringAttribute DescriptionAttribute
		{
			get { return description; }
		}

		public override string ToString()
		{
			return this.Description;
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone refers to the same code and
		/// description attribute objects as the original.
		/// </summary>
		public Object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
