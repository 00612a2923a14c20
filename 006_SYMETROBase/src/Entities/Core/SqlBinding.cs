using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Fills entity attributes from the columns of a database row.
	/// </summary>
	public static class SqlBinding
	{
		/// <summary>
		/// Reads column into attribute: DBNull makes the attribute null, any other value is
		/// converted to the attribute's type. A row without the column leaves the attribute as it
		/// is, so optional columns may be bound.
		/// </summary>
		public static void BindAttribute(DataRow row, string column, AbstractAttribute attribute)
		{
			if (!row.Table.Columns.Contains(column))
				return;
			object databaseValue = row[column];
			if (databaseValue == DBNull.Value)
				attribute.IsNull = true;
			else
				attribute.bind(databaseValue);
		}

		/// <summary>
		/// As BindAttribute by name; a null column leaves the attribute as it is.
		/// </summary>
		public static void BindAttribute(DataRow row, DataColumn column, AbstractAttribute attribute)
		{
			if (column != null)
				BindAttribute(row, column.ColumnName, attribute);
		}

		/// <summary>
		/// As BindAttribute, but a DBNull column gives the entity attribute nullEntity.
		/// </summary>
		public static void BindAttribute(DataRow row, string column, EntityAttribute attribute, IIDCodeDescriptionEntity nullEntity)
		{
			if (!row.Table.Columns.Contains(column))
				return;
			if (row[column] == DBNull.Value)
				attribute.Value = nullEntity;
			else
				attribute.bind(row[column]);
		}
	}
}
