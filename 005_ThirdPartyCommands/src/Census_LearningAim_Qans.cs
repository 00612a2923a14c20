/*
 * Runs the stored procedure symetro.GetXML_pix_census_learningAims_qans for one effective date and
 * returns its single text result parsed as an XmlDocument. ExecuteCommand stores the date on the
 * instance and calls the inherited Execute. The CreateAndExecuteCommand override then reads that
 * stored date, sends it with the inherited UserId as parameters, and loads the returned string
 * into a new document.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    /// <summary>
    /// Partner Equivalent to:: [symetro].[GetXML_pix_census_learningAims_qans]
    /// Description:         Export SYMETRO program English & Maths results for FE and HE and QAN and CAN numbers.
    /// </summary>

    public sealed class Census_LearningAim_Qans : PartnerCommand
    {
        /// <summary>
        /// Written by ExecuteCommand and read back by CreateAndExecuteCommand, so it has to be
        /// assigned before Execute is called.
        /// </summary>
        private DateTime _effectiveDate;

        public Census_LearningAim_Qans(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeout = 0)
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
            // Any Version other than 1 skips the call and leaves xml as an empty string, which the
            // XmlDocument initializer rejects with an XmlException.
            if (Version == 1)
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "symetro.GetXML_pix_census_learningAims_qans";
                    
                    cmd.Parameters.AddWithValue("@effective_date", _effectiveDate);
                    cmd.Parameters.AddWithValue("@user_id", UserId);

                    xml = (string)cmd.ExecuteScalar();
                }
            }

            var doc = new XmlDocument { InnerXml = xml };
            return doc;
        } 
    }
}
