/*
 * Typed list of ChosenCodeMark objects, filled from a data table or by single additions.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class ChosenCodeMarks: CollectionBase
	{
	    public ChosenCodeMarks()
		{
			
		}


		/// <summary>
		/// Appends one mark per row without clearing; a null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				ChosenCodeMark codemark = new ChosenCodeMark(row,informationDomain);
				InnerList.Add(codemark);
			}
		}

		/// <summary>
		/// Returns the index at which the mark was added.
		/// </summary>
		public int Add(ChosenCodeMark mark)
		{
			return InnerList.Add(mark);
		}

		public ChosenCodeMark this[int index]
		{
			get
			{
				return (ChosenCodeMark) InnerList[index];
			}
		}
	}	
}
