// Stand-in for ADODB.Recordset (ActiveX Data Objects, a COM library that cannot be had here): a disconnected
// recordset with a client cursor, built from appended fields, as the OMR processes build the data they hand to the
// OMR print component and the errors they hand back to the OMR read component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ADODB
{
	/// <summary>
	/// Fields are appended while the recordset is closed; Open (with no source and no connection) opens it empty;
	/// AddNew adds a row and makes it the current one, whose values the fields then get and set. The rows are read
	/// back from MoveFirst with MoveNext until EOF; RecordCount counts them.
	/// </summary>
	public class Recordset
	{
		private readonly Fields fields;
		private readonly List<object[]> rows = new List<object[]>();
		private int current = -1;
		private bool open;

		public Recordset()
		{
			fields = new Fields(this);
		}

		public CursorLocationEnum CursorLocation { get; set; }

		public Fields Fields
		{
			get { return fields; }
		}

		internal bool IsOpen
		{
			get { return open; }
		}

		/// <summary>
		/// Opens the recordset that the appended fields describe, with no rows. Only such a recordset is built here:
		/// it needs a client cursor and at least one field, and takes no source or connection.
		/// </summary>
		public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
		{
			if (open)
				throw new InvalidOperationException("Operation is not allowed when the object is open.");
			if (!(Source is Missing) || !(ActiveConnection is Missing))
				throw new NotSupportedException("Only a recordset built from appended fields can be opened here.");
			if (CursorLocation != CursorLocationEnum.adUseClient)
				throw new InvalidOperationException("A recordset without a connection needs a client cursor.");
			if (fields.Count == 0)
				throw new InvalidOperationException("The recordset has no fields.");
			open = true;
		}

		/// <summary>
		/// Adds a row whose values are all DBNull and makes it the current row.
		/// </summary>
		public void AddNew(object FieldList, object Values)
		{
			if (!open)
				throw new InvalidOperationException("Operation is not allowed when the object is closed.");
			if (!(FieldList is Missing) || !(Values is Missing))
				throw new NotSupportedException("AddNew takes no field list here: set the fields' values.");
			object[] row = new object[fields.Count];
			for (int i = 0; i < row.Length; i++)
				row[i] = DBNull.Value;
			rows.Add(row);
			current = rows.Count - 1;
		}

		public int RecordCount
		{
			get { return rows.Count; }
		}

		/// <summary>
		/// True when there is no current row: past the last row, or no rows at all.
		/// </summary>
		public bool EOF
		{
			get { return current < 0 || current >= rows.Count; }
		}

		public void MoveFirst()
		{
			if (!open)
				throw new InvalidOperationException("Operation is not allowed when the object is closed.");
			current = 0;
		}

		public void MoveNext()
		{
			if (EOF)
				throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
			current++;
		}

		internal object[] CurrentRow
		{
			get
			{
				if (EOF)
					throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
				return rows[current];
			}
		}
	}
}
