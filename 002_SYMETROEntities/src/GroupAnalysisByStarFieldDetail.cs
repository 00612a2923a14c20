/*
 * Represents one row of a grouped attendance analysis. It extends GroupMarkAnalysis with two
 * late-mark counts, counts for two extra mark codes, a percentage for each of these four values, a
 * star group ID and a group code. The constructor lets the base class read the row first, then
 * creates its own attributes and binds them from named columns. The collection class below turns
 * each DataTable row into one such object and returns items by index. Every value is available
 * both as a typed property and as its attribute object.
 */
using System;
using System.Data;
using System.Collections;


namespace SYMETRO.Entities
{
    public class GroupAnalysisByStarFieldDetail : GroupMarkAnalysis
    {        
        /// <summary>
        /// Bound from the Mark_L column and exposed as LateBeforeRegClosed.
        /// </summary>
        private IntegerAttribute m_LatesBefore;
        /// <summary>
        /// Bound from the Mark_AT column and exposed as LateAfterRegClosed.
        /// </summary>
        private IntegerAttribute m_LatesAfter;
        /// <summary>
        /// The two extra code counts come from mark_code1 and mark_code2. Their percentages come
        /// from percent_code1 and percent_code2.
        /// </summary>
        private IntegerAttribute m_ExtraCodeOne;
        private IntegerAttribute m_ExtraCodeTwo;        

        private DoubleAttribute m_ExtraCodeOnePercentage;
        private DoubleAttribute m_ExtraCodeTwoPercentage;

        private DoubleAttribute m_LatesBeforePercentage;
        private DoubleAttribute m_LatesAfterPercentage;
        
        /// <summary>
        /// Has no access modifier, so it is private. It is filled from the star_group_id column and
        /// exposed as StarTypeID.
        /// </summary>
        IntegerAttribute m_StarTypeID;
        StringAttribute m_GroupCode;
        /// <summary>
        /// constructor with DataRow 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="informationDomain"></param>
        public GroupAnalysisByStarFieldDetail(DataRow row, InformationDomainEnum informationDomain)
            : base(row,informationDomain)
        {
            // All ten attributes are created before any BindAttribute call, because binding writes
            // into existing attribute objects.
            this.m_LatesBefore = new IntegerAttribute(informationDomain);
            this.m_LatesAfter = new IntegerAttribute(informationDomain);
            this.m_ExtraCodeOne = new IntegerAttribute(informationDomain);
            this.m_ExtraCodeTwo = new IntegerAttribute(informationDomain);
            this.m_StarTypeID = new IntegerAttribute(informationDomain);
            this.m_GroupCode = new StringAttribute(informationDomain);
            this.m_LatesBeforePercentage = new DoubleAttribute(informationDomain);
            this.m_LatesAfterPercentage = new DoubleAttribute(informationDomain);
            this.m_ExtraCodeOnePercentage = new DoubleAttribute(informationDomain);
            this.m_ExtraCodeTwoPercentage = new DoubleAttribute(informationDomain);
            // The base constructor has already received row before this check runs, so this guard
            // covers only the bindings in this class.
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            // Column names differ from property names. For example, Mark_L feeds
            // LateBeforeRegClosed and star_group_id feeds StarTypeID.
            SqlBinding.BindAttribute(row, "Mark_L", this.m_LatesBefore);
            SqlBinding.BindAttribute(row, "Mark_AT", this.m_LatesAfter);
            SqlBinding.BindAttribute(row, "percent_late_before", this.m_LatesBeforePercentage);
            SqlBinding.BindAttribute(row, "percent_late_after", this.m_LatesAfterPercentage);
            SqlBinding.BindAttribute(row, "mark_code1", this.m_ExtraCodeOne);
            SqlBinding.BindAttribute(row, "mark_code2", this.m_ExtraCodeTwo);
            SqlBinding.BindAttribute(row, "percent_code1", this.m_ExtraCodeOnePercentage);            
            SqlBinding.BindAttribute(row, "percent_code2", this.m_ExtraCodeTwoPercentage);
            SqlBinding.BindAttribute(row, "star_group_id", this.m_StarTypeID);
            SqlBinding.BindAttribute(row, "GroupCode", this.m_GroupCode);
        }



        /// <summary>
        /// The attribute accessors return the live attribute objects, so changes made through them
        /// show in the typed properties too.
        /// </summary>
        public IntegerAttribute LateBeforeRegClosedAttribute
        {
            get
            {
                return m_LatesBefore;
            }
        }

        public IntegerAttribute LateAfterRegClosedAttribute
        {
            get
            {
                return m_LatesAfter;
            }
        }

        public IntegerAttribute ExtraCodeOneAttribute
        {
            get
            {
                return m_ExtraCodeOne;
            }
        }

        public IntegerAttribute ExtraCodeTwoAttribute
        {
            get
            {
                return m_ExtraCodeTwo;
            }
        }

        public DoubleAttribute LateBeforeRegClosedPercentageAttribute
        {
            get
            {
                return m_LatesBeforePercentage;
            }
        }

        public DoubleAttribute LateAfterRegClosedPercentageAttribute
        {
            get
            {
                return m_LatesAfterPercentage;
            }
        }

        public DoubleAttribute ExtraCodeOnePercentageAttribute
        {
            get
            {
                return m_ExtraCodeOnePercentage;
            }
        }

        public DoubleAttribute ExtraCodeTwoPercentageAttribute
        {
            get
            {
                return m_ExtraCodeTwoPercentage;
            }
        }

        public IntegerAttribute StarTypeIDAttribute
        {
            get { return m_StarTypeID; }
        }

        public StringAttribute GroupCodeAttribute
        {
            get { return m_GroupCode; }
        }

        public string GroupCode
        {
            get
            {
                return this.m_GroupCode.Value;
            }
            set
            {
                this.m_GroupCode.Value = value;
            }
        }

        /// <summary>
        /// Setters change attribute values after binding. Nothing in this class recomputes the
        /// percentages when the counts change.
        /// </summary>
        public int StarTypeID
        {
            get
            {
                return this.m_StarTypeID.Value;
            }
            set
            {
                this.m_StarTypeID.Value = value;
            }
        }

        public int LateBeforeRegClosed
        {
            get
            {
                return this.m_LatesBefore.Value;
            }
            set
            {
                this.m_LatesBefore.Value = value;
            }
        }
        public int LateAfterRegClosed
        {
            get
            {
                return this.m_LatesAfter.Value;
            }
            set
            {
                this.m_LatesAfter.Value = value;
            }
        }

        public int ExtraCodeOne
        {
            get
            {
                return this.m_ExtraCodeOne.Value;
            }
            set
            {
                this.m_ExtraCodeOne.Value = value;
            }
        }

        public int ExtraCodeTwo
        {
            get
            {
                return this.m_ExtraCodeTwo.Value;
            }
            set
            {
                this.m_ExtraCodeTwo.Value = value;
            }
        }

        public double LateBeforeRegClosedPercentage
        {
            get
            {
                return this.m_LatesBeforePercentage.Value;
            }
            set
            {
                this.m_LatesBeforePercentage.Value = value;
            }
        }

        public double LateAfterRegClosedPercentage
        {
            get
            {
                return this.m_LatesAfterPercentage.Value;
            }
            set
            {
                this.m_LatesAfterPercentage.Value = value;
            }
        }

        public double ExtraCodeOnePercentage
        {
            get
            {
                return this.m_ExtraCodeOnePercentage.Value;
            }
            set
            {
                this.m_ExtraCodeOnePercentage.Value = value;
            }
        }

        public double ExtraCodeTwoPercentage
        {
            get
            {
                return this.m_ExtraCodeTwoPercentage.Value;
            }
            set
            {
                this.m_ExtraCodeTwoPercentage.Value = value;
            }
        }
    }
    /// <summary>
    /// Holds the detail rows in the order they appear in the DataTable.
    /// </summary>
    public class GroupAnalysisByStarFieldDetailCollection : CollectionBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public GroupAnalysisByStarFieldDetailCollection()
        {
            // do nothing
        }

        /// <summary>
        /// Populates the collection with data from a datatable.
        /// </summary>
        /// <param name="data">The datatable with the required data.</param>
        /// <param name="informationDomain">The information domain that the pupils reside in.</param>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            // A null table leaves the collection unchanged instead of throwing. Otherwise, new
            // rows are appended after any existing items.
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    GroupAnalysisByStarFieldDetail byrow = new GroupAnalysisByStarFieldDetail(row, informationDomain);
                    this.InnerList.Add(byrow);
                }
            }
        }
        #endregion construction

        /// <summary>
        /// Property to get a record from the collection.
        /// </summary>
        public GroupAnalysisByStarFieldDetail this[int index]
        {
            get
            {
                // Casts the stored item back to the detail type. An index outside the list throws
                // from the underlying list.
                return (GroupAnalysisByStarFieldDetail)this.InnerList[index];
            }
        }
    }
}
