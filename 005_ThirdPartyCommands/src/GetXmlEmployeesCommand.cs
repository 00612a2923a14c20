/*
 * Loads employees as XML from a stored procedure, optionally as at an effective date. Both
 * ExecuteCommand overloads set the date field and then call the inherited Execute. Execute logs
 * in, opens the connection and calls CreateAndExecuteCommand, which chooses how the date parameter
 * is added according to that field, so the field has to be set before Execute runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public sealed class GetXmlEmployeesCommand : PartnerCommand
    {
        private DateTime _effectiveDate;

        public GetXmlEmployeesCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand(DateTime effectiveDate)
        {
            // The field holds the date until the next call, which replaces it.
            this._effectiveDate = effectiveDate;
            // The private CanExecute always passes; the login check inside Execute decides.
            if (this.CanExecute())
            {
                return Execute();
            }
            return null;
        }

        /// <summary>
        /// Without a date the field is set to DateTime.MinValue, which the override treats as meaning
        /// no date.
        /// </summary>
        public XmlDocument ExecuteCommand()
        {
            this._effectiveDate = DateTime.MinValue;
            // As in the other overload, only the login inside Execute can stop the call.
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
            // Only Version 1, the default, runs the procedure.
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_get_employees_tpcommand";
                    // A caller that passes DateTime.MinValue to the dated overload gets the same
                    // branch as the parameterless overload, because the test is on the value
                    // alone.
                    if (_effectiveDate == DateTime.MinValue)
                        command.Parameters.AddWithValue("@effective_date", null);
                    else
                        command.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    command.Parameters.AddWithValue("@user_id", this.UserId); 
                    // The scalar result, first column of the first row, is taken as the XML text.
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
