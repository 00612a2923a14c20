/*
 * Fetches XML for all elements from a stored procedure that takes only the logged-in user's id.
 * ExecuteCommand goes straight to the inherited Execute, which logs in, opens the connection and
 * calls the override below; a failed login throws there, because the local check always passes.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseAllElementsCommand : PartnerCommand
    {
        public ExamsBrowseAllElementsCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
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
            // Any Version other than the default 1 skips the procedure call.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_exam_pix_element_browseall";
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The procedure's single scalar result is taken as the complete XML text.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // The text must be well-formed XML with one root, because setting InnerXml parses it.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
