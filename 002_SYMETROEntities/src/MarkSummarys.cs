/*
 * Builds a list of MarkSummary objects from a data table, one per row in row order, stored in the
 * ArrayList that createEmptyList supplies to the ListAttribute base.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class MarkSummarys : ListAttribute
	{
		private InformationDomainEnum informationDomain;
        
        public MarkSummarys(InformationDomainEnum informationDomain)
            : base(informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		public void Populate(DataTable data) 
		{
            if (data == null) throw new ArgumentNullException("data");
			foreach (DataRow row in data.Rows)
				this.Add(new MarkSummary(row, this.informationDomain));
		}          
		
		public void Add(MarkSummary instance)     
		{ 
            if (instance == null) throw new ArgumentNullException("instance");
            // Appends to the base Value list; Populate adds every row through this method.
            this.Value.Add(instance); 
        }
	
		public int Count { get { return this.Value.Count; } }            
		public MarkSummary this[int index] { get { return (MarkSummary)this.Value[index]; } }         
		/// <summary>
		/// The indexer casts entries out of this list, so only MarkSummary objects should be put in
		/// it.
		/// </summary>
		protected override IList createEmptyList(){      
            return new ArrayList();
        }
	}
}
