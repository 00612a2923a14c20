/*
 * Extends ATWAttendee with a base group ID, an index and a register group ID read from the
 * BaseGroupID, Index and RegGroupId columns, and overrides ID to return the index.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class ATWReportAttendee : ATWAttendee
	{
		private IntegerAttribute groupID;
		private IntegerAttribute index;
		private IntegerAttribute regGroupId;

		

		public ATWReportAttendee(System.Data.DataRow row,InformationDomainEnum informationDomain):
			base(row, informationDomain)
		{
			// Runs after the base constructor has already used the row.
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}
            groupID = new IntegerAttribute(1, informationDomain);
            index = new IntegerAttribute(1, informationDomain);
            regGroupId = new IntegerAttribute(1, informationDomain);

            SqlBinding.BindAttribute(row, "BaseGroupID", groupID);
            SqlBinding.BindAttribute(row, "Index", index);
            SqlBinding.BindAttribute(row, "RegGroupId", regGroupId);
		}

        /// <summary>
        /// Leaves the three attributes null, so GroupID, Index, RegGroupID and ID throw
        /// NullReferenceException on an instance built this way.
        /// </summary>
        public ATWReportAttendee() { }

        public IntegerAttribute GroupIDAttribute { get { return groupID; } }
        public IntegerAttribute IndexAttribute { get { return index; } }
        public IntegerAttribute RegGroupIdAttribute { get { return regGroupId; } }
        public int GroupID { get { return groupID.Value; } }
        public int Index { get { return index.Value; } }
        /// <summary>
        /// ID is the Index value here, whatever the base type returns.
        /// </summary>
        public override int ID { get { return index.Value; } }
        public int RegGroupID { get { return regGroupId.Value; } }
    }
}
