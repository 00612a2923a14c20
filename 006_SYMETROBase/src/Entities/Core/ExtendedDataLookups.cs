namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of lookup entities.
	/// </summary>
	public class ExtendedDataLookups : AbstractCollection
	{
	}
}
