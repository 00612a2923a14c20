/*
 * Collects MissedCurriculum entries from a data table and answers lookups by person and session. A
 * null table is ignored rather than rejected. For a person and session,
 * returnLessonAndTutorForSession gives a fixed-length array of lesson-and-tutor texts padded with
 * empty strings, and ExistsPerson checks whether a person has any entry.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class MissedCurriculumCollection : CollectionBase
    {
        public MissedCurriculumCollection()
        {
        }

        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    MissedCurriculum missedCurriculum = new MissedCurriculum(informationDomain, row);
                    InnerList.Add(missedCurriculum);
                }
            }
        }

        public MissedCurriculum this[int index]
        { get { return (MissedCurriculum)InnerList[index]; } }


        /// <summary>
        /// Matches need the same person and exactly the same session DateTime, and are taken in
        /// list order. For example, with maxperiods 4 and two matches "a" and "b", the result is
        /// "a", "b", "", ""; matches beyond maxperiods are dropped, and a maxperiods of zero
        /// returns null.
        /// </summary>
        public string[] returnLessonAndTutorForSession(int personid, DateTime session, int maxperiods)
        {
            string[] data = new string[maxperiods];
            if (maxperiods <= 0)
                return null;
            int i = 0;
            foreach (MissedCurriculum missedCurriculum in this.InnerList)
            {
                if (missedCurriculum.PersonId == personid && missedCurriculum.Session == session && i < maxperiods)
                {
                    data[i] = missedCurriculum.LessonsAndTutorAttribute.Value.ToString ();
                    i++;
                }
            }
            for (;i < maxperiods; i++)
            {
                data[i] = string.Empty;
            }
            return data;
        }

        /// <summary>
        /// Linear scan that stops at the first entry for the person.
        /// </summary>
        public bool ExistsPerson(int personId)
        {
            foreach (MissedCurriculum missedCurriculum in this.InnerList)
            {
                if (missedCurriculum.PersonId == personId)
                    return true;
            }
            return false;
        }


    }
}
