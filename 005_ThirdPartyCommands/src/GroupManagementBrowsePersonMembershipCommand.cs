/*
 * Loads one person's group memberships of a given type code between two dates, returned as XML by
 * a stored procedure. ExecuteCommand stores the four arguments in fields and calls the inherited
 * Execute. Execute logs in, opens the connection and calls CreateAndExecuteCommand, which sends
 * those fields plus the logged-in user's id, so the fields must be set before Execute runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class GroupManagementBrowsePersonMembershipCommand : PartnerCommand
    {
        private int _personId;
        private string _typeCode;
        /// <summary>
        /// Start and end are passed exactly as given; nothing here checks that the start comes
        /// before the end.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;

        public GroupManagementBrowsePersonMembershipCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(int personId, string typeCode, DateTime startDate, DateTime endDate)
        {
            this._personId = personId;
            this._typeCode = typeCode;
            this._startDate = startDate;
            this._endDate = endDate;

            // The private CanExecute always returns true; a failed login throws from Execute.
            if (this.CanExecute())
            {
                return Execute();
            }
            return null;
        }

        private bool CanExecute()
        {
            return true;
        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = "";
            // Other Version values skip the call.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_gm_pix_person_membership_by_typecode";
                    command.Parameters.AddWithValue("@person_id", _personId);
                    // The type code string goes through unchanged; a null value is not replaced
                    // with anything here.
                    command.Parameters.AddWithValue("@typecode", _typeCode);
                    command.Parameters.AddWithValue("@start_date", _startDate);
                    command.Parameters.AddWithValue("@end_date", _endDate);
                    command.Parameters.AddWithValue("@user_id", this.UserId); 
                    // The XML is the first column of the first row returned.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
