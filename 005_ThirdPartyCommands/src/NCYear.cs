/*
 * Fetches the XML text a stored procedure returns for a given effective date and returns it as an
 * XmlDocument. ExecuteCommand records the date in a field and then calls the inherited Execute.
 * The CreateAndExecuteCommand override builds the call from that field plus UserId and Version.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class NCyear : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand sets this field. If it is unassigned, CreateAndExecuteCommand passes
        /// default(DateTime) as the effective date.
        /// </summary>
        DateTime _effectiveDate;

        public NCyear(string server, string database, bool windowsUser = true, string userName = "",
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

            // Version 1 is the only value that runs the procedure. Any other value leaves
            // xmlString at its starting value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_symetro_ncyear";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Assigning InnerXml parses the returned text, so malformed XML raises an XmlException
            // at this point.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
