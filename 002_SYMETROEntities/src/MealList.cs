/*
 * Carries one meal-list line: an ID, a meal code and description, and counts of pupils present and
 * of free school meals. createAttributes always creates the attributes first. The row constructor
 * then fills them through populate from matching columns, while the parameterless constructor
 * leaves them empty in the STARS domain. Each value is reachable both as its attribute and as a
 * plain property that reads or writes the attribute's Value.
 */
using System.Data;
using System.Data.SqlClient;

namespace SYMETRO.Entities 
{
	/// <summary>
	/// Summary description for MealList.
	/// </summary>
	public class MealList
	{

		private IntegerAttribute m_ID;
		private StringAttribute m_MealCode;
		private StringAttribute m_MealDescription;
		private IntegerAttribute m_TotalPresent;
		private IntegerAttribute m_TotalFreeSchoolMeals;

		/// <summary>
		/// Creates empty attributes in the STARS domain; values can then be assigned through the
		/// property setters.
		/// </summary>
		public MealList( ) 
		{
			createAttributes(InformationDomainEnum.STARS);
		}
		public MealList( InformationDomainEnum informationDomain ,DataRow row
			) 
		{
			// createAttributes must run before populate, because binding writes into these
			// attribute objects.
			createAttributes(informationDomain);
			populate(row);
		}
		
		private void createAttributes( InformationDomainEnum informationDomain ) 
		{
			m_ID = new IntegerAttribute(informationDomain);
			m_MealCode = new StringAttribute(informationDomain);
			m_MealDescription = new StringAttribute(informationDomain);
			m_TotalPresent = new IntegerAttribute(informationDomain);
			m_TotalFreeSchoolMeals = new IntegerAttribute(informationDomain);
		}

		private void populate( DataRow row ) 
		{
			SqlBinding.BindAttribute( row, "id", m_ID);
			SqlBinding.BindAttribute( row, "meal_code", m_MealCode);
			SqlBinding.BindAttribute( row, "meal_description", m_MealDescription);
			SqlBinding.BindAttribute( row, "total_present", m_TotalPresent);
			SqlBinding.BindAttribute( row, "total_free_school_meals", m_TotalFreeSchoolMeals);
		}

		public IntegerAttribute IdAttribute
		{
			get
			{
				return m_ID;
			}
		}
		public StringAttribute MealCodeAttribute
		{
			get
			{
				return m_MealCode;
			}
		}
		public StringAttribute MealDescriptionAttribute
		{
			get
			{
				return m_MealDescription;
			}
		}
		public IntegerAttribute TotalPresentAttribute
		{
			get
			{
				return m_TotalPresent;
			}
		}

		public IntegerAttribute TotalFreeSchoolMealsAttribute
		{
			get
			{
				return m_TotalFreeSchoolMeals;
			}
		}

		public int ID
		{
			get
			{
				return m_ID.Value;
			}
			set
			{
				m_ID.Value=value;
			}
		}

		public string MealCode
		{
			get
			{
				return m_MealCode.Value;
			}
			set
			{
				m_MealCode.Value=value;
			}
		}

		public string MealDescription
		{
			get
			{
				return m_MealDescription.Value;
			}
			set
			{
				m_MealDescription.Value=value;
			}
		}

		public int TotalPresent
		{
			get
			{
				return m_TotalPresent.Value;
			}
			set
			{
				// The setter writes into the attribute, so TotalPresentAttribute reflects the new
				// value as well.
				m_TotalPresent.Value = value;
			}
		}

		public int TotalFreeSchoolMeals
		{
			get
			{
				return m_TotalFreeSchoolMeals.Value;
			}
			set
			{
				m_TotalFreeSchoolMeals.Value = value;
			}
		}

	}

}
