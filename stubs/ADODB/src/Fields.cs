// Stand-in for ADODB.Fields (ActiveX Data Objects, a COM library that cannot be had here): the fields of a recordset.
using System;
using System.Collections.Generic;

namespace ADODB
{
	/// <summary>
	/// The fields of one recordset, in the order appended; found by position or by name (case ignored).
	/// </summary>
	public class Fields
	{
		private readonly Recordset recordset;
		private readonly List<Field> fields = new List<Field>();

		internal Fields(Recordset recordset)
		{
			this.recordset = recordset;
		}

		public int Count
		{
			get { return fields.Count; }
		}

		/// <summary>
		/// Adds a field to a closed recordset. FieldValue is not used (a recordset without a connection has no
		/// row to put it in until AddNew).
		/// </summary>
		public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
		{
			if (recordset.IsOpen)
				throw new InvalidOperationException("Operation is not allowed when the object is open.");
			if (string.IsNullOrEmpty(Name) || Find(Name) >= 0)
				throw new ArgumentException("A field needs a name of its own: '" + Name + "'.", "Name");
			fields.Add(new Field(recordset, fields.Count, Name, Attrib));
		}

		/// <summary>
		/// The field at a position (an integer) or with a name (a string).
		/// </summary>
		public Field this[object Index]
		{
			get
			{
				int position = Index is string ? Find((string)Index) : Convert.ToInt32(Index);
				if (position < 0 || position >= fields.Count)
					throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.", "Index");
				return fields[position];
			}
		}

		private int Find(string name)
		{
			return fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
