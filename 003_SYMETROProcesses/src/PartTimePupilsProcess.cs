/*
 * Loads and saves the weekly session patterns of part-time pupils through two stored procedures.
 * Construction adds three attendance exception types to the shared DatabaseException registry and
 * fills the attendance cache. Populate reads session events for a date range, creates the pattern
 * collection and labels every pattern's fourteen day-and-session slots from those events. Save
 * sends the chosen scope, dates, overwrite flag, user and weekly pattern to the database. Change
 * tracking (ClearChangeFlags, Changed, UndoChanges, and Save, which calls ClearChangeFlags) goes
 * through PTSessionPatterns, so Populate must run first or these calls throw a
 * NullReferenceException.
 */
#region Using Directives
using System;
using System.Resources;
using System.Data;
using System.Reflection;
using System.Text;

using SYMETRO.Entities;

using SYMETRO.Processes;

#endregion Using Directives

namespace SYMETRO.Processes
{
    /// <summary>
    /// The business processes for Part Time Pupil entities
    /// </summary>
    public sealed class PartTimePupilsProcess : AbstractProcess
    {
        /// <summary>
        /// Result-set index of the session events table, the same table Populate reads as
        /// Tables[0].
        /// </summary>
        private const int						TABLE_SESSION_EVENTS				  = 0;

        /// <summary>
        /// Stays null until Populate assigns it; every change-tracking method dereferences it.
        /// </summary>
        private PartTimeSessionPatterns			ptSessionPatterns   				  = null;
        /// <summary>
        /// Filled from the first result table in Populate and used there to label the pattern
        /// slots.
        /// </summary>
        private SessionEvents					sessionEvents				          = null;

		/// <summary>
		/// Initialises a new instance of the sessions process
		/// </summary>
		public PartTimePupilsProcess()
		{
			// Runs on every construction, adding each exception type to the static registry again.
			DatabaseException.RegisteredDatabaseExceptions
				.Add(typeof(SYMETRO.Entities.AttendanceYearNotFoundException));

			DatabaseException.RegisteredDatabaseExceptions
				.Add(typeof(SYMETRO.Entities.AttendanceYearOutofBoundsException));

			DatabaseException.RegisteredDatabaseExceptions
				.Add(typeof(SYMETRO.Entities.MoreThanOneWeeklyPatternException));

			// The attendance cache is filled here, before any Populate or Save call can run.
			SYMETRO.Processes.AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

        public PartTimeSessionPatterns PTSessionPatterns
        {
            get
            {
                return this.ptSessionPatterns;
            }
        }

        public SessionEvents SessionEvents
        {
            get
            {
                return this.sessionEvents;
            }
        }

		/// <summary>
		/// Populate the part time pupils screen with the session pattern for each student within a given scope and date range.
		/// </summary>
		/// <param name="dras">Date range and scope object specifying what session patterns should be loaded.</param>
		[DatabaseCommand("symetro.att_pix_load_weekly_pattern")]
        public void Populate(DateRangeAndScope dras)
		{
			string error = string.Empty;
			// Holds the localised text for the empty-result error raised below.
			ResourceManager resourceMgr = new ResourceManager( "SYMETRO.Processes.AttendanceProcesses", 
			    Assembly.GetExecutingAssembly() );
            
			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;

				// Create the input parameters.
				addCommandParameter(command, "@from_date", dras.StartDate);
				// Only the two dates go to the procedure; the scope in dras is not sent on load.
				addCommandParameter(command, "@to_date", dras.EndDate);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
                // With no result table there are no session events to read, so loading stops with
                // the localised TABLE_COUNT message.
                if (ds.Tables.Count < 1)
                {
                    error = resourceMgr.GetString("TABLE_COUNT");
                    throw new Exception(error);
                }

                sessionEvents = new SessionEvents(InformationDomainEnum.PartTimePupil);
                sessionEvents.Populate(ds.Tables[0]);
			    this.ptSessionPatterns = new PartTimeSessionPatterns(InformationDomainEnum.PartTimePupil); 

                // Every pattern gets every event, so all pupils share the same slot labels.
                // SortOrder 0 to 6 picks Day1 to Day7, and SessionType "AM" picks the AM slot
                // while any other value picks PM. For example, SortOrder 2 with DayName
                // "Wednesday" and SessionType "PM" sets Day3PMAttribute.Description to "Wednesday
                // PM". A SortOrder outside 0 to 6 is ignored, and a later event with the same
                // order and type overwrites an earlier one.
                foreach (PartTimeSessionPattern pts in ptSessionPatterns.Value)
                {
                    foreach (SessionEvent sessEv in sessionEvents)
                    {
                        switch (sessEv.SortOrder)
                        {
                            case 0:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day1AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day1PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 1:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day2AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day2PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 2:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day3AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day3PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 3:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day4AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day4PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 4:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day5AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day5PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 5:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day6AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day6PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                            case 6:
                                if (sessEv.SessionType == "AM")
                                {
                                    pts.Day7AMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                else
                                {
                                    pts.Day7PMAttribute.Description = sessEv.DayName + " " + sessEv.SessionType;
                                }
                                break;
                        }
                    }
                }

                // Resets the flags after labelling so the loaded state becomes the baseline that
                // Changed and UndoChanges compare against.
                this.ClearChangeFlags();
				}
			}
		}
    
		/// <summary>
		/// Saves the session patterns.
		/// </summary>
		/// <returns>A boolean indicating the success of the saving.</returns>
		[DatabaseCommand("symetro.att_pix_save_part_time_pupils")]
		public bool Save(DateRangeAndScope dras, string weeklyPattern, bool overwrite)
		{
			// Always returns true. A database failure reaches the caller as an exception from
			// ExecuteNoResult rather than as false.
			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;

				// Create the input parameters.
                addCommandParameter(command, "@scopexml", dras.ToXML().OuterXml);
				// The scope goes both as full XML and as its group type code.
				addCommandParameter(command, "@grouptype", dras.SelectedScope.Code);
				addCommandParameter(command, "@start_date", dras.StartDate);
				addCommandParameter(command, "@end_date", dras.EndDate);
				addCommandParameter(command, "@overwrite", overwrite);
				addCommandParameter(command, "@user_id", dras.UserID);
				addCommandParameter(command, "@weeklypattern", weeklyPattern);

				Cache.CurrentDatabase.ExecuteNoResult(command);
			}

			// After a successful save the saved state becomes the new baseline for Changed.
			this.ClearChangeFlags();
			return true;
		}

        public void ClearChangeFlags()
		{
			// Throws if Populate has not yet created the pattern collection.
			this.PTSessionPatterns.ClearChangedFlags();
		}

		public bool Changed()
		{
			// Reports whatever the pattern collection reports. The session events are not checked.
			if (this.PTSessionPatterns.HasChanges())
			{
				return true;
			}
			return false;
		}

		public void UndoChanges()
		{
			// Reverts the patterns only. The session event labels are left as they are.
			this.PTSessionPatterns.Undo();
		}
    }
}
