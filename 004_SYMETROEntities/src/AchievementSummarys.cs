/*
 * Holds a list of AchievementSummary objects in an ArrayList and builds one summary per DataRow.
 * Only the overload that takes a students table gives each summary its own filtered student
 * collection. The other overloads leave AchievementStudents null.
 */
using System.Collections;
using System.Data;
namespace SYMETRO.Entities
{
	public class AchievementSummarys :ListAttribute
	{
		/// <summary>
		/// Provides the ArrayList that base.Value holds and that Add appends to.
		/// </summary>
		protected override System.Collections.IList createEmptyList()
		{
			return new ArrayList();
		}
		public AchievementSummarys() : base(InformationDomainEnum.Unknown)
		{}
		public AchievementSummarys(DataRowCollection rows,DataColumnCollection cols)
			:base(InformationDomainEnum.Unknown)
		{
			Populate(rows,cols);
		}
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			this.Add(new AchievementSummary(dataRow, dataColumns));
		}
		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
		{
			for(int i=0; i<dataRows.Count;++i)
			{
				DataRow row=dataRows[i];
				this.Add(new AchievementSummary(row,dataColumns));
			}
		}
		public void Add(AchievementSummary instance)
		{
			base.Value.Add(instance);
		}
		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns, DataTable dataTableStudents)
		{
			for (int i = 0; i < dataRows.Count; ++i)
			{
				DataRow row = dataRows[i];
				this.Add(new AchievementSummary(row, dataColumns, dataTableStudents));
			}
		}
	}
}
