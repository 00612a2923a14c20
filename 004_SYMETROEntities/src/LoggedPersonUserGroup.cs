/*
 * An AbstractGroup created either from a data row under a given group type or empty with type
 * Other.
 */
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for LoggedPersonUserGroup.
    /// </summary>
    public class LoggedPersonUserGroup : AbstractGroup
    {
        public LoggedPersonUserGroup(BaseGroupType type, DataRow row) : base(type, row)
        {
        }

        public LoggedPersonUserGroup() : base(BaseGroupTypeEnum.Other)
        {
        }
    }
}
