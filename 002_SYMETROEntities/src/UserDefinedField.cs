/*
 * Entity for a user-defined field with a numeric ID, a description and a one-character active
 * flag, built either empty or from a DataRow. It serves the ID/code/description entity interface
 * and the inactive-entity interface, which turns the flag into a bool. Sorting through IComparable
 * uses the description text only.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for UserDefinedField.
	/// </summary>
	public class UserDefinedField : IIDCodeDescriptionInactiveEntity,
									IIDCodeDescriptionEntity,
									IComparable
	{
		private IntegerAttribute    fieldID			 = new IntegerAttribute();
		private StringAttribute     description      = new StringAttribute(1, 32);
		private StringAttribute	    active           = new StringAttribute(1, 1);

		#region InformationDomain mechanism

		public IntegerAttribute FieldIDAttribute
		{
			get{return fieldID;}
		}

		public StringAttribute DescriptionAttribute
		{
			get{return description;}
		}

		public  StringAttribute ActiveAttribute
		{
			get{return active;}
		}

		#endregion

		#region Simple Properties
		public int FieldID
		{
			get { return fieldID.Value; }
			set 
			{
				fieldID.Value = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor from populated datarow
		/// </summary>
		/// <param name="row">a datarow containing a column for each property</param> 
		/// <returns></returns>
		public UserDefinedField(DataRow row) 
		{
			// Active unless the row's Active column says otherwise.
			active.Value = "A";
			PopulateWithRow(row);
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public UserDefinedField()
		{
			active.Value = "A";
		}

		public virtual void PopulateWithRow(DataRow row) 
		{
			// Binds the field_id, Description and Active columns onto the attributes. Because the
			// method is virtual, a subclass may override it.
			SqlBinding.BindAttribute(row, "field_id", fieldID);
			SqlBinding.BindAttribute(row, "Description", DescriptionAttribute);
			SqlBinding.BindAttribute(row, "Active", active);
		}
		public override string ToString()
		{
			return Description;
		}
		#region IComparable members

		public int CompareTo(object obj)
		{
			UserDefinedField udf = obj as UserDefinedField;
			// Ordering is by description alone, so two fields with the same description compare as
			// equal.
			return Description.CompareTo(udf.Description);
		}

		#endregion
		#region IIDCodeDescriptionEntity members

		public int ID
		{
			get
			{
				return FieldID;
			}
			set
			{
				FieldID = value;
			}
		}

		public string Description
		{
			get
			{
				return description.Value;
			}
			set
			{
				description.Value = value;
			}
		}

		public string Code
		{
			get
			{
				// Code is produced by the ID attribute's ToString, not read from a separate code
				// column.
				return fieldID.ToString();
			}
		}

		/// <summary>
		/// This string property and the explicit bool Active below share the same attribute.
		/// Callers going through IIDCodeDescriptionInactiveEntity get the bool.
		/// </summary>
		public string Active
		{
			get
            {
                return active.Value;
            }
            set
            {
                active.Value = value;
            }
		}

		bool IIDCodeDescriptionInactiveEntity.Active
		{
			get
			{
				// Only the exact text "A" counts as active. Any other value, including lower-case
				// "a", reads as inactive.
				return (active.Value == "A") ? true : false;
			}
		}
		#endregion
	}
}
