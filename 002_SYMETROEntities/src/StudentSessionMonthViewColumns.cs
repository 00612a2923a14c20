/*
 * Creates the 37 columns of a student's monthly attendance grid. Each column is headed with the
 * first letter of its weekday, counted from a chosen start day. The indexer finds a date's column
 * by adding the day of month to the offset of the month's first day within that week.
 */
using System;
using System.Collections;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for StudentSessionMonthViewColumns.
    /// </summary>
    public class StudentSessionMonthViewColumns : CollectionBase
    {
        public StudentSessionMonthViewColumns(System.DayOfWeek startDOW)
        {
            InnerList.Clear();
            // 31 days plus up to 6 leading days before the 1st (31 + 6 = 37) cover any month and
            // any start day.
            for (int i = 0; i < 37; i++)
            {
                int dayOfWeek = (int)IntToDayOfWeek(i % 7, startDOW);
                InnerList.Add(new StudentSessionMonthViewColumn(i, ((System.DayOfWeek)dayOfWeek).ToString().Substring(0, 1), InformationDomainEnum.AttendanceMarking));
            }
        }

        private int DayOfWeekToInt(System.DayOfWeek dayOfWeek, System.DayOfWeek startDOW)
        {
            return (7 + (int)dayOfWeek - (int)startDOW) % 7;
        }

        private System.DayOfWeek IntToDayOfWeek(int dayNumber, System.DayOfWeek startDOW)
        {
            return (System.DayOfWeek)(((int)dayNumber + (int)startDOW) % 7);
        }

        public static DateTime MonthStartDate(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public StudentSessionMonthViewColumn this[DateTime sessionDate,System.DayOfWeek startDOW]
        {
            get 
            {
                // Example: start Monday, month begins Wednesday gives (7 + 3 - 1) % 7 = 2, so the
                // 1st is column 2 and the 31st is column 32.
                int startDOWOffet = DayOfWeekToInt(MonthStartDate(sessionDate).DayOfWeek, startDOW);;
                foreach(StudentSessionMonthViewColumn session in this.InnerList)
                    if(session.ColumnID == (sessionDate.Day-1)+startDOWOffet)
                        return session;
                return null;

            }
        }
    }
}
