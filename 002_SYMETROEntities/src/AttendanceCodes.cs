/*
 * Builds a collection of AttendanceCode objects, one per DataTable row, and indexes them as
 * AttendanceCode.
 */
using System;
using System.Data;

using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class AttendanceCodes : AbstractCollection
    {
        /// <summary>
        /// Appends without clearing, so calling Populate twice holds each row twice. A null table
        /// throws before anything is added.
        /// </summary>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            foreach (DataRow row in data.Rows)
                ((IIDCodeDescriptionEntityCollection)this).Add(new AttendanceCode(row, informationDomain));
        }
            
        public new AttendanceCode this[int index]
        {
            get { return (AttendanceCode)this.InnerList[index]; }
        }
    }
}
