/*
 * Loads id mapping data as XML from a stored procedure that takes only the logged-in user's id.
 * ExecuteCommand calls the inherited Execute, which logs in, opens the connection and calls the
 * override below; the local CanExecute always passes, so only the login can stop the call.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public class SystemManagerGetIdsForMappingCommand : PartnerCommand
    {
        public SystemManagerGetIdsForMappingCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand()
        {
            // Check the details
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
            // Only Version 1, the default, runs the procedure.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_sysman_get_ids_for_mapping";
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The cast expects the first column of the first row to be the XML text.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // Setting InnerXml parses the reply, which must be one well-formed document.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
