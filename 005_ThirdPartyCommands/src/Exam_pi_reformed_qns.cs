/*
 * Runs a stored procedure for a chosen effective date and hands back its XML output as an
 * XmlDocument. ExecuteCommand records the date in a field and then calls the inherited Execute.
 * CreateAndExecuteCommand reads the recorded date, UserId and Version to build the call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_pi_reformed_qns : PartnerCommand
    {

        /// <summary>
        /// ExecuteCommand is the only place this field is assigned. An unassigned field holds
        /// default(DateTime), which CreateAndExecuteCommand would pass along.
        /// </summary>
        DateTime _effectiveDate;

        public Exam_pi_reformed_qns(string server, string database, bool windowsUser = true, string userName = "",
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

            // The call runs only when Version is 1. Any other value leaves xmlString at its
            // initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_pi_reformed_qns";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // The InnerXml setter parses the text, so XML that is not well-formed throws an
            // XmlException at this line.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
