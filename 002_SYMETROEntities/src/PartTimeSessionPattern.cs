/*
 * Models a weekly part-time attendance pattern as fourteen boolean slots, a morning and an
 * afternoon for each of seven days. Each slot is a BoolAttribute that starts false and carries a
 * short day label. Callers use the bool properties or reach the attribute objects directly.
 * Changed, ClearChangeFlag and UndoChanges walk the AttributesCollection built in the constructor.
 * IGetAttributes.Attributes hands out the fourteen attributes in day order, morning before
 * afternoon.
 */
using EntityDataSetMapper;

namespace SYMETRO.Entities
{
	public class PartTimeSessionPattern : IGetAttributes
	{
		/// <summary>
		/// Slots are numbered by day; the descriptions set in the constructor make day1 Monday
		/// through day7 Sunday.
		/// </summary>
		private BoolAttribute day1AM;
		private BoolAttribute day2AM;
		private BoolAttribute day3AM;
		private BoolAttribute day4AM;
		private BoolAttribute day5AM;
		private BoolAttribute day6AM;
		private BoolAttribute day7AM;

		private BoolAttribute day1PM;
		private BoolAttribute day2PM;
		private BoolAttribute day3PM;
		private BoolAttribute day4PM;
		private BoolAttribute day5PM;
		private BoolAttribute day6PM;
		private BoolAttribute day7PM;

		private AttributesCollection attributes;

		public PartTimeSessionPattern(InformationDomainEnum informationDomain)
		{
			day1AM = new BoolAttribute(informationDomain);
			day2AM = new BoolAttribute(informationDomain);
			day3AM = new BoolAttribute(informationDomain);
			day4AM = new BoolAttribute(informationDomain);
			day5AM = new BoolAttribute(informationDomain);
			day6AM = new BoolAttribute(informationDomain);
			day7AM = new BoolAttribute(informationDomain);

			day1PM = new BoolAttribute(informationDomain);
			day2PM = new BoolAttribute(informationDomain);
			day3PM = new BoolAttribute(informationDomain);
			day4PM = new BoolAttribute(informationDomain);
			day5PM = new BoolAttribute(informationDomain);
			day6PM = new BoolAttribute(informationDomain);
			day7PM = new BoolAttribute(informationDomain);

			// Every slot starts unset, so a new pattern holds no sessions until callers set them.
			day1AM.Value = false;
			day2AM.Value = false;
			day3AM.Value = false;
			day4AM.Value = false;
			day5AM.Value = false;
			day6AM.Value = false;
			day7AM.Value = false;

			day1PM.Value = false;
			day2PM.Value = false;
			day3PM.Value = false;
			day4PM.Value = false;
			day5PM.Value = false;
			day6PM.Value = false;
			day7PM.Value = false;

			day1AM.Description = "Mon AM";
			day2AM.Description = "Tue AM";
			day3AM.Description = "Wed AM";
			day4AM.Description = "Thu AM";
			day5AM.Description = "Fri AM";
			day6AM.Description = "Sat AM";
			day7AM.Description = "Sun AM";

			day1PM.Description = "Mon PM";
			day2PM.Description = "Tue PM";
			day3PM.Description = "Wed PM";
			day4PM.Description = "Thu PM";
			day5PM.Description = "Fri PM";
			day6PM.Description = "Sat PM";
			day7PM.Description = "Sun PM";
			
			// The collection is built last, after all fourteen attributes are assigned and
			// described, and is given this object as its source.
			attributes = new AttributesCollection(this);
		}
		
		/// <summary>
		/// These properties return the attribute objects themselves, so anything changed through
		/// them is what the bool properties below read.
		/// </summary>
		public BoolAttribute Day1AMAttribute
		{
			get {return day1AM;}
		}

		public BoolAttribute Day2AMAttribute
		{
			get {return day2AM;}
		}

		public BoolAttribute Day3AMAttribute
		{
			get {return day3AM;}
		}

		public BoolAttribute Day4AMAttribute
		{
			get {return day4AM;}
		}

		public BoolAttribute Day5AMAttribute
		{
			get {return day5AM;}
		}

		public BoolAttribute Day6AMAttribute
		{
			get {return day6AM;}
		}

		public BoolAttribute Day7AMAttribute
		{
			get {return day7AM;}
		}

		public BoolAttribute Day1PMAttribute
		{
			get {return day1PM;}
		}

		public BoolAttribute Day2PMAttribute
		{
			get {return day2PM;}
		}

		public BoolAttribute Day3PMAttribute
		{
			get {return day3PM;}
		}

		public BoolAttribute Day4PMAttribute
		{
			get {return day4PM;}
		}

		public BoolAttribute Day5PMAttribute
		{
			get {return day5PM;}
		}

		public BoolAttribute Day6PMAttribute
		{
			get {return day6PM;}
		}

		public BoolAttribute Day7PMAttribute
		{
			get {return day7PM;}
		}

		/// <summary>
		/// Each bool property reads and writes its slot attribute's Value, so the attribute, not
		/// this object, holds the state.
		/// </summary>
		public bool Day1AM
		{
			get { return day1AM.Value;}
			set {day1AM.Value = value;}
		}

		public bool Day2AM
		{
			get { return day2AM.Value;}
			set {day2AM.Value = value;}
		}

		public bool Day3AM
		{
			get { return day3AM.Value;}
			set {day3AM.Value = value;}
		}

		public bool Day4AM
		{
			get { return day4AM.Value;}
			set {day4AM.Value = value;}
		}

		public bool Day5AM
		{
			get { return day5AM.Value;}
			set {day5AM.Value = value;}
		}

		public bool Day6AM
		{
			get { return day6AM.Value;}
			set {day6AM.Value = value;}
		}

		public bool Day7AM
		{
			get { return day7AM.Value;}
			set {day7AM.Value = value;}
		}

		public bool Day1PM
		{
			get { return day1PM.Value;}
			set {day1PM.Value = value;}
		}

		public bool Day2PM
		{
			get { return day2PM.Value;}
			set {day2PM.Value = value;}
		}

		public bool Day3PM
		{
			get { return day3PM.Value;}
			set {day3PM.Value = value;}
		}

		public bool Day4PM
		{
			get { return day4PM.Value;}
			set {day4PM.Value = value;}
		}

		public bool Day5PM
		{
			get { return day5PM.Value;}
			set {day5PM.Value = value;}
		}

		public bool Day6PM
		{
			get { return day6PM.Value;}
			set {day6PM.Value = value;}
		}

		public bool Day7PM
		{
			get { return day7PM.Value;}
			set {day7PM.Value = value;}
		}

		/// <summary>
		/// Because of ||, once one attribute reports true, Changed is no longer called on the later
		/// ones. For example, if the second attribute has changed, the loop still runs to the end
		/// but skips the call for the remaining twelve.
		/// </summary>
		public bool Changed()
		{
			bool result = false;

			foreach (AbstractAttribute attribute in attributes)
			{
				result = result || attribute.Changed();
			}

			return result;
		}

		/// <summary>
		/// The method is virtual so a subclass can extend it. It clears the change flag of every
		/// attribute in the collection.
		/// </summary>
		public virtual void ClearChangeFlag()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Each attribute undoes its own changes; the pattern keeps no separate copy of earlier
		/// values.
		/// </summary>
		public void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
		}

		AbstractAttribute[] IGetAttributes.Attributes()
		{
			// The order pairs each day's AM and PM (Day1AM, Day1PM, Day2AM and so on), unlike the
			// field order, so anything that reads by position sees this interleaved order.
			AbstractAttribute[] attributesArray = new AbstractAttribute[] 
			{
				Day1AMAttribute, 
				Day1PMAttribute, 

				Day2AMAttribute, 
				Day2PMAttribute,

				Day3AMAttribute, 
				Day3PMAttribute,

				Day4AMAttribute, 
				Day4PMAttribute,

				Day5AMAttribute, 
				Day5PMAttribute,

				Day6AMAttribute, 
				Day6PMAttribute,

				Day7AMAttribute, 
				Day7PMAttribute
			} ;
  
			return attributesArray;
		}
	}
}
