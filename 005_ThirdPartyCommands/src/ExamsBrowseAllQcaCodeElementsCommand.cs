/*
 * Fetches XML for all QCA code elements from a stored procedure keyed only on the logged-in user.
 * ExecuteCommand calls the inherited Execute, which logs in, opens the connection under the
 * application role and calls the override below, which returns the procedure's XML as a document.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseAllQcaCodeElementsCommand : PartnerCommand
    {
        public ExamsBrowseAllQcaCodeElementsCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {
        }

        public XmlDocument ExecuteCommand()
        {        

            // The check is this class's own private CanExecute, which always returns true; a
            // failed login throws inside Execute instead.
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
                    command.CommandText = "symetro.tpa_exam_pix_element_qca_code_browseall";
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The first column of the first row returned is cast to string as the XML
                    // text.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
