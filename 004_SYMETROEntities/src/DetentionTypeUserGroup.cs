/*
 * An AbstractGroup that is built either from a data row under a given group type or empty with
 * type Other.
 */
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for DetentionTypeUserGroup.
    /// </summary>
    public class DetentionTypeUserGroup : AbstractGroup
    {
        public DetentionTypeUserGroup(BaseGroupType type, DataRow row) : base(type, row)
        {
        }

        public DetentionTypeUserGroup() : base(BaseGroupTypeEnum.Other)
        {
        }
    }
}
