namespace SYMETRO.Processes
{
	using System;
	using System.Data;
	using SYMETRO.Entities;

	/// <summary>
	/// This process makes all marks into a certain mark for two base
	/// groups over a period of time for the Session register only.
	/// </summary>
	public sealed class CodeOverDateRangeSessionProcess: AbstractProcess
	{
		/// <summary>
		/// The shared instance is built when the type is first used, and its constructor fills the
		/// attendance cache.
		/// </summary>
		private static CodeOverDateRangeSessionProcess instance = new CodeOverDateRangeSessionProcess();

		/// <summary>
		/// Constructs a new instance of CodeOverDateRangeSessionProcess.
		/// </summary>
		public CodeOverDateRangeSessionProcess() : base()
		{
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}

		#region Static properties
		/// <summary>
		/// Gets a singleton instance of CodeOverDateRangeSessionProcess.
		/// </summary>
		public static CodeOverDateRangeSessionProcess Instance
		{
			get{return instance;}
		}
		#endregion

		/// <summary>
		/// Sets the mark for a period of data.
		/// </summary>
		/// <param name="mark">The mark.</param>
		/// <param name="dras">The date range and scope.</param>
		/// <param name="overwrite">Overwrite existing records.</param>
		/// <param name="subcode">The subcode.</param>
		/// <param name="statComment">The comment if reason code, statutory.</param>
		/// <returns>True on success</returns>
		[DatabaseCommandCreator.DatabaseCommand("symetro.att_pix_codr_SaveSessionMarks")]
		private bool SaveSessionMarks(string mark, DateRangeAndScope dras, bool overwrite, string subcode, string statComment)
		{
			AbstractCollection subCodeCollection = null;
			SubCode subCode = null;

			//Set the subcode, if required.
			if(subcode != string.Empty && subcode != null)
			{
				subCodeCollection = AttendanceCache.GetSubCodeCollection();
				subCode = (SubCode) subCodeCollection.ItemByDescription(subcode);
			}
			
			// The caller passes an external code. It is translated to the internal session code,
			// and false is returned when that code is unknown.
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
				// No timeout is set here, so the provider default applies, unlike the 120 seconds
				// used by the lesson process.
				cmd.CommandType = CommandType.StoredProcedure;
				// Needs to be set to false
				dras.IncludeGuestStudents = false;
                
				DatabaseCommandCreator.addCommandParameter(cmd,"@mark", code.Code.ToString());
				DatabaseCommandCreator.addCommandParameter(cmd,"@scope_xml",dras.ToXML().OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd,"@grouptype",dras.SelectedScope.Code);
				DatabaseCommandCreator.addCommandParameter(cmd,"@start_date",dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@end_date",dras.EndDate);
				DatabaseCommandCreator.addCommandParameter(cmd,"@overwrite",overwrite);
				DatabaseCommandCreator.addCommandParameter(cmd,"@user_id",dras.UserID);
				// The subcode's code is sent only when a subcode description was given.
				DatabaseCommandCreator.addCommandParameter(cmd,"@subcode",!string.IsNullOrEmpty(subcode) ? subCode.Code : DBNull.Value.ToString());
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
		/// <param name="subcode">The subcode.</param>
		/// <param name="statComment">The comment if reason code, statutory.</param>
		/// <returns>True on success</returns>
		public bool SaveMarks(string mark, DateRangeAndScope dras, bool overwrite, string subcode, string statComment)
		{
			bool bSaved = false;
			
			// A single procedure call, still wrapped in a transaction that commits whatever the
			// save returns.
			using(DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
			{    
				bSaved = this.SaveSessionMarks(mark,dras,overwrite,subcode,statComment);
				trans.Commit();
			}
            
			return bSaved;
		}
	}
}
