namespace SYMETRO.Processes
{
	using System;
	using System.Data;
	using SYMETRO.Entities;

	/// <summary>
	/// This process makes all marks into a certain mark for two base
	/// groups over a period of time for the session and lesson registers.
	/// </summary>
	public sealed class CodeOverDateRangeLessonProcess: AbstractProcess
	{
		/// <summary>
		/// The shared instance is built when the type is first used, and its constructor fills the
		/// attendance cache.
		/// </summary>
		private static CodeOverDateRangeLessonProcess instance = new CodeOverDateRangeLessonProcess();

		/// <summary>
		/// Constructs a new instance of CodeOverDateRangeLessonProcess.
		/// </summary>
		public CodeOverDateRangeLessonProcess() : base()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

		#region Static properties
		/// <summary>
		/// Gets a singleton instance of CodeOverDateRangeLessonProcess.
		/// </summary>
		public static CodeOverDateRangeLessonProcess Instance
		{
			get{return instance;}
		}
		#endregion

		/// <summary>
		/// Sets the mark for a period of data
		/// </summary>
		/// <param name="mark">The mark.</param>
		/// <param name="dras">The date range and scope.</param>
		/// <param name="overwrite">Overwrite existing records.</param>
		/// <param name="statComment">The comment if reason code, statutory.</param>
		/// <returns>True on success</returns>
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_codr_SaveLessonMarks")]
		private bool SaveLessonMarks(string mark, DateRangeAndScope dras, bool overwrite, string statComment)
		{
			// The caller passes an external code. It is translated to the internal code that the
			// procedure receives, and false is returned when that code is not a lesson code.
			LessonCode code = (LessonCode) AttendanceCache.Instance.LessonCodes.GetCodeByExternalCode(mark.ToString(),null);
			
			if (code == null || !AttendanceCache.Instance.LessonCodes.ExistsCode(code.Code.ToString()))
			{
				return false;
			}

			if (dras == null)
			{
				throw new ArgumentNullException("dras");
			}
            
			using(IDbCommand cmd = this.createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// Timeout in seconds for the bulk update.
				cmd.CommandTimeout = 120;
				// Needs to be set to true
				dras.IncludeGuestStudents = true;
                
				DatabaseCommandCreator.addCommandParameter(cmd,"@mark", code.Code.ToString());
				DatabaseCommandCreator.addCommandParameter(cmd,"@scope_xml",dras.ToXML().OuterXml);
				// The dates are passed separately as well as inside the scope XML.
				DatabaseCommandCreator.addCommandParameter(cmd,"@start_date",dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@end_date",dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@overwrite",overwrite);
				DatabaseCommandCreator.addCommandParameter(cmd,"@user_id",dras.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd,"@statComment", statComment);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}

			return true;
		}

		/// <summary>
		/// Sets the mark for a period of data for the session
		/// </summary>
		/// <param name="mark">The mark.</param>
		/// <param name="dras">The date range and scope.</param>
		/// <param name="overwrite">Overwrite existing records.</param>
		/// <param name="statComment">The comment if reason code, statutory.</param>
		/// <returns>True on success</returns>
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_codr_SaveSessionMarks")]
		private bool SaveSessionMarks(string mark, DateRangeAndScope dras, bool overwrite,string statComment)
		{
			SessionCode code = (SessionCode) AttendanceCache.Instance.SessionCodes.GetCodeByExternalCode(mark.ToString(),null);
			
			if (code == null || !AttendanceCache.Instance.SessionCodes.ExistsCode(code.Code.ToString()))
			{
				return false;
			}

			if (dras == null)
			{
				throw new ArgumentNullException("dras");
			}
            
			using(IDbCommand cmd = this.createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandTimeout = 120;
				// Needs to be set to false
				dras.IncludeGuestStudents = false;
                
				DatabaseCommandCreator.addCommandParameter(cmd,"@mark", code.Code.ToString());
				DatabaseCommandCreator.addCommandParameter(cmd,"@scope_xml",dras.ToXML().OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd,"@grouptype",dras.SelectedScope.Code);
				DatabaseCommandCreator.addCommandParameter(cmd,"@start_date",dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@end_date",dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@overwrite",overwrite);
				DatabaseCommandCreator.addCommandParameter(cmd,"@user_id",dras.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd,"@statComment", statComment);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}

			return true;
		}

		/// <summary>
		/// Sets the mark for a period of data.
		/// </summary>
		/// <param name="mark">The mark.</param>
		/// <param name="dras">The date range and scope.</param>
		/// <param name="overwrite">Overwrite existing records.</param>
		/// <param name="statComment">The comment if reason code, statutory.</param>
		/// <returns>True on success</returns>
		public bool SaveMarks(string mark, DateRangeAndScope dras, bool overwrite, string statComment)
		{
			bool bSaved = false;

			string sLsnRegMark = mark;

			if (AttendanceCacheProcess.Instance != null) 
			{
				// A non-statutory lesson code with a registration code is written to the session
				// register as that registration code. Statutory codes, and codes without a
				// registration code, go to the session register unchanged.
				LessonCode lessonCode = (LessonCode)AttendanceCache.Instance.LessonCodes.GetCodeByExternalCode(mark.ToString(),null);

				LessonCodes codes = AttendanceCacheProcess.Instance.GetLessonCodes();

				LessonCode item = lessonCode == null ? null : (LessonCode) codes.ItemByCode(lessonCode.Code.ToString());

				if (item != null && !item.Statutory && item.RegistrationCode != "") 
				{
					sLsnRegMark = item.RegistrationCode.ToString();
				}
			}
			
			// Both registers are written in one transaction. Commit is reached only when both
			// saves return true, so a false result leaves neither register updated.
			using(DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
			{    
				bSaved = this.SaveSessionMarks(sLsnRegMark,dras,overwrite,statComment);
				// The lesson save is called before bSaved is tested, so it runs even when the
				// session save returned false.
				bSaved = this.SaveLessonMarks(mark,dras,overwrite,statComment) && bSaved;

				if (bSaved) trans.Commit();
			}

			return bSaved;
		}
	}
}
