using System;
using System.Data;

namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// The meal a pupil took on a date; no meal type means no meal.
	/// </summary>
	public class StudentMealTaken
	{
		private IntegerAttribute personID = new IntegerAttribute(InformationDomainEnum.Attendance);
		private DateTimeAttribute mealDate = new DateTimeAttribute(InformationDomainEnum.Attendance);
		private EntityAttribute mealType =
			new EntityAttribute(InformationDomainEnum.Attendance, () => Cache.MealOptions);

		/// <summary>
		/// Reads the columns person_id, meal_date and meal_type_id; the meal type is found among
		/// the cached meal options.
		/// </summary>
		public StudentMealTaken(DataRow row)
		{
			SqlBinding.BindAttribute(row, "person_id", personID);
			SqlBinding.BindAttribute(row, "meal_date", mealDate);
			SqlBinding.BindAttribute(row, "meal_type_id", mealType);
			ClearChangeFlags();
		}

		public int PersonID
		{
			get { return personID.Value; }
		}

		public DateTime MealDate
		{
			get { return mealDate.Value; }
		}

		public StudentMealType MealType
		{
			get { return mealType.Value as StudentMealType; }
		}

		public bool Changed()
		{
			return AbstractAttribute.Changed(this);
		}

		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}

		/// <summary>
		/// Adds the save row: person_id, meal_date, meal_type_id (absent for no meal).
		/// </summary>
		public void WriteXMLSaveParameter(DatabaseXMLParameter param)
		{
			param.AppendData(personID, mealDate, mealType);
		}
	}
}
