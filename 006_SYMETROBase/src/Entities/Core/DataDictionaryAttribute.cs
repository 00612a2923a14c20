using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Names the data dictionary entry that describes a class or field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
	public class DataDictionaryAttribute : Attribute
	{
		public DataDictionaryAttribute(string entry)
		{
		}
	}
}
