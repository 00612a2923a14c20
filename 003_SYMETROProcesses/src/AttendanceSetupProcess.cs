using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Process for the part of the system that loads and saves global options
    /// as well as user options.
    /// </summary>

    public sealed class AttendanceSetupProcess : AbstractProcess
    {
        /// <summary>
        /// Populate rejects any result other than exactly two tables: basic options at index 0 and
        /// boarder exclusions at index 1.
        /// </summary>
        private const int EXPECTED_SETUP_TABLE_COUNT    = 2;
        private const int TABLE_BASIC                   = 0;	
        private const int TABLE_BOARDERS                = 1;
        private AttendanceSetup aTWSetup;
        /// <summary>
        /// These three flags mirror the screen's checkboxes, kept apart from the setup values so
        /// that unticking can be detected and applied when saving.
        /// </summary>
        private bool exclBelow = false;
        private bool exclAbove = false;
        private bool excludeBoarders = false;
        private const string STR_READ_OMR_PROCESS = "ReadOMRProcess";
        private const string STR_PRINT_OMR_PROCESS = "PrintOMRProcess";
        private const string STR_PART_TIME_PUPILS_PROCESS = "PartTimePupilsProcess";

        /// <summary>
        /// The constructor.
        /// </summary>
        public AttendanceSetupProcess()
        {
            //When we create our process we make sure we have valid attendance codes.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        #region Properties

        /// <summary>
        /// Accessor Property for Attendance Setup
        /// </summary>
        public AttendanceSetup ATWSetup
        {
            get{ return aTWSetup; }
        }

        /// <summary>
        /// Accessor Property for new/old pupils duplicated selection
        /// </summary>
        public bool ExclBelow
        {
            get{ return exclBelow; }
            set{ exclBelow = value; }
        }

        /// <summary>
        /// Accessor Property for returning withdrawn pupils selection
        /// </summary>
        public bool ExclAbove
        {
            get{ return exclAbove; }
            set{ exclAbove = value; }
        }

        /// <summary>
        /// Accessor Property for returning boarders selection
        /// </summary>
        public bool ExcludeBoarders
        {
            get{ return excludeBoarders; }
            set{ excludeBoarders = value; }
        }
        #endregion Properties

        #region DataAccess Methods

        /// <summary>
        /// This procedure gets the setup options from the database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_get_setup_options")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Populate()
        {
            //ensure groups are loaded
            GroupCache.Populate();

            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;
        
                DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand);
                if (results.Tables.Count != EXPECTED_SETUP_TABLE_COUNT)
                {
                    throw new InvalidOperationException("Invalid number of tables returned from database.");
                }

                aTWSetup = new AttendanceSetup(results.Tables[TABLE_BASIC], results.Tables[TABLE_BOARDERS], ATWConstants.INFORMATION_FIELD_ID);

                // A checkbox starts ticked when the database holds a date or any boarder code for
                // it.
                exclBelow = !aTWSetup.ExcludeBelowDOBAttribute.IsNull;
                exclAbove = !aTWSetup.ExcludeAboveDOBAttribute.IsNull;
                excludeBoarders = aTWSetup.Boarders.Count > 0;
            }
        }

        /// <summary>
        /// This procedure saves the changes to setup options back to the
        /// symetro database.
        /// </summary>
        [DatabaseCommand("symetro.att_pix_save_setup_options")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save()
        {
            using ( DatabaseTransaction dt = new DatabaseTransaction(Cache.CurrentDatabase) )
            {
                using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
                {
                    databaseCommand.CommandType = CommandType.StoredProcedure;

                    // An unticked checkbox discards its date by nulling the attribute, and the
                    // null is what gets saved; this changes ATWSetup in memory as well.
                    if ( ! exclBelow )
                    {
                        ATWSetup.ExcludeBelowDOBAttribute.IsNull = true;
                    }
                    if ( ! exclAbove )
                    {
                        ATWSetup.ExcludeAboveDOBAttribute.IsNull = true;
                    }
                    string excludeBoardersStr = "";
                    // Builds a comma separated list of boarder codes; for example codes 3 and 7
                    // give "3,7", and no boarders give an empty string.
                    foreach ( Boarder item in aTWSetup.Boarders )
                    {
                        if ( excludeBoardersStr == "" )
                        {
                            excludeBoardersStr = item.CodeAttribute.Value.ToString();
                        }
                        else
                        {
                            excludeBoardersStr = excludeBoardersStr + "," + item.CodeAttribute.Value.ToString();
                        }
                    }
                    // The list is built first and then thrown away when boarders are not excluded,
                    // and the in-memory Boarders list is emptied so it agrees with what is saved.
                    if ( ! excludeBoarders )
                    {
                        excludeBoardersStr = "";
                        aTWSetup.Boarders.Clear();
                    }

                    addCommandParameter(databaseCommand, "@ShowHouseAfterName", aTWSetup.ShowHouseAfterNameAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByYearGroup", aTWSetup.NamesByYearGroupAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByGender", aTWSetup.NamesByGenderAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByDOB", aTWSetup.NamesByDOBAttribute.Value );
                    // The two date options are passed as attributes, not .Value, so a null date
                    // can be sent as a database null.
                    addCommandParameter(databaseCommand, "@ExcludeAboveDOB", aTWSetup.ExcludeAboveDOBAttribute );
                    addCommandParameter(databaseCommand, "@ExcludeBelowDOB", aTWSetup.ExcludeBelowDOBAttribute );
                    addCommandParameter(databaseCommand, "@ShowApplicants", aTWSetup.ShowApplicantsAttribute.Value );
                    addCommandParameter(databaseCommand, "@ExclBoarders", excludeBoardersStr );
                    addCommandParameter(databaseCommand, "@ReasonForChange", aTWSetup.ReasonForChangeAttribute.Value.ID );
                    addCommandParameter(databaseCommand, "@ShowOMREntry", aTWSetup.ShowOMREntryAttribute.Value );
                    addCommandParameter(databaseCommand, "@ShowPreferredForename", aTWSetup.ShowPreferredForeNameAttribute.Value );
                    addCommandParameter(databaseCommand, "@ShowPreferredSurname", aTWSetup.ShowPreferredSurnameAttribute.Value );
                    addCommandParameter(databaseCommand, "@ToggleMarks", aTWSetup.ToggleMarksAttribute.Value );
                    addCommandParameter(databaseCommand, "@MissingMarksWithAbs", aTWSetup.MissingMarksWithAbsAttribute.Value );
                    addCommandParameter(databaseCommand, "@UseWelsh", aTWSetup.UseWelshAttribute.Value );
                    addCommandParameter(databaseCommand, "@ShowPartTime", aTWSetup.ShowPartTimeAttribute.Value );
                    // The OMR and part-time switches also go out as permission XML so the matching
                    // processes are licensed or unlicensed together with the option; read-only is
                    // always sent as 0.
                    addCommandParameter(databaseCommand, "@ReadOMRXml", PermissionsToXml(STR_READ_OMR_PROCESS, aTWSetup.ShowOMREntryAttribute.Value, 0) );
                    addCommandParameter(databaseCommand, "@PrintOMRXml", PermissionsToXml(STR_PRINT_OMR_PROCESS, aTWSetup.ShowOMREntryAttribute.Value, 0) );
                    addCommandParameter(databaseCommand, "@PartTimePupilsXml", PermissionsToXml(STR_PART_TIME_PUPILS_PROCESS, aTWSetup.ShowPartTimeAttribute.Value, 0) );
                    addCommandParameter(databaseCommand, "@ShowForenameBeforeSurname", aTWSetup.ShowForenameBeforeSurNameAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByPreferredSurname", aTWSetup.NamesByPreferredSurnameAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByPreferredForename", aTWSetup.NamesByPreferredForenameAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByLegalSurname", aTWSetup.NamesByLegalSurnameAttribute.Value );
                    addCommandParameter(databaseCommand, "@NamesByLegalForename", aTWSetup.NamesByLegalForenameAttribute.Value );
                    addCommandParameter(databaseCommand, "@IncludeMiddleName", aTWSetup.IncludeMiddleNameAttribute.Value );

                    Cache.CurrentDatabase.ExecuteNoResult(databaseCommand);
                }
                dt.Commit();
            }
            //Refresh the attendance cahce so that it contains any changes.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache(true);
        }

        /// <summary>
        /// Clears change flags on the setup options.
        /// </summary>
        public void ClearChangeFlags()
        {
            aTWSetup.ClearChangeFlag();
        }

        /// <summary>
        /// To be used in the controlling code that is anticipating an unsaved changes dialogue
        /// before performing a save.
        /// </summary>
        /// <returns>True if any change; otherwise false.</returns>
        public bool Changed()
        {
            bool changeInCheckBoxes = false;

            // A checkbox that differs from the stored value counts as a change even when the
            // underlying values are untouched, since Save would then null or fill them.
            if ( ( ! ExclBelow && ! ATWSetup.ExcludeBelowDOBAttribute.IsNull ) ||
                ( ! ExclAbove && ! ATWSetup.ExcludeAboveDOBAttribute.IsNull ) ||
                ( ! ExcludeBoarders && aTWSetup.Boarders.Count > 0 ) )
            {
                changeInCheckBoxes = true;
            }
            if ( ( ExclBelow && ATWSetup.ExcludeBelowDOBAttribute.IsNull ) ||
                ( ExclAbove && ATWSetup.ExcludeAboveDOBAttribute.IsNull ) ||
                ( ExcludeBoarders && aTWSetup.Boarders.Count == 0 ) )
            {
                changeInCheckBoxes = true;
            }

            if ( aTWSetup.Changed() || changeInCheckBoxes )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets all item flags to unchanged state.
        /// </summary>
        public void UndoChanges()
        {
            aTWSetup.UndoChanges();
        }

        /// <summary>
        /// Transform database parameters in XML
        /// </summary>
        private string PermissionsToXml(string processName, bool licensed, int readOnly)
        {
            DatabaseXMLParameter databaseXMLParameter = new DatabaseXMLParameter();

            // The values must follow the order of GetIDXMLColumnNames: process name, "T" or "F"
            // for licensed, then the read-only flag.
            databaseXMLParameter.AppendData(processName, licensed ? "T":"F", readOnly);

            return databaseXMLParameter.XMLContent(GetIDXMLColumnNames());
        }

        /// <summary>
        /// Gets an array of column names used to create xml from command parameters.
        /// DatabaseXMLParameter.AppendData(objectValue1,...) must be used with the same order
        /// of data as the IDXMLColumnNames.
        /// </summary>
        /// <returns>An array of column names used to create xml from command parameters.</returns>
        public static string[] GetIDXMLColumnNames()
        {
            return new string[]{"ProcessName", "Licensed", "ReadOnly" };
        }
        #endregion
    }
}
