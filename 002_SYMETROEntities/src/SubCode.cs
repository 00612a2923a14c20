/*
 * A lookup entry with an id, code, description and active flag. It is either filled from
 * arguments, with active forced to true, or bound from a DataRow's id, code, description and
 * active columns.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SubCode.
	/// </summary>
	public class SubCode : AbstractDataLookup		
	{
		public SubCode(int id, string code, string description)
		{
			IDAttribute.Value = id;
			CodeAttribute.Value = code;
			DescriptionAttribute.Value = description;
			ActiveAttribute.Value = true;
		}

		public SubCode(DataRow dataRow)
		{
			Populate(dataRow);
		}

		/// <summary>
		/// Binds into the inherited attribute fields, so calling it again rebinds the same objects.
		/// </summary>
		public void Populate(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow, "id", this.id);
			SqlBinding.BindAttribute(dataRow, "code", this.code);
			SqlBinding.BindAttribute(dataRow, "description", this.description);
			SqlBinding.BindAttribute(dataRow, "active", this.active);
		}
	}
}
