/*
 * Collects ATWPeriod events built from a table and tracks the earliest start and latest end among
 * them. The four-argument Populate also refreshes a caller's current period from its matching row
 * and keeps only rows that have a base group, while the two-argument form keeps every row and
 * leaves the bounds unset. ClassesForEvent and GetRegisterDataForDate filter into new collections
 * that share the same period objects.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class ATWPeriods : CollectionBase
	{
        /// <summary>
        /// Sentinels: the first period compared replaces them, and a collection with no compared
        /// periods reports MaxValue and MinValue.
        /// </summary>
        private DateTime firstPeriodStart = DateTime.MaxValue;
        private DateTime lastPeriodEnd = DateTime.MinValue;

		public void Populate(System.Data.DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			foreach (System.Data.DataRow row in data.Rows)
			{
				ATWPeriod period = new ATWPeriod(row, informationDomain);
				InnerList.Add(period);
			}
		}

		public void Populate(System.Data.DataTable data, ATWPeriod currentPeriod, 
			InformationDomainEnum informationDomain)
		{
            // Delegates with no staff table, so periods get no Staff label.
            Populate(data, currentPeriod, informationDomain, null);
		}

        public void Populate(System.Data.DataTable data, ATWPeriod currentPeriod,
            InformationDomainEnum informationDomain, DataTable dtStaff)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }

            foreach (System.Data.DataRow row in data.Rows)
            {
                ATWPeriod period = null;
                if (dtStaff == null)
                {
                    period = new ATWPeriod(row, informationDomain);
                }
                else
                {
                    period = new ATWPeriod(row, dtStaff, informationDomain);
                }

                // A row matches only when both event ID and base group agree; its times,
                // descriptions, scheduled person and event type code are assigned into the
                // existing object, so holders of currentPeriod see the new values, while its other
                // fields are not updated.
                if (currentPeriod != null && currentPeriod.ID == period.ID
                    && currentPeriod.BaseGroupID == period.BaseGroupID)
                {
                    currentPeriod.StartDateTimeAttribute.Assign(period.StartDateTimeAttribute);
                    currentPeriod.EndDateTimeAttribute.Assign(period.EndDateTimeAttribute);
                    currentPeriod.DescriptionAttribute.Assign(period.DescriptionAttribute);
                    currentPeriod.EventDescriptionAttribute.Assign(period.EventDescriptionAttribute);
                    currentPeriod.ScheduledPersonIDAttribute.Assign(period.ScheduledPersonIDAttribute);
                    currentPeriod.EventTypeCode = period.EventTypeCode;
                }

                // Bounds are updated before the base-group filter, so rows dropped below still
                // widen the range.
                if (period.StartDateTime < firstPeriodStart)
                {
                    firstPeriodStart = period.StartDateTime;
                }

                if (period.EndDateTime > lastPeriodEnd)
                {
                    lastPeriodEnd = period.EndDateTime;
                }

                if (!period.BaseGroupIDAttribute.IsNull)
                {
                    InnerList.Add(period);
                }
            }
        }

		public ATWPeriod this[int index]
		{
			get
			{
				return (ATWPeriod)InnerList[index];
			}
		}

        public DateTime FirstPeriodStart
        {
            get { return firstPeriodStart; }
        }

        public DateTime LastPeriodEnd
        {
            get { return lastPeriodEnd; }
        }

        public ATWPeriods ClassesForEvent(int periodEventID)
        {
            ATWPeriods periods = new ATWPeriods();
            foreach (ATWPeriod eventInstance in this.InnerList)
            {
                // The result holds the same objects, not copies, and its start and end bounds keep
                // their sentinel values.
                if (eventInstance.PeriodEventIDAttribute.Value == periodEventID)
                {
                    periods.InnerList.Add(eventInstance);
                }
            }

            return periods;
        }

        internal void Add(ATWPeriods events)
        {
            // Appends without de-duplication and without updating the bounds.
            foreach (ATWPeriod period in events)
            {
                this.InnerList.Add(period);
            }
        }

        public static ATWPeriods GetRegisterDataForDate(DateTime date, ATWPeriods periods)
        {
            ATWPeriods returnPeriods = new ATWPeriods();
            foreach (ATWPeriod period in periods.InnerList)
            {
                // date is compared with calendar dates and should carry no time of day: at 09:00,
                // a period ending that day has an EndDateTime.Date of midnight, earlier than date,
                // and is left out. A period spanning several days is included for each of them.
                if (period.StartDateTime.Date <= date && period.EndDateTime.Date >= date
                    && period.IsForAttendance)
                {
                    if (period.StartDateTime < returnPeriods.firstPeriodStart)
                    {
                        returnPeriods.firstPeriodStart = period.StartDateTime;
                    }

                    if (period.EndDateTime > returnPeriods.lastPeriodEnd)
                    {
                        returnPeriods.lastPeriodEnd = period.EndDateTime;
                    }
                    returnPeriods.InnerList.Add(period);
                }
            }

            return returnPeriods;
        }
	}
}
