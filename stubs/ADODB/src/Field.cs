// Stand-in for ADODB.Field (ActiveX Data Objects, a COM library that cannot be had here): one field of a recordset.
using System;

namespace ADODB
{
	/// <summary>
	/// A field's value is the current row's: there must be one (after AddNew, or while reading back before EOF).
	/// A field not appended as nullable refuses null.
	/// </summary>
	public class Field
	{
		private readonly Recordset recordset;
		private readonly int position;
		private readonly bool nullable;

		internal Field(Recordset recordset, int position, string name, FieldAttributeEnum attributes)
		{
			this.recordset = recordset;
			this.position = position;
			nullable = attributes != FieldAttributeEnum.adFldUnspecified && (attributes & FieldAttributeEnum.adFldIsNullable) != 0;
			Name = name;
		}

		public string Name { get; private set; }

		public object Value
		{
			get { return recordset.CurrentRow[position]; }
			set
			{
				object[] row = recordset.CurrentRow;
				if ((value == null || value is DBNull) && !nullable)
					throw new ArgumentException("Field '" + Name + "' does not take null.");
				row[position] = value ?? DBNull.Value;
			}
		}
	}
}
