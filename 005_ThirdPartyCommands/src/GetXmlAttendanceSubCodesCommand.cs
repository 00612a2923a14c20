/*
 * Loads attendance sub-codes as XML from a stored procedure called with the logged-in user's id.
 * ExecuteCommand calls the inherited Execute for the login, the connection and the application
 * role, and Execute then calls the override below. When an error message names this procedure, the
 * override throws a NotImplementedException that names a different procedure; other errors go on
 * to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    public class GetXmlAttendanceSubCodesCommand : PartnerCommand
    {

        public GetXmlAttendanceSubCodesCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {

        }

        public XmlDocument ExecuteCommand()
        {
            // Always true here; a failed login throws from Execute.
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
                // The procedure runs only when Version is 1.
                if (this.Version == 1)
                {
                    // call the actual stored procedure as defined in the documentation
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandType = CommandType.StoredProcedure;

                        command.CommandText = "symetro.tpa_pix_att_Attendance_SubCodes_load";
                        command.Parameters.AddWithValue("@user_id", this.UserId); 
                        // The cast expects the first column of the first row to be the XML string.
                        xmlString = (string)command.ExecuteScalar();
                    }
                }
                var doc = new XmlDocument { InnerXml = xmlString };
                return doc;
            }
            catch (Exception ex)
            {
                // The match is by substring of the message, so any error that mentions this
                // procedure name takes this branch, whatever its cause.
                if (ex.Message.Contains("tpa_pix_att_Attendance_SubCodes_load"))
                    throw new NotImplementedException("Please change the code to use symetro.tpa_pix_att_Attendance_SubCodes_loadV3");
                // Exceptions that don't match are thrown again.
                throw ex;
            }
        }
    }
}
