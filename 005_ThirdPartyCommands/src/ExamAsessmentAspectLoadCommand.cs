/*
 * Loads XML for one series id by calling a stored procedure with that id and the logged-in user's
 * id. ExecuteCommand keeps the id in a field and calls the inherited Execute, which performs the
 * login, opens the connection and calls CreateAndExecuteCommand. The local CanExecute always
 * passes, so the only gate is the login check inside Execute.
 */
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class ExamAsessmentAspectLoadCommand : PartnerCommand
    {
        private int _seriesId;

        public ExamAsessmentAspectLoadCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {
        }

        public XmlDocument ExecuteCommand(int seriesId)
        {
            this._seriesId = seriesId;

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
            // Only version 1 runs the procedure; Version defaults to 1 in the base constructor,
            // and any other value skips the call.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_exam_assessment_aspect_load";
                    command.Parameters.AddWithValue("@series_id", _seriesId);
                    // UserId comes from the signature that the login stored, so it is only
                    // available once Execute has logged in.
                    command.Parameters.AddWithValue("@user_id", this.UserId); 
                    // ExecuteScalar returns the first column of the first row, and the cast
                    // expects that to be the XML text.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
