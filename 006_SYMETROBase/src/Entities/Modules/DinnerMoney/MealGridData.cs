using System;
using System.Collections.Generic;

namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// The meals grid of a register as the user sees it: the fixed columns (pupil details), a
	/// column for each date and a cell for each meal taken.
	/// </summary>
	public class MealGridData
	{
		private readonly List<FixedColumn> fixedColumns = new List<FixedColumn>();
		private readonly List<Column> columns = new List<Column>();
		private readonly List<Cell> cells = new List<Cell>();

		public List<FixedColumn> FixedColumns
		{
			get { return fixedColumns; }
		}

		public List<Column> Columns
		{
			get { return columns; }
		}

		public List<Cell> Cells
		{
			get { return cells; }
		}

		/// <summary>
		/// A column of pupil details.
		/// </summary>
		public class FixedColumn
		{
			public FixedColumn(string displayName)
			{
				DisplayName = displayName;
			}

			public string DisplayName { get; private set; }
		}

		/// <summary>
		/// The column of a date.
		/// </summary>
		public class Column
		{
			public Column(DateTime date, string displayName)
			{
				Date = date;
				DisplayName = displayName;
			}

			public DateTime Date { get; private set; }

			public string DisplayName { get; private set; }
		}

		/// <summary>
		/// The meal taken by a pupil on a date, and whether the user may change it.
		/// </summary>
		public class Cell
		{
			public Cell(StudentMealTaken studentMealTaken, bool isReadOnly)
			{
				StudentMealTaken = studentMealTaken;
				IsReadOnly = isReadOnly;
			}

			public StudentMealTaken StudentMealTaken { get; private set; }

			public bool IsReadOnly { get; private set; }
		}
	}
}
