/*
 * Runs one stored procedure for an effective date and returns the XML text it yields as an
 * XmlDocument. ExecuteCommand records the date in a field before calling the inherited Execute.
 * CreateAndExecuteCommand reads the recorded date along with UserId and Version to form the call.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_seat_allocation : PartnerCommand
    {

        /// <summary>
        /// This field is assigned only in ExecuteCommand. Until then it holds default(DateTime),
        /// which CreateAndExecuteCommand would pass to the procedure.
        /// </summary>
        DateTime _effectiveDate;

        public Exam_seat_allocation(string server, string database, bool windowsUser = true, string userName = "",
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

            // Only Version 1 issues the call. Any other value leaves xmlString at its initial
            // value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_seat_allocation";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // Setting InnerXml parses the scalar text immediately, so malformed XML throws an
            // XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
