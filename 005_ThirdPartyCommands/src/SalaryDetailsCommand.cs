/*
 * Loads salary details as at an effective date from a stored procedure, along with the logged-in
 * user's id, and returns the reply as XML. ExecuteCommand stores the date and calls the inherited
 * Execute, which logs in, opens the connection and calls CreateAndExecuteCommand to send it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class SalaryDetailsCommand : PartnerCommand
    {
        private DateTime _effectiveDate;

        public SalaryDetailsCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeout = 0)
            : base(server, database, windowsUser, userName, password, commandTimeout)
        {
            
        }

        public XmlDocument ExecuteCommand(DateTime effectiveDate)
        {
            this._effectiveDate = effectiveDate;
            // The private CanExecute always passes, so only the login inside Execute can stop the
            // call.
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
            // Only Version 1 runs the procedure.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_get_salaryInformation";
                    // Unlike the employees command, DateTime.MinValue gets no special case here;
                    // the date goes through as given.
                    command.Parameters.AddWithValue("@effective_date", _effectiveDate);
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
