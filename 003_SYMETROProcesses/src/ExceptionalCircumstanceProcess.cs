/*
 * Wraps the stored procedures for exceptional circumstances in the attendance domain. It loads a
 * filtered list into a held collection and loads the attendees of one circumstance. It also
 * creates, updates and deletes a circumstance and loads circumstance codes. The constructor fills
 * the attendance cache and then creates the collection that Load and Load_excep_code fill and the
 * ExceptionalCircumstances property returns. Each database method builds a command from its
 * DatabaseCommand attribute, marks it as a stored procedure, adds parameters and runs it through
 * Cache.CurrentDatabase.
 */
#define TRACE
#define DEBUG
using System;
using System.Data;
using System.Resources;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	public sealed class ExceptionalCircumstanceProcess: AbstractProcess
	{
		/// <summary>
		/// The one collection this process keeps: Load clears and refills it, Load_excep_code fills
		/// it, and the ExceptionalCircumstances property hands out this same instance.
		/// </summary>
		private ExceptionalCircumstances circumstances;

		public ExceptionalCircumstanceProcess()
		{
			// Runs before the collection is built, so the attendance cache is filled as soon as an
			// instance of this process exists.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
			circumstances = new ExceptionalCircumstances(InformationDomainEnum.Attendance);
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_Load")]
		public bool Load(DateTime startDate, DateTime endDate, string exceptional_circumstance_code)
		{
			// Cleared first so the results of an earlier Load are not kept alongside the new ones.
			circumstances.Clear();
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				addCommandParameter(command, "@start_date", startDate);
				addCommandParameter(command, "@end_date", endDate);
				// An empty code is sent as "%", and any other value, null included, goes through
				// ReplaceWildcards, because null is not equal to String.Empty.
				addCommandParameter(command, "@exceptional_circumstance_code", 
					exceptional_circumstance_code == String.Empty ? "%" : base.ReplaceWildcards(exceptional_circumstance_code));

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// Only the first table of the result set is read.
					circumstances.Populate(ds.Tables[0]);
				}
			}
			return true;
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_PopulateAttendees")]
		public bool PopulateAttendees(ExceptionalCircumstance circumstance)
		{
			// Clears and refills the Attendees of the circumstance passed in and leaves the held
			// collection alone.
			circumstance.Attendees.Clear();
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					circumstance.Attendees.Populate(ds.Tables[0], InformationDomainEnum.Attendance);
				}
			}
			return true;
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_Create")]
		public ExceptionalCircumstance Create(DateRangeAndScope dras, string description, string exceptionalCircumstance_code, string stat_comment)
		{
			ExceptionalCircumstance circumstance;
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				// The guest-students flag is forced to true only while the scope is turned into
				// XML and is then set back to the caller's value. The request therefore always
				// includes guests, while dras comes back with its original flag.
				bool includeguests = dras.IncludeGuestStudentsAttribute.Value;
				dras.IncludeGuestStudentsAttribute.Value = true;
				addCommandParameter(command, "@scope_xml", dras.ToXML().OuterXml);
				addCommandParameter(command, "@description", description);
				addCommandParameter(command, "@exceptional_circumstance_code", exceptionalCircumstance_code);
				addCommandParameter(command, "@stat_comment", stat_comment);
				dras.IncludeGuestStudentsAttribute.Value = includeguests;
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// The new circumstance is built from the first row of the first table, so a
					// result with no rows throws here instead of returning.
					circumstance = new ExceptionalCircumstance(ds.Tables[0].Rows[0], InformationDomainEnum.Attendance);
				}
			}
			return circumstance;
		}

		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_Update")]
		public bool Update(ExceptionalCircumstance circumstance)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				addCommandParameter(command, "@start_date", circumstance.StartDateAttribute);
				addCommandParameter(command, "@end_date", circumstance.EndDateAttribute);
				addCommandParameter(command, "@start_session_type_id", circumstance.StartSessionTypeAttribute);
				addCommandParameter(command, "@end_session_type_id", circumstance.EndSessionTypeAttribute);
				addCommandParameter(command, "@description", circumstance.DescriptionAttribute);
				// The user recorded comes from the current cached user, not from the circumstance.
				addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
				addCommandParameter(command, "@exceptional_circumstance_code", circumstance.ExceptionalCodeAttribute.Value.Code);
				addCommandParameter(command, "@stat_comment", circumstance.StatCommentAttribute.ToString ());
				// Output parameter seeded with 1. The procedure sets it, and it is read back after
				// the call.
				addCommandParameter(command, "@is_routine_modified", 1 , ParameterDirection.Output);
				Cache.CurrentDatabase.ExecuteNoResult(command);
				IDataParameter param = (IDataParameter) command.Parameters["@is_routine_modified"];
				// A returned 0 makes Update return false, and any other value gives true. The
				// value must come back as a boxed int, or the cast throws.
				if((int)param.Value == 0)
				{
					return false;
				}
			}
			return true;
		}


		//Delete an already recorded exceptional circumstance
		[DatabaseCommand("symetro.att_pix_ExceptionalCircumstance_Delete")]
		public bool Delete(ExceptionalCircumstance circumstance)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				addCommandParameter(command, "@exceptional_circumstance_id", circumstance.CircumstanceIDAttribute);
				Cache.CurrentDatabase.ExecuteNoResult(command);
			}
			// Returns true whenever the call does not throw, so failures reach the caller only as
			// exceptions.
			return true;
		}
		//Get Hold of Object containing all Already recorded exceptional circumstances.
		public ExceptionalCircumstances ExceptionalCircumstances
		{
			get
			{
				return circumstances;
			}
		}

		// Load an already recorded exceptional circumstance codes
		[DatabaseCommand("symetro.att_pix_Load_Exceptional_Circumstance_Code")]
		public void Load_excep_code()
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				// Fills the same collection that Load uses, from the first table of the result.
				DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command);
				circumstances.Populate(ds.Tables[0]);
			}
		}
	}
}
