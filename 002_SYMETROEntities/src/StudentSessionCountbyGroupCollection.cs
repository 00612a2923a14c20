/*
 * Gathers session-count rows into a list and filters them by base group. Populate builds one
 * StudentSessionCountbyGroup per data row and appends it after any entries already held.
 * GetStudentsSessionCountbyGroup then scans the whole list.
 */
using System.Data;
using System.Collections.Generic;

using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class StudentSessionCountbyGroupCollection : System.Collections.CollectionBase
    {

        public StudentSessionCountbyGroupCollection()
        {
        }

        public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
        {
            // A null table is ignored here, unlike in Add, which throws on null.
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    StudentSessionCountbyGroup studentSessionCountbyGroup = new StudentSessionCountbyGroup(row, informationDomain);
                    InnerList.Add(studentSessionCountbyGroup);
                }
            }
        }

        public void Add(StudentSessionCountbyGroup studentSessionCountbyGroup)
        {
            if (studentSessionCountbyGroup == null)
                throw new System.ArgumentNullException("studentSessionCountbyGroup");

            InnerList.Add(studentSessionCountbyGroup);
        }

        public StudentSessionCountbyGroup this[int index]
        {
            get
            {
                return (StudentSessionCountbyGroup)InnerList[index];
            }
        }

        public List<StudentSessionCountbyGroup> GetStudentsSessionCountbyGroup(int baseGroup)
        {
            List<StudentSessionCountbyGroup> sessionCounts = new List<StudentSessionCountbyGroup>();
            
            // Linear scan in list order. It returns a new list, empty when no entry has that group
            // ID.
            foreach (StudentSessionCountbyGroup sessionCount in this)
            {
                if (sessionCount.GroupId == baseGroup)
                {
                    sessionCounts.Add(sessionCount);
                }
            }

            return sessionCounts;
        }

    }
}
