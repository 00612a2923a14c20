using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The lookup lists of special educational needs reviews; null until Populate has run.
	/// </summary>
	public static partial class SENCache
	{
		public static ExtendedDataLookups SENReviewStatuses { get; private set; }

		public static ExtendedDataLookups GetSENReviewStatuses()
		{
			return SENReviewStatuses;
		}

		/// <summary>
		/// Fills the review statuses from rows with id, code, description and active.
		/// </summary>
		public static void Populate(DataTable reviewStatuses)
		{
			ExtendedDataLookups statuses = new ExtendedDataLookups();
			foreach (DataRow row in reviewStatuses.Rows)
			{
				statuses.Add(new SENReviewStatus(row));
			}
			SENReviewStatuses = statuses;
		}
	}
}
