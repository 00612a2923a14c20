/*
 * Holds mark counts and percentages per attendance code, one object per DataRow built from the Id,
 * code, mark_count and mark_percent columns. The collection builds these objects from a DataTable
 * and answers two lookups by scanning in order: whether any row has a given Id, and which row has
 * a given Id and code. When no row matches, the fetch lookup returns a blank instance made by the
 * parameterless constructor rather than null.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
    public class GroupAnalysisbyAttendanceCode
    {
        //attributes
        private IntegerAttribute m_Id;
        private StringAttribute m_Code;
        private IntegerAttribute m_MarkCount;
        private DoubleAttribute m_MarkPercent;
        /// <summary>
        /// default constructor
        /// </summary>
        public GroupAnalysisbyAttendanceCode()
        {
            // Uses ServerCache as the domain because none is given. GetMarkForCodeandBaseGroup
            // uses this constructor to build its not-found result.
            createAttributes(InformationDomainEnum.ServerCache);
        }
        /// <summary>
        /// constructor with DataRow 
        /// </summary>
        /// <param name="informationDomain"></param>
        /// <param name="row"></param>
        public GroupAnalysisbyAttendanceCode(InformationDomainEnum informationDomain, DataRow row)
        {
            createAttributes(informationDomain);
            // The attributes are created before populate binds into them. populate itself does not
            // check row for null.
            this.populate(row);
        }
        private void createAttributes(InformationDomainEnum informationDomain)
        {
            this.m_Id = new IntegerAttribute(informationDomain);
            this.m_Code = new StringAttribute(informationDomain);
            this.m_MarkCount = new IntegerAttribute(informationDomain);
            this.m_MarkPercent = new DoubleAttribute(informationDomain);
        }
        private void populate(DataRow row)
        {
            SqlBinding.BindAttribute(row, "Id", this.m_Id);
            SqlBinding.BindAttribute(row, "code", this.m_Code);
            SqlBinding.BindAttribute(row, "mark_count", this.m_MarkCount);
            SqlBinding.BindAttribute(row, "mark_percent", this.m_MarkPercent);
        }
        public IntegerAttribute IdAttribute
        {
            get
            {
                return m_Id;
            }
        }
        public StringAttribute CodeAttribute
        {
            get
            {
                return m_Code;
            }
        }
        public IntegerAttribute MarkCountAttribute
        {
            get
            {
                return m_MarkCount;
            }
        }
        public DoubleAttribute MarkPercentAttribute
        {
            get
            {
                return m_MarkPercent;
            }
        }

        public int Id
        {
            get
            {
                return this.m_Id.Value;
            }
            set
            {
                this.m_Id.Value = value;
            }
        }
        public string Code
        {
            get
            {
                return this.m_Code.Value;
            }
            set
            {
                this.m_Code.Value = value;
            }
        }
        public int MarkCount
        {
            get
            {
                return this.m_MarkCount.Value;
            }
            set
            {
                this.m_MarkCount.Value = value;
            }
        }
        public double MarkPercent
        {
            get
            {
                return this.m_MarkPercent.Value;
            }
            set
            {
                this.m_MarkPercent.Value = value;
            }
        }
    }
    public class GroupAnalysisbyAttendanceCodeCollection : CollectionBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public GroupAnalysisbyAttendanceCodeCollection()
        {
        }

        /// <summary>
        /// Populates the collection with data from a datatable.
        /// </summary>
        /// <param name="data">The datatable with the required data.</param>
        /// <param name="informationDomain">The information domain that the pupils reside in.</param>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            // A null table is ignored. Otherwise, rows are appended to whatever the collection
            // already holds.
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    GroupAnalysisbyAttendanceCode byrow = new GroupAnalysisbyAttendanceCode(informationDomain, row);
                    this.InnerList.Add(byrow);
                }
            }
        }
        #endregion construction

        /// <summary>
        /// Property to get a record from the collection.
        /// </summary>
        public GroupAnalysisbyAttendanceCode this[int index]
        {
            get
            {
                return (GroupAnalysisbyAttendanceCode)this.InnerList[index];
            }
        }
        /// <summary>
        /// Compares each item's Id with the base group ID and stops at the first match. An empty
        /// collection gives false.
        /// </summary>
        public Boolean CheckBaseGroupExists(int baseGroupId)
        {
            Boolean check = false;
            foreach(GroupAnalysisbyAttendanceCode student in this)
            {
                if(student.Id == baseGroupId)
                {
                    check = true;
                }
                if (check)
                    break;
            }
            return check;
        }
        public GroupAnalysisbyAttendanceCode GetMarkForCodeandBaseGroup(int baseGroupId, string code)
        {
            // The starting value is a new, unbound instance, so a miss returns an object with
            // unset values. A null check cannot detect a miss.
            GroupAnalysisbyAttendanceCode mark = new GroupAnalysisbyAttendanceCode();
            foreach (GroupAnalysisbyAttendanceCode student in this)
            {
                // Both the Id and the code must match, and the first such item wins. The code
                // comparison uses string ==, so it is exact and case-sensitive; for example, L
                // does not match l.
                if (student.Id == baseGroupId && student.Code == code)
                {
                    mark = student;
                     break;
                }
            }
            return mark;
        }
    }
}
