/*
 * Collects circumstance-to-person links from a DataTable. Each row becomes one
 * ExceptionalCircumstanceByStudent using the information domain given at construction.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{

    /// <summary>
    /// Summary description for ExceptionalCircumstanceByStudents
    /// </summary>
    public class ExceptionalCircumstanceByStudents : AbstractCollection
    {
        private InformationDomainEnum informationDomainEnum;

        /// <summary>
        /// coinstructor
        /// </summary>        
        public ExceptionalCircumstanceByStudents(InformationDomainEnum infoDomain)
            : base()
        {
            // Stored so that every row Populate builds later uses the same information domain.
            informationDomainEnum = infoDomain;
        }

        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="data"></param>
        public void Populate(DataTable data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Rows are appended to the existing contents. Calling Populate twice adds the rows
            // again, and an empty table adds nothing.
            foreach (DataRow row in data.Rows)
            {
                ExceptionalCircumstanceByStudent exceptionalCircumstanceByStudent = new ExceptionalCircumstanceByStudent(row,informationDomainEnum);
                this.Add(exceptionalCircumstanceByStudent);
            }
        }
        
        /// <summary>
        /// Add
        /// </summary>
        /// <param name="instance"></param>
        public void Add(ExceptionalCircumstanceByStudent instance)
        {
            this.InnerList.Add(instance);
        }
    }
}
