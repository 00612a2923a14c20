/*
 * Builds the list of attendance scopes a user can pick in a date-range browser or report, and
 * loads the groups or students that match the chosen scope from stored procedures. The constructor
 * fills the attendance cache, creates the Scopes list and a DateRangeAndScope for the attendance
 * domain, then calls PopulateScopes, whose entries depend on the scope type passed in. Callers
 * then set dates, options and SelectedScope on the shared DateRangeAndScope and call one of the
 * PopulateBrowserGroups overloads. Each overload reads that object and replaces browserGroups with
 * a collection whose type is chosen by the scope code. GetPeriods is a separate lookup for one
 * date.
 */
using System;
using System.Data;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{

	public sealed class DateRangeAndScopeBrowserProcess : ProcessBase
	{
		#region Constructors and Destructors
		/// <summary>
		/// Initializes a new instance of the DateRangeAndScopeBrowserProcess
		/// class.
		/// </summary>
		public DateRangeAndScopeBrowserProcess(DRASScopeTypeEnum scopeType)
		{
			// On construction of the process we want to make sure the node lists are populated.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();

			// Registers the year-not-found exception type in DatabaseException's registered list
			// before any query in this process runs.
			DatabaseException.RegisteredDatabaseExceptions.Add( 
				typeof( SYMETRO.Entities.AttendanceYearNotFoundException ) );

			// Every scope, period list and group collection built here is tagged with this one
			// domain, so it is set before anything that uses it.
			informationDomain = InformationDomainEnum.AttendanceDailyAttentance;

			scopes = new Scopes( informationDomain );

			// Must be set before PopulateScopes below, which switches on it.
			this.scopeType = scopeType;

			// Created before PopulateScopes because the two module-report cases write dates, the
			// user's person ID and a selected scope into it and then query with it.
			currentDRAS = new DateRangeAndScope( informationDomain, scopeType );
			PopulateScopes();
		}
		#endregion Constructors and Destructors


		
		#region Public Methods and Operators

		/// <summary>
		/// Reads the periods for one date from the stored procedure and returns a fresh ATWPeriods
		/// filled from the first result table. The same object is also kept in the periods field,
		/// replacing any earlier result.
		/// </summary>
		[DatabaseCommand( "symetro.att_pix_dras_periods" )]
		public SYMETRO.Entities.ATWPeriods GetPeriods(DateTime date)
		{
			periods = new ATWPeriods();

			using(IDbCommand c = createDatabaseCommandFromAttribute())
			{
				c.CommandType = System.Data.CommandType.StoredProcedure;

				addCommandParameter( c, "@date", date );

				using( DataSet ds = Cache.CurrentDatabase.RetrieveDataSet( c ) )
				{
					periods.Populate(
						ds.Tables[ 0 ],
						informationDomain);
				}
			}

			return periods;
		}

		#endregion Public Methods and Operators

		#region Private Methods
		/// <summary>
		/// Clears scopes and refills it with fixed code and label pairs for the current scopeType.
		/// The codes are what PopulateBrowserGroups later matches on. A scopeType that matches no
		/// case leaves the list empty.
		/// </summary>
		private void PopulateScopes()
		{
			scopes.Clear();

			switch(scopeType)
			{
				// Browsing lists nine scopes in display order, from whole school down to My
				// Groups.
				case DRASScopeTypeEnum.Browsing:
				{
					// the first to be added is the whole school scope.
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_WHOLE_SCHOOL,
						"Whole School" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_YEAR_GROUPS,
						"Year Group" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_REG_GROUPS,
						"Reg Group" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_ACADEMIC_CLASSES,
						"Academic Class" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_HOUSES,
						"House" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_USER_DEFINED_GROUPS,
						"User-defined group" ) );

					scopes.Add(
						new Scope(
						informationDomain,
						CODE_DETAIL_DISCOVER_GROUPS,
						"Discover" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_INDIVIDUAL_STUDENTS,
						"Individual Students" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_MY_GROUPS,
							"My Groups" ) );
					break;
				}
				// Reporting offers four whole-school or year breakdowns plus user-defined groups.
				// The breakdown codes match no case in PopulateBrowserGroups, so they load through
				// its default branch as BaseGroupTypeEnum.All.
				case DRASScopeTypeEnum.Reporting:
				{
					// Attendance Report Scopes

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_REPORT_SCHOOL_BY_YEAR,
						"Whole School by Year" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_REPORT_SCHOOL_BY_REG_GROUP,
						"Whole School by Reg Group" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_REPORT_SCHOOL_BY_HOUSE,
						"Whole School by House" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_REPORT_YEAR_BY_REG_GROUP,
						"Year by Reg Group" ) );

					// Uses the detail code, which has the same value as
					// CODE_REPORT_USER_DEFINED_GROUPS.
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_USER_DEFINED_GROUPS,
						"User-defined group" ) );
					break;
				}
				// Detailed is the Browsing list without Individual Students.
				case DRASScopeTypeEnum.Detailed:
				{
					// Attendance Details Scopes

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_WHOLE_SCHOOL,
						"Whole School" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_YEAR_GROUPS,
						"Year Group" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_REG_GROUPS,
						"Reg Group" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_ACADEMIC_CLASSES,
						"Academic Class" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_HOUSES,
						"House" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_USER_DEFINED_GROUPS,
						"User-defined group" ) );

					scopes.Add(
						new Scope(
						informationDomain,
						CODE_DETAIL_DISCOVER_GROUPS,
						"Discover" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_MY_GROUPS,
							"My Groups" ) );
					break;
				}
				// Starts with an "All Years" entry, then adds one scope for each year group the
				// procedure returns for the current date and user.
				case DRASScopeTypeEnum.AttendanceModuleReport:
				{
					// This code maps to AcademicClass in both PopulateBrowserGroups overloads.
					scopes.Add( new Scope( informationDomain,
						CODE_REPORT_MODULE_DEFAULT_SCOPE,
						"All Years" ) );

					// Default dates must be populated to populate the groups.
					currentDRAS.StartDate = DateTime.Now;
					currentDRAS.EndDate = DateTime.Now;
					// PopulateBrowserGroups sends this as @person_id.
					currentDRAS.PersonID = Cache.CurrentUser.PersonID;
					// Make it go through the scope method to populate properly
					currentDRAS.SelectedScope = new Scope( informationDomain,
						CODE_DETAIL_YEAR_GROUPS,
						"Year Group");

					// Populate the groups
					PopulateBrowserGroups();

					// Selecting the year-group code above made PopulateBrowserGroups build an
					// ATWBaseGroups of year groups. Each non-null one becomes a scope whose code
					// is its BaseGroupID as text. A group with ID 12 gives code "12", which
					// matches no constant, so selecting it later sends "12" as @scope_code and
					// loads through the default branch as BaseGroupTypeEnum.All.
					foreach(SYMETRO.Entities.ATWBaseGroup group in browserGroups)
					{
						if(group != null)
						{
							scopes.Add( new Scope( informationDomain,
							group.BaseGroupID.ToString(),
							group.Description ) );
						}
					}
					break;
				}
				// Same steps as the attendance-module case, differing only in the leading default
				// code, which also maps to AcademicClass.
				case DRASScopeTypeEnum.OMRModuleReport:
				{

					scopes.Add( new Scope( informationDomain,
						CODE_OMR_DEFAULT_SCOPE,
						"All Years" ) );

					// Default dates must be populated to populate the groups.
					currentDRAS.StartDate = DateTime.Now;
					currentDRAS.EndDate = DateTime.Now;
					currentDRAS.PersonID = Cache.CurrentUser.PersonID;
					// Make it go through the scope method to populate properly
					currentDRAS.SelectedScope = new Scope( informationDomain,
						CODE_DETAIL_YEAR_GROUPS,
						"Year Group");

					// Populate the groups
					PopulateBrowserGroups();

					foreach(SYMETRO.Entities.ATWBaseGroup group in browserGroups)
					{
						if(group != null)
						{
							scopes.Add( new Scope( informationDomain,
								group.BaseGroupID.ToString(),
								group.Description ) );
						}
					}
					break;
				}
				// Part-time group editing lists six scopes, led by the part-time code, which loads
				// BaseGroupTypeEnum.PartTime.
				case DRASScopeTypeEnum.UpdatePartTimeGroups :
				{
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_PARTTIME_GROUP,
							"Part Time Group" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_YEAR_GROUPS,
						"Year Group" ) );
					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_REG_GROUPS,
						"Reg Group" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_USER_DEFINED_GROUPS,
						"User-defined group" ) );

					scopes.Add(
						new Scope(
						informationDomain,
						CODE_DETAIL_DISCOVER_GROUPS,
						"Discover" ) );

					scopes.Add(
						new Scope(
							informationDomain,
							CODE_DETAIL_INDIVIDUAL_STUDENTS,
						"Individual Students" ) );
					break;
				}
			}
		}

		#endregion

		#region Browser Group Methods

		/// <summary>
		/// Runs the scopes procedure with every filter taken from currentDRAS, then replaces
		/// browserGroups with a collection chosen by the selected scope's code. SelectedScope must
		/// be set first, since its Code is both a parameter and the switch key.
		/// </summary>
		[DatabaseCommand( "symetro.att_pix_dras_scopes" )]
		public void PopulateBrowserGroups()
		{
			using( IDbCommand c = createDatabaseCommandFromAttribute() )
			{
				c.CommandType = System.Data.CommandType.StoredProcedure;

				addCommandParameter( c, "@start_date", currentDRAS.StartDate );

				addCommandParameter( c, "@end_date", currentDRAS.EndDate );

				addCommandParameter( c, "@scope_type", ( int ) currentDRAS.ScopeType );

				addCommandParameter( c, "@scope_code", currentDRAS.SelectedScope.Code );

				addCommandParameter( c, "@include_accepted_applicants", currentDRAS.IncludeAcceptedApplicants );

				addCommandParameter( c, "@include_guest_students", currentDRAS.IncludeGuestStudents );

				addCommandParameter( c, "@person_id", currentDRAS.PersonID );

				// Only this overload sends the session; the period overload sends a period range
				// and tier instead.
				addCommandParameter( c, "@session", currentDRAS.Session );

				using( DataSet ds = Cache.CurrentDatabase.RetrieveDataSet( c ) )
				{
					// The check runs before DisposeObjects, so a wrong table count throws and
					// leaves the previous browserGroups in place.
					if( ds.Tables.Count != 1 )
					{
						throw new InvalidOperationException( "Invalid table count returned from procedure." );
					}

					// Drops the old collection just before the new one is assigned.
					DisposeObjects();

					switch( currentDRAS.SelectedScope.Code )
					{
						// Individual students are loaded as attendees rather than base groups, so
						// the concrete type of browserGroups depends on the code. Code that casts
						// it elsewhere must allow for both types.
						case CODE_DETAIL_INDIVIDUAL_STUDENTS:
						{
							browserGroups = new ATWAttendees();
							( ( ATWAttendees ) browserGroups ).Populate( ds.Tables[ 0 ], informationDomain );
							break;
						}
						case CODE_DETAIL_ACADEMIC_CLASSES:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );

							break;
						}
						case CODE_DETAIL_HOUSES:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.House );

							break;
						}
						case CODE_DETAIL_REG_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.RegGroup );

							break;
						}
						case CODE_DETAIL_YEAR_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.YearGroup );

							break;
						}
						case CODE_DETAIL_USER_DEFINED_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.UserDefined );
							break;
						}
						case CODE_DETAIL_DISCOVER_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.Discover );
							break;
						}
						// Both module "All Years" codes load academic classes.
						case CODE_REPORT_MODULE_DEFAULT_SCOPE:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );
							break;
						}
						case CODE_OMR_DEFAULT_SCOPE:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );
							break;
						}
						case CODE_PARTTIME_GROUP:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.PartTime );

							break;
						}
						// Any other code loads all group types. That covers the report breakdowns,
						// "SCHOOL", "MYGROUPS" and the numeric year-group codes made by the
						// module-report cases.
						default:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.All );
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same mapping from scope code to collection as the other overload. The procedure
		/// also receives a start and end period and, when a current tier exists, its ID. This
		/// overload does not call DisposeObjects before assigning.
		/// </summary>
		[DatabaseCommand( "symetro.att_pix_dras_scopes_period" )]
		public void PopulateBrowserGroups( int startPeriod, int endPeriod )
		{
			using( IDbCommand c = createDatabaseCommandFromAttribute() )
			{
				c.CommandType = System.Data.CommandType.StoredProcedure;

				addCommandParameter( c, "@start_date", currentDRAS.StartDate );

				addCommandParameter( c, "@end_date", currentDRAS.EndDate );

				addCommandParameter( c, "@scope_type", ( int ) currentDRAS.ScopeType );

				addCommandParameter( c, "@scope_code", currentDRAS.SelectedScope.Code );

				addCommandParameter( c, "@include_accepted_applicants", currentDRAS.IncludeAcceptedApplicants );

				addCommandParameter( c, "@include_guest_students", currentDRAS.IncludeGuestStudents );

				addCommandParameter( c, "@person_id", currentDRAS.PersonID );
				addCommandParameter( c, "@start_period", startPeriod );
				addCommandParameter( c, "@end_period", endPeriod );

				// The tier is optional: with no current tier the parameter is left off entirely
				// rather than sent as null.
				if( GroupCache.CurrentTier != null )
				{
					addCommandParameter( c, "@tier_id", GroupCache.CurrentTier.BaseGroupID );
				}

				using( DataSet ds = Cache.CurrentDatabase.RetrieveDataSet( c ) )
				{
					if( ds.Tables.Count != 1 )
					{
						throw new InvalidOperationException( "Invalid table count returned from procedure." );
					}

					switch( currentDRAS.SelectedScope.Code )
					{
						case CODE_DETAIL_INDIVIDUAL_STUDENTS:
						{
							browserGroups = new ATWAttendees();
							( ( ATWAttendees ) browserGroups ).Populate( ds.Tables[ 0 ], informationDomain );
							break;
						}
						case CODE_DETAIL_ACADEMIC_CLASSES:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );

							break;
						}
						case CODE_DETAIL_HOUSES:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.House );

							break;
						}
						case CODE_DETAIL_REG_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.RegGroup );

							break;
						}
						case CODE_DETAIL_YEAR_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.YearGroup );

							break;
						}
						case CODE_DETAIL_USER_DEFINED_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.UserDefined );
							break;
						}
						case CODE_DETAIL_DISCOVER_GROUPS:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.Discover );
							break;
						}
						case CODE_REPORT_MODULE_DEFAULT_SCOPE:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );
							break;
						}
						case CODE_OMR_DEFAULT_SCOPE:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.AcademicClass );
							break;
						}
						case CODE_PARTTIME_GROUP:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.PartTime );

							break;
						}
						default:
						{
							browserGroups = new ATWBaseGroups( informationDomain, ds.Tables[ 0 ],
								BaseGroupTypeEnum.All );
							break;
						}
					}
				}
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Setting this swaps the object every query reads. Scopes are not rebuilt, and
		/// browserGroups keeps its old contents until a PopulateBrowserGroups overload runs.
		/// </summary>
		public DateRangeAndScope DateRangeAndScope
		{
			get { return currentDRAS; }
			set
			{
				currentDRAS = value;
			}
		}

		/// <summary>
		/// Holds ATWAttendees or ATWBaseGroups depending on the last scope code loaded, and stays
		/// null until a load has run.
		/// </summary>
		public IATWBrowserGroups BrowserGroups
		{
			get { return browserGroups; }
			set { browserGroups = value; }
		}

		/// <summary>
		/// Read-only; its contents are fixed by the scope type given at construction.
		/// </summary>
		public Scopes Scopes
		{
			get { return scopes; }
		}

		#endregion

		#region Membership Variables and Fields

		#region Private Workspace object declarations

		private Scopes scopes;
		/// <summary>
		/// Last result of GetPeriods.
		/// </summary>
		private SYMETRO.Entities.ATWPeriods periods;
		private InformationDomainEnum informationDomain;
		private DateRangeAndScope currentDRAS;

		// Link the base groups to this process.
		private SYMETRO.Entities.IATWBrowserGroups browserGroups;

		/// <summary>
		/// Set at construction and never changed, so one process instance serves only one scope
		/// list.
		/// </summary>
		private DRASScopeTypeEnum scopeType;

		#endregion

		#region Constants

		// detail and report lists
		public const string CODE_DETAIL_WHOLE_SCHOOL = "SCHOOL";
		public const string CODE_DETAIL_YEAR_GROUPS = "YEARGP";
		public const string CODE_DETAIL_REG_GROUPS = "REGGRP";
		public const string CODE_DETAIL_ACADEMIC_CLASSES = "CLASSES";
		public const string CODE_DETAIL_HOUSES = "HOUSE";
		public const string CODE_DETAIL_USER_DEFINED_GROUPS = "USERDEFINED";
		public const string CODE_DETAIL_MY_GROUPS = "MYGROUPS";
		public const string CODE_DETAIL_INDIVIDUAL_STUDENTS = "INDIVL";
		public const string CODE_DETAIL_DISCOVER_GROUPS = "DISCOVER";

		// report only scopes
		public const string CODE_REPORT_SCHOOL_BY_YEAR = "SCHOOL_BY_YEARGP";
		public const string CODE_REPORT_SCHOOL_BY_REG_GROUP = "SCHOOL_BY_REGGRP";
		public const string CODE_REPORT_SCHOOL_BY_HOUSE = "SCHOOL_BY_HOUSE";
		public const string CODE_REPORT_YEAR_BY_REG_GROUP = "YEARGP_BY_REGGRP";
		/// <summary>
		/// Same value as CODE_DETAIL_USER_DEFINED_GROUPS, so a scope built with either one matches
		/// the user-defined case.
		/// </summary>
		public const string CODE_REPORT_USER_DEFINED_GROUPS = "USERDEFINED";

		// module reporting
		public const string CODE_REPORT_MODULE_DEFAULT_SCOPE = "ALLYEARS";

		/// <summary>
		/// Kept distinct from "ALLYEARS", although both load academic classes.
		/// </summary>
		public const string CODE_OMR_DEFAULT_SCOPE = "OMR_ALLYEARS";

		/// <summary>
		/// Offered only by UpdatePartTimeGroups, and the only code that loads
		/// BaseGroupTypeEnum.PartTime.
		/// </summary>
		public const string CODE_PARTTIME_GROUP = "PARTTIME";


		#endregion
		#region Methods

		/// <summary>
		/// Clears the browserGroups reference and forces a garbage collection. Only the
		/// parameterless PopulateBrowserGroups calls it, after the table-count check.
		/// </summary>
		private void DisposeObjects()
		{
			if( browserGroups != null )
			{
				browserGroups = null;
			}
			GC.Collect();
		}

		#endregion

		#endregion
	}
}
