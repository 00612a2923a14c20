/*
 * Retrieves an XML export by executing symetro.GetXML_pix_exam_pi_a_as_combined_qans with one
 * effective date and the inherited UserId, then parsing the text result into an XmlDocument.
 * ExecuteCommand saves the date in _effectiveDate before calling the inherited Execute, and the
 * overridden CreateAndExecuteCommand reads that field when it adds the parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    /// <summary>
    /// Partner Equivalent to:: [symetro].[GetXML_pix_exam_pi_a_as_combined_qans]
    /// Description:         Export SYMETRO exam results for FE and HE.
    /// </summary>

    public sealed class Exam_pi_a_as_combined_qans : PartnerCommand
    {
        /// <summary>
        /// Shared between ExecuteCommand, which sets it, and CreateAndExecuteCommand, which reads
        /// it, so it must be set before Execute.
        /// </summary>
        private DateTime _effectiveDate;

        public Exam_pi_a_as_combined_qans(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeout = 0)
            : base(server, database, windowsUser, userName, password, commandTimeout)
        { }

        public XmlDocument ExecuteCommand(DateTime effectiveDate)
        {
            _effectiveDate = effectiveDate;
            if (CanExecute()) return Execute();
            return null;
        }

        private bool CanExecute()
        {
            return true;
        }
        override public XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xml = ""; 
            if (Version == 1)
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "symetro.GetXML_pix_exam_pi_a_as_combined_qans";
                    
                    cmd.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    cmd.Parameters.AddWithValue("@user_id", UserId);

                    // If the procedure yields NULL, ExecuteScalar returns DBNull, and casting that
                    // to string throws InvalidCastException.
                    xml = (string)cmd.ExecuteScalar();
                }
            }

            var doc = new XmlDocument { InnerXml = xml };
            return doc;
        } 
    }
}
