/*
 * Collects DetentionTypeUserGroup items on top of AbstractGroups, with typed add and lookup by
 * index or by code. The table constructor sets the group type to Other and builds one item per
 * row, passing the collection's BaseGroupType to each item.
 */
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// A collection of DetentionTypeUserGroup objects.
    /// </summary>
    public class DetentionTypeUserGroups : AbstractGroups
    {
        public DetentionTypeUserGroups() : base()
        {
        }

        public DetentionTypeUserGroups(DataTable table) : base(BaseGroupTypeEnum.Other)
        {
            foreach (DataRow row in table.Rows)
            {
                base.Add(new DetentionTypeUserGroup(BaseGroupType, row));
            }
        }

        public void Add(DetentionTypeUserGroup group)
        {
            base.Add(group);
        }

        /// <summary>
        /// The as cast returns null if the stored item is not a DetentionTypeUserGroup.
        /// </summary>
        public new DetentionTypeUserGroup Item(int index)
        {
            return base.Item(index) as DetentionTypeUserGroup;
        }

        public new DetentionTypeUserGroup Item(string code)
        {
            return base.ItemByCode(code) as DetentionTypeUserGroup;
        }

        public IList DetentionTypeUserGroupList()
        {
            return base.List;
        }
    }

}
