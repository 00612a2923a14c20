/*
 * Returns, as an XmlDocument, the XML text produced by a stored procedure for a given effective
 * date. ExecuteCommand stores the date in a field and then invokes the inherited Execute.
 * CreateAndExecuteCommand builds the procedure call from the stored date plus UserId and Version.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_pi_applied_general : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand writes this field. If CreateAndExecuteCommand reads it earlier, it
        /// gets default(DateTime).
        /// </summary>
        DateTime _effectiveDate;

        public Exam_pi_applied_general(string server, string database, bool windowsUser = true, string userName = "",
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

            // Only Version 1 issues the call. Any other value leaves xmlString untouched at its
            // initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_pi_applied_general";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // The InnerXml assignment parses the scalar text, so text that is not well-formed XML
            // raises an XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
