/*
 * Manages attendance letter templates and the per-user field lists that go with them. Each Load
 * method runs its own stored procedure. Letter types and templates are kept in fields that the ATW
 * properties expose. Letter fields are written out as two CSV files under the given templates
 * path, one for session fields and one for lesson fields. SaveLetterTemplate and
 * DeleteLetterTemplate send a template's name, type and attendance type inside a committed
 * transaction. AddLetterTemplate and RemoveLetterTemplate only change the in-memory list, which
 * LoadLetterTemplates must have created first.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using SYMETRO.Entities;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
    /// <summary>
    /// This class allows a User to modify certain report attributes,including:
    ///     * Upload a new Template
    ///     * Delete a Template
    /// </summary>
    public class DefineLettersProcess : AbstractProcess
    {
        /// <summary>
        /// Both file names are appended to the templates path and the current user's ID, so each
        /// user gets a separate pair of files. For example, user 42 gets 42Attendance7Fields.csv
        /// and 42Attendance7LFields.csv.
        /// </summary>
        public const string CVSFileName = "Attendance7Fields.csv";
        public const string CVSLFileName = "Attendance7LFields.csv";
        /// <summary>
        /// The letter-fields procedure must return at least this many tables: table 0 holds session
        /// fields and table 1 holds lesson fields.
        /// </summary>
        private const int CSV_FIELDS_EXPECTED_TABLE_COUNT = 2;
        private const int TABLE_SESSION_FIELDS = 0;
        private const int TABLE_LESSON_FIELDS = 1;

        /// <summary>
        /// Both stay null until LoadLetterTypes or LoadLetterTemplates runs, so the ATW properties
        /// return null before that.
        /// </summary>
        private LetterTypes letterTypes;
        private LetterTemplates letterTemplates;
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="DefineLettersProcess"/> class.
        /// </summary>
        public DefineLettersProcess()
        {
            // Construction fails with ProcessUnavailableException when the cache reports this
            // process as unavailable, before any attendance data is loaded.
            if (!Cache.ProcessAvailable(typeof(DefineLettersProcess).Name))
                throw new ProcessUnavailableException("DefineLettersProcess is not available");

            // The attendance cache is filled here because LoadLetterFields later reads the Welsh
            // setting from it.
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();
        }

        #endregion

        public LetterTypes ATWLetterTypes
        {
            get
            {
                return letterTypes;
            }
        }

        public LetterTemplates ATWLetterTemplates
        {
            get
            {
                return letterTemplates;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_get_letter_types")]
        public void LoadLetterTypes()
        {

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {

                cmd.CommandType = CommandType.StoredProcedure;

                DataSet dataTypes = Cache.CurrentDatabase.RetrieveDataSet(cmd);
                // Only the first table is used, and a result with no tables is treated as an error
                // rather than as an empty list.
                if (dataTypes.Tables.Count < 1)
                    throw new InvalidOperationException("No Letter types returned from database.");

                // Each call replaces the previous collection.
                letterTypes = new LetterTypes(dataTypes.Tables[0]);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_get_letter_fields")]
        public void LoadLetterFields(string templatespath)
        {

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {

                cmd.CommandType = CommandType.StoredProcedure;

                // The Welsh flag from the attendance setup is sent as 1 or 0.
                addCommandParameter(cmd, "@IncludeWelsh", AttendanceCache.Instance.AtwSetup.UseWelsh ? 1 : 0 );

                DataSet dataFields = Cache.CurrentDatabase.RetrieveDataSet(cmd);
                if (dataFields.Tables.Count < CSV_FIELDS_EXPECTED_TABLE_COUNT)
                    throw new InvalidOperationException("No Letter fields returned from database.");

                // Paths are joined by plain concatenation, so templatespath must already end with
                // a directory separator. If the old session file cannot be deleted,
                // CreateFieldsCSV returns quietly and the lesson file is still written.
                CreateFieldsCSV(dataFields.Tables[TABLE_SESSION_FIELDS], templatespath + Cache.CurrentUser.UserID.ToString() + CVSFileName);
                CreateFieldsCSV(dataFields.Tables[TABLE_LESSON_FIELDS], templatespath + Cache.CurrentUser.UserID.ToString() + CVSLFileName);

            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_get_letter_templates")]
        public void LoadLetterTemplates()
        {

            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {

                cmd.CommandType = CommandType.StoredProcedure;
                DataSet datalettertemplates = Cache.CurrentDatabase.RetrieveDataSet(cmd);
                if (datalettertemplates.Tables.Count < 1)
                    throw new InvalidOperationException("No Letter templates returned from database.");
                // A fresh collection replaces any earlier one, so templates added with
                // AddLetterTemplate but never saved are dropped.
                this.letterTemplates = new LetterTemplates(InformationDomainEnum.Attendance);
                letterTemplates.Populate(datalettertemplates.Tables[0], InformationDomainEnum.Attendance);

            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_save_letter_template")]
        public bool SaveLetterTemplate(LetterTemplate lt)
        {
            // The result becomes true only after Commit returns. An exception from the command or
            // the commit leaves the method before that, so the method either returns true or
            // throws.
            bool existsInDB = false;
            using (DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
            {
                using (IDbCommand cmd = createDatabaseCommandFromAttribute())
                {
                
                    cmd.CommandType = CommandType.StoredProcedure;
              
                    addCommandParameter(cmd, "@template_name", lt.TemplateName);
                    addCommandParameter(cmd, "@template_type", lt.TemplateType);
                    addCommandParameter(cmd, "@attendance_type", lt.AttendanceType);
                    // The procedure returns nothing, so success is judged only by the absence of
                    // an exception.
                    Cache.CurrentDatabase.ExecuteNoResult(cmd);
                }
                trans.Commit();     // Commit the transaction.
                existsInDB = true;
            }
            return existsInDB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DatabaseCommandAttribute("symetro.att_pix_delete_letter_template")]
        public bool DeleteLetterTemplate(LetterTemplate lt)
        {
            bool existsInDB = false;
            using (DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
            {
                using (IDbCommand cmd = createDatabaseCommandFromAttribute())
                {
                
                    cmd.CommandType = CommandType.StoredProcedure;
              
                    // The delete is identified by the same three values the save uses: name, type
                    // and attendance type.
                    addCommandParameter(cmd, "@template_name", lt.TemplateName);
                    addCommandParameter(cmd, "@template_type", lt.TemplateType);
                    addCommandParameter(cmd, "@attendance_type", lt.AttendanceType);
                    Cache.CurrentDatabase.ExecuteNoResult(cmd);
                }
                trans.Commit();     // Commit the transaction.
                existsInDB = true;

            }
            return existsInDB;
        }

        
        /// <summary>
        /// Writes a two-line CSV. The first line lists the first column of every row, each value
        /// quoted and comma-separated; the second line holds only separators. For example, rows A,
        /// B, C give "A","B","C" followed by a line of two commas.
        /// </summary>
        public void CreateFieldsCSV(DataTable dt, string filename)
        {
            // An existing file is removed first. If it is locked, the user gets a status message
            // and nothing is written, leaving the old file in place.
            if (File.Exists(filename))
            {
                try
                {
                    // Delete the previous download file if exists
                    File.Delete(filename);
                }
                catch (IOException)
                {
                    // if another instance of the app is running, then it is possible that the file we are trying to delete
                    // is in use.
                    Cache.StatusMessage("Unable to delete CSV File, may be in use", UserMessageEventEnum.Processing);
                    return;
                }
            }

            // Passing false means the file is created or overwritten rather than appended to,
            // using the system's default encoding.
            StreamWriter writer = new StreamWriter(filename, false, Encoding.Default);

            try
            {
                string seperator = "," ;
                string endOfLine = "\r\n";
                string stringdelims = "\"";
                
                int i = 1;
                foreach (DataRow row in dt.Rows)
                
                {
                    // The counter i puts a separator before every value except the first.
                    if (i > 1) writer.Write(seperator);
                    writer.Write(stringdelims + row[0].ToString() + stringdelims);
                    i++;
                }
                writer.Write(endOfLine);
                
                i = 1;
                 // This second pass writes separators only, one fewer than the row count; an empty
                 // table produces two bare line ends.
                 foreach (DataRow row in dt.Rows)
                {
                    if (i > 1) writer.Write(seperator);
                    i++;
                }
                writer.Write(endOfLine);

            }
            finally
            {
                // Closing in finally flushes and releases the file even if a write throws.
                writer.Close();
            }

        }



        /// <summary>
        /// Builds a template for the Attendance domain only. It is neither added to the list nor
        /// saved until AddLetterTemplate or SaveLetterTemplate is called.
        /// </summary>
        public LetterTemplate CreateNewLetterTemplate(string name, string type, string attType, string importname)
        {
            return new LetterTemplate(name, type, attType, importname, InformationDomainEnum.Attendance);
        }


        public void AddLetterTemplate(LetterTemplate letterTemplate)
        {
            // Throws if LoadLetterTemplates has not yet created the collection.
            letterTemplates.Add(letterTemplate);
        }

        /// <summary>
        /// Remove specified template from the list (but not from the database).
        /// To remove definitively from database use the other remove function.
        /// </summary>
        /// <param name="letterTemplate"></param>
        public void RemoveLetterTemplate(LetterTemplate letterTemplate)
        {
           letterTemplates.Remove(letterTemplate);
        }

        /// <summary>
        /// Deletes the session file, then the lesson file, for the current user. If the session
        /// file is locked, the method reports it and returns without trying the lesson file.
        /// </summary>
        public void RemoveFieldsCSV(string templatespath)
        {
            if (File.Exists(templatespath + Cache.CurrentUser.UserID.ToString() + CVSFileName))
            {
                try
                {
                    File.Delete(templatespath + Cache.CurrentUser.UserID.ToString() + CVSFileName);
                }
                catch (IOException)
                {
                    // if another instance of the app is running, then it is possible that the file we are trying to delete
                    // is in use.
                    Cache.StatusMessage("Unable to delete CSV File, may be in use", UserMessageEventEnum.Processing);
                    return;
                }
            }
            if (File.Exists(templatespath + Cache.CurrentUser.UserID.ToString() + CVSLFileName))
            {
                try
                {
                    File.Delete(templatespath + Cache.CurrentUser.UserID.ToString() + CVSLFileName);
                }
                catch (IOException)
                {
                    // if another instance of the app is running, then it is possible that the file we are trying to delete
                    // is in use.
                    Cache.StatusMessage("Unable to delete CSV File, may be in use", UserMessageEventEnum.Processing);
                    return;
                }
            }


        }
    }
}
