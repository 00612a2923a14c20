/*
 * Calls one SQL Server stored procedure for a chosen effective date and returns the XML text it
 * produces as an XmlDocument. ExecuteCommand stores the date in a field and then calls the
 * inherited Execute. The CreateAndExecuteCommand override reads that field, plus UserId and
 * Version, when it builds the call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class App_Care_Authority : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand assigns this field. Until it runs, the field holds
        /// default(DateTime), and CreateAndExecuteCommand would send that value.
        /// </summary>
        DateTime _effectiveDate;

        public App_Care_Authority(string server, string database, bool windowsUser = true, string userName = "",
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

            // The procedure is called only when Version is 1. Any other value skips the call and
            // leaves xmlString at its initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_adm_application_care_authority";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the scalar text, so malformed XML raises an XmlException at
            // this point.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
