/*
 * Keeps one counter object per weekday, Monday through Sunday, and routes counting and lookup
 * requests to them by System.DayOfWeek value. The constructor fills the list once, so positional
 * index 0 is Monday and 6 is Sunday. The System.DayOfWeek indexer finds days by value instead.
 * WeekColumnCount totals the counters, so counts are reset and incremented before it is read.
 */
using System;
using System.Collections;

namespace SYMETRO.Entities
{
	public class DayOfWeeks : ReadOnlyCollectionBase
	{
		InformationDomainEnum informationDomain;
		
		public DayOfWeeks(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;	
			
			Add(System.DayOfWeek.Monday);
			Add(System.DayOfWeek.Tuesday);
			Add(System.DayOfWeek.Wednesday);
			Add(System.DayOfWeek.Thursday);
			Add(System.DayOfWeek.Friday);
			Add(System.DayOfWeek.Saturday);
			Add(System.DayOfWeek.Sunday);
		}
	
		public SYMETRO.Entities.DayOfWeek this[int index]
		{
			get
			{
				return (SYMETRO.Entities.DayOfWeek)InnerList[index];
			}	
		}

		/// <summary>
		/// Returns the first entry for that day, or null if no entry has it.
		/// </summary>
		public SYMETRO.Entities.DayOfWeek this[System.DayOfWeek systemDOW]
		{
			get
			{
				foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in InnerList)
				{
					if(dayOfWeek.SystemDOW == systemDOW)
						return dayOfWeek;
				}
				return null;
			}	
		}
	
		public void Add(System.DayOfWeek systemDOW)
		{
			InnerList.Add(new SYMETRO.Entities.DayOfWeek(systemDOW, informationDomain));
		}
	
		public void ResetCount(System.DayOfWeek systemDOW)
		{
			foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in InnerList)
			{
				if(dayOfWeek.SystemDOW == systemDOW)
					dayOfWeek.ResetCount();
			}
		}

		public void ResetCount()
		{
			foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in InnerList)
			{
				dayOfWeek.ResetCount();
			}
		}

		/// <summary>
		/// Returns what the matched day's IncCount returns; a day with no entry throws a plain
		/// Exception and adds nothing.
		/// </summary>
		public int IncCount(System.DayOfWeek systemDOW)
		{
			foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in InnerList)
			{
				if(dayOfWeek.SystemDOW == systemDOW)
					return dayOfWeek.IncCount();
			}

			throw new Exception("Day of week not found for incrementing count!");
		}

		public int WeekColumnCount
		{
			get
			{
				int total = 0;

				foreach(SYMETRO.Entities.DayOfWeek dayOfWeek in InnerList)
					total += dayOfWeek.Count;
				
				return total;
			}	
		}
	}
}
