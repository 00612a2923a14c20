/*
 * Collects detention records in one untyped list. The row-based Populate methods add DetentionType
 * items, while PopulateSessions adds Detention items. Neither method clears the list first, so
 * repeated calls append.
 */
using System.Data;
using System.Collections;

namespace SYMETRO.Entities 
{
	public class Detentions : ListAttribute
	{

		#region Dependency Injection

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		#endregion

		#region Construction

		public Detentions(): base(default(InformationDomainEnum))
		{}

		public Detentions(DataRowCollection rows):base(default(InformationDomainEnum))
		{
			this.Populate(rows);
		}

		public void Populate(DataRow dataRow)
		{
			this.Add (new DetentionType(dataRow));
		}

		public void Populate(DataRowCollection dataRows)
		{
			for (int i=0; i < dataRows.Count; i++)
			{
				DataRow row = dataRows[i];
				this.Add (new DetentionType(row));
			}
		}

		public void Add(DetentionType instance)
		{
			this.Value.Add (instance);
		}

		/// <summary>
		/// Each row fills a new Detention through its own Populate before it is added.
		/// </summary>
		public void PopulateSessions(DataTable dataTable)
		{
			foreach (DataRow row in dataTable.Rows)
			{
				Detention detention = new Detention();
				detention.Populate(row);
				this.Value.Add(detention);
			}
		}

		#endregion

	}	
}
