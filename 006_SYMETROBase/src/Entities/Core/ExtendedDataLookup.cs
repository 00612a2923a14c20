using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A lookup entity read from a row with the columns id, code, description and active.
	/// </summary>
	public class ExtendedDataLookup : AbstractDataLookup
	{
		public ExtendedDataLookup()
		{
		}

		public ExtendedDataLookup(DataRow row)
		{
			SqlBinding.BindAttribute(row, "id", id);
			SqlBinding.BindAttribute(row, "code", code);
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "active", active);
			AbstractAttribute.ClearChangeFlags(this);
		}
	}
}
