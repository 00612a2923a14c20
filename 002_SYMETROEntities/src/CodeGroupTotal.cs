/*
 * A total of marks for one code within a base group, bound from a data row and sortable so that
 * the code "/" comes before every other code.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class CodeGroupTotal : IComparable
	{
		private IntegerAttribute	baseGroupID;
		private StringAttribute		code;
		private StringAttribute		description;
		private IntegerAttribute	total;

		public CodeGroupTotal(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			this.total = new IntegerAttribute(informationDomain);
			this.baseGroupID = new IntegerAttribute(informationDomain);
			this.code = new StringAttribute(0,1,informationDomain);
			this.description = new StringAttribute(0,200,informationDomain); 
			SqlBinding.BindAttribute(row, "total", this.total);
			SqlBinding.BindAttribute(row, "base_group_id", this.baseGroupID);
			SqlBinding.BindAttribute(row, "mark", this.code);
			SqlBinding.BindAttribute(row, "description", this.description);
		}

		public IntegerAttribute TotalAttribute
		{
			get {return this.total;}
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get {return this.baseGroupID;}
		}

		public StringAttribute CodeAttribute
		{
			get {return this.code;}
		}

		public StringAttribute DescriptionAttribute
		{
			get {return this.description;}
		}

		public int Total 
		{
			get {return this.total.Value;}
		}

		public int BaseGroupID
		{
			get {return this.baseGroupID.Value;}
		}

		/// <summary>
		/// Returns an empty string instead of null when no code is stored.
		/// </summary>
		public string Code
		{
			get
			{ 
				string rc = "";
				if (this.code.Value != null && this.code.Value.Length > 0)
				{
					rc = this.code.Value.ToString();
				}
				return rc;
			 }
		}

		public string Description
		{
			get {return this.description.Value;}
		}

		#region IComparable Members

		/// <summary>
		/// Orders by the difference of GetCodeOrder ranks: "/" against "A" gives 0 - 1 = -1, so "/"
		/// sorts first, and any two codes other than "/" compare equal. A null argument is handed
		/// to Comparer.Default, which ranks this object after null.
		/// </summary>
		public int CompareTo(object obj)
		{
			int rc;
			CodeGroupTotal other = obj as CodeGroupTotal;
			if (obj == null)
			{
				rc = Comparer.Default.Compare(this, obj);
			}
			else
			{
				rc = this.GetCodeOrder(this.Code) - this.GetCodeOrder(other.Code);
			}
			return rc;
		}

		#endregion

		/// <summary>
		/// Only "/" gets rank 0; the backslash and every other code, including the empty string,
		/// share rank 1.
		/// </summary>
		private int GetCodeOrder(string code)
		{
			int rc;
			switch (code)
			{
				case "/":
					rc = 0;
					break;
				case @"\":
					rc = 1;
					break;
				default:
					rc = 1;
					break;
			}
			return rc;
		}

	}
}
