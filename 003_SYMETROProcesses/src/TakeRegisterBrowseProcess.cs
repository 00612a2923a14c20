/*
 * Serves the take-register browse screens by running stored procedures that return a teacher's
 * timeline, the lookup periods and the browsable periods. The constructor checks process rights
 * once and records whether the lesson process is available. Each query then passes that flag as
 * 0/1 parameters, which decides between lessons and sessions only. Callers usually go through
 * Instance, which builds the object on first access and fills the attendance and group caches.
 * GetLookupPeriods reads the current tier from the group cache.
 */
using System;
using System.Data;

using SYMETRO.Entities;
using SYMETRO.Processes;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
	/// <summary>
	/// TakeRegisterBrowseProcess
	/// </summary>
	public sealed class TakeRegisterBrowseProcess : ProcessBase
	{
		#region Members

		private bool lessonMonitorLicence;

		public static readonly string CONST_LESSON_PROCESSNAME = "TakeRegisterLessonBrowseProcess";
		public static readonly string CONST_SESSION_PROCESSNAME = "TakeRegisterSessionBrowseProcess";

		private static TakeRegisterBrowseProcess instance;
		private static readonly object instanceLock = new object();

		#endregion

		#region Constructors

		public TakeRegisterBrowseProcess()
		{
			// Construction fails unless at least one of the two register processes is available.
			// Having only the session process leaves lessonMonitorLicence false.
			if( !Cache.ProcessAvailable( CONST_LESSON_PROCESSNAME ) && !Cache.ProcessAvailable( CONST_SESSION_PROCESSNAME ) )
			{
				throw new ProcessUnavailableException( "You do not have rights for this process" );
			}

			lessonMonitorLicence = Cache.ProcessAvailable( CONST_LESSON_PROCESSNAME );

			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			
			GroupCache.Populate();
		}

		
		#endregion

		#region Properties

		public static TakeRegisterBrowseProcess Instance
		{
			get
			{
				// The lock stops two threads from both seeing null and each building an instance.
				// If the constructor throws, instance stays null and the next access tries again.
				lock( instanceLock )
				{
					if( instance == null )
						instance = new TakeRegisterBrowseProcess();
				}
				return instance;
			}
		}

		#endregion

		#region Methods

		public TimelineData GetTimeline(BrowsePeriod period, DateTime effectiveDate)
		{
			if(period==null)
				throw new ArgumentNullException("period");

			EventTeacher teacher;
			ATWPeriods events;
			// Uses the period's teacher rather than the signed-in user, and hands the period on to
			// the periods list's Populate.
			GetTimeline(period.Teacher.PersonID, effectiveDate, period, out teacher, out events);
			return new TimelineData(teacher, events);
		}


		public TimelineData GetTimeline(DateTime effectiveDate)
		{
			EventTeacher teacher;
			ATWPeriods events;

			DisposeObjects();
			// Uses the signed-in user's person id, with no current period passed to Populate.
			GetTimeline(Cache.CurrentUser.PersonID, effectiveDate, null, out teacher, out events);
			return new TimelineData(teacher, events);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // explicitly required for Evidence to be determined in the DLL
		[DatabaseCommand("symetro.att_pix_Timeline_Populate")]
		private void GetTimeline(int personId, DateTime effectiveDate, ATWPeriod currentPeriod, out EventTeacher teacher, out ATWPeriods events)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				// Set any parameters on the command
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@person_id", personId);
				DatabaseCommandCreator.addCommandParameter(command, "@effective_date", effectiveDate);
				// Sends 1 when the lesson process is available, otherwise 0; @data_for_home_page
				// is always sent as 0.
				DatabaseCommandCreator.addCommandParameter(command, "@lm_licence_applied", lessonMonitorLicence ? 1 : 0);
                DatabaseCommandCreator.addCommandParameter(command, "@data_for_home_page", 0, ParameterDirection.Input);
				
				using (DataSet set = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// Table 0 must hold the teacher and table 1 the periods. Extra tables are
					// ignored and fewer raise an error.
					if(set.Tables.Count<2)
						throw new InvalidOperationException("Invalid table count returned from procedure.");

					// Only the first teacher row is read; any further rows are ignored.
					if(set.Tables[0].Rows.Count==0)
						throw new InvalidOperationException("Not teacher returned from procedure.");

					teacher = new EventTeacher(set.Tables[0].Rows[0], InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
					events = new ATWPeriods();
					events.Populate(set.Tables[1], currentPeriod, InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // explicitly required for Evidence to be determined in the DLL
		[DatabaseCommand("symetro.att_pix_Lookup_Periods")]
		public LookupPeriods GetLookupPeriods(DateTime effectiveDate)
		{
			LookupPeriods lookupPeriods;
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@effective_date", effectiveDate);
				DatabaseCommandCreator.addCommandParameter(command, "@display_only_sessions", lessonMonitorLicence ? 0 : 1);
				// @tier_id is added only when the group cache has a current tier; otherwise it is
				// not sent.
				if(GroupCache.CurrentTier!=null)
					DatabaseCommandCreator.addCommandParameter(command, "@tier_id", GroupCache.CurrentTier.BaseGroupID);

				using (DataTable table = Cache.CurrentDatabase.RetrieveDataTable(command))
				{
					lookupPeriods = new LookupPeriods();
					lookupPeriods.Populate(table, InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
				}
			}

			return lookupPeriods;
		}

		public BrowsePeriods GetPeriods(string surname, string forename, LookupPeriod lookupPeriod, DateTime effectiveDate)
		{
			return GetPeriods(surname, forename, lookupPeriod, effectiveDate, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // explicitly required for Evidence to be determined in the DLL
		[DatabaseCommand("symetro.att_pix_BrowsePeriods_Browse")]
		public BrowsePeriods GetPeriods(string surname, string forename, LookupPeriod lookupPeriod, DateTime effectiveDate, Tier currentTier)
		{
			BrowsePeriods browsePeriods;
			using (IDbCommand dbCmd = createDatabaseCommandFromAttribute())
			{
				dbCmd.CommandType = CommandType.StoredProcedure;
				// A null or empty name is sent as "%", and any other value gets a trailing "%".
				// For example, "Smi" is sent as "Smi%".
				if(surname==null || surname==string.Empty)
				{
					surname = "%";
				}
				else
				{
					surname = string.Format("{0}%", surname);
				}

				if(forename==null || forename==string.Empty)
				{
					forename = "%";
				}
				else
				{
					forename = string.Format("{0}%", forename);
				}
				DatabaseCommandCreator.addCommandParameter(dbCmd, "@surname", surname);
				DatabaseCommandCreator.addCommandParameter(dbCmd, "@forename", forename);

				// A null lookup period sends DBNull for @class_period_id.
				if(lookupPeriod!=null)
					DatabaseCommandCreator.addCommandParameter(dbCmd, "@class_period_id", lookupPeriod.ID);
				else
					DatabaseCommandCreator.addCommandParameter(dbCmd, "@class_period_id", System.DBNull.Value);

				DatabaseCommandCreator.addCommandParameter(dbCmd, "@effective_date", effectiveDate);
				// Without the lesson process, sessions only are requested and cover is 0; with it,
				// all periods are requested and cover is 1.
				DatabaseCommandCreator.addCommandParameter(dbCmd, "@display_only_sessions", lessonMonitorLicence ? 0 : 1);
				DatabaseCommandCreator.addCommandParameter(dbCmd, "@cover", lessonMonitorLicence ? 1 : 0);
				
				if(currentTier != null)
				{
					DatabaseCommandCreator.addCommandParameter(dbCmd, "@tier_id", currentTier.BaseGroupID);
				}
				
				using (DataTable table = Cache.CurrentDatabase.RetrieveDataTable(dbCmd))
				{
					browsePeriods =  new BrowsePeriods();
					if(browsePeriods!=null)
					{
						browsePeriods.Clear();
						DisposeObjects();
					}
					
					browsePeriods.Populate(table, InformationDomainEnum.INFO_DOMAIN_ATTENDANCE);
				}
			}
			return browsePeriods;
		}
		
		/// <summary>
		/// Only forces a garbage collection, because this class keeps no collections of its own to
		/// clear.
		/// </summary>
		private void DisposeObjects() 
		{
			System.GC.Collect();
		}

		#endregion
	}
}
