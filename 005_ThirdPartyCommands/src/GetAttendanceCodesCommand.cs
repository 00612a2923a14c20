/*
 * Loads attendance codes as XML from a stored procedure that takes only the logged-in user's id.
 * ExecuteCommand calls the inherited Execute, which logs in, opens the connection and calls
 * CreateAndExecuteCommand. Errors whose message names the procedure are turned into a
 * NotImplementedException that names another procedure, and every other exception is passed on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public class GetAttendanceCodesCommand : PartnerCommand
    {

        public GetAttendanceCodesCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand()
        {
            // The private CanExecute always returns true, so the login inside Execute is the only
            // check.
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
            try
            {
                var xmlString = "";
                // Other Version values skip the call.
                if (this.Version == 1)
                {
                    // call the actual stored procedure as defined in the documentation
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "symetro.tpa_pix_att_AttendanceCodes_V2_load";
                        command.Parameters.AddWithValue("@user_id", this.UserId); 
                        // The scalar result, first column of the first row, is cast to string as
                        // the XML text.
                        xmlString = (string)command.ExecuteScalar();
                    }
                }
                var doc = new XmlDocument { InnerXml = xmlString };
                return doc;
            }
            catch (Exception ex)
            {
                // The test is on the message text, so any failure whose message contains the
                // procedure name, a missing procedure for example, is replaced here.
                if(ex.Message.Contains("tpa_pix_att_AttendanceCodes_V2_load"))
                    throw new NotImplementedException("Please change the code to use symetro.tpa_pix_att_AttendanceCodes_V3_load");
                // Errors that don't mention the procedure name are thrown again.
                throw ex;
            }

        }
    }
}
