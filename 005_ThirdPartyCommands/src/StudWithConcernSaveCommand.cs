/*
 * Sends an XML string to a save stored procedure and returns its XML reply. ExecuteCommand stores
 * the string and calls the inherited Execute, which logs in, opens the connection and calls
 * CreateAndExecuteCommand. That method sends the stored string and the logged-in user's id, so the
 * string must be set before Execute runs.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class StudWithConcernSaveCommand : PartnerCommand
    {
        private string _xmlString;

        public StudWithConcernSaveCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(string xmlString)
        {
            this._xmlString = xmlString;
            // The private check always returns true; only the login in Execute can fail.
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
                    command.CommandText = "symetro.tpa_pix_stud_withconcern_save";
                    // The XML string is sent under the @personids parameter name, as given.
                    command.Parameters.AddWithValue("@personids", _xmlString);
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
