/*
 * Fetches XML for all levels through a stored procedure whose only argument is the logged-in
 * user's id. The inherited Execute does the login and connection work and then calls
 * CreateAndExecuteCommand, so the local CanExecute, which always returns true, adds no check.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseAllLevelsCommand : PartnerCommand
    {
        public ExamsBrowseAllLevelsCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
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
            // The procedure runs only when Version is 1, the value set by the base constructor.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_exam_pix_level_browseall";
                    // The user id is read at this point, after Execute has stored the login
                    // signature.
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            // InnerXml parses the returned string, so the reply has to be one well-formed XML
            // document.
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
