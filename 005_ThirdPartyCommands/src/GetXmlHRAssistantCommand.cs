/*
 * Loads HR assistant configuration as XML from a stored procedure that takes only the logged-in
 * user's id. ExecuteCommand calls the inherited Execute, which logs in, opens the connection under
 * the application role and calls the override below; the local CanExecute always passes, so only
 * the login can stop the call.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class GetXmlHRAssistantCommand : PartnerCommand
    {

        public GetXmlHRAssistantCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }


        public XmlDocument ExecuteCommand()
        {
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
            // Any Version value other than 1 skips the call.
            if (this.Version == 1)
            {
                // call the actual stored procedure as defined in the documentation
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_get_hra_config_tpcommand";
                    // The user id comes from the login signature stored during Execute.
                    command.Parameters.AddWithValue("@user_id", this.UserId); 
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // The string is parsed on assignment, so it must be well-formed XML with one root.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
