/*
 * Loads candidate entries for one season and person by passing both ids and the logged-in user's
 * id to a stored procedure. ExecuteCommand stores the two ids in fields before calling the
 * inherited Execute. Execute logs in and opens the connection, then calls CreateAndExecuteCommand,
 * which reads those fields, so the ids must be set before Execute runs.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseCandidateEntriesCommand : PartnerCommand
    {
        private int _seasonId;
        private int _personId;

        public ExamsBrowseCandidateEntriesCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(int seasonId, int personId)
        {
            this._seasonId = seasonId;
            this._personId = personId;

            // This always passes; the real gate is the login check inside Execute, which throws on
            // failure.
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
                    command.CommandText = "symetro.tpa_exam_pix_candidate_entries_browse";
                    // The ids are passed unchanged; nothing here checks that they are positive or
                    // exist.
                    command.Parameters.AddWithValue("@season_id", _seasonId);
                    command.Parameters.AddWithValue("@person_id", _personId);
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The XML comes back as the single scalar value, first column of the first
                    // row.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
