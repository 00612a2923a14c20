/*
 * Loads the candidates in one group by calling a stored procedure with the group id and the
 * logged-in user's id. ExecuteCommand stores the id and calls the inherited Execute, which logs
 * in, opens the connection and then calls CreateAndExecuteCommand to read the field and return the
 * reply as XML.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamsBrowseCandidatesByGroupCommand : PartnerCommand
    {
        private int _groupId;

        public ExamsBrowseCandidatesByGroupCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(int groupId)
        {
            this._groupId = groupId;

            // The private check always returns true, so the result depends on the login inside
            // Execute.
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
                    command.CommandText = "symetro.tpa_exam_pix_personcandidatebygroup_browse";
                    // The group id is sent under the @base_group_id parameter name.
                    command.Parameters.AddWithValue("@base_group_id", _groupId);
                    command.Parameters.AddWithValue("@user_id", this.UserId);
                    // The cast expects the procedure's first column of the first row to be the XML
                    // string.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
