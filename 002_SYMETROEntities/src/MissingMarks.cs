/*
 * Builds and manages the list of MissingMark rows offered for editing. Each populate method turns
 * data rows into session or lesson marks, wraps each in a MissingMark and records its list index
 * as the row ID. Attendees are not set here and must be attached before Sort or the Attributes
 * list is used. Undo, commit and change checks loop over the items and delegate to each.
 * MissingMarksComparer orders rows by pupil name, then puts a day's session marks ahead of its
 * lesson marks, then orders by start time.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Resources;

namespace SYMETRO.Entities
{
    public class MissingMarks : System.Collections.ReadOnlyCollectionBase
    {
        public MissingMarks()
        {
        }

        public void PopulateSessionMissingMarks(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            foreach (DataRow row in data.Rows)
            {
                ATWSessionMark atwMark = new ATWSessionMark(row, informationDomain);
                MissingMark missingMark = new MissingMark(informationDomain);
                missingMark.Mark = atwMark;
                // InnerList.Add returns the new index, which becomes the row ID; Sort later moves
                // items without updating it.
                missingMark.ID = InnerList.Add(missingMark);
            }
        }

        public void PopulateLessonMissingMarks(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            foreach (DataRow row in data.Rows)
            {
                ATWLessonMark atwMark = new ATWLessonMark(row, informationDomain);
                MissingMark missingMark = new MissingMark(informationDomain);
                // Bound before Mark is assigned, because the Mark setter copies the period name
                // into the event text only once.
                SqlBinding.BindAttribute(row, "periodName", missingMark.PeriodNameAttribute);
                missingMark.Mark = atwMark;
                missingMark.ID = InnerList.Add(missingMark);
            }
        }

        /// <summary>
        /// Unlike the populate methods, this leaves the item's ID as it was.
        /// </summary>
        public int Add(MissingMark missingMark)
        {
            return InnerList.Add(missingMark);
        }

        public MissingMark this[int index]
        {
            get
            {
                return (MissingMark)InnerList[index];
            }
        }

        /// <summary>
        /// Removes every item; the populate methods do not clear, so call this before reloading.
        /// </summary>
        public void Clear()
        {
            InnerList.Clear();
        }

        public void Sort()
        {
            InnerList.Sort(new MissingMarksComparer());
        }

        /// <summary>
        /// Only items that report a change are undone.
        /// </summary>
        public void UndoChanges()
        {
            foreach (MissingMark missingMark in InnerList)
            {
                if (missingMark.Changed)
                {
                    missingMark.UndoChanges();
                }
            }
        }

        /// <summary>
        /// Commits every item, changed or not.
        /// </summary>
        public void ClearChanges()
        {
            foreach (MissingMark missingMark in InnerList)
            {
                missingMark.ClearChanges();
            }
        }

        /// <summary>
        /// False for an empty list; stops at the first changed item.
        /// </summary>
        public bool Changed
        {
            get
            {
                foreach (MissingMark missingMark in InnerList)
                {
                    if (missingMark.Changed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    internal class MissingMarksComparer : IComparer
    {
        public MissingMarksComparer()
        {
        }

        #region IComparer Members
        /// <summary>
        /// Example: two rows for the same pupil on one day, a lesson mark at 08:50 and a session
        /// mark at 09:00; the session mark sorts first (-1) although it starts later. Two marks of
        /// the same type on the same day fall through to the start-time comparison.
        /// </summary>
        public int Compare(object x, Object y)
        {
            MissingMark xCast = x as MissingMark;
            MissingMark yCast = y as MissingMark;
            // Used only for the error texts thrown when an argument is not a MissingMark, null
            // included.
            ResourceManager resources = new ResourceManager("SYMETRO.Entities.AttendanceEntities", Assembly.GetExecutingAssembly());
            string resText1 = "";
            string resText2 = "";
            if (xCast == null)
            {
                resText1 = resources.GetString("X_COMPARER");
                throw new ArgumentException(resText1);
            }
            if (yCast == null)
            {
                resText2 = resources.GetString("Y_COMPARER");
                throw new ArgumentException(resText2);
            }
            // Needs Attendee set on both items; the name comparison uses string.CompareTo, which
            // is culture-sensitive.
            int result = xCast.Attendee.DisplayName.CompareTo(yCast.Attendee.DisplayName);
            if (result == 0)
            {
                // Only the calendar day is compared here; the time of day matters only in the
                // final step.
                if (xCast.Mark.EventStart.Date == yCast.Mark.EventStart.Date)
                {
                    if (xCast.Mark is ATWSessionMark && yCast.Mark is ATWLessonMark)
                    {
                        result = -1;
                    }
                    else if (xCast.Mark is ATWLessonMark && yCast.Mark is ATWSessionMark)
                    {
                        result = 1;
                    }
                }
            }
            if (result == 0)
            {
                result = xCast.Mark.EventStart.CompareTo(yCast.Mark.EventStart);
            }
            return result;
        }
        #endregion
    }
}
