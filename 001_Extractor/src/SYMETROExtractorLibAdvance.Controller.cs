using SYMETRO.Utilities;

namespace SYMETROExtractorLibAdvance
{
    /// <summary>
    /// The extract controller that takes its settings from SYMETRO.ini.
    /// </summary>
    public class Controller : FrogExtractorLibrary.Controller
    {
        public static Controller Instance { get; } = new Controller();

        /// <summary>
        /// Reads the database, partner and output settings from the ini file and returns the
        /// install folder ([Setup] SYMETRODirectory).
        /// </summary>
        public string ReadSYMETROIni(string path)
        {
            INIFile iniFile = new INIFile(path);
            Server = iniFile.Read("Database", "Server", "");
            Database = iniFile.Read("Database", "Database", "");
            UserName = iniFile.Read("Extract", "UserName", "");
            Password = iniFile.Read("Extract", "Password", "");
            OutputFolder = iniFile.Read("Extract", "OutputFolder", "");
            return iniFile.Read("Setup", "SYMETRODirectory", "");
        }
    }
}
