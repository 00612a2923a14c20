namespace SYMETRO.Entities.DinnerMoney
{
	/// <summary>
	/// The dinner money data kept between registers.
	/// </summary>
	public static class Cache
	{
		private static readonly StudentMealTypes mealOptions = new StudentMealTypes();

		/// <summary>
		/// The meals offered, added to by each register loaded.
		/// </summary>
		public static StudentMealTypes MealOptions
		{
			get { return mealOptions; }
		}
	}
}
