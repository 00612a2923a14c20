/*
 * Assembles one student's behaviour record from a DataSet whose tables are found by fixed position
 * rather than by name. The constructor loads the student row, positive and negative behaviours,
 * staff and student links, conduct types, interventions, report cards, detentions and cumulative
 * achievements. It then wires the links and conduct types into the two behaviour lists before
 * totalling their points. It finishes by clearing change flags, so only edits made after loading
 * show up in Changed. Changed, Valid, UndoChanges and ClearChangeFlags fan out over the attribute
 * collection and a set of child collections, and Changed also adds the report cards.
 */
using System.Data;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for StudentBehaviour.
    /// </summary>
    public class StudentBehaviour
    {
        readonly private bool isCurrent;
        //PersonSummary attributes
        readonly private PersonSummary personSummary;
        //Positive behaviours
        readonly private PositiveBehaviours positiveBehaviours; 
        //Negative behaviours
        readonly private NegativeBehaviours negativeBehaviours; 
        //Behaviour interventions
        readonly private BehaviourInterventions m_BehaviourInterventions; 
        //Positive behaviour summaries
        private ConductTypes m_PositiveBehaviour; 
        //Negative behaviour summaries
        private ConductTypes m_NegativeBehaviour; 

        private BehaviourStaffLinks posStaffLinks;

        private BehaviourStaffLinks negStaffLinks;

        readonly private BehaviourStudentLinks posStudentLinks;

        readonly private BehaviourStudentLinks negStudentLinks;

        private AttributesCollection attributes;

        /// <summary>
        /// Read-only totals set from the behaviour lists in the constructor and in
        /// UpdateBehaviourPoints. They do not follow later edits on their own.
        /// </summary>
        readonly private IntegerAttribute posCount = new IntegerAttribute(InformationDomainEnum.NONE);
        readonly private IntegerAttribute negCount = new IntegerAttribute(InformationDomainEnum.NONE);
        readonly private ReportCardSummarys reportCards = new ReportCardSummarys();

        readonly private DetentionLinkedStudents detentions = new DetentionLinkedStudents();

        readonly private CumulativeAchievements cumulativeAchievements = new CumulativeAchievements();

        //table constants
        private const int TABLE_STUDENT                     = 0;
        /// <summary>
        /// Positions of the tables in the DataSet passed to the constructor, with the student row
        /// at 0. Every index up to TABLE_BULLYING_MODES is read without a check, so the DataSet
        /// must contain at least 16 tables.
        /// </summary>
        private const int TABLE_POS_BEH                     = 1;
        private const int TABLE_NEG_BEH                     = 2;
        private const int TABLE_POS_STAFF_LINKS             = 3;
        private const int TABLE_NEG_STAFF_LINKS             = 4;
        private const int TABLE_POS_STUDENT_LINKS           = 5;
        private const int TABLE_NEG_STUDENT_LINKS           = 6;
        private const int TABLE_DETENTIONS                  = 7;
        private const int TABLE_REPORTCARDS                 = 8;
        private const int TABLE_POS_BEH_TYPE                = 9;
        private const int TABLE_NEG_BEH_TYPE                = 10;
        private const int TABLE_NEG_BEH_FOLLOW_UP_LOG       = 11;
        private const int TABLE_NEG_BEH_REVIEWS             = 12;

        private const int TABLE_INTERVENTION                = 13;
        private const int TABLE_CUMULATIVE_ACHIEVEMENTS     = 14;
        private const int TABLE_BULLYING_MODES              = 15;
        /// <summary>
        /// The only optional table: it is read only when the DataSet has more than 16 tables.
        /// </summary>
        private const int TABLE_TEMP_ID_MAPPING             = 16;


        public StudentBehaviour(DataSet dataSet)
        {
            // Created first because ClearChangeFlags, called at the end of this constructor,
            // iterates it.
            attributes = new AttributesCollection(this);
            posCount.ReadOnly = true;
            negCount.ReadOnly = true;

            // Only the first row of the student table is used, and it must exist or Rows[0]
            // throws. The same row also supplies isCurrent.
            personSummary = new PersonSummary(dataSet.Tables[TABLE_STUDENT].Rows[0]);
            // Only the exact text T counts as current. Any other value gives false, including
            // DBNull, which converts to an empty string.
            isCurrent = dataSet.Tables[TABLE_STUDENT].Rows[0]["isCurrent"].ToString() == "T";             
            positiveBehaviours = new PositiveBehaviours(dataSet.Tables[TABLE_POS_BEH]);
            // Only the negative behaviours receive the follow-up log, review and bullying mode
            // tables.
            negativeBehaviours = new NegativeBehaviours(dataSet.Tables[TABLE_NEG_BEH], dataSet.Tables[TABLE_NEG_BEH_FOLLOW_UP_LOG], dataSet.Tables[TABLE_NEG_BEH_REVIEWS], dataSet.Tables[TABLE_BULLYING_MODES]);
            
            // Interventions are loaded under the READONLY information domain.
            m_BehaviourInterventions = new BehaviourInterventions(InformationDomainEnum.READONLY, dataSet.Tables[TABLE_INTERVENTION]);
            m_PositiveBehaviour = new ConductTypes(dataSet.Tables[TABLE_POS_BEH_TYPE], ConductTypeEnum.PositiveBehaviour);
            m_NegativeBehaviour = new ConductTypes(dataSet.Tables[TABLE_NEG_BEH_TYPE], ConductTypeEnum.NegativeBehaviour);
            posStaffLinks = new BehaviourStaffLinks(dataSet.Tables[TABLE_POS_STAFF_LINKS]);
            negStaffLinks = new BehaviourStaffLinks(dataSet.Tables[TABLE_NEG_STAFF_LINKS]);
            // Positive student links are flagged with BehaviourType = true before loading, whereas
            // the negative ones are built directly from their table.
            posStudentLinks = new BehaviourStudentLinks { BehaviourType = true };
            posStudentLinks.Load(dataSet.Tables[TABLE_POS_STUDENT_LINKS]);
            negStudentLinks = new BehaviourStudentLinks(dataSet.Tables[TABLE_NEG_STUDENT_LINKS]);
            // Linking runs only after all staff links, conduct types and student links have been
            // built, since each Load call hands an already filled collection to a behaviour list.
            positiveBehaviours.LoadStaffLink(posStaffLinks);
            negativeBehaviours.LoadStaffLink(negStaffLinks);
            positiveBehaviours.LoadConductTypeLink(m_PositiveBehaviour);
            negativeBehaviours.LoadConductTypeLink(m_NegativeBehaviour);
            positiveBehaviours.LoadStudentLink(posStudentLinks);
            negativeBehaviours.LoadStudentLink(negStudentLinks);
            reportCards.Populate(dataSet.Tables[TABLE_REPORTCARDS]);
            detentions.Populate(dataSet.Tables[TABLE_DETENTIONS]);
            // Points are totalled only after the links are in place, then stored in the read-only
            // count attributes.
            posCount.Value = positiveBehaviours.GetBehaviourPoints();
            negCount.Value = negativeBehaviours.GetBehaviourPoints();
            cumulativeAchievements.Populate(dataSet.Tables[TABLE_CUMULATIVE_ACHIEVEMENTS]);

            // Populate the Neg & Pos Temp Id to Real Id mapping list
            if (dataSet.Tables.Count > TABLE_TEMP_ID_MAPPING)
            {
                // Rows typed B go to the negative map and rows typed A to the positive one. When
                // the mapping table is absent, both properties stay null, so callers must check
                // before use.
                NegativeTempIDMapping = getTempIDMapping("B", dataSet.Tables[TABLE_TEMP_ID_MAPPING]);
                PositiveTempIDMapping = getTempIDMapping("A", dataSet.Tables[TABLE_TEMP_ID_MAPPING]);
            }

            // Must come last; otherwise everything set above would count as an unsaved change.
            ClearChangeFlags();
        }

        /// <summary>
        /// Builds a temp id to real id map from the rows whose type column equals requiredType,
        /// reusing the same three attribute objects for every row. For example, a row with type B,
        /// temp_id 5 and real_id 120 gives the entry 5 → 120 in the B map. A second row of the same
        /// type with the same temp_id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<int,int> getTempIDMapping(string requiredType, DataTable dataTable)
        {
            Dictionary<int,int> ids = new Dictionary<int, int>();

            StringAttribute s = new StringAttribute(InformationDomainEnum.NONE);
            IntegerAttribute temp_id = new IntegerAttribute(InformationDomainEnum.NONE);
            IntegerAttribute real_id = new IntegerAttribute(InformationDomainEnum.NONE);

            foreach (DataRow row in dataTable.Rows)
            {
                SqlBinding.BindAttribute(row, "type", s);
                SqlBinding.BindAttribute(row, "temp_id", temp_id);
                SqlBinding.BindAttribute(row, "real_id", real_id);

                if (s.Value == requiredType)
                {
                    ids.Add(temp_id.Value, real_id.Value);
                }
            }

            return ids;
        }


        public Dictionary<int, int> NegativeTempIDMapping { get; private set; }
        
        public Dictionary<int, int> PositiveTempIDMapping { get; private set; }

        public IntegerAttribute PositiveCountAttribute => posCount;

        public IntegerAttribute NegativeCountAttribute => negCount;

        public PersonSummary PersonSummary => personSummary;

        public NegativeBehaviours NegativeBehaviours => negativeBehaviours;

        public PositiveBehaviours PositiveBehaviours => positiveBehaviours;

        public CumulativeAchievements CumulativeAchievements => cumulativeAchievements;

        public BehaviourInterventions Interventions => m_BehaviourInterventions;

        /// <summary>
        /// Replacing the conduct types here does not relink them into the behaviour lists; the
        /// links made in the constructor stay in place.
        /// </summary>
        public ConductTypes NegativeBehaviour
        {
            get { return m_NegativeBehaviour; }
            set { m_NegativeBehaviour = value; }
        }

        public ConductTypes PositiveBehaviour
        {
            get { return m_PositiveBehaviour; }
            set { m_PositiveBehaviour = value; }
        }


        /// <summary>
        /// Recomputed from the behaviour list on every read. PositiveCountAttribute, by contrast,
        /// keeps the total from the last load or UpdateBehaviourPoints; NegativeCount works the
        /// same way.
        /// </summary>
        public int PositiveCount => positiveBehaviours.GetBehaviourPoints();

        public int NegativeCount => negativeBehaviours.GetBehaviourPoints();

        public ReportCardSummarys ReportCards => reportCards;

        public DetentionLinkedStudents Detentions => detentions;

        public BehaviourStudentLinks PositiveStudentLinks => posStudentLinks;


        public BehaviourStudentLinks NegativeStudentLinks => negStudentLinks;

        /// <summary>
        /// Covers the attribute collection, both behaviour lists and the interventions. Report
        /// cards, detentions and cumulative achievements are not touched; UndoChanges below covers
        /// the same set.
        /// </summary>
        public virtual void ClearChangeFlags()
        {
            foreach (AbstractAttribute attr in attributes)
                attr.ClearChangeFlag();

            negativeBehaviours.ClearChangeFlag();
            positiveBehaviours.ClearChangeFlag();
            m_BehaviourInterventions.ClearChangeFlag();
        }

        public virtual void UndoChanges()
        {
            foreach (AbstractAttribute attr in attributes)
                attr.UndoChanges();

            negativeBehaviours.UndoChanges();
            positiveBehaviours.UndoChanges();
            m_BehaviourInterventions.UndoChanges();
        }

        /// <summary>
        /// Before asking the behaviour lists, it clears the change flag on every student link whose
        /// Status is Unchanged, so such links never mark the record as changed; calling Changed
        /// therefore alters state. For report cards, only deletions count. The || chain
        /// short-circuits, so once one part reports a change the later Changed calls are skipped,
        /// though both link-clearing loops still run.
        /// </summary>
        public virtual bool Changed()
        {
            bool changed = false;

            foreach (AbstractAttribute attr in attributes)
                changed = changed || attr.Changed();

            //StudentLinks changes Reports Changes
            foreach (Behaviour behaviour in negativeBehaviours)
            {
                foreach (BehaviourStudentLink link in behaviour.StudentLinks.Value)
                {
                    if (link.Status == StudentLinkStatus.Unchanged)
                        link.ClearChangeFlag();
                }
            }

            changed = changed || negativeBehaviours.Changed();

            foreach (Behaviour behaviour in this.PositiveBehaviours)
            {
                foreach (BehaviourStudentLink link in behaviour.StudentLinks.Value)
                {
                    if (link.Status == StudentLinkStatus.Unchanged)
                        link.ClearChangeFlag();
                }
            }

            changed = changed || 
                      positiveBehaviours.Changed() || 
                      m_BehaviourInterventions.Changed();
            
            changed = changed || reportCards.Deleted();

            return changed;
        }

        /// <summary>
        /// Uses &amp; rather than &amp;&amp; so that every part's Valid is called even after an
        /// earlier one has failed.
        /// </summary>
        public virtual bool Valid()
        {
            bool valid = true;
            foreach (AbstractAttribute attr in attributes)
                valid = attr.Valid() & valid;

            valid = negativeBehaviours.Valid() & valid;

            valid = positiveBehaviours.Valid() & valid;
            valid = m_BehaviourInterventions.Valid() & valid;

            return valid;
        }

        /// <summary>
        /// Call after editing behaviours to bring the read-only count attributes back in line with
        /// the lists.
        /// </summary>
        public virtual void UpdateBehaviourPoints()
        {
            posCount.Value = positiveBehaviours.GetBehaviourPoints();
            negCount.Value = negativeBehaviours.GetBehaviourPoints();
        }

        public bool IsCurrent => isCurrent;
    }
}
