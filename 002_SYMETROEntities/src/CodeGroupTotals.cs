/*
 * Typed list of CodeGroupTotal objects built from a data table or by single additions; its items
 * implement IComparable for sorting.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class CodeGroupTotals : CollectionBase
	{
		#region Populate Method

		/// <summary>
		/// Appends one total per row without clearing; a null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				CodeGroupTotal CodeGroupTotal = new CodeGroupTotal(row, informationDomain);
				InnerList.Add(CodeGroupTotal);
			}
		}

		#endregion

		public int Add(CodeGroupTotal codeGroupTotal)
		{
			return InnerList.Add(codeGroupTotal);
		}

		public CodeGroupTotal this[int index]
		{
			get
			{
				return (CodeGroupTotal) InnerList[index];
			}
		}
	}
}
