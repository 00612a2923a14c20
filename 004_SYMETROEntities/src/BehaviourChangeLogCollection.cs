using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for BehaviourChangeLogCollection.
	/// </summary>
	public class BehaviourChangeLogCollection: ListAttribute
	{
		/// <summary>
		/// The history list is held in a plain ArrayList.
		/// </summary>
		protected override System.Collections.IList createEmptyList()
		{
			return new System.Collections.ArrayList();
		}

		public BehaviourChangeLogCollection(InformationDomainEnum domain):base(domain)
		{
			
		}

		public BehaviourChangeLogCollection(InformationDomainEnum domain, System.Data.DataTable dataTable):this(domain)
		{
			this.Populate(dataTable);
		}	

		public void Populate(System.Data.DataTable dataTable)
		{
			// Clears the list first, so calling Populate again replaces the entries rather than
			// adding to them.
			this.Value.Clear();
			
			foreach (DataRow dataRow in dataTable.Rows)
			{				
				this.Add(new BehaviourChangeLog(dataRow));
			}
		}

		public void Add(BehaviourChangeLog need)
		{
			this.Value.Add(need);
		}

		public void Remove(int index)
		{
			// An index out of range is ignored and nothing is removed.
			if (index >= 0 && index < this.Value.Count)
			{
				this.Value.RemoveAt(index);
			}
		}

		public void Remove(BehaviourChangeLog need)
		{
			this.Value.Remove(need);
		}
		/// <summary>
		/// This method is used to get the current summary 
		/// for the selected version in the ComboBoxEnh in 
		///the behaviour incident pop-up.
		/// </summary>
		/// <param name="rowIndex">Row index.</param>
		/// <returns>Returns the summary as a String.</returns>
		public string GetCurrentSummary(int rowIndex)
		{
			//If no index then return empty.
			if(rowIndex < 0)
				return "";
			// Only negative indexes are guarded; an index past the end throws.
			BehaviourChangeLog currentLog = (BehaviourChangeLog)this.Value[rowIndex];
			return currentLog.SummaryAttribute.Value;
		}
	}
}
