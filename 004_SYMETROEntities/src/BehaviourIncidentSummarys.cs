using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Entity class BehaviourIncidentSummarys
    /// </summary>    
    public class BehaviourIncidentSummarys : ListAttribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BehaviourIncidentSummarys class.
        /// </summary>
        public BehaviourIncidentSummarys()
            : base(InformationDomainEnum.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the BehaviourIncidentSummarys class.
        /// </summary>
        /// <param name="rows">A DataRowCollection used to initialize the list.</param>
        /// <param name="cols">A DataColumnCollection used to initialize the list.</param>
        public BehaviourIncidentSummarys(DataRowCollection rows, DataColumnCollection cols)
            : base(InformationDomainEnum.Unknown)
        {
            // Every row in the collection becomes one summary, in row order.
            Populate(rows, cols);
        }

        #endregion

        /// <summary>
        /// The backing list is an untyped ArrayList, so Value accepts any object.
        /// </summary>
        protected override System.Collections.IList createEmptyList()
        {
            return new ArrayList();
        }

        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            Add(new BehaviourIncidentSummary(dataRow, dataColumns));
        }

        public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
        {
            for (int i = 0; i < dataRows.Count; i++)
            {
                DataRow dataRow = dataRows[i];
                this.Add(new BehaviourIncidentSummary(dataRow, dataColumns));
            }
        }

        public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns, DataTable dataTableStudents)
        {
            for (int i = 0; i < dataRows.Count; i++)
            {
                DataRow dataRow = dataRows[i];
                // Each summary filters the shared students table again, so the table's default
                // view is left holding the last incident's filter.
                this.Add(new BehaviourIncidentSummary(dataRow, dataColumns, dataTableStudents));
            }
        }

        public void Add(BehaviourIncidentSummary instance)
        {
            Value.Add(instance);
        }

    }
}
