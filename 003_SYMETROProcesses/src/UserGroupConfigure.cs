/*
 * Fetches the marksheets the current user can see for given category and group XML filters, and
 * saves a configuration XML for a base group. Populate fills GroupMarksheetsDetails, which callers
 * read afterwards; Save does not depend on it.
 */
using System;
using System.Data;
using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	[ThirdPartyPublication(ThirdPartyPublicationAttribute.enumType.PUBLIC)]
	public sealed class UserGroupConfigure: AbstractProcess
	{
	
		public SYMETRO.Entities.GroupMarksheets GroupMarksheetsDetails { get { return this.m_GroupMarksheetdetails; } }
		private SYMETRO.Entities.GroupMarksheets	m_GroupMarksheetdetails	= new GroupMarksheets();

		#region constants

		/// <summary>
		/// To populate the list of Marksheets
		/// </summary>
		private const string POPULATE_MARKSHEETS = "symetro.asm_pix_MarksheetBrowse_Populate";
		/// <summary>
		/// To save the user group configuration
		/// </summary>
		private const string SAVE_USER_CONFIGURATION = "symetro.att_pix_Group_configuration_save";

		public const string USER_GROUP_PROCESSNAME = "UserGroupConfigure";

		private const int TABLE_MARKSHEET = 0;
		#endregion constants



		public UserGroupConfigure()
		{
		}

		#region Populate methods

		[DatabaseCommand(POPULATE_MARKSHEETS)]
		public void Populate(string categoryXml, string groupXml)
		{
			// Check the options that tell us to display the Exams in the searches.
			int iModuleID = 0;

			if (!PerformanceCache.AMModule.IDAttribute.IsNull)
				iModuleID = PerformanceCache.AMModule.IDAttribute.Value;

			UserOption userOption = PerformanceUserOptionsCache.UserOption;
			if (userOption.ViewExams.Value == true && userOption.ExamsAvailable.Value == true)
				iModuleID = 0;

			using(IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(command, "@template_name", "");
				DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.PersonID);
				DatabaseCommandCreator.addCommandParameter(command, "@module_id", iModuleID);
				DatabaseCommandCreator.addCommandParameter(command, "@category_XML", categoryXml);
				DatabaseCommandCreator.addCommandParameter(command, "@group_XML", groupXml);
				// The effective date is the current local time, so results depend on when the load
				// runs.
				DatabaseCommandCreator.addCommandParameter(command, "@effective_date", DateTime.Now);

				DataSet ds = SYMETRO.Entities.Cache.CurrentDatabase.RetrieveDataSet(command);

				// Cleared before the result is checked, so a result with no tables leaves the
				// collection empty rather than holding the previous load.
				m_GroupMarksheetdetails.Clear();

				if ((ds != null) & (ds.Tables.Count > 0))
				{
					m_GroupMarksheetdetails.Populate(ds.Tables[TABLE_MARKSHEET]);
				}
			}
		}
		#endregion populate methods

		#region Save methods
		[DatabaseCommand(SAVE_USER_CONFIGURATION)]
		public void Save(int baseGroupID, string configurationXML)
		{
			// The single save command runs inside a transaction that is committed only after the
			// command returns; an exception skips the commit.
			using(DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				using (IDbCommand command = this.createDatabaseCommandFromAttribute())
				{
					command.CommandType = CommandType.StoredProcedure;

					DatabaseCommandCreator.addCommandParameter(command, "@user_id", Cache.CurrentUser.UserID);
					DatabaseCommandCreator.addCommandParameter(command, "@base_group_id", baseGroupID);

					// Default tab Code and Additional tabs.

					DatabaseCommandCreator.addCommandParameter(command, "@configurationXML", configurationXML);

					// Save to Database
					SYMETRO.Entities.Cache.CurrentDatabase.ExecuteNoResult(command);
				}
				transaction.Commit();
			}
		}
		#endregion Save methods


	}
}
