/*
 * Creates, updates and deletes the lesson marks tied to an exceptional circumstance, each through
 * one stored procedure keyed by the circumstance ID. The constructor fills the attendance cache
 * through its singleton before any of these calls.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	public sealed class ExceptionalCircumstanceLessonProcess: AbstractProcess
	{
		public ExceptionalCircumstanceLessonProcess()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

		/// <summary>
		/// Create the lesson marks of an ExceptionalCircumstance
		/// </summary>
		/// <param name="circumstance">ExceptionalCircumstance</param>
		/// <returns>Boolean</returns>

		[DatabaseCommandAttribute("symetro.att_pix_ExceptionalCircumstance_CreateLessonMarks")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CreateLessonMarks(ExceptionalCircumstance circumstance)
		{
			// The command timeout is 300 seconds, as in the update and delete calls. The method
			// returns true whenever ExecuteNoResult returns without throwing, so the result
			// carries no outcome from the procedure.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 300;

				DatabaseCommandCreator.addCommandParameter(cmd, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}

			return true;
		}

		/// <summary>
		/// Update the lesson marks of an ExceptionalCircumstance
		/// </summary>
		/// <param name="circumstance">ExceptionalCircumstance</param>
		/// <returns>Boolean</returns>
		[DatabaseCommandAttribute("symetro.att_pix_ExceptionalCircumstance_UpdateLessonMarks")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool UpdateLessonMarks( ExceptionalCircumstance circumstance)
		{
			// Besides the ID, this sends the new dates, session types, code, stat comment and the
			// current user. The code is read from the code attribute's value and the stat comment
			// through ToString, so both reach the procedure as text.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 300;

				DatabaseCommandCreator.addCommandParameter(cmd, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_start_date", circumstance.StartDateAttribute);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_end_date", circumstance.EndDateAttribute);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_start_session_type_id", circumstance.StartSessionTypeAttribute);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_end_session_type_id", circumstance.EndSessionTypeAttribute);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_user_id", Cache.CurrentUser.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_exceptional_circumstance_code", circumstance.ExceptionalCodeAttribute.Value.Code.ToString());
				DatabaseCommandCreator.addCommandParameter(cmd, "@new_stat_comment", circumstance.StatCommentAttribute.ToString());

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}

			return true;
		}

		/// <summary>
		/// Delete the lesson marks of an ExceptionalCircumstance
		/// </summary>
		/// <param name="circumstance">ExceptionalCircumstance</param>
		/// <returns>Boolean</returns>

		[DatabaseCommandAttribute("symetro.att_pix_ExceptionalCircumstance_DeleteLessonMarks")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DeleteLessonMarks(ExceptionalCircumstance circumstance)
		{
			// Like CreateLessonMarks, this sends only the circumstance ID and returns true once
			// the call completes.
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 300;

				DatabaseCommandCreator.addCommandParameter(cmd, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}

			return true;
		}
	}
}
