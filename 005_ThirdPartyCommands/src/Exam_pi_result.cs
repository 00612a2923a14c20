/*
 * Loads into an XmlDocument the XML text that a stored procedure returns for a given effective
 * date. ExecuteCommand stores the date in a field before calling the inherited Execute. The
 * CreateAndExecuteCommand override takes that field, UserId and Version to build and run the call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_pi_result : PartnerCommand
    {

        /// <summary>
        /// Assigned only by ExecuteCommand. Otherwise it stays default(DateTime), and that is the
        /// value CreateAndExecuteCommand would send.
        /// </summary>
        DateTime _effectiveDate;

        public Exam_pi_result(string server, string database, bool windowsUser = true, string userName = "",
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

            // Only Version 1 runs the procedure. Any other value runs nothing and leaves xmlString
            // at its initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_pi_result";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the scalar text immediately, so malformed XML raises an
            // XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
