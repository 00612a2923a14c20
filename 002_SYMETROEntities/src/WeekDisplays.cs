/*
 * A fixed collection of week displays 1, 2 and 3, added in ascending order through the
 * collection's IIDCodeDescriptionEntityCollection interface.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for WeekDisplays.
	/// </summary>
	public class WeekDisplays : AbstractCollection
	{
		public WeekDisplays(InformationDomainEnum informationDomain):base()
		{
			((IIDCodeDescriptionEntityCollection)this).Add(new WeekDisplay(1,informationDomain));
			((IIDCodeDescriptionEntityCollection)this).Add(new WeekDisplay(2,informationDomain));
			((IIDCodeDescriptionEntityCollection)this).Add(new WeekDisplay(3,informationDomain));
		}
	}
}
