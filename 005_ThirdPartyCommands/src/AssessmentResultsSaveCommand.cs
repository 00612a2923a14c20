/*
 * Sends an XML string of assessment results to a stored procedure and returns the procedure's XML
 * reply as an XmlDocument, but only after the string validates against an XSD embedded in this
 * assembly. ExecuteCommand stores the string, runs the local schema check, and then calls the
 * inherited Execute. Execute logs in, opens the connection and calls back into
 * CreateAndExecuteCommand, which sends the stored string. XML that fails to parse or to validate
 * returns null without any database work.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ThirdPartyCommands
{
    public sealed class AssessmentResultsSaveCommand : PartnerCommand
    {
        /// <summary>
        /// Set by ExecuteCommand and read later by both the schema check and
        /// CreateAndExecuteCommand, so each call replaces the previous input.
        /// </summary>
        private string _xmlString;
        /// <summary>
        /// Manifest resource name used to find the schema; it has to match the embedded resource
        /// name exactly.
        /// </summary>
        private const string Results_xsd = "ThirdPartyCommands.AssessmentsResults.xsd";

        public AssessmentResultsSaveCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
            : base(server, database, windowsUser, userName, password, commandTimeOut)
        {
        }

        public XmlDocument ExecuteCommand(string xmlString)
        {
            this._xmlString = xmlString;

            // This resolves to the private schema check below, which hides the base login check;
            // the login still happens inside Execute.
            if (this.CanExecute())
            {
                return Execute();
            }
            return null;
        }

        private bool CanExecute()
        {
            // the xml must validate against the embedded schema
            bool valid = true;

            var schemas = new XmlSchemaSet();

            var thisAssembly = Assembly.GetExecutingAssembly();
            // The schema is loaded before the try block, so a failure to find or read the resource
            // reaches the caller instead of producing false.
            schemas.Add("", new XmlTextReader(new StreamReader(thisAssembly.GetManifestResourceStream(Results_xsd))));

            try
            {
                XDocument d = XDocument.Parse(_xmlString);
                
                // The handler only clears the flag, so validation runs through the whole document
                // instead of stopping at the first error; the final false means no schema
                // information is added to the tree.
                d.Validate(schemas, delegate (object o, ValidationEventArgs e)
                {
                    valid = false;
                },false);
            }
            catch (Exception)
            {

                // Malformed XML, where XDocument.Parse throws, counts as invalid.
                return false;
            }
            return valid;

        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = "";
            if (this.Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_create_update_results";
                    // The original string goes to the procedure, not the parsed document.
                    command.Parameters.AddWithValue("@xmlAssignments", _xmlString);
                    xmlString = (string)command.ExecuteScalar();
                }
            }
            var doc = new XmlDocument { InnerXml = xmlString };
            return doc;
        }
    }
}
