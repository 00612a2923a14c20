using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates a collection of LessonMarkAnalysis instances.
	/// </summary>
	public class LessonMarkAnalysiss : System.Collections.CollectionBase
	{
		#region Constructor
		/// <summary>
		/// Constructor for the LessonMarkAnalysiss class.
		/// </summary>
		public LessonMarkAnalysiss()
		{
		}
		#endregion


		#region Utility Methods

		/// <summary>
		/// Instantiates a LessonMarkAnalysiss instance and
		/// populates it from the DataTable.
		/// </summary>
		/// <param name="data">The DataTable containing the LessonMarkAnalysiss.</param>
		/// <param name="informationDomain">The InformationDomain under which this instance is created.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			// Populate appends. Calling it again adds the rows a second time, so call Clear first
			// to reload.
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			foreach (DataRow row in data.Rows)
			{
				LessonMarkAnalysis lessonMarkAnalysisInstance = new LessonMarkAnalysis(row, informationDomain);
				// Adding through InnerList skips the CollectionBase OnInsert and OnValidate hooks.
				this.InnerList.Add(lessonMarkAnalysisInstance);
			
			}
		}

		#region Indexer
		/// <summary>
		/// Indexer property to return a LessonMarkAnalysis with a given index from the collection.
		/// </summary>
		public LessonMarkAnalysis this[int index]
		{
			get
			{
				return ((LessonMarkAnalysis)this.InnerList[index]);
			}
		}
		#endregion
		
		/// <summary>
		/// Linear scan in which the first row for the person wins if there are several. Returns
		/// null when the person is absent.
		/// </summary>
		public LessonMarkAnalysis LessonMarkAnalysisByPersonID(int personID)
		{
			foreach (LessonMarkAnalysis lmaInstance in this.InnerList)
			{
				if (lmaInstance.PersonID == personID)
				{
					return lmaInstance;
				}
			}
			return null;
		}
		
		#endregion


	}
}
