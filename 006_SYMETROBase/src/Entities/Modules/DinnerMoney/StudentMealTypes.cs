using System.Data;

namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// The meals pupils can take.
	/// </summary>
	public class StudentMealTypes : ExtendedDataLookups
	{
		/// <summary>
		/// Adds the meal of each row (id, code, description, active), replacing the meal of the
		/// same ID when there is one.
		/// </summary>
		public void AddOrUpdate(DataTable mealTypes)
		{
			foreach (DataRow row in mealTypes.Rows)
			{
				StudentMealType mealType = new StudentMealType(row);
				int index = InnerList.IndexOf(ItemByID(mealType.ID));
				if (index < 0)
					Add(mealType);
				else
					InnerList[index] = mealType;
			}
		}
	}
}
