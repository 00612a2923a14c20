/*
 * Defines a fixed lookup of the 96 quarter-hour times of a day, with typed access to it. Times
 * fills itself in its constructor with one Time for every 15 minutes. Each entry's code and
 * description are both set to the hh:mm text, and the entries from 08:00 to 19:00 inclusive are
 * flagged as active. Lookups go through the base collection, either by position or by code, and
 * each result is cast back to Time.
 */
using System.Xml.Serialization;

namespace SYMETRO.Entities
{	
    /// <summary>
    /// A single lookup entry. The constructor passes id, code, description and active flag straight
    /// to AbstractLookup and adds nothing else.
    /// </summary>
    public class Time : AbstractLookup
    {
        public Time(int id, string code, string des, bool active):
        base(id,code,des,active){}
    }

    /// <summary>
    /// Collection of Time entries built entirely in its constructor. Nothing is read from outside,
    /// so every new instance starts with the same list.
    /// </summary>
    public class Times : AbstractCollection
	{
        /// <summary>
        /// Ids run from 1 to 96, and id n stands for (n - 1) × 15 minutes after midnight. For
        /// example, id 33 gives 32 × 15 = 480 minutes, which is the 08:00 entry. Entries are added
        /// in id order, so position and id stay in step as long as nothing else is added.
        /// </summary>
        public Times()
        {
            Add(new Time(1, "00:00", "00:00", false));
            Add(new Time(2, "00:15", "00:15", false));
            Add(new Time(3, "00:30", "00:30", false));
            Add(new Time(4, "00:45", "00:45", false));
            Add(new Time(5, "01:00", "01:00", false));
            Add(new Time(6, "01:15", "01:15", false));
            Add(new Time(7, "01:30", "01:30", false));
            Add(new Time(8, "01:45", "01:45", false));
            Add(new Time(9, "02:00", "02:00", false));
            Add(new Time(10, "02:15", "02:15", false));
            Add(new Time(11, "02:30", "02:30", false));
            Add(new Time(12, "02:45", "02:45", false));
            Add(new Time(13, "03:00", "03:00", false));
            Add(new Time(14, "03:15", "03:15", false));
            Add(new Time(15, "03:30", "03:30", false));
            Add(new Time(16, "03:45", "03:45", false));
            Add(new Time(17, "04:00", "04:00", false));
            Add(new Time(18, "04:15", "04:15", false));
            Add(new Time(19, "04:30", "04:30", false));
            Add(new Time(20, "04:45", "04:45", false));
            Add(new Time(21, "05:00", "05:00", false));
            Add(new Time(22, "05:15", "05:15", false));
            Add(new Time(23, "05:30", "05:30", false));
            Add(new Time(24, "05:45", "05:45", false));
            Add(new Time(25, "06:00", "06:00", false));
            Add(new Time(26, "06:15", "06:15", false));
            Add(new Time(27, "06:30", "06:30", false));
            Add(new Time(28, "06:45", "06:45", false));
            Add(new Time(29, "07:00", "07:00", false));
            Add(new Time(30, "07:15", "07:15", false));
            Add(new Time(31, "07:30", "07:30", false));
            Add(new Time(32, "07:45", "07:45", false));
            // From here through id 77 (19:00) the last argument is true. Every entry before 08:00
            // and after 19:00 passes false.
            Add(new Time(33, "08:00", "08:00", true));
            Add(new Time(34, "08:15", "08:15", true));
            Add(new Time(35, "08:30", "08:30", true));
            Add(new Time(36, "08:45", "08:45", true));
            Add(new Time(37, "09:00", "09:00", true));
            Add(new Time(38, "09:15", "09:15", true));
            Add(new Time(39, "09:30", "09:30", true));
            Add(new Time(40, "09:45", "09:45", true));
            Add(new Time(41, "10:00", "10:00", true));
            Add(new Time(42, "10:15", "10:15", true));
            Add(new Time(43, "10:30", "10:30", true));
            Add(new Time(44, "10:45", "10:45", true));
            Add(new Time(45, "11:00", "11:00", true));
            Add(new Time(46, "11:15", "11:15", true));
            Add(new Time(47, "11:30", "11:30", true));
            Add(new Time(48, "11:45", "11:45", true));
            Add(new Time(49, "12:00", "12:00", true));
            Add(new Time(50, "12:15", "12:15", true));
            Add(new Time(51, "12:30", "12:30", true));
            Add(new Time(52, "12:45", "12:45", true));
            Add(new Time(53, "13:00", "13:00", true));
            Add(new Time(54, "13:15", "13:15", true));
            Add(new Time(55, "13:30", "13:30", true));
            Add(new Time(56, "13:45", "13:45", true));
            Add(new Time(57, "14:00", "14:00", true));
            Add(new Time(58, "14:15", "14:15", true));
            Add(new Time(59, "14:30", "14:30", true));
            Add(new Time(60, "14:45", "14:45", true));
            Add(new Time(61, "15:00", "15:00", true));
            Add(new Time(62, "15:15", "15:15", true));
            Add(new Time(63, "15:30", "15:30", true));
            Add(new Time(64, "15:45", "15:45", true));
            Add(new Time(65, "16:00", "16:00", true));
            Add(new Time(66, "16:15", "16:15", true));
            Add(new Time(67, "16:30", "16:30", true));
            Add(new Time(68, "16:45", "16:45", true));
            Add(new Time(69, "17:00", "17:00", true));
            Add(new Time(70, "17:15", "17:15", true));
            Add(new Time(71, "17:30", "17:30", true));
            Add(new Time(72, "17:45", "17:45", true));
            Add(new Time(73, "18:00", "18:00", true));
            Add(new Time(74, "18:15", "18:15", true));
            Add(new Time(75, "18:30", "18:30", true));
            Add(new Time(76, "18:45", "18:45", true));
            Add(new Time(77, "19:00", "19:00", true));
            // The flag goes back to false for the rest of the evening, ending with id 96 at 23:45.
            // There is no entry for 24:00.
            Add(new Time(78, "19:15", "19:15", false));
            Add(new Time(79, "19:30", "19:30", false));
            Add(new Time(80, "19:45", "19:45", false));
            Add(new Time(81, "20:00", "20:00", false));
            Add(new Time(82, "20:15", "20:15", false));
            Add(new Time(83, "20:30", "20:30", false));
            Add(new Time(84, "20:45", "20:45", false));
            Add(new Time(85, "21:00", "21:00", false));
            Add(new Time(86, "21:15", "21:15", false));
            Add(new Time(87, "21:30", "21:30", false));
            Add(new Time(88, "21:45", "21:45", false));
            Add(new Time(89, "22:00", "22:00", false));
            Add(new Time(90, "22:15", "22:15", false));
            Add(new Time(91, "22:30", "22:30", false));
            Add(new Time(92, "22:45", "22:45", false));
            Add(new Time(93, "23:00", "23:00", false));
            Add(new Time(94, "23:15", "23:15", false));
            Add(new Time(95, "23:30", "23:30", false));
            Add(new Time(96, "23:45", "23:45", false));

        }
        /// <summary>
        /// Typed overload that takes only a Time and forwards it unchanged to the base Add.
        /// </summary>
        public void Add(Time instance)
        {
            base.Add(instance);
        }
        /// <summary>
        /// Hides the base Item(int) with a Time-typed result. The as cast gives null rather than
        /// throwing when the stored object is not a Time.
        /// </summary>
        public new Time Item(int index)
        {
            return base.Item(index) as Time;
        }
        /// <summary>
        /// Lookup by the hh:mm code. A null code is turned into an empty string before the base
        /// search, and none of the 96 entries built above has an empty code. As with the index
        /// overload, a result that is not a Time comes back as null.
        /// </summary>
        public Time Item(string code)
        {
            //Lessons with no temporal data have no code.
            if (code == null)
                return base.ItemByCode("") as Time;
            else
                return base.ItemByCode(code) as Time;
        }
	}
}
