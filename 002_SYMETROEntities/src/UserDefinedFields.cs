/*
 * Builds a collection holding one UserDefinedField per row of the table, in row order, through a
 * typed Add that forwards to AbstractCollection.
 */
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for UserDefinedFields.
	/// </summary>
	public class UserDefinedFields : AbstractCollection
	{
		public UserDefinedFields(DataTable table) 
		{
			foreach (DataRow row in table.Rows)
			{
				this.Add(new UserDefinedField(row)); 
			}
		}
		#region sorted collection methods
		public new void Add(UserDefinedField group)
		{
			base.Add(group);
		}
		#endregion
	}
}
