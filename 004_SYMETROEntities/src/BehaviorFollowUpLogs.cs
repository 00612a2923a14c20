/*
 * Holds the follow-up log entries recorded against a behaviour, each as a set of typed attributes
 * filled from one DataRow. BehaviourFollowupLog creates its attributes for a given information
 * domain and then binds them from the row's columns. That includes an embedded PersonSummary read
 * from the same row. BehaviourFollowupLogs keeps the entries in an ArrayList supplied to its
 * ListAttribute base. It rebuilds that list from a DataTable, either whole or filtered to one
 * behaviour id.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for BehaviourFollowUpLog.
    /// </summary>
    public class BehaviourFollowupLog : IIDEntity
    {
        IntegerAttribute id;
        IntegerAttribute behaviour_id;
        DateAttribute recorded_date;
        PersonSummary recorded_by;
        DateAttribute followup_date;
        StringAttribute outcome;

        /// <summary>
        /// Creates empty attributes only. The attributes must exist before Populate, which is why
        /// the row constructor chains here first.
        /// </summary>
        public BehaviourFollowupLog(InformationDomainEnum informationDomain)
        {
            this.createAttributes(informationDomain);
        }

        public BehaviourFollowupLog(InformationDomainEnum informationDomain, DataRow dataRow)
            : this(informationDomain)
        {
            this.Populate(dataRow);
        }

        public int ID { get { return id.Value; } set { id.Value = value; } }
        public int BehaviourId { get { return behaviour_id.Value; } set { behaviour_id.Value = value; } }
        public DateTime Recorded_Date { get { return recorded_date.Value; } set { recorded_date.Value = value; } }
        public PersonSummary Recorded_By { get { return recorded_by; } set { recorded_by = value; } }
        public DateTime Followup_Date { get { return followup_date.Value; } set { followup_date.Value = value; } }
        public string Outcome { get { return outcome.Value; } set { outcome.Value = value; } }
        /// <summary>
        /// Plain auto-property, not backed by an attribute and not set by Populate, so it stays
        /// null after loading from a row.
        /// </summary>
        public string Description { get; set; }
        
        public IntegerAttribute IDAttribute => id;

        public IntegerAttribute BehaviourIDAttribute => behaviour_id;

        public DateAttribute Recorded_DateAttribute => recorded_date;

        /// <summary>
        /// Returns the same PersonSummary object as Recorded_By; the recorder has no separate
        /// attribute wrapper.
        /// </summary>
        public PersonSummary Recorded_ByAttribute => recorded_by;

        public DateAttribute Followup_DateAttribute => followup_date;

        public StringAttribute OutcomeAttribute => outcome;

        void createAttributes(InformationDomainEnum informationDomain)
        {
            id = new IntegerAttribute(0, informationDomain);
            behaviour_id = new IntegerAttribute(1, informationDomain);
            recorded_date = new DateAttribute(informationDomain);
            recorded_by = new PersonSummary();
            followup_date = new DateAttribute(informationDomain);
            outcome = new StringAttribute(informationDomain);
        }

        /// <summary>
        /// The followup_log_id column feeds ID. The recorder's details are read from the same row,
        /// so the row must carry the columns PersonSummary reads alongside the log columns.
        /// </summary>
        public void Populate(DataRow dataRow)
        {
            SqlBinding.BindAttribute(dataRow, "followup_log_id", id);
            SqlBinding.BindAttribute(dataRow, "behaviour_id", behaviour_id);
            SqlBinding.BindAttribute(dataRow, "recorded_date", recorded_date);
            SqlBinding.BindAttribute(dataRow, "followup_date", followup_date);
            SqlBinding.BindAttribute(dataRow, "outcome", outcome);
            this.recorded_by.Populate(dataRow);
        }
    }

    /// <summary>
    /// Summary description for BehaviourFollowUpLogs.
    /// </summary>
    public class BehaviourFollowupLogs : ListAttribute
    {
        /// <summary>
        /// Uses the enum's default (zero) value as the information domain.
        /// </summary>
        public BehaviourFollowupLogs() : base(default(InformationDomainEnum))
        {
        }

        public BehaviourFollowupLogs(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
        }

        public BehaviourFollowupLogs(InformationDomainEnum informationDomain, DataTable dataTable)
            : this(informationDomain)
        {
            this.Populate(dataTable, informationDomain);
        }

        protected override IList createEmptyList()
        {
            return new ArrayList();
        }

        public void Add(BehaviourFollowupLog instance)
        {
            Value.Add(instance);
        }

        /// <summary>
        /// Rebuilds the list from only the rows whose behaviour_id equals behaviourId, so one table
        /// holding logs for many behaviours can be split per behaviour. Convert.ToInt32 throws on a
        /// DBNull behaviour_id. Unlike the overload below, this one does not clear the change flag
        /// afterwards.
        /// </summary>
        public void Populate(int behaviourId, DataTable dataTable, InformationDomainEnum informationDomain)
        {
            this.Value.Clear();

            foreach (DataRow dataRow in dataTable.Rows)
            {
                if (Convert.ToInt32(dataRow["behaviour_id"]) == behaviourId)
                {
                    Add(new BehaviourFollowupLog(informationDomain, dataRow));

                }
            }
        }

        /// <summary>
        /// Replaces the whole list with one entry per row. It then clears the change flag so the
        /// loaded rows form the unchanged baseline.
        /// </summary>
        public void Populate(DataTable dataTable, InformationDomainEnum informationDomain)
        {
            this.Value.Clear();

            foreach (DataRow dataRow in dataTable.Rows)
            {
                Add(new BehaviourFollowupLog(informationDomain, dataRow));
            }

            this.ClearChangeFlag();
        }
    }
}
