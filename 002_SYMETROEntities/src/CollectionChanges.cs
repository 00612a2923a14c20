/*
 * Snapshots an ArrayList so later changes to it can be committed or rolled back in place.
 */
using System.Collections;

namespace SYMETRO.Entities
{
	public class CollectionChanges
	{
		private ArrayList innerList;
		private ArrayList originalItems = new ArrayList();

		public CollectionChanges(ArrayList innerList)
		{
			this.innerList = innerList;
			this.originalItems.AddRange(innerList);
		}

		public void Commit()
		{
			this.originalItems.Clear();
			this.originalItems.AddRange(this.innerList);
		}

		public void Undo()
		{
			// Refills the same list object, so every holder of it sees the rollback; only the item
			// references are restored, not the items' own state.
			this.innerList.Clear();
			this.innerList.AddRange(this.originalItems);
		}

	}
}
