/*
 * Turns each row of a table into an ATWRegGroup added to the base group collection, using the
 * information domain and group type fixed at construction for every group it creates.
 */
using System;
using System.Data;
namespace SYMETRO.Entities
{
    public class ATWRegGroups : AbstractGroups
    {
        private InformationDomainEnum informationDomain;
        private BaseGroupTypeEnum baseGroupTypeE;
        public ATWRegGroups(InformationDomainEnum informationDomain, BaseGroupTypeEnum baseGroupTypeE)
            : base(baseGroupTypeE)
        {
            this.informationDomain = informationDomain;
            this.baseGroupTypeE = baseGroupTypeE;
        }

        public ATWRegGroups(InformationDomainEnum informationDomain, DataTable table, BaseGroupTypeEnum baseGroupTypeE)
            : this(informationDomain, baseGroupTypeE)
        {
            if (table == null)
                throw (new ArgumentNullException("table"));
            Populate(table);
        }

        /// <summary>
        /// Appends one group per row without clearing first, so calling it twice on the same table
        /// adds every group twice; an empty table adds nothing.
        /// </summary>
        public void Populate(DataTable table)
        {
            if (table == null)
                throw (new ArgumentNullException("table"));
            foreach (DataRow row in table.Rows)
            {
                base.Add(new ATWRegGroup(this.informationDomain, row, this.baseGroupTypeE));
            }
        } //end Populate

    }
}
