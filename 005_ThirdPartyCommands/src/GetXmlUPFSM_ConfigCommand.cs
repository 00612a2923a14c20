/*
 * Loads a configuration block as XML from a stored procedure keyed on the logged-in user's id.
 * ExecuteCommand goes through the inherited Execute, which logs in, opens the connection and calls
 * CreateAndExecuteCommand. The private CanExecute always returns true, so only the login gates the
 * call.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class GetXmlUPFSM_ConfigCommand : PartnerCommand
    {

        

        public GetXmlUPFSM_ConfigCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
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
            // Only Version 1, the value set by the base constructor, runs the procedure.
            if (this.Version == 1)
            {
                // call the actual stored procedure as defined in the documentation
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_get_UPFSM_CONFIG_tpcommand";
                    // UserId is available here because Execute has already stored the login
                    // signature.
                    command.Parameters.AddWithValue("@user_id", this.UserId); 
                    // The cast expects the first column of the first row to be the XML string.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
