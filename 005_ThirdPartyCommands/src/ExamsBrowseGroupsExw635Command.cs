/*
 * Loads groups for one season by calling a stored procedure with the season id and the logged-in
 * user's id, and returns its reply as XML. ExecuteCommand stores the season id, then calls the
 * inherited Execute, which logs in and opens the connection before it calls the override that
 * reads the id.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseGroupsExw635Command : PartnerCommand
    {
        private int _seasonId;

        public ExamsBrowseGroupsExw635Command(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(int seasonId)
        {
            this._seasonId = seasonId;

            // The local check always passes; a failed login throws from Execute instead of
            // returning null.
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
            // Only Version 1, the base constructor's default, runs the procedure.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_exam_pix_groups_browse_EXW635";
                    command.Parameters.AddWithValue("@season_id", _seasonId);
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the reply, so it must be well-formed XML.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
