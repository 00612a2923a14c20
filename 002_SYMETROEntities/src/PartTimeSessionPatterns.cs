/*
 * Keeps an ArrayList of PartTimeSessionPattern entities that starts with one default pattern.
 * Change detection, flag clearing and undo are carried out on every pattern it holds.
 */
using System.Collections;

namespace SYMETRO.Entities
{
	public class PartTimeSessionPatterns : ListAttribute
	{
		public PartTimeSessionPatterns(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			// One all-false pattern is seeded so that index 0 exists right after construction.
			PartTimeSessionPattern partTimeSessionPattern = new PartTimeSessionPattern(informationDomain);
			
			Add(partTimeSessionPattern);
		}

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		public int Add(PartTimeSessionPattern partTimeSessionPattern)
		{
			return Value.Add(partTimeSessionPattern);
		}

		public PartTimeSessionPattern this[int index] 
		{
			get {return (PartTimeSessionPattern) this.Value[index];}
		}

		public void ClearChangedFlags()
		{
			foreach (PartTimeSessionPattern entity in Value)
			{
				entity.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Returns true at the first changed pattern and false for an empty list.
		/// </summary>
		public bool HasChanges()
		{
			foreach (PartTimeSessionPattern entity in Value)
			{
				if (entity.Changed() == true)
				{
					return true;
				}
			}

			return false;
		}

		public void Undo()
		{
			foreach (PartTimeSessionPattern entity in Value)
			{
				entity.UndoChanges();
			}
		}
	}
}
