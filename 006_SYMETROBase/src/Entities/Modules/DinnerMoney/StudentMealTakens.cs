using System.Collections.Generic;
using System.Data;

namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// The meals taken by the pupils of a register.
	/// </summary>
	public class StudentMealTakens : List<StudentMealTaken>
	{
		public StudentMealTakens()
		{
		}

		public StudentMealTakens(DataTable dinnerMealTaken)
		{
			Add(dinnerMealTaken, false);
		}

		/// <summary>
		/// Adds one meal taken for each row; clearFirst empties the list first.
		/// </summary>
		public void Add(DataTable mealTaken, bool clearFirst)
		{
			if (clearFirst)
				Clear();
			foreach (DataRow row in mealTaken.Rows)
			{
				Add(new StudentMealTaken(row));
			}
		}

		public void ClearChangeFlags()
		{
			ForEach(meal => meal.ClearChangeFlags());
		}

		public void UndoChanges()
		{
			ForEach(meal => meal.UndoChanges());
		}

		/// <summary>
		/// The save XML of the changed meals, with the columns person_id, meal_date and
		/// meal_type_id; null when no meal changed.
		/// </summary>
		public string GetStudentMealTakenSaveXMLContent()
		{
			DatabaseXMLParameter param = new DatabaseXMLParameter();
			bool changed = false;
			foreach (StudentMealTaken meal in this)
			{
				if (meal.Changed())
				{
					meal.WriteXMLSaveParameter(param);
					changed = true;
				}
			}
			return changed ? param.XMLContent("person_id", "meal_date", "meal_type_id") : null;
		}
	}
}
