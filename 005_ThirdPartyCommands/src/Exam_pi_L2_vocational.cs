/*
 * Calls a stored procedure with an effective date and the current UserId, then parses the XML it
 * returns into an XmlDocument. ExecuteCommand records the date in a field before calling the
 * inherited Execute. The CreateAndExecuteCommand override reads that field and Version to make the
 * call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_pi_L2_vocational : PartnerCommand
    {

        /// <summary>
        /// This field is assigned only by ExecuteCommand. Until then it is default(DateTime), and
        /// that value is what CreateAndExecuteCommand would pass on.
        /// </summary>
        DateTime _effectiveDate;

        public Exam_pi_L2_vocational(string server, string database, bool windowsUser = true, string userName = "",
            string password = "", int commandTimeout = 0) : base(server, database, windowsUser, userName,
            password, commandTimeout)
        {
        }

        public XmlDocument ExecuteCommand(DateTime effectiveDate)
        {
            _effectiveDate = effectiveDate;
            if (CanExecute())
            {
                return Execute();
            }

            return null;
        }

        bool CanExecute()
        {
            return true;
        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = String.Empty;

            // The stored procedure runs only when Version equals 1. Any other value leaves
            // xmlString at its initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_pi_L2_vocational";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the text immediately, so malformed XML throws an
            // XmlException at this point.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
