/*
 * Retrieves XML text from a stored procedure for a given effective date and returns it as an
 * XmlDocument. ExecuteCommand puts the date in a field and calls the inherited Execute. The
 * CreateAndExecuteCommand override builds the procedure call from that field together with UserId
 * and Version.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class Exam_room_seat : PartnerCommand
    {

        /// <summary>
        /// Only ExecuteCommand sets this field. An instance that has not been through it would make
        /// CreateAndExecuteCommand send default(DateTime).
        /// </summary>
        DateTime _effectiveDate;

        public Exam_room_seat(string server, string database, bool windowsUser = true, string userName = "",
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

            // The command runs only for Version 1. Any other version skips it and leaves xmlString
            // at its initial value.
            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.GetXML_pix_exam_room_seat";
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string)command.ExecuteScalar();
                }
            }

            // InnerXml parses the string as it is set, so XML that is not well-formed raises an
            // XmlException here.
            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
