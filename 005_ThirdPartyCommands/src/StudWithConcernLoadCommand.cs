/*
 * Loads XML from a stored procedure that takes only the logged-in user's id. ExecuteCommand calls
 * the inherited Execute, which logs in, opens the connection under the application role and calls
 * the override below; the local CanExecute always passes.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class StudWithConcernLoadCommand : PartnerCommand
    {
        public StudWithConcernLoadCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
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
            // Other Version values skip the call.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_stud_withconcern_load";
                    // The user id comes from the signature stored by the login during Execute.
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // The reply is parsed on assignment, so it must be well-formed XML.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
