/*
 * Holds the ordered lesson mark grid columns and lets callers step through them. Columns added by
 * name, day or band get sequential IDs from nextID. Banded columns also go into a sub-collection
 * per band ID, so the same column object sits in both. The unbanded cursor methods share
 * currentIndex, while the banded ones use each band's own cursor and remember the last band in
 * currentBandID.
 */
namespace SYMETRO.Entities 
{
	using System;
	using System.Collections;

	public class StudentLessonMarkColumns : CollectionBase
	{
		#region Fields
		private InformationDomainEnum informationDomain;
		/// <summary>
		/// Next ID to hand out; Add(StudentLessonMarkColumn) does not consume one.
		/// </summary>
		private int nextID;
		/// <summary>
		/// Maps each band ID to its own sub-collection of columns.
		/// </summary>
		Hashtable bandedCols = new Hashtable();
		/// <summary>
		/// -1 means no column has been visited yet; the next GetNextColumn goes to index 0.
		/// </summary>
		int currentIndex = -1;
		long currentBandID = -1;
		#endregion Fields

		#region Constructors
		public StudentLessonMarkColumns(InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			this.informationDomain = informationDomain;
		}
		#endregion Constructors
		#region Methods
		public void Add(string columnName)
		{
			this.InnerList.Add(
				new StudentLessonMarkColumn(this.nextID++, columnName, this.informationDomain)
				);
		}
		public void Add(string columnName, System.DayOfWeek dayOfWeek)
		{
			this.InnerList.Add(
				new StudentLessonMarkColumn(this.nextID++, columnName, this.informationDomain, dayOfWeek)
				);
		}

		/// <summary>
		/// The sub-collection for a band is created on first use. Columns enter it through
		/// Add(col), so IDs come only from this collection's counter.
		/// </summary>
		public void Add(string columnText, long bandID, string bandText)
		{
			StudentLessonMarkColumn col = new StudentLessonMarkColumn(this.nextID++, columnText, bandText, this.informationDomain);
			if(!bandedCols.ContainsKey(bandID))
			{
				bandedCols.Add(bandID, new StudentLessonMarkColumns(informationDomain));
			}
			((StudentLessonMarkColumns)bandedCols[bandID]).Add(col);
			this.InnerList.Add(col);
		}

		/// <summary>
		/// Adds the column as it is, with no new ID and no band.
		/// </summary>
		public void Add(StudentLessonMarkColumn col)
		{
			this.InnerList.Add(col);
		}


		#endregion Methods

		#region Properties
		public StudentLessonMarkColumn this [int index]
		{
			get {return (StudentLessonMarkColumn) this.InnerList[index];}
		}

		/// <summary>
		/// Returns the first column whose name matches exactly, or null.
		/// </summary>
		public StudentLessonMarkColumn this[string colName]
		{
			get 
			{
				foreach(StudentLessonMarkColumn col in this.InnerList)
				{
					if(col.PeriodColumnName == colName)
					{
						return col;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the first column matching both the day and the name, or null.
		/// </summary>
		public StudentLessonMarkColumn this[System.DayOfWeek sysDOW, string colName]
		{
			get 
			{
				foreach(StudentLessonMarkColumn col in this.InnerList)
				{
					if(col.DayOfWeek == sysDOW && col.PeriodColumnName== colName )
					{
						return col;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// A band change starts at that band's first column; repeated calls for the same band
		/// advance through it and wrap. Example: band 7 holds A and B, so calls for 7 give A, B, A.
		/// Asking for band 8 and then 7 gives band 8's first column, then A again.
		/// </summary>
		public StudentLessonMarkColumn GetNextColumn(long bandID)
		{
			StudentLessonMarkColumn col;
			if(bandID != currentBandID)
			{
				col = ((StudentLessonMarkColumns)bandedCols[bandID]).GetFirstColumn();
			}
			else
			{
				col = ((StudentLessonMarkColumns)bandedCols[bandID]).GetNextColumn();
			}
			currentBandID = bandID;
			return col;
		}

		/// <summary>
		/// Returns null when empty, otherwise wraps. With three columns the index goes -1 to 0,
		/// then 1, then 2, and back to 0.
		/// </summary>
		public StudentLessonMarkColumn GetNextColumn()
		{
			if(this.InnerList.Count == 0)
			{
				return null;
			}

			if(currentIndex >= 0 && currentIndex < this.InnerList.Count - 1)
			{
				currentIndex++;
			}
			else
			{
				currentIndex = 0;
			}

			return (StudentLessonMarkColumn)this.InnerList[currentIndex];
		}

		/// <summary>
		/// A band change also starts at the first column rather than the last. For the same band it
		/// steps back and stops at the first column.
		/// </summary>
		public StudentLessonMarkColumn GetPreviousColumn(long bandID)
		{
			StudentLessonMarkColumn col;
			if(bandID != currentBandID)
			{
				col = ((StudentLessonMarkColumns)bandedCols[bandID]).GetFirstColumn();
			}
			else
			{
				col = ((StudentLessonMarkColumns)bandedCols[bandID]).GetPreviousColumn();
			}
			
			currentBandID = bandID;
			return col;
		}

		/// <summary>
		/// Does not wrap: from index 2 it goes to 1 and then 0, and stays at 0. A cursor of -1
		/// becomes 0.
		/// </summary>
		public StudentLessonMarkColumn GetPreviousColumn()
		{
			if(this.InnerList.Count == 0)
			{
				return null;
			}

			if(currentIndex >= 1)
			{
				currentIndex--;
			}
			else
			{
				currentIndex = 0;
			}

			return (StudentLessonMarkColumn)this.InnerList[currentIndex];
		}

		/// <summary>
		/// Resets the cursor to 0, so the next GetNextColumn returns the second column, or the
		/// first again if there is only one.
		/// </summary>
		public StudentLessonMarkColumn GetFirstColumn()
		{
			if(this.InnerList.Count == 0)
			{
				return null;
			}

			return (StudentLessonMarkColumn)this.InnerList[currentIndex = 0];
		}
		

		/// <summary>
		/// Builds a new collection sharing the matching column objects. Its cursor and band table
		/// start fresh, and no IDs are consumed.
		/// </summary>
		public StudentLessonMarkColumns this[System.DayOfWeek sysDOW]
		{
			get 
			{
				StudentLessonMarkColumns cols = new StudentLessonMarkColumns(informationDomain);
				foreach(StudentLessonMarkColumn col in this.InnerList)
				{
					if(col.DayOfWeek == sysDOW)
					{
						cols.Add(col);
					}
				}
				return cols;
			}
		}

		/// <summary>
		/// Returns -1 when the column is not in the list.
		/// </summary>
		public int IndexOf(StudentLessonMarkColumn col)
		{
			return this.InnerList.IndexOf(col);
		}

		#endregion Properties
	}
}
