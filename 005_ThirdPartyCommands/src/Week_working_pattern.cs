/*
 * Calls a stored procedure for an effective date and returns the XML text it produces as an
 * XmlDocument. ExecuteCommand saves the date in a field and then calls the inherited Execute. The
 * CreateAndExecuteCommand override reads that field, plus UserId and Version, to run the
 * procedure.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Week_working_pattern : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand assigns this field. Until then it holds default(DateTime), and that
        /// is what CreateAndExecuteCommand would send.
        /// </summary>
        DateTime _effectiveDate;

        public Week_working_pattern(string server, string database, bool windowsUser = true, string userName = "",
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
                    command.CommandText = "symetro.GetXML_pix_symetro_week_working_pattern";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Assigning InnerXml parses the returned text at once, so malformed XML raises an
            // XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
