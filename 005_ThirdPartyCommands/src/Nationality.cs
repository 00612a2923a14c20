/*
 * Executes a stored procedure for a chosen effective date and wraps the XML text it returns in an
 * XmlDocument. ExecuteCommand stores the date in a field before calling the inherited Execute.
 * CreateAndExecuteCommand reads that field together with UserId and Version to build the call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Nationality : PartnerCommand
    {

        /// <summary>
        /// Set only by ExecuteCommand. Before that assignment, CreateAndExecuteCommand would send
        /// default(DateTime) to the procedure.
        /// </summary>
        DateTime _effectiveDate;

        public Nationality(string server, string database, bool windowsUser = true, string userName = "",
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

            // The procedure runs only for Version 1. Any other value leaves xmlString at its
            // initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_symetro_nationality";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the scalar text immediately, so XML that is not well-formed
            // throws an XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
