using System.Collections;

namespace SYMETRO.Entities.InTouch
{
	/// <summary>
	/// A collection of the entities of another collection, offered where an AbstractCollection
	/// is expected.
	/// </summary>
	public class CollectionBaseWrapper : AbstractCollection
	{
		public CollectionBaseWrapper(IEnumerable collection)
		{
			foreach (object item in collection)
			{
				InnerList.Add(item);
			}
		}
	}
}
