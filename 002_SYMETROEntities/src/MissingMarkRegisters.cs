/*
 * Holds MissingMarkRegister objects built from query results, one per data row.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of MissingMarkRegister objects.
	/// </summary>
	public class MissingMarkRegisters : System.Collections.CollectionBase
	{
		public MissingMarkRegisters()
		{
		}

		/// <summary>
		/// Appends to whatever the collection already holds; call Clear first to replace the
		/// contents.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				MissingMarkRegister register = new MissingMarkRegister(row, informationDomain);
				this.InnerList.Add(register);
			}
		}

		/// <summary>
		/// Returns the index at which the register was stored.
		/// </summary>
		public int Add(MissingMarkRegister mark)
		{
			return this.InnerList.Add(mark);
		}

		public MissingMarkRegister this[int index]
		{
			get
			{
				return (MissingMarkRegister)this.InnerList[index];
			}
		}
	}

}
