using System;

namespace SYMETRO.Entities
{
	/// <remarks> 
	/// DayOfWeeks entity collection class.
	/// </remarks>
	public class DayOfWeeks : AbstractCollection
	{
		/// <summary>
		/// DayOfWeek collection class constructor. 
		/// </summary>
		public DayOfWeeks()
		{
            // The ids run from 1 for Sunday to 7 for Saturday; the descriptions come from
            // System.DayOfWeek names, so they are always English, e.g. "Monday".
            Add(new DayOfWeek(1, "Sun", System.DayOfWeek.Sunday.ToString(), true));
            Add(new DayOfWeek(2, "Mon", System.DayOfWeek.Monday.ToString(), true));
            Add(new DayOfWeek(3, "Tue", System.DayOfWeek.Tuesday.ToString(), true));
            Add(new DayOfWeek(4, "Wed", System.DayOfWeek.Wednesday.ToString(), true));
            Add(new DayOfWeek(5, "Thu", System.DayOfWeek.Thursday.ToString(), true));
            Add(new DayOfWeek(6, "Fri", System.DayOfWeek.Friday.ToString(), true));
            Add(new DayOfWeek(7, "Sat", System.DayOfWeek.Saturday.ToString(), true));
		}

        /// <summary>
        /// Add object of type DayOfWeek in the collection.
        /// </summary>
        /// <param name="dw"></param>
        public void Add(DayOfWeek dw)
        {
            base.Add(dw);
        }

        /// <summary>
        /// Get object of type DayOfWeek from collection.
        /// </summary>
        /// <param name="index">Refrence of item.</param>
        /// <returns>DayOfWeek object.</returns>
        new public DayOfWeek Item(int index)
        {
            return base.Item(index) as DayOfWeek;
        }

        /// <summary>
        /// Get object of type DayOfWeek from collection.
        /// </summary>
        /// <param name="code">Code of item.</param>
        /// <returns>DayOfWeek object.</returns>
        public DayOfWeek Item(string code)
        {
            // A null code is looked up as the empty string instead, so a null argument never
            // reaches ItemByCode.
            if (code == null)
            {
                return base.ItemByCode("") as DayOfWeek;
            }
            else
            {
                return base.ItemByCode(code) as DayOfWeek;
            }
        }
	}
}
