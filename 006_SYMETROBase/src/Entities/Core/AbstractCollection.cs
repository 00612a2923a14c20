using System;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Base of the entity collections: a list of entities found by ID, code or description.
	/// </summary>
	public class AbstractCollection : CollectionBase, IIDCodeDescriptionEntityCollection
	{
		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public IIDCodeDescriptionEntity this[int index]
		{
			get { return (IIDCodeDescriptionEntity)InnerList[index]; }
		}

		public void Add(IIDCodeDescriptionEntity entity)
		{
			InnerList.Add(entity);
		}

		public void Remove(IIDCodeDescriptionEntity entity)
		{
			InnerList.Remove(entity);
		}

		public IIDCodeDescriptionEntity Item(int index)
		{
			return (IIDCodeDescriptionEntity)InnerList[index];
		}

		/// <summary>
		/// The first entity with this ID, or null.
		/// </summary>
		public IIDCodeDescriptionEntity ItemByID(int id)
		{
			return Find(InnerList, id);
		}

		/// <summary>
		/// The first entity whose code equals code, or null.
		/// </summary>
		public IIDCodeDescriptionEntity ItemByCode(string code)
		{
			return first(entity => entity.Code == code);
		}

		/// <summary>
		/// The first entity whose description equals description, or null.
		/// </summary>
		public IIDCodeDescriptionEntity ItemByDescription(string description)
		{
			return first(entity => entity.Description == description);
		}

		private IIDCodeDescriptionEntity first(Func<IIDCodeDescriptionEntity, bool> match)
		{
			foreach (object item in InnerList)
			{
				IIDCodeDescriptionEntity entity = item as IIDCodeDescriptionEntity;
				if (entity != null && match(entity))
					return entity;
			}
			return null;
		}

		public bool ExistsID(int id)
		{
			return ItemByID(id) != null;
		}

		public bool ExistsCode(string code)
		{
			return ItemByCode(code) != null;
		}

		/// <summary>
		/// The first entity with this ID among items (a collection, or a ListAttribute's list),
		/// or null.
		/// </summary>
		internal static IIDCodeDescriptionEntity Find(object items, int id)
		{
			return Find(items, entity => entity.ID == id);
		}

		/// <summary>
		/// The first entity with this description among items, or null.
		/// </summary>
		internal static IIDCodeDescriptionEntity Find(object items, string description)
		{
			return Find(items, entity => entity.Description == description);
		}

		private static IIDCodeDescriptionEntity Find(object items, Func<IIDCodeDescriptionEntity, bool> match)
		{
			IEnumerable list = items is ListAttribute ? ((ListAttribute)items).Value : items as IEnumerable;
			if (list != null)
			{
				foreach (object item in list)
				{
					IIDCodeDescriptionEntity entity = item as IIDCodeDescriptionEntity;
					if (entity != null && match(entity))
						return entity;
				}
			}
			return null;
		}
	}
}
