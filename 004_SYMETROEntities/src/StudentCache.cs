using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The lookup lists of the behaviour module, the current academic year and the adaptive
	/// texts. Every member is null until Populate has run.
	/// </summary>
	public static partial class StudentCache
	{
		private const int TABLE_NEG_BEHAVIOUR_TYPES = 0;
		private const int TABLE_POS_BEHAVIOUR_TYPES = 1;
		private const int TABLE_EVENT_TIMES = 2;
		private const int TABLE_EVENT_STATUSES = 3;
		private const int TABLE_EVENT_LOCATIONS = 4;
		private const int TABLE_EVENT_SUBJECTS = 5;
		private const int TABLE_NEG_OUTCOMES = 6;
		private const int TABLE_POS_OUTCOMES = 7;
		private const int TABLE_CURRENT_ACADEMIC_YEAR = 8;
		private const int TABLE_MESSAGES = 9;

		private static ExtendedDataLookups negBehaviourTypes;
		private static ExtendedDataLookups posBehaviourTypes;
		private static ExtendedDataLookups eventTimes;
		private static ExtendedDataLookups eventStatuss;
		private static ExtendedDataLookups eventLocations;
		private static ExtendedDataLookups eventSubjects;
		private static ExtendedDataLookups negOutcomes;
		private static ExtendedDataLookups posOutcomes;

		/// <summary>
		/// The academic year of today, with its start and end dates.
		/// </summary>
		public static EventInstance CurrentAcademicYear { get; private set; }

		public static StringResources Messages { get; private set; }

		public static ExtendedDataLookups GetNegBehaviourTypes()
		{
			return negBehaviourTypes;
		}

		public static ExtendedDataLookups GetPosBehaviourTypes()
		{
			return posBehaviourTypes;
		}

		public static ExtendedDataLookups GetEventTimes()
		{
			return eventTimes;
		}

		public static ExtendedDataLookups GetEventStatuss()
		{
			return eventStatuss;
		}

		public static ExtendedDataLookups GetEventLocations()
		{
			return eventLocations;
		}

		public static ExtendedDataLookups GetEventSubjects()
		{
			return eventSubjects;
		}

		public static ExtendedDataLookups GetNegOutcomes()
		{
			return negOutcomes;
		}

		public static ExtendedDataLookups GetPosOutcomes()
		{
			return posOutcomes;
		}

		/// <summary>
		/// Fills the cache from the tables, in the order of the TABLE_ constants: eight lookup
		/// tables (id, code, description, active; behaviour types also is_bullying_type), the
		/// current academic year (one row: event_instance_id, start_date, end_date, description)
		/// and the adaptive texts (key, text).
		/// </summary>
		public static void Populate(DataTableCollection tables)
		{
			negBehaviourTypes = lookups(tables[TABLE_NEG_BEHAVIOUR_TYPES], row => new NegBehaviourType(row));
			posBehaviourTypes = lookups(tables[TABLE_POS_BEHAVIOUR_TYPES], row => new PosBehaviourType(row));
			eventTimes = lookups(tables[TABLE_EVENT_TIMES], row => new EventTime(row));
			eventStatuss = lookups(tables[TABLE_EVENT_STATUSES], row => new EventStatus(row));
			eventLocations = lookups(tables[TABLE_EVENT_LOCATIONS], row => new EventLocation(row));
			eventSubjects = lookups(tables[TABLE_EVENT_SUBJECTS], row => new EventSubject(row));
			negOutcomes = lookups(tables[TABLE_NEG_OUTCOMES], row => new ExtendedDataLookup(row));
			posOutcomes = lookups(tables[TABLE_POS_OUTCOMES], row => new ExtendedDataLookup(row));
			CurrentAcademicYear = new EventInstance(tables[TABLE_CURRENT_ACADEMIC_YEAR].Rows[0]);
			Messages = new StringResources(tables[TABLE_MESSAGES]);
		}

		private static ExtendedDataLookups lookups(DataTable table, Func<DataRow, ExtendedDataLookup> create)
		{
			ExtendedDataLookups items = new ExtendedDataLookups();
			foreach (DataRow row in table.Rows)
			{
				items.Add(create(row));
			}
			return items;
		}
	}
}
