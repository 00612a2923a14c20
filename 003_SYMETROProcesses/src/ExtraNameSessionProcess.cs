/*
 * Loads the extra names for sessions in a date range and scope, holds them, and deletes the ones
 * marked as checked. The collection field is null until PopulateExtraNames has run, so that call
 * must come before Changed, Delete or reading the ATWExtraNames property. Delete gathers every
 * checked name into one XML document and sends it in a single command inside a database
 * transaction. Each new instance adds two attendance-year exception types to the list registered
 * with DatabaseException.
 */
using System;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Xml;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
    public sealed class ExtraNameSessionProcess : AbstractProcess
    {
        /// <summary>
        /// Stays null until the first successful PopulateExtraNames, and each later load replaces
        /// it.
        /// </summary>
        private ATWExtraNames atwExtraNames;
        private const string LOAD_EXTRA_NAMES = "symetro.att_pix_load_extra_names";        
        private const string DELETE_EXTRA_NAMES = "symetro.att_pix_delete_extra_names";
        /// <summary>
        /// Position of the extra-names table in the load result.
        /// </summary>
        private const int TABLE_EXTRA_NAMES = 0;

        /// <summary>
        /// Registered all exceptions relative to this :
        /// 1. Attendance Year Not Found Exception        
        /// 2. AttendanceYearOutofBoundsException
	    /// </summary>
	    public ExtraNameSessionProcess()  
        {
            DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearNotFoundException));
            DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearOutofBoundsException));
        }
      
        /// <summary>
        /// <see cref="ATWExtraNames"/>
        /// </summary>
        public ATWExtraNames ATWExtraNames
        {
            get
            {
                return atwExtraNames;
            }
        }

        /// <summary>
        /// Check if <see cref="ATWExtraNames"/> has changed
        /// </summary>
        /// <returns>true : Changed, false : Unchanged</returns>
        public bool Changed()
        {
            return atwExtraNames.Changed();
        }

        /// <summary>
        /// Get Extra Names within range date. Corresponding to <see cref="ATWExtraNames"/>        
        /// </summary>
        /// <param name="dras"><see cref="DateRangeAndScope"/></param>
        [DatabaseCommand(LOAD_EXTRA_NAMES)]
        public void PopulateExtraNames(DateRangeAndScope dras) 
        {
            // Error text is looked up in the AttendanceProcesses resources of this assembly.
            ResourceManager rm = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());          
                        
            string errorMessage = "";

            using (IDbCommand command = createDatabaseCommandFromAttribute()) 
            {
                command.CommandType = CommandType.StoredProcedure;
                // Only the scope is sent, with no @lessons parameter, unlike
                // ExtraNameLessonProcess, which calls the same procedure.
                addCommandParameter(command, "@scope_xml", dras.ToXML().OuterXml);
                                               
                DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command);

                // A result with no tables throws InvalidOperationException with the TABLE_COUNT
                // resource text before the field is touched, so the earlier list survives.
                if (ds.Tables.Count < 1) 
                {
                    errorMessage = rm.GetString("TABLE_COUNT");
                    throw new InvalidOperationException(errorMessage);
                }
                                
                // Replacing the collection discards checks made on the previous list.
                atwExtraNames = new ATWExtraNames();
                atwExtraNames.Populate(ds.Tables[TABLE_EXTRA_NAMES], InformationDomainEnum.Attendance);
            }
        }

        /// <summary>
        /// Delete all selected extra names for session.
        /// Also pass changes to database        
        /// </summary>
        /// <returns>true : Succeed, false : Failed</returns>
        public bool Delete()
        {           
            bool result = false;

            // The root element is data, and each checked name adds one child built by its ToXml.
            SYMETROXmlDocument xmlExtraNames = new SYMETROXmlDocument();
            XmlNode nodeData = xmlExtraNames.CreateElement("data");
            xmlExtraNames.AppendChild(nodeData);

            foreach (ATWExtraName atwExtraName in atwExtraNames) 
            {
                if (atwExtraName.IsCheckedAttribute.Value) 
                {                   
                    xmlExtraNames.DocumentElement.AppendChild(atwExtraName.ToXml(xmlExtraNames));                    
                }
            }
            
            using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase)) 
            {
                // With nothing checked, the delete call is skipped, but the transaction is still
                // committed and Delete returns true.
                if (xmlExtraNames.DocumentElement != null && xmlExtraNames.DocumentElement.ChildNodes.Count > 0)
                {
                    deleteExtraNames(xmlExtraNames);
                }
                
                transaction.Commit();
                // Reached only when Commit does not throw, so false is never returned and errors
                // come back as exceptions.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The whole document goes to the procedure as one string in a single call.
        /// </summary>
        [DatabaseCommand(DELETE_EXTRA_NAMES)]
        private void deleteExtraNames(SYMETROXmlDocument xmlExtraNames)
        {            
            using (IDbCommand command = createDatabaseCommandFromAttribute()) 
            {
                command.CommandType = CommandType.StoredProcedure;
                addCommandParameter(command, "@ExtraNamesXML", xmlExtraNames.OuterXml);
                Cache.CurrentDatabase.ExecuteNoResult(command);
            }
        }	
	}
}
