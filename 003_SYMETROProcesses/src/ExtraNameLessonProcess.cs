/*
 * Loads the extra names for lessons in a date range and scope, holds them, and deletes the ones
 * marked as checked. PopulateExtraNames must run before Changed, Delete or the ATWExtraNames
 * property is used, because the collection field stays null until then. Delete gathers every
 * checked name into one XML document and sends it in a single call inside a database transaction.
 * Each new instance adds two attendance-year exception types to the list registered with
 * DatabaseException.
 */
using System;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Xml;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	// Retrieve/Delete extra names for lesson
	public sealed class ExtraNameLessonProcess : AbstractProcess
	{
        /// <summary>
        /// Null until PopulateExtraNames runs, and each later load swaps in a new collection.
        /// </summary>
        private ATWExtraNames atwExtraNames;      
        private const string LOAD_EXTRA_NAMES = "symetro.att_pix_load_extra_names";        
        private const string DELETE_EXTRA_NAMES = "symetro.att_pix_delete_extra_names";
        /// <summary>
        /// Index of the table that holds the extra names in the load result.
        /// </summary>
        private const int TABLE_EXTRA_NAMES = 0;
               
        /// <summary>
        /// Registered all exceptions relative to this :
        /// 1. Attendance Year Not Found Exception        
        /// 2. AttendanceYearOutofBoundsException
	    /// </summary>
	    public ExtraNameLessonProcess()  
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
        /// Get Extra Names for lesson. Corresponding to <see cref="ATWExtraNames"/>        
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
                // @lessons is sent as 1 here, while the session process calls the same procedure
                // without it.
                addCommandParameter(command, "@lessons", 1);
                addCommandParameter(command, "@scope_xml", dras.ToXML().OuterXml);
                                               
                DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command);

                // With no tables in the result, the TABLE_COUNT resource text is thrown as
                // InvalidOperationException, and the names loaded earlier stay in place.
                if (ds.Tables.Count < 1)
                {
                    errorMessage = rm.GetString("TABLE_COUNT");
                    throw new InvalidOperationException(errorMessage);
                }
                
                // A new collection replaces the old one, so checks made on the earlier list are
                // dropped.
                atwExtraNames = new ATWExtraNames();                
                atwExtraNames.Populate(ds.Tables[TABLE_EXTRA_NAMES], InformationDomainEnum.Attendance);
            }          
        }
        
        /// <summary>
        /// Delete all selected extra names for lesson.
        /// Also pass changes to database        
        /// </summary>
        /// <returns>true : Succeed, false : Failed</returns>
        public bool Delete() 
        {           
            bool result = false;

            // Builds a document whose root element is data, with one child per checked name as
            // produced by ToXml.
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
                // When nothing is checked no command runs, yet the empty transaction is still
                // committed and true is returned.
                if (xmlExtraNames.DocumentElement != null && xmlExtraNames.DocumentElement.ChildNodes.Count > 0)
                {
                    deleteExtraNames(xmlExtraNames);
                }
                
                transaction.Commit();
                // Set only after Commit; an exception from the delete or the commit leaves the
                // block first, so failure reaches the caller as an exception.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sends the whole document as one string parameter, so all checked names go to the
        /// procedure in a single call.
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
