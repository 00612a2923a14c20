/*
 * Holds per-term absence summaries for a base group, each carrying ids, a code and description, a
 * date range, a student count and its own PersistentAbsentees collection. The collection class
 * builds one summary per table row, or takes summaries added one at a time, and hands them back by
 * index with a typed cast. Each summary creates all its attributes through one private method
 * shared by both constructors, and its ID is the term id under another name.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2308
    /// Holds a collection of PersistentAbsenceSummary objects, representing the number of sessions
    /// that students have been absent for in a given year
    /// </summary>
    public class PersistentAbsenceSummarys : CollectionBase
    {
        /// <summary>
        /// Kept so Populate can give every summary it creates the same information domain.
        /// </summary>
        private InformationDomainEnum informationDomain;

        public PersistentAbsenceSummarys(InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
        }
        /// <summary>
        /// Populate the collection with rows from a table
        /// </summary>
        /// <param name="data">Expects a datatable</param>
        public void Populate(DataTable data)
        {
            if (data == null)
                throw (new ArgumentNullException("data"));
            // One summary per row, appended after any already held; an empty table adds nothing.
            foreach (DataRow row in data.Rows)
            {
                InnerList.Add(new PersistentAbsenceSummary(row, informationDomain));
            }
	    }

        /// <summary>
        /// Writes to InnerList directly, which by CollectionBase's design skips its OnInsert and
        /// OnValidate hooks, just as Populate does.
        /// </summary>
        public new void Add(PersistentAbsenceSummary item)
        {
            InnerList.Add(item);
        }

        /// <summary>
        /// Casts the stored object back to PersistentAbsenceSummary; an index outside 0 to Count-1
        /// throws.
        /// </summary>
        public new PersistentAbsenceSummary this[int index]
        {
            get
            {
                return (PersistentAbsenceSummary)InnerList[index];
            }
        }

    }//end of class PersistentAbsenceSummarys

    public class PersistentAbsenceSummary : IIDCodeDescriptionEntity
    {
        protected AttributesCollection attributes;
        private IntegerAttribute baseGroupId;
        private IntegerAttribute termId;
        private StringAttribute code;
        private StringAttribute description;
        private IntegerAttribute totalStudents;
        private DateAttribute startDate;
        private DateAttribute endDate;

		/// <summary>
		/// Each summary owns a separate absentee list created in createAttributes, so a new summary
		/// starts with an empty collection rather than null.
		/// </summary>
		private PersistentAbsentees absentees;

        public AttributesCollection Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Both constructors go through createAttributes so neither leaves an attribute field null.
        /// </summary>
        public PersistentAbsenceSummary(DataRow row, InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);
        }

        public PersistentAbsenceSummary(InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);
        }

        /// <summary>
		/// create the attributes
        /// ensures they are created correctly for each of the constructors
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
            this.baseGroupId = new IntegerAttribute(informationDomain);
			this.termId = new IntegerAttribute(informationDomain);
			this.code = new StringAttribute(informationDomain);
			this.description = new StringAttribute(informationDomain);
			this.totalStudents = new IntegerAttribute(informationDomain);
            this.startDate = new DateAttribute(informationDomain);
			this.endDate = new DateAttribute(informationDomain);
			this.absentees = new PersistentAbsentees(informationDomain);

            // Created last, after every attribute field has been assigned, and handed this
            // summary.
            attributes = new AttributesCollection(this);
		}
        
        public IntegerAttribute BaseGroupIdAttribute
        {
            get
            {
                return this.baseGroupId;
            }
		}

		public IntegerAttribute TermIdAttribute
		{
			get
			{
				return this.termId;
			}
		}

		public StringAttribute CodeAttribute
		{
			get
			{
				return this.code;
			}
		}

        public StringAttribute DescriptionAttribute
        {
            get
            {
                return this.description;
            }
        }

        public DateAttribute StartDateAttribute
        {
            get
            {
                return this.startDate;
            }
        }

        public DateAttribute EndDateAttribute
        {
            get
            {
                return this.endDate;
            }
        }

        public IntegerAttribute TotalStudentsAttribute
        {
            get
            {
                return this.totalStudents;
            }
        }
        public int BaseGroupId
        {
            get
            {
                return this.baseGroupId.Value;
            }
            set
            {
                this.baseGroupId.Value = value;
            }
        }

        public int TotalStudents
        {
            get
            {
                return this.totalStudents.Value;
            }
            set
            {
                this.totalStudents.Value = value;
            }
        }

        public int TermId
        {
            get
            {
                return this.termId.Value;
            }
            set
            {
                this.termId.Value = value;
            }
        }

        /// <summary>
        /// StartDate and EndDate are independent attributes; nothing here checks that the start
        /// falls before the end.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return this.startDate.Value;
            }
            set
            {
                this.startDate.Value = value;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return this.endDate.Value;
            }
            set
            {
                this.endDate.Value = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole collection, so code still holding the old
        /// PersistentAbsentees no longer sees this summary's absentees.
        /// </summary>
        public PersistentAbsentees Absentees
        {
            get
            {
                return this.absentees;
            }
            set
            {
                absentees = value;
            }
        }

        /// <summary>
        /// Reads and writes the term id attribute, so ID and TermId are one value: setting ID to 3
        /// makes TermId 3 as well.
        /// </summary>
        public int ID
        {
            get
            {
                return this.termId.Value;
            }
            set
            {
                this.termId.Value = value;
            }
        }
        public string Description
        {
            get
            {
                return this.description.Value;
            }
            set
            {
                this.description.Value = value;
            }
        }

        public string Code
        {
            get
            {
                return this.code.Value;
            }
            set
            {
                this.code.Value = value;
            }
        }

    }//end of class PersistentAbsenceSummary
}
