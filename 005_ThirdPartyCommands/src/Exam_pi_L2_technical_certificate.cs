/*
 * Produces an XmlDocument from the XML text returned by a stored procedure for a chosen effective
 * date. ExecuteCommand keeps the date in a field and then calls the inherited Execute.
 * CreateAndExecuteCommand uses that field, together with UserId and Version, to set up and run the
 * procedure.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_pi_L2_technical_certificate : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand sets this field. A CreateAndExecuteCommand run that comes before it
        /// would send default(DateTime) as the effective date.
        /// </summary>
        DateTime _effectiveDate;

        public Exam_pi_L2_technical_certificate(string server, string database, bool windowsUser = true, string userName = "",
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

            // The command is built and run only for Version 1. Any other version skips it, and
            // xmlString keeps its starting value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_pi_L2_technical_certificate";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // InnerXml parses the string as soon as it is assigned, so badly formed XML throws an
            // XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
