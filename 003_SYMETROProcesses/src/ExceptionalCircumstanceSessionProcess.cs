/*
 * Runs the stored procedures that create, update and delete the session marks belonging to one
 * exceptional circumstance, each keyed by the circumstance ID. The constructor fills the
 * attendance cache first, as ExceptionalCircumstanceProcess does. Each method gives its command a
 * longer timeout and returns true once the call returns, so failures show up only as exceptions.
 */
#define TRACE
#define DEBUG
using System.Data;
using System.Resources;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	public sealed class ExceptionalCircumstanceSessionProcess: AbstractProcess
	{
		public ExceptionalCircumstanceSessionProcess()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_CreateSessionMarks")]
		public bool CreateSessionMarks(ExceptionalCircumstance circumstance)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				// CommandTimeout is in seconds, so each of these calls may run for up to five
				// minutes before the command gives up.
				command.CommandTimeout = 300;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}

			return true;
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_UpdateSessionMarks")]
		public bool UpdateSessionMarks(ExceptionalCircumstance circumstance)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandTimeout = 300;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				// Every new_ parameter is read from the circumstance as it stands now. The
				// circumstance must therefore already hold its edited dates, session types, code
				// and comment when this is called.
				addCommandParameter(command, "@new_start_date", circumstance.StartDateAttribute);
				addCommandParameter(command, "@new_end_date", circumstance.EndDateAttribute);
				addCommandParameter(command, "@new_start_session_type_id", circumstance.StartSessionTypeAttribute);
				addCommandParameter(command, "@new_end_session_type_id", circumstance.EndSessionTypeAttribute);
				addCommandParameter(command, "@new_user_id", Cache.CurrentUser.UserID);
				// The code is taken through ExceptionalCodeAttribute.Value, so a circumstance
				// without a code value fails here.
				addCommandParameter(command, "@new_exceptional_circumstance_code", circumstance.ExceptionalCodeAttribute.Value.Code.ToString());
				addCommandParameter(command, "@new_stat_comment", circumstance.StatCommentAttribute.ToString ());
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}

			return true;
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_DeleteSessionMarks")]
		public bool DeleteSessionMarks(ExceptionalCircumstance circumstance)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandTimeout = 300;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				// Deleting the marks still sends the current user as new_user_id.
				addCommandParameter(command, "@new_user_id", Cache.CurrentUser.UserID);
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}

			return true;
		}
	}
}
