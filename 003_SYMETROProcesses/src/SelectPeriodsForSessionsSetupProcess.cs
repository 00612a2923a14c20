/*
 * Loads, edits and saves the mapping of attendance sessions to timetable periods over a date
 * range. Populate fills a lookup of periods and a collection of sessions, and indexes the sessions
 * by event instance id. The collection obtains its period list through a callback that filters the
 * lookups by the date held in the static PeriodsForSessions.PeriodDateAttribute.
 * GetPeriodsForSession sets that date, so it must be called for a session before its period
 * choices are read. UpdateMappingPeriod resolves one session's chosen period; MapPeriod copies it
 * to later matching sessions; Save writes the whole collection back.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	public sealed class SelectPeriodsForSessionsSetupProcess : ProcessBase
	{
		private PeriodsForSessions m_PeriodsForSessions;
		private PeriodsForSessionLookups m_PeriodsForSessionLookups;
		/// <summary>
		/// Maps each session's event instance id to its PeriodsForSession; it is rebuilt on each
		/// Populate.
		/// </summary>
		private Hashtable m_HashTablePeriodsForSessions;

		private const int EXPECTED_TABLE_COUNT = 2;
		private const int TABLE_PERIODS = 0;
		private const int TABLE_SESSIONS_PERIODS = 1;
		/// <summary>
		/// Marker description that asks for a session's mapping to be deleted; the mapping methods
		/// keep it instead of clearing it.
		/// </summary>
		public  const string STR_DELETE_MAPPING_RECORD = @"(delete period mapping record)";

		public SelectPeriodsForSessionsSetupProcess()
		{
			// Construction fails unless AttendanceSetupProcess is available, and it loads the
			// attendance cache before any data is requested.
			if (!Cache.ProcessAvailable(typeof(AttendanceSetupProcess).Name))
			{
				throw new ProcessUnavailableException("AttendanceSetupProcess is not available");
			}

			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			this.m_HashTablePeriodsForSessions = new Hashtable();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute("symetro.att_pix_select_periods_for_sessions_load")]
		public void Populate(DateTime fromDate, DateTime toDate)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 300;
				DatabaseCommandCreator.addCommandParameter(cmd, "@DateFrom", fromDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@DateTo", toDate);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					if (ds.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException("Invalid number of rows returned from database");
					}

					m_PeriodsForSessionLookups = new PeriodsForSessionLookups(InformationDomainEnum.PupilInformation);
					m_PeriodsForSessionLookups.Populate(ds.Tables[TABLE_PERIODS]);

					// The delegate to getPeriodsForSessionsCollection lets the sessions collection
					// fetch the periods for the current PeriodDateAttribute on demand.
					this.m_PeriodsForSessions = new PeriodsForSessions(ds.Tables[TABLE_SESSIONS_PERIODS] ,
						InformationDomainEnum.PupilInformation, new AbstractCollectionReference(this.getPeriodsForSessionsCollection));

					// Clearing first lets Populate be called again, since Hashtable.Add throws on
					// a key that is already present.
					m_HashTablePeriodsForSessions.Clear();
					populateHashTable();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandAttribute("symetro.att_pix_select_periods_for_sessions_save")]
		public void Save()
		{
			using(IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// The whole collection is serialised to XML and sent as one parameter; change
				// flags are left as they are, and ClearChangeFlags clears them.
				DatabaseCommandCreator.addCommandParameter(cmd, "@periods_for_sessions_xml", m_PeriodsForSessions.ToXML());

				// The command runs inside a transaction that is committed only if ExecuteNoResult
				// returns without throwing.
				using (DatabaseTransaction t = new DatabaseTransaction(Cache.CurrentDatabase))
				{
					Cache.CurrentDatabase.ExecuteNoResult(cmd);
					t.Commit();
				}
			}
		}

		public void ClearChangeFlags()
		{
			this.m_PeriodsForSessions.ClearChangedFlags();
		}

		public void UndoChanges()
		{
			this.m_PeriodsForSessions.UndoChanges();
		}

		public bool Changed()
		{
			return this.m_PeriodsForSessions.HasChanges();
		}

		public PeriodsForSessions PeriodsForSessionsCollection
		{
			get { return this.m_PeriodsForSessions; }
		}

		public PeriodsForSessionLookups PeriodsForSessionLookups
		{
			get { return this.m_PeriodsForSessionLookups; }
		}

		public AbstractCollection getPeriodsForSessionsCollection()
		{
			return this.m_PeriodsForSessionLookups.GetPeriods(PeriodsForSessions.PeriodDateAttribute);
		}

		private void populateHashTable()
		{
			// A duplicate event instance id in the loaded rows makes Hashtable.Add throw an
			// ArgumentException.
			foreach (PeriodsForSession periodsForSession in m_PeriodsForSessions.Value)
			{
				m_HashTablePeriodsForSessions.Add(periodsForSession.AttEventInstanceIDAttribute.Value,
					periodsForSession);
			}
		}

		public void GetPeriodsForSession(int eventInstanceId)
		{
			// The id must be one loaded by Populate; any other id yields null and the next line
			// throws.
			PeriodsForSession periodsForSession =
				(PeriodsForSession) m_HashTablePeriodsForSessions[eventInstanceId];
			// Sets the shared static date that getPeriodsForSessionsCollection filters on, which
			// affects every later period lookup.
			PeriodsForSessions.PeriodDateAttribute = periodsForSession.SessionDateAttribute;
		}

		public void UpdateMappingPeriod(int eventInstanceId)
		{
			PeriodsForSession periodsForSession = (PeriodsForSession)m_HashTablePeriodsForSessions[eventInstanceId];

			string mappedPeriod = periodsForSession.MappedPeriodDescriptionAttribute != null ?
				periodsForSession.MappedPeriodDescriptionAttribute.Value : string.Empty;

			// Finds the period whose date matches the session's date and whose description matches
			// the chosen text.
			PeriodsForSessionLookup p = this.m_PeriodsForSessionLookups.GetPeriodsForSessionLookupByDateDescription(periodsForSession.SessionDateAttribute, mappedPeriod);

			if (p != null)
			{
				// On a match, the session stores the period's event instance id and takes the
				// lookup's Code as its description.
				periodsForSession.MappedEventInstanceIDAttribute.Value = p.PeriodEventInstanceIDAttribute.Value;
				periodsForSession.MappedPeriodDescriptionAttribute.Value = p.Code;
			}
			else
			{
				// With no match, the mapped id is reset to a new empty attribute, and the
				// description becomes empty unless it holds the delete marker, which is kept.
				periodsForSession.MappedEventInstanceIDAttribute =
                    new IntegerAttribute(InformationDomainEnum.PupilInformation);
				periodsForSession.MappedPeriodDescriptionAttribute.Value =
					periodsForSession.MappedPeriodDescriptionAttribute.Value == STR_DELETE_MAPPING_RECORD ?
					STR_DELETE_MAPPING_RECORD : "";
			}
		}

		/// <summary>
		/// Copies one session's chosen period to that session and to every session on or after its
		/// date with the same timetable model day and AM/PM value, comparing dates only.
		/// </summary>
		public void MapPeriod(int eventInstanceId)
		{
			PeriodsForSession periodsForSession = (PeriodsForSession) m_HashTablePeriodsForSessions[eventInstanceId];

			DateAttribute date = periodsForSession.SessionDateAttribute;
			string ttModelDay = periodsForSession.TTModelDayAttribute.Value;
			string ampm = periodsForSession.AMPMAttribute.Value;
			string period = periodsForSession.MappedPeriodDescriptionAttribute != null ? 
				periodsForSession.MappedPeriodDescriptionAttribute.Value : string.Empty;

			foreach (PeriodsForSession periodsSession in m_PeriodsForSessions.Value)
			{
				if (periodsSession.SessionDateAttribute.Value.Date >= date.Value.Date
					&& periodsSession.TTModelDayAttribute.Value.Equals(ttModelDay)
					&& periodsSession.AMPMAttribute.Value.Equals(ampm))
				{
					// The period is looked up again for each matching session's own date, so the
					// id stored comes from that day's period with the same description.
					PeriodsForSessionLookup p = this.m_PeriodsForSessionLookups.GetPeriodsForSessionLookupByDateDescription
						(periodsSession.SessionDateAttribute, period);

					if (p != null)
					{
						periodsSession.MappedEventInstanceIDAttribute.Value = p.PeriodEventInstanceIDAttribute.Value;
						periodsSession.MappedPeriodDescriptionAttribute.Value = p.Code;
					}
					else
					{
						// When a date has no matching period, only the delete marker changes the
						// session; any other description leaves its existing mapping unchanged.
						if (period == STR_DELETE_MAPPING_RECORD)
						{
							periodsSession.MappedEventInstanceIDAttribute =
								new IntegerAttribute(InformationDomainEnum.PupilInformation);
							periodsSession.MappedPeriodDescriptionAttribute.Value = STR_DELETE_MAPPING_RECORD;
						}
					}
				}
			}
		}
	}
}
