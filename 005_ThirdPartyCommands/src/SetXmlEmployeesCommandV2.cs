/*
 * Sends an employees XML string to a second update stored procedure and returns its XML reply as a
 * document. ExecuteCommand stores the string and calls the inherited Execute, which logs in, opens
 * the connection and then calls CreateAndExecuteCommand to pass the string and the logged-in
 * user's id.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class SetXmlEmployeesCommandV2 : PartnerCommand
    {
        /// <summary>
        /// Passed through unchanged; nothing here parses or validates it.
        /// </summary>
        private string _xmlString;

        public SetXmlEmployeesCommandV2(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(string xmlString)
        {
            this._xmlString = xmlString;
            // Always true here; a failed login throws from Execute.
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
                    // This procedure name differs from the one used by SetXmlEmployeesCommand; the
                    // parameters are the same.
                    command.CommandText = "symetro.tpa_pix_update_employees_tpcommandV2";
                    command.Parameters.AddWithValue("@xmlEmployees", _xmlString);
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The reply is the first column of the first row, cast to string.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
