/*
 * Loads timetabled components for a season from a stored procedure, filtered by a selection mode
 * character and an XML string of criteria. ExecuteCommand stores all three inputs in fields and
 * calls the inherited Execute. Execute logs in, opens the connection and calls
 * CreateAndExecuteCommand, which sends those fields plus the logged-in user's id.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseCandidateTimetabledComponentsCommand : PartnerCommand
    {
        private int _seasonId;
        /// <summary>
        /// One character that chooses the selection mode; it is sent to the procedure as a
        /// one-character string.
        /// </summary>
        private char _selectBy;
        /// <summary>
        /// Passed through as text; nothing here parses or validates it before it is sent.
        /// </summary>
        private string _xmlString;

        public ExamsBrowseCandidateTimetabledComponentsCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(int seasonId, char selectBy, string xmlString)
        {
            this._seasonId = seasonId;
            this._selectBy = selectBy;
            this._xmlString = xmlString;

            if (this.CanExecute())
            {
                return Execute();
            }
            return null;
        }

        private bool CanExecute()
        {
            return true;
        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = "";
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_exam_pix_reports_timetabled_components_exw640";
                    command.Parameters.AddWithValue("@season_id", _seasonId);
                    // ToString turns the char into a one-character string, so the parameter is
                    // sent as text, for example 'C' becomes "C".
                    command.Parameters.AddWithValue("@SelectBy", _selectBy.ToString());
                    command.Parameters.AddWithValue("@XMLString", _xmlString);
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // The local xmlString holds the procedure's reply and is separate from the _xmlString
            // input field.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }

}
