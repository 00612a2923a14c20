using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates a collection of LessonAbsence instances.
	/// </summary>
	public class LessonAbsences : System.Collections.CollectionBase
	{
		#region Constructor
		/// <summary>
		/// Constructor for the LessonAbsences class.
		/// </summary>
		public LessonAbsences()
		{
		}
		#endregion

		#region Utility Methods

		/// <summary>
		/// Instantiates a LessonAbsences instance and
		/// populates it from the DataTable.
		/// </summary>
		/// <param name="data">The DataTable containing the LessonAbsences data.</param>
		/// <param name="informationDomain">The InformationDomain under which this instance is created.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// Populate appends. Calling it twice adds every row twice, so call Clear first to
			// reload.
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			foreach (DataRow row in data.Rows)
			{
				LessonAbsence lessonAbsenceInstance = new LessonAbsence(row, informationDomain);
				this.InnerList.Add(lessonAbsenceInstance);
			}
		}


		/// <summary>
		/// Adds a given LessonAbsence object to the end of this instance.
		/// </summary>
		/// <param name="lessonAbsence">The LessonAbsence object which should be added.</param>
		public int Add(LessonAbsence lessonAbsence)
		{
			// Returns the index of the new item. Writing to InnerList skips the CollectionBase
			// OnInsert and OnValidate hooks.
			return this.InnerList.Add(lessonAbsence);
		}
		#endregion


		#region Indexer
		/// <summary>
		/// Indexer property to return a LessonAbsence with a given index from the collection.
		/// </summary>
		public LessonAbsence this[int index]
		{
			get
			{
				// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
				return ((LessonAbsence)this.InnerList[index]);
			}
		}
		#endregion

	}
}
