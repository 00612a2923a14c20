using System.Data;

namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// A meal a pupil can take, from a row with id, code, description and active.
	/// </summary>
	public class StudentMealType : ExtendedDataLookup
	{
		public StudentMealType(DataRow row) : base(row)
		{
		}
	}
}
