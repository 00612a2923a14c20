using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A collection of groups of one base group type.
	/// </summary>
	public class AbstractGroups : AbstractCollection
	{
		private BaseGroupType baseGroupType;

		public AbstractGroups()
		{
		}

		public AbstractGroups(BaseGroupTypeEnum baseGroupTypeE)
		{
			baseGroupType = new BaseGroupType(baseGroupTypeE);
		}

		/// <summary>
		/// The type of the groups; null for a collection made without one.
		/// </summary>
		public BaseGroupType BaseGroupType
		{
			get { return baseGroupType; }
		}

		public void Add(AbstractGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			InnerList.Add(group);
		}
	}
}
