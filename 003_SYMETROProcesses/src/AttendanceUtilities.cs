using System;
using System.Data;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
    /// Attendance utilities - loads whether the current user's active year is archived.
	/// </summary>
    public sealed class AttendanceUtilities : ProcessBase
    {
        #region Private Variables

        /// <summary>
        /// The value is kept between loads; when the query returns no row the previous value, or
        /// the attribute's initial state, is left unchanged.
        /// </summary>
        private BoolAttribute isArchivedYear;

        private const string ATTENDANCE_UTILITIES_LOAD = "symetro.att_pix_AttendanceUtilities_Load";
		private const string ARCHIVED_YEAR             = "archived_year";

        private const int TABLE_ARCHIVED_YEAR = 0;

        private const int ROW_ZERO = 0;
        #endregion

        #region ConstructorAndLoadMethods
        /// <summary>
        /// Constructor.
        /// </summary>
        public AttendanceUtilities() 
		{
            isArchivedYear = new BoolAttribute(InformationDomainEnum.InformationDescription);
		}

        /// <summary>
        /// Constructor with information domain enum.
        /// </summary>
        /// <param name="informationDomain">Information Domain.</param>
		public AttendanceUtilities(InformationDomainEnum informationDomain)
		{
            isArchivedYear = new BoolAttribute(informationDomain);
		}

        /// <summary>
        /// Archived Year is a boolean, so needs a non nullable bool field.  This Property
        /// returns the bool Attribute.
        /// </summary>
        public BoolAttribute IsArchivedYearAttribute
        {
            get
            {
                // Every read of this property queries the database again; callers that need the
                // value repeatedly should hold on to it.
                Load();
                return isArchivedYear;
            }
        }

        /// <summary>
        /// Archived Year is a boolean, so needs a non nullable bool field.  This Property
        /// returns the bool Attribute.
        /// </summary>
        public bool IsArchivedYear
        {
            get
            {
                Load();
                return isArchivedYear.Value;
            }
        }

        /// <summary>
        /// Loads the active year information for the current user.
        /// </summary>
        [DatabaseCommand( ATTENDANCE_UTILITIES_LOAD )]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Load()
        {
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
            {
                databaseCommand.CommandType = CommandType.StoredProcedure;

                addCommandParameter(databaseCommand, "@user_id", Cache.CurrentUser.UserID );

                using ( DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand) )
                {
                    // Only the first row of the first table is read; a missing table throws rather
                    // than counting as not archived.
                    if (results.Tables[TABLE_ARCHIVED_YEAR].Rows.Count > ROW_ZERO)
                    {

                        // Convert.ToBoolean fails on a DBNull column value, so the procedure must
                        // return a non-null archived_year.
                        isArchivedYear.Value = Convert.ToBoolean(
                            results.Tables[TABLE_ARCHIVED_YEAR].Rows[ROW_ZERO][ARCHIVED_YEAR]);

                    }
                }
            }
        }
        #endregion
    }
}
