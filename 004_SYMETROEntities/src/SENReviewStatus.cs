using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A status of a review meeting.
	/// </summary>
	public class SENReviewStatus : ExtendedDataLookup
	{
		public SENReviewStatus(DataRow row) : base(row)
		{
		}
	}
}
