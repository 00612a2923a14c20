using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The person summary of a pupil.
	/// </summary>
	public class StudentSummary : PersonSummary
	{
		public StudentSummary()
		{
		}

		public StudentSummary(DataRow row) : base(row)
		{
		}
	}
}
