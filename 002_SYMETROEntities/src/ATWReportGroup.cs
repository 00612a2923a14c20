/*
 * Represents one report group read from a DataRow: its id, its count of missing marks and, with
 * the full constructor, its base group name and a supervisor list. The constructor that also takes
 * the DataTable loads supervisors from that table. The row-only constructor binds just the id and
 * the missing-mark count.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;

    public class ATWReportGroup
	{
		private IntegerAttribute id;
		private IntegerAttribute missing_mark_count;
        private PersonSummaryCollection supervisors;
        private StringAttribute base_group_name;

        /// <summary>
        /// The whole data table, not just this row, is passed to AssignSupervisors.
        /// </summary>
        public ATWReportGroup(DataTable data, DataRow row, InformationDomainEnum informationDomain)
        {
            if (null == row)
            {
                throw new ArgumentNullException("row");
            }

			createAttributes(informationDomain);

            // Must exist before AssignSupervisors, which calls Load on it.
            supervisors = new PersonSummaryCollection();
            AssignSupervisors(data); 
            
            SqlBinding.BindAttribute(row, "id", id);
            SqlBinding.BindAttribute(row, "missing_mark_count", missing_mark_count);
            SqlBinding.BindAttribute(row, "base_group_name", base_group_name); 
        }
        /// <summary>
        /// supervisors is never assigned here, so Supervisors returns null for groups built this
        /// way. base_group_name is created but not bound, so BaseGroupName keeps the attribute's
        /// default value.
        /// </summary>
        public ATWReportGroup(DataRow row, InformationDomainEnum informationDomain)
        {
            if (null == row)
            {
                throw new ArgumentNullException("row");
            }

            createAttributes(informationDomain);
            SqlBinding.BindAttribute(row, "id", id);
            SqlBinding.BindAttribute(row, "missing_mark_count", missing_mark_count);
        }

        /// <summary>
        /// Both constructors call this before any binding, so id, missing_mark_count and
        /// base_group_name are never null after construction.
        /// </summary>
        private void createAttributes(InformationDomainEnum informationDomain)
        {
            id = new IntegerAttribute(informationDomain);
            missing_mark_count = new IntegerAttribute(informationDomain);
            base_group_name = new StringAttribute(informationDomain);
        }

        public PersonSummaryCollection Supervisors
        {
            get { return supervisors; }
        }

        public int ID
        {
            get { return id.Value; }
        }

        public int MissingMarkCount
        {
            get { return missing_mark_count.Value; }
            set { missing_mark_count.Value = value; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return id; }
        }
        /// <summary>
        /// Returns the missing-mark-count attribute, despite the "ID" in its name.
        /// </summary>
        public IntegerAttribute MissingMarkCountIDAttribute
        {
            get { return missing_mark_count; }
        }

        /// <summary>
        /// Public, so callers can load supervisors again later. It needs the supervisors
        /// collection, which only the DataTable constructor creates.
        /// </summary>
        public void AssignSupervisors(DataTable supervisorsTable)
        {
            supervisors.Load(supervisorsTable);
        }

        public StringAttribute BaseGroupNameAttribute
        {
            get { return base_group_name; }
        }

        public string BaseGroupName
        {
            get { return base_group_name.Value; }
        }
	}
}
