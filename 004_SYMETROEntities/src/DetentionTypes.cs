using System.Data;
using System.Data.SqlClient;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for DetentionTypes.
	/// </summary>
	public class DetentionTypes : ExtendedDataLookups
	{
		public DetentionTypes()
		{

		}

		public DetentionTypes(DataRowCollection rows)
		{
			Populate(rows);
		}

		/// <summary>
		/// Sets up this collection of DetentionTypes with the values in the dataRows
		/// </summary>
		/// <param name="rows"></param>
		public void Populate(DataRowCollection dataRows)
		{
			// Each row becomes its own DetentionType through the row constructor, so items come
			// without user groups. An empty collection adds nothing.
			for (int i = 0; i < dataRows.Count; i++)
			{
				DataRow row = (DataRow) dataRows[i];
				Add(new DetentionType(row));
			}
		}

		public void Populate(DataTable table)
		{
			foreach(DataRow row in table.Rows)
			{
				Add(new DetentionType(row));
			}
		}

		/// <summary>
		/// Add this DetentionType instance to the collection.
		/// </summary>
		/// <param name="instance">The DetentionType instance to add.</param>
		public void Add(DetentionType instance)
		{
			base.Add(instance);
		}
	}

	/// <summary>
	/// Adds no behaviour of its own beyond AbstractLookup. It exists to build a lookup item
	/// directly from its values.
	/// </summary>
	public class DummyLookup : AbstractLookup
	{
		
		public DummyLookup(int id, string code, string description, bool active) 
			: base (id, code, description, active)
		{
		}
	}
}
