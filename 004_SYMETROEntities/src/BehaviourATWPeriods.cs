/*
 * Builds an ordered list of BehaviourATWPeriod objects from a table's rows. The second Populate
 * can merge in a period the caller already holds: a row with that period's ID and base group
 * updates it in place, and the held object is listed instead of a new one, so the caller's
 * reference stays current. That overload also widens a first-start and last-end range across every
 * row it reads. The range is never reset, so repeated calls keep extending it. ClassesForEvent
 * filters by period event ID into a new collection that shares the same objects.
 */
using System;
using System.Collections;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// A collection of Staff AtWPeriods
    /// </summary>
    public class BehaviourATWPeriods : CollectionBase
    {
        #region Methods
        /// <summary>
        /// Adds every row, including those with a null base group, and leaves the start and end
        /// range untouched.
        /// </summary>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            foreach (DataRow row in data.Rows)
            {
                BehaviourATWPeriod sp = new BehaviourATWPeriod(row, informationDomain);
                this.InnerList.Add(sp);
            }
        }

        public void Populate(DataTable data, BehaviourATWPeriod currentPeriod, InformationDomainEnum informationDomain)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            foreach (DataRow row in data.Rows)
            {
                var sp = new BehaviourATWPeriod(row, informationDomain);
                // Both ID and BaseGroupID must match. Only five attributes are copied, so the held
                // period keeps its own room, subject, type codes and multiple-classes flag.
                if ((currentPeriod != null) && (currentPeriod.ID == sp.ID) && (currentPeriod.BaseGroupID == sp.BaseGroupID))
                {
                    // Update new attributes on dummy period
                    currentPeriod.StartDateTimeAttribute.Assign(sp.StartDateTimeAttribute);
                    currentPeriod.EndDateTimeAttribute.Assign(sp.EndDateTimeAttribute);
                    currentPeriod.DescriptionAttribute.Assign(sp.DescriptionAttribute);
                    currentPeriod.EventDescriptionAttribute.Assign(sp.EventDescriptionAttribute);
                    currentPeriod.ScheduledPersonIDAttribute.Assign(sp.ScheduledPersonIDAttribute);
                    sp = currentPeriod;
                }

                // The range counts every row, including those dropped below for a null base group.
                if (sp.StartDateTime < firstPeriodStart)            
                    firstPeriodStart = sp.StartDateTime;
                if (sp.EndDateTime > lastPeriodEnd)
                    lastPeriodEnd = sp.EndDateTime;

                if (!sp.BaseGroupIDAttribute.IsNull)
                    this.InnerList.Add(sp);
            }
            
        }

		#endregion

		#region Properties

        /// <summary>
        /// The AtWPeriods for a Specific Staff member and Period
        /// </summary>
        /// <param name="index">The index of the item</param>
        public BehaviourATWPeriod this[int index]
        {
            get { return (BehaviourATWPeriod)this.InnerList[index]; }
        }

        /// <summary>
        /// These are sentinels. After an empty table, or after using only the first overload,
        /// FirstPeriodStart stays DateTime.MaxValue and LastPeriodEnd stays DateTime.MinValue.
        /// </summary>
        private DateTime firstPeriodStart = DateTime.MaxValue;
        private DateTime lastPeriodEnd = DateTime.MinValue;

        public DateTime FirstPeriodStart { get { return firstPeriodStart; } }
        public DateTime LastPeriodEnd { get { return lastPeriodEnd; } }
		#endregion

        /// <summary>
        /// Returns an collection of timetabled periods that have a specific period_event_id
        /// </summary>
        /// <param name="periodEventID">The period_period_id</param>
        public BehaviourATWPeriods ClassesForEvent(int periodEventID)
        {
            BehaviourATWPeriods periods = new BehaviourATWPeriods();
            foreach (BehaviourATWPeriod period in this.InnerList)
            {
                if (period.PeriodEventIDAttribute.Value == periodEventID)
                    periods.InnerList.Add(period);
            }
            return periods;
        }
    }
}
