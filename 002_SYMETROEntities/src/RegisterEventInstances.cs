/*
 * Read-only list of register event instances built from a DataTable, with a CollectionChanges
 * object that tracks the inner list for commit and undo. The full Populate can also pick the
 * instance that matches the active period and copy selected instances into history and future
 * lists.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class RegisterEventInstances : ReadOnlyCollectionBase
	{
		private CollectionChanges changes;

		
		public RegisterEventInstances()
		{
			changes = new CollectionChanges(this.InnerList);
		}


		public CollectionChanges Changes
		{
			get
			{
				return changes;
			}
		}
		

		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			Populate(data, informationDomain, null, null, null, null, false);
		}


        
        /// <summary>
        /// Every row is added here, and the first row whose ID equals activeEvent.ID is returned,
        /// otherwise null. Instances listed in activeEvents go to both lists if they have a session
        /// type. Otherwise, when an active period is given, they are placed by start time: if the
        /// period starts at 10:00, a 09:00 instance goes to history, an 11:00 instance goes to
        /// future, and a 10:00 instance goes to both.
        /// </summary>
        public RegisterEventInstance Populate(DataTable data, InformationDomainEnum informationDomain,
			RegisterEventInstances historyEvents, RegisterEventInstances futureEvents, ATWPeriod activeEvent,
			int[] activeEvents, bool addSessions)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			RegisterEventInstance result = null;

            foreach (DataRow row in data.Rows)
			{
				RegisterEventInstance regEvent = new RegisterEventInstance(row, informationDomain);
				InnerList.Add(regEvent);

				if (activeEvent != null && regEvent.EventInstanceID == activeEvent.ID && result == null) 
				{
					result = regEvent;
				}

				if (activeEvents != null && Array.IndexOf(activeEvents, regEvent.EventInstanceID) > -1)
				{
					if (!regEvent.SessionTypeAttribute.IsNull)
					{
						if (historyEvents != null)
						{
							historyEvents.Add(regEvent);
						}
				
						if (futureEvents != null)
						{
							futureEvents.Add(regEvent);
						}
					}
					else if (activeEvent != null)
					{
						if (historyEvents != null && regEvent.EventInstanceStart <= activeEvent.StartDateTime)
						{
							historyEvents.Add(regEvent);
						}
				
						if (futureEvents != null && regEvent.EventInstanceStart >= activeEvent.StartDateTime)
						{
							futureEvents.Add(regEvent);
						}
					}
				}
			}

			return result;
        }


        
		public void Add(RegisterEventInstance newEvent)
		{
			InnerList.Add(newEvent);
		}


		public RegisterEventInstance this[int index]
		{
			get
			{
				return (RegisterEventInstance) InnerList[index];
			}
		}
	}
}
