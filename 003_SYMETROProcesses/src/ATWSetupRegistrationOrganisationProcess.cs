/*
 * Loads the registration organisation setting into an ATWSetupRegistrationOrganisation entity
 * through a load procedure, and saves it back through an update procedure inside a database
 * transaction. Populate must run first, because the entity field is null until it does. Save
 * checks the entity's Valid result before building any command. The change and undo members
 * forward to the entity.
 */
using System;
using System.Data;

using SYMETRO.Entities;



namespace SYMETRO.Processes
{
	/// <summary>
	/// Summary description for ATWSetupRegistrationOrganisationProcess.
	/// </summary>
	public sealed class ATWSetupRegistrationOrganisationProcess : AbstractProcess
	{
		# region instance variables
		// SetupRO object to hold all the Registration Organisations
		private ATWSetupRegistrationOrganisation m_ATWSetupRO;
		# endregion
		#region constants

		/// <summary>
		/// EXPECTED_TABLE_COUNT
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 1;
		/// <summary> 
		/// TABLE_SETUP_RO
		/// </summary>
		private const int TABLE_SETUP_RO = 0;


		#endregion

		# region constructors
		public ATWSetupRegistrationOrganisationProcess() : base()
		{

		}
		# endregion

		# region public methods
		/// <summary>
		/// Populating the registration organisation details
		/// </summary>
		[DatabaseCommandAttribute("symetro.att_pix_setup_registration_organisation_load")]
		public void Populate()
		{
			using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
			{
				databaseCommand.CommandType = CommandType.StoredProcedure;

				using (DataSet dataSet = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand))
				{                    
					// Exactly one result table is accepted; any other count throws before the
					// existing entity is replaced.
					if (dataSet.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new System.InvalidOperationException("Invalid number of rows returned from database");
					}
					// Until this assignment the field is null, so Save, Valid and the forwarding
					// members all need Populate to have run.
					m_ATWSetupRO = new ATWSetupRegistrationOrganisation(dataSet.Tables[TABLE_SETUP_RO],Cache.DomainSessionID);
				}
			}
		}
		/// <summary>
		/// SP is called to save the RO details
		/// </summary>
		[DatabaseCommandAttribute("symetro.att_pix_reglesson_org_update")]
		public void Save()
		{
			// Validation comes before the command is built, so an invalid entity never reaches the
			// database; the caller gets an ArgumentException instead.
			if(!this.Valid())
			{
				throw new ArgumentException("Invalid type passed. Data cannot be saved.");
			}
			
			using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
			{
				databaseCommand.CommandType = CommandType.StoredProcedure;
				// Only the organisation value is sent; the procedure receives no other setup
				// field.
				DatabaseCommandCreator.addCommandParameter(databaseCommand,"@reg_organization",m_ATWSetupRO.RegistrationOrganisation);
				// Commit runs only after a successful execute; if ExecuteNoResult throws, the
				// transaction is disposed uncommitted.
				using (DatabaseTransaction databaseTransaction = new DatabaseTransaction(Cache.CurrentDatabase))
				{
					Cache.CurrentDatabase.ExecuteNoResult(databaseCommand);
					databaseTransaction.Commit();
				}
			}
		}

		/// <summary>
		/// These members forward to the entity, which keeps the change flags, the original values
		/// and the validity rules.
		/// </summary>
		public void ClearChangeFlags()
		{
			m_ATWSetupRO.ClearChangeFlags();
		}		
		
		public void UndoChanges()
		{
			m_ATWSetupRO.UndoChanges();
		}

		public bool Changed()
		{
			return m_ATWSetupRO.Changed();
		}

		public bool Valid()
		{
			return m_ATWSetupRO.Valid();
		}

		# endregion
		
		# region public properties

		public ATWSetupRegistrationOrganisation AttendanceSetupRO
		{
			get { return m_ATWSetupRO; }
		}

		# endregion
	}
}
