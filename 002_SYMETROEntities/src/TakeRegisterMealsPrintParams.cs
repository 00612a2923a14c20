/*
 * Adds register data, meal grid data and a view style to ATWReportParams for printing the meals
 * register. These are plain references with no attribute wrapping or change tracking. The
 * constructor only passes the domain to the base, so the register data and meal grid data stay
 * null until they are assigned.
 */
using SYMETRO.Entities.DinnerMoney;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The print params
	/// </summary>
	public class TakeRegisterMealsPrintParams : ATWReportParams
	{	
		private IRegisterData registerData;
		private MealGridData mealGridData;
		private RegisterView viewStyle;

		public TakeRegisterMealsPrintParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		public IRegisterData RegisterData
		{
			get
			{
				return registerData;
			}
			set
			{
				registerData=value;
			}
		}
		public MealGridData MealGridData
		{
			get
			{
				return mealGridData;
			}
			set
			{
				mealGridData=value;
			}
		}
		public RegisterView ViewStyle
		{
			get
			{
				return viewStyle;
			}
			set
			{
				viewStyle=value;
			}
		}
	}
}
