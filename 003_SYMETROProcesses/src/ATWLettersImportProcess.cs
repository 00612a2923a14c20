using System;
using System.Data;
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;

using SYMETRO.Entities;


namespace SYMETRO.Processes
{
	/// <summary>
	/// This is the communication layer between the letters import screen
	/// and the underlying database for the attendance module
    ///
	/// It will enable the attendance module to uplaod word processed documents
	/// in <c>ATWLettersImport</c> to a centralised DMS account
	/// </summary>
	/// <remarks>The <c>DocumentManagementImport</c> object separates the SQL layer
	/// from the application layer.  This allows for communication with other objects
	/// and other sections of the system should all SQL be replaced for object modelling
	/// </remarks>
	public sealed class ATWLettersImportProcess : ProcessBase

	{
		#region Private Variables
        // Attributes
        private ATWAttendees       attendees;
        private ATWStudentLetters  studentLetters;

		/// <summary>
		/// Number of tables returned from database procedure <c>symetro.att_pix_Import_Attendance_Letters_Populate</c>
		/// </summary>
		private const int EXPECTED_TABLE_COUNT = 2;

		// returned tables from DBMS
		private const int TABLE_ATTENDEES = 0;
        private const int TABLE_STUDENT_LETTERS = 1;
        
        // Notify Massages
        private const string MSG_FAILURE = "The Document Management Server is not working. Please ensure that it is started.";
        
        private DateTimeAttribute fromDate;
        private DateTimeAttribute toDate;

        public Document document;
		#endregion

		#region ConstructorAndLoadMethods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ATWLettersImportProcess () 
		{
            AttendanceCacheProcess.Instance.PopulateAttendanceCache();

            fromDate = new DateTimeAttribute(InformationDomainEnum.Attendance);
            toDate = new DateTimeAttribute(InformationDomainEnum.Attendance);        
		}

		/// <summary>
		/// Populates ATWLettersImportProcess object with lookup tables.
		/// </summary>
        /// <preconditions>
        /// Not null from date and to date
        /// </preconditions>
        /// <returns>Returns true if we're able to populate the student letters object</returns>
		[DatabaseCommand( "symetro.att_pix_Import_Attendance_Letters_Populate" )]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Populate()
		{
            using (IDbCommand databaseCommand = createDatabaseCommandFromAttribute())
			{
                databaseCommand.CommandType = CommandType.StoredProcedure;
                // Allows five minutes, since the date range can be wide.
                databaseCommand.CommandTimeout = 300;

                // FromDate and ToDate must hold values before this call, as the preconditions
                // state.
                addCommandParameter( databaseCommand, "@start_date", FromDate.Value);
                addCommandParameter( databaseCommand, "@end_date", ToDate.Value);


                using ( DataSet results = Cache.CurrentDatabase.RetrieveDataSet(databaseCommand) )
				{
					if (results.Tables.Count != EXPECTED_TABLE_COUNT)
					{
						throw new InvalidOperationException("Invalid number of rows returned from database");
                    }

                    // An empty attendee or letters table reports an empty range and returns false,
                    // leaving the previous attendees and letters in place.
                    if(results.Tables[TABLE_ATTENDEES].Rows.Count <= 0 || results.Tables[TABLE_STUDENT_LETTERS].Rows.Count <= 0)
                    {
                        Cache.StatusMessage("No records for the selected date range", UserMessageEventEnum.Fatal);
                        return false;
                    }

                    //create our attendee object and populate it
                    attendees = new ATWAttendees();
                    attendees.Populate(results.Tables[TABLE_ATTENDEES], ATWConstants.INFORMATION_FIELD_ID );

                    // create our student letters object and populate it
                    studentLetters = new ATWStudentLetters(ATWConstants.INFORMATION_FIELD_ID);
                    studentLetters.Populate(results.Tables[TABLE_STUDENT_LETTERS]);
				}

			}
        return true;
		}
		#endregion ConstructorAndLoadMethods
        #region Accessor Methods

        /// <summary>
        /// Attends accessor method
        /// </summary>
        public ATWAttendees Attendees
        {
            get { return attendees; }
        }

        public ATWStudentLetters StudentLetters
        {
            get { return studentLetters; }
        }

	    /// <summary>
        /// The from date
	    /// </summary>
        public DateTimeAttribute FromDate
        {
            get { return fromDate; }
            set { fromDate = value; }
        }

        /// <summary>
        /// The end date
        /// </summary>
        public DateTimeAttribute ToDate
        {
            get { return toDate; }
            set { toDate = value; }
        }


	    #endregion        
        #region Process Methods

        /// <summary>
        /// Are there any changes since last save?
        /// </summary>
        /// <returns>Returns true if there are any changes since the last save</returns>
        public bool Changed()
        {
            // Throws if Populate has not yet succeeded, because the letters are still null.
            return studentLetters.Changed();
        }

        /// <summary>
        /// Loop round all student letters objects and upload them
        /// to the document management server.
        /// </summary>
        public void UploadDocumentsToDMS()
        {

            // Each letter is uploaded and recorded on its own; one that throws stops the rest, and
            // the ones already done are not undone.
            foreach ( ATWStudentLetter studLetter in studentLetters.Value )
            {
                UpdateDocument( studLetter );
            }
        }

		/// <summary>
		/// Updates the Document Management System and creates Document database records  as necessary.
		/// </summary>
        /// <param name="studLetter">The student letter we wish to upload to the server</param>
        /// <returns>Returns true if the database loaded the XML in ok</returns>
		[DatabaseCommand("symetro.att_pix_upload_documents")]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateDocument( ATWStudentLetter studLetter )
		{
            bool result = false;
            string localFile = studLetter.LetterName;
                
            string documentsXml = UploadDocument(localFile, studLetter);

			// nothing to do therefore return.
			if( documentsXml == "")
            {
				return result;
            }

            result = true;

            // No transaction or using block is taken here, unlike the other saves; each letter's
            // record is written on its own.
            IDbCommand databaseCommand = createDatabaseCommandFromAttribute();

            databaseCommand.CommandType = CommandType.StoredProcedure;
            addCommandParameter(databaseCommand, "@documents_xml", documentsXml);
            addCommandParameter(databaseCommand, "@student_id", studLetter.PersonId);
            Database database = Cache.CurrentDatabase;
            database.ExecuteNoResult(databaseCommand);
            
            return result;
		}

		/// <summary>
		/// Uploads a Document from a local file and returns the xml of the new
		/// Document record.
		/// </summary>
		/// <param name="localFile">The local file path to be uploaded to the DMS server.</param>
		/// <param name="studLetter">The student letter the file belongs to.</param>
        /// <returns>Returns empty string if there were errors, otherwise xml string of the uploaded document object</returns>
		public string UploadDocument(string localFile, ATWStudentLetter studLetter)
		{
            bool documentUploaded = false;
            string returnFileName = "";
            string documentsXml = "";

            // get our DMS object
            DocumentServers servers = new DocumentServers();

            // the student attendee for this particular student letter
            ATWAttendee attendee = (ATWAttendee)attendees.ItemByID( studLetter.PersonId );
            if ( attendee == null )
            {
                throw new ArgumentNullException("Attendee is null");
            }


            if (servers.Ping())
            {
                // The letter name is taken as a path relative to the user's documents folder.
                documentUploaded = servers.UploadFile(
                    DocumentManagement.MySYMETRODocumentsFolder + "\\" + localFile, out returnFileName);

                if (documentUploaded)
                {
                    // Create a document object
                    document = studLetter.CreateNewDocument( studLetter.PersonId );
                    document.Summary = "Attendance Letter for " + attendee.DisplayName;
                    document.AttachmentName = returnFileName;
                    document.LastModificationDate = DateTime.Now;
                    document.LastModifiedByID = Cache.CurrentUser.UserID;

                    // serialise our document object to the database
                    DatabaseXMLParameter parameter = new DatabaseXMLParameter();

                    document.WriteXMLSaveParameter(parameter);

                    // Column names must follow the order in which WriteXMLSaveParameter appended
                    // the values.
                    documentsXml = parameter.XMLContent(Document.GetXMLColumnNames());
                }
            }

            return documentsXml;
		}

		/// <summary>
		/// Removes a Document file from the Document Management System
		/// </summary>
		/// <param name="localFile">The file to remove from the Document Management
        /// server.</param>
        /// <preconditions>DMS server must be up and running!</preconditions>
        /// <returns>Returns true if the delete was successfull</returns>
		public bool DeleteDocument(string localFile)
		{
			bool result = false;
            DocumentServers servers = new DocumentServers();

            // When the ping fails nothing is attempted and false is returned, the same as a failed
            // delete.
            if (servers.Ping())
            {
                result = servers.Delete( localFile );
            }
			return result;
		}
        

        #endregion
    }
}
