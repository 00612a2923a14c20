/*
 * A ReadOnlyCollectionBase of ExceptionalCircumstance entities built from a DataTable, with public
 * Add, Remove, Clear and an ID lookup through which callers still change or query its contents.
 */
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	#region ExceptionalCircumstance
	public class ExceptionalCircumstances : ReadOnlyCollectionBase
	{
		private InformationDomainEnum informationDomain;

        public ExceptionalCircumstances(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
        }

        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="data"></param>
		public void Populate(DataTable data)
		{
			// Rows are appended without clearing first. A null table throws NullReferenceException
			// when Rows is read.
			foreach (DataRow row in data.Rows)
			{
				this.Add(new ExceptionalCircumstance(row, informationDomain));
			}
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="circumstance"></param>
		public void Add(ExceptionalCircumstance circumstance)
		{
			this.InnerList.Add(circumstance);
		}

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="circumstance"></param>
		public void Remove(ExceptionalCircumstance circumstance)
		{
			this.InnerList.Remove(circumstance);
		}

        /// <summary>
        /// Clear
        /// </summary>
		public void Clear()
		{
			this.InnerList.Clear();
        }
        /// <summary>
        /// Scans the list in order and returns the first item whose CircumstanceID matches. With
        /// duplicate IDs the later ones are never returned, and null comes back when nothing
        /// matches.
        /// </summary>
        public ExceptionalCircumstance getCircumstancesById(int Id)
        {
            ExceptionalCircumstance circum = null;
            foreach(ExceptionalCircumstance item in InnerList)
            {
                if(item.CircumstanceID == Id)
                {                    
                    circum = item; 
                    break;
                }                
            }
            return circum;            
        }
        
	}
	#endregion
}
