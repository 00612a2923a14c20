using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of person summaries, such as the supervisors of a group.
	/// </summary>
	public class PersonSummaryCollection : CollectionBase
	{
		public PersonSummaryCollection()
		{
		}

		public PersonSummaryCollection(DataTable table)
		{
			Load(table);
		}

		public PersonSummary this[int index]
		{
			get { return (PersonSummary)InnerList[index]; }
		}

		public void Insert(int index, PersonSummary personSummary)
		{
			InnerList.Insert(index, personSummary);
		}

		/// <summary>
		/// Replaces the contents with one person summary for each row of the table.
		/// </summary>
		public void Load(DataTable table)
		{
			InnerList.Clear();
			foreach (DataRow row in table.Rows)
			{
				InnerList.Add(new PersonSummary(row));
			}
		}
	}
}
