/*
 * Collects LoggedPersonUserGroup items on top of AbstractGroups, with typed add and lookup by
 * index or by code. The table constructor sets the group type to Other and builds one item per
 * row, passing the collection's BaseGroupType to each item.
 */
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// A collection of LoggedPersonUserGroup objects.
    /// </summary>
    public class LoggedPersonUserGroups : AbstractGroups
    {

        public LoggedPersonUserGroups() : base()
        {
        }

        public LoggedPersonUserGroups(DataTable table) : base(BaseGroupTypeEnum.Other)
        {
            foreach (DataRow row in table.Rows)
            {
                base.Add(new LoggedPersonUserGroup(BaseGroupType, row));
            }
        }

        public void Add(LoggedPersonUserGroup group)
        {
            base.Add(group);
        }

        /// <summary>
        /// The as cast returns null if the stored item is not a LoggedPersonUserGroup.
        /// </summary>
        public new LoggedPersonUserGroup Item(int index)
        {
            return base.Item(index) as LoggedPersonUserGroup;
        }

        public new LoggedPersonUserGroup Item(string code)
        {
            return base.ItemByCode(code) as LoggedPersonUserGroup;
        }

        public IList LoggedPersonUserGroupList()
        {
            return base.List;
        }
    }
}
