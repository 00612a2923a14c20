/*
 * Reads and saves the attendance archive-year settings and loads the archive history through
 * stored procedures. LoadSettings fills the archiveYears collection created in the constructor.
 * Changes to that collection are then sent back by SaveSettings as one XML string built by
 * SerializeChanges. The history collection is kept separately and stays null until
 * LoadArchiveYearsHistory runs.
 */
using SYMETRO.Entities;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
namespace SYMETRO.Processes
{
    public class ArchivingProcess : AbstractProcess
    {
        #region Constructor


        public ArchivingProcess()
        {
            // Only the settings collection is created here, so ArchiveHistoryYears returns null
            // until LoadArchiveYearsHistory is called.
            archiveYears = new ATWArchiveYears();

        }
        #endregion

        #region Private Variables
        private ATWArchiveYears archiveYears;
        private ATWArchiveYears archiveHistoryYears;
        private const int TABLE_YEARS = 0;
        private const string ARCHIVED_HISTORY_LOAD = "symetro.att_pix_AttendanceArchiveHistory_Load";
        #endregion
        #region Public Properties
        public ATWArchiveYears ArchiveYears
        {
            get { return archiveYears; }
        }

        public ATWArchiveYears ArchiveHistoryYears
        {
            get { return archiveHistoryYears;  }
        }
        #endregion

        #region Public Methods

        [DatabaseCommand("symetro.att_pix_ArchivingProcess_LoadSettings")]
        public void LoadSettings()
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;

                using (DataSet tables = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // Fills the existing collection from the first result set rather than
                    // replacing it.
                    archiveYears.Populate(tables.Tables[0],InformationDomainEnum.Attendance);
                }
            }
        
        }

        [DatabaseCommand("symetro.att_pix_ArchivingProcess_SaveSettings")]
        public void SaveSettings()
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // Only the collection's changes, as written by ChangesToXml, are sent to the
                // procedure.
                DatabaseCommandCreator.addCommandParameter(cmd, "@years_xml", SerializeChanges());
                Cache.CurrentDatabase.ExecuteNoResult(cmd);


            }
            
        }

        [DatabaseCommand(ARCHIVED_HISTORY_LOAD)]
        public void LoadArchiveYearsHistory()
        {
            using (IDbCommand cmd = createDatabaseCommandFromAttribute())
            {
                cmd.CommandType = CommandType.StoredProcedure;

                using (DataSet tables = Cache.CurrentDatabase.RetrieveDataSet(cmd))
                {
                    // A fresh collection is made on every call, so the history is replaced rather
                    // than added to. It stays empty when the procedure returns no rows.
                    archiveHistoryYears = new ATWArchiveYears();
                    if (tables.Tables[TABLE_YEARS].Rows.Count > 0)
                    {
                        archiveHistoryYears.Populate(tables.Tables[TABLE_YEARS], InformationDomainEnum.Attendance);
                    }
                }
            }
        }

        #endregion

        #region Private Methods (Common)
        /// <summary>
        /// Wraps the archive-year changes in a root element and returns the document as a string.
        /// The bytes are written and decoded with the same Encoding.Default, so the text
        /// round-trips through the memory stream.
        /// </summary>
        private string SerializeChanges()
        {
            string XMLApplicationHistory = string.Empty;

            // Create a memory stream to store the data about to be sent to the server.
            using (MemoryStream ms = new MemoryStream())
            {
                // Use a memory stream to build the XML document.
                XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.Default);

                writer.WriteStartDocument();
                writer.WriteStartElement("root");

                // Write archive year changes to XML
                this.archiveYears.ChangesToXml(writer);

                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Flush pushes buffered output into the stream before ToArray reads it. Without
                // it, the string could be cut short.
                writer.Flush();

                // Obtain an array of bytes and get a string result.
                XMLApplicationHistory = System.Text.Encoding.Default.GetString(ms.ToArray());
                writer.Close();
            }
            return XMLApplicationHistory;
        }
        #endregion

    }
}
