/*
 * Reads OMR attendance sheets, saves their marks through stored procedures and turns the results
 * into ADO error recordsets. The constructor fills the attendance cache and then loads the
 * registration organisation, the week start day and the composite weekly pattern for the current
 * week. ReadSheet stores the date range and sessions and then calls ReadSheets.
 * omrReader_OnProcessSheet takes each sheet's data and sends it to ReadAbsSheet or ReadRegSheet
 * according to OMRFormType. Those methods call a save procedure, keep the returned error lists in
 * fields, and rebuild rsErrors with one message per row. Extra marks are kept in one extraMarks
 * object for the object's life, and SaveExtraMarks writes them as XML inside a transaction.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using ADODB;
using CESDBInterface;
using CESOMRUI;
using DayOfWeek = System.DayOfWeek;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// OMR Marks Reader Process.
	/// Processes the selected image (giving the start date, session, end date and session)
	/// and checks the input data against the current session codes.
	/// 
	/// The database is updated with the new marks for the pupils. The CMF is updated if the 
	/// class records has to be updated (session code more restictive). Error messages are provided for;
	///		Missing marks
	///		Extra fullnames
	///		More than one reason for absence
	///		Conflicting marks
	/// Where a pupil missed registration but is seen on the following session (in which case there may
	/// be a conflict) or already marked present then messages are provided.
	/// The process handles both Registration and Weekly Average Sheets. The output differs depending on 
	/// the sheet being processed.
	/// </summary>
	public sealed partial class ReadOMRProcess : AbstractProcess
	{
		#region constants

		/// <summary>
		/// Positions in the weekly pattern string read by SaturdayOrSundayInUse. Each PM index is
		/// its AM index plus 7 (6→13, 0→7), and Sunday sits at 0, as in System.DayOfWeek.
		/// </summary>
		private const int iSaturdayAM = 6;
		private const int iSaturdayPM = 13;
		private const int iSundayAM = 0;
		private const int iSundayPM = 7;
		/// <summary>
		/// The sheet grid is 40 rows by 10 columns, 400 mark positions in all, which ReadRegSheet
		/// reorders.
		/// </summary>
		private const int MaxRows = 40;
		private const int MaxCols = 10;

		/// <summary>
		/// Result-set positions returned by the registration save procedure. ProcessAbsenceSheet
		/// reuses the first three indexes for different lists and reads its archive flag from table
		/// 3.
		/// </summary>
		private const int TABLE_MISSING = 0;
		private const int TABLE_CONFLICTING = 1;
		private const int TABLE_EXTRA = 2;
		private const int TABLE_ALREADYPRESENT = 3;
		private const int TABLE_ERRORS = 4;
		private const int TABLE_ARCHIVE_ERROR = 5;

		/// <summary>
		/// Message templates. The copy methods fill their numbered placeholders with string.Format,
		/// for example failMissingMark with a full name and a session date.
		/// </summary>
		private const string failUnableToProcessSheet = "Unable to Process Sheet: ";
		private const string failWrongSheet = "This sheet does not include the selected session(s)";
		private const string failExtraMark = "Extra Mark on Line {0} {1}";
		private const string failMissingMark = "Missing Mark for {0} {1}";
		private const string failConflictingMark = "Conflicting mark for {0}\t{1} Old mark {2}\tNew mark {3} recorded";
		private const string failConflictingMarkCMF = "Conflicting mark for {0} {1} Old mark {2} New mark {3} saved to CMF";
		private const string failAlreadyMarkedPresent = "Conflicting mark for {0} {1} Old Mark {2} New Mark {3} ignored";
		private const string failAttendanceNotRequired = "Conflicting mark for {0}  {1}  Old Mark {2}   New Mark {3} ignored. Attendance not required";
		private const string failMoreThanOneReason = "More than one reason for {0} {1} {2}";
		private const string ARCHIVED_ATTENDANCE_YEARS_MSG = "The date you have selected lies in an archived attendance year.";

		#endregion

		#region Declarations

		/// <summary>
		/// Loaded for the week in which the object is built. SaturdayOrSundayInUse reads it, so
		/// SetFormType depends on it.
		/// </summary>
		private CompositeWeeklyPattern weeklyPattern;
		public OMRFormTypeEnum OMRFormType;
		/// <summary>
		/// "RR" holds only until GetRegistrationOrganisation overwrites it from the database during
		/// construction.
		/// </summary>
		public string RegOrganisation = "RR";

		/// <summary>
		/// Range and sessions sent to the registration save procedure. ReadSheet overwrites them,
		/// and ReadRegSheet drops their time parts.
		/// </summary>
		private DateTime startDate = System.DateTime.Now.Date;
		private DateTime endDate = System.DateTime.Now.Date;
		private string startSession = "AM";
		private string endSession = "PM";

		/// <summary>
		/// Set by GetWeekStartDay and used by GetWeekBeginningDate.
		/// </summary>
		private DayOfWeek startDayOfWeek;

		private int applicationHandle;

		private CESOMRReadClass omrReader;

		private IConnectionInfo connectionInfo;

		/// <summary>
		/// Each process call replaces these lists, and the copy methods read them. missingMarks is
		/// filled only for registration sheets and moreThanOneReason only for absence sheets, so
		/// each copy method must follow the matching process call.
		/// </summary>
		private OMRLogErrors missingMarks;
		private OMRLogErrors conflictingMarks;
		private OMRLogErrors alreadyPresentMarks;
		private OMRExtraMarks extraMarks;
		private OMRLogErrors moreThanOneReason;
		/// <summary>
		/// Set by omrReader_OnProcessSheet for the sheet in hand; copyExtraNameErrors filters extra
		/// marks by it.
		/// </summary>
		private int	sheetID;
		private bool archiveError;
		#endregion

		#region Construction and Finalisation
		/// <summary>
		/// Throws ProcessUnavailableException when the cache reports the process unavailable. The
		/// week start day must be loaded before the weekly pattern, because
		/// GetCompositeWeeklyPattern works out the week's first date from startDayOfWeek.
		/// </summary>
		public ReadOMRProcess()
		{
			if (!Cache.ProcessAvailable(typeof(ReadOMRProcess).Name))
			{
				throw new ProcessUnavailableException("ReadOMRProcess is not available");
			}

			AttendanceCacheProcess.Instance.PopulateAttendanceCache();			
			GetRegistrationOrganisation();
			GetWeekStartDay(System.DateTime.Now);
			GetCompositeWeeklyPattern(System.DateTime.Now.Date);
			// Created once and kept. The other error lists are instead recreated by every process
			// call.
			extraMarks = new OMRExtraMarks(InformationDomainEnum.PupilAttendanceDomain);
		}
		#endregion
		#region properties

		public OMRExtraMarks ExtraMarks
		{
			get { return extraMarks; }
		}
		#endregion
		
		#region data access methods

		[DatabaseCommand("symetro.att_pix_setup_registration_organisation_load")]
		public void GetRegistrationOrganisation()
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{

				command.CommandType = CommandType.StoredProcedure;
				using (DataSet dsRegOrg = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// Takes the first row of the first table; an empty result makes the Rows[0]
					// lookup throw.
					this.RegOrganisation = dsRegOrg.Tables [ 0 ].Rows [ 0 ] [ "RegistrationOrganisation" ].ToString();
				}
			}
		}

		[DatabaseCommand("symetro.att_pix_fetch_composite_week_pattern")]
		public void GetCompositeWeeklyPattern( DateTime dDate )
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{

				command.CommandType = CommandType.StoredProcedure;
				// Sends the first day of the week containing dDate. For example, with Monday as
				// start day, a Thursday yields the Monday three days earlier.
				addCommandParameter(command, "@wk_begin_date", GetWeekBeginningDate( dDate ));

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					// Only a missing table is rejected; an empty table is passed on to
					// CompositeWeeklyPattern as it is.
					if( ds.Tables.Count < 1 )
					{
						throw new InvalidOperationException("No weekly pattern information returned.");
					}

					weeklyPattern = new CompositeWeeklyPattern(ds.Tables[0], InformationDomainEnum.PupilAttendanceDomain);
				}
			}
		}

		[DatabaseCommand("symetro.att_pix_load_start_day_of_week")]
		public void GetWeekStartDay( DateTime dDate )
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{

				command.CommandType = CommandType.StoredProcedure;
				addCommandParameter(command, "@effective_date", dDate);

				
				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					//	Check that there is valid data in the data set
					if (ds.Tables [ 0 ].Rows.Count > 0)
					{
						// start_dow is read through its string form and cast to DayOfWeek, so 0
						// means Sunday and 1 Monday. When no row comes back, Monday is used.
						int day = Convert.ToInt32(ds.Tables [ 0 ].Rows [ 0 ] [ "start_dow" ].ToString());
						this.startDayOfWeek = ( DayOfWeek ) day;
					}
					else
					{
						this.startDayOfWeek = System.DayOfWeek.Monday;
					}
				}
			}
		}

		/// <summary>
		/// Sends the reordered 400-character marks, the date and session range and the current
		/// user's ID. It fills the lists from the result tables by their TABLE_ positions and
		/// returns the first error text, or "" when the errors table is empty.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_OMR_SaveRegistrationSheetMarks")]
		public string ProcessRegistrationSheet(
			Int32 iSheetID,
			System.DateTime dStartDate, 
			string sStartSession, 
			System.DateTime dEndDate, 
			string sEndSession,
			string sMarks)
		{
			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				addCommandParameter(command, "@omrsheetid", iSheetID);
				addCommandParameter(command, "@startdate", dStartDate);
				addCommandParameter(command, "@startsession", sStartSession);
				addCommandParameter(command, "@enddate", dEndDate);
				addCommandParameter(command, "@endsession", sEndSession);
				addCommandParameter(command, "@sheetmarks", sMarks);
				addCommandParameter(command, "@UserID", Cache.CurrentUser.UserID);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					missingMarks = new OMRLogErrors();
					missingMarks.Populate(ds.Tables[TABLE_MISSING], InformationDomainEnum.PupilAttendanceDomain);

					conflictingMarks = new OMRLogErrors();
					conflictingMarks.Populate(ds.Tables[TABLE_CONFLICTING], InformationDomainEnum.PupilAttendanceDomain);

					extraMarks.Populate(ds.Tables[TABLE_EXTRA], InformationDomainEnum.PupilAttendanceDomain);

					alreadyPresentMarks = new OMRLogErrors();
					alreadyPresentMarks.Populate(ds.Tables[TABLE_ALREADYPRESENT], InformationDomainEnum.PupilAttendanceDomain);

					// Table 5 must contain a row; its archive_error value becomes the flag that
					// copyArchivedYearsErrors checks.
					archiveError = Convert.ToBoolean(ds.Tables[TABLE_ARCHIVE_ERROR].Rows[0]["archive_error"]);

					// The lists above have already been replaced when a procedure error is
					// returned here.
					if (ds.Tables[TABLE_ERRORS].Rows.Count > 0)
					{
						return ds.Tables[TABLE_ERRORS].Rows[0]["error"].ToString();
					}
				}
			}

			return "";
		}

		/// <summary>
		/// The result order differs from the registration procedure: table 0 holds conflicting
		/// marks, 1 more-than-one-reason, 2 already-present and 3 the archive flag. It returns true
		/// once these are read; an exception from the database call propagates instead.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_OMR_SaveAbsenceSheetMarks")]
		public bool ProcessAbsenceSheet(
			Int32 iSheetID,
			string sMarks)
		{
			bool bReturn = false;

			using (IDbCommand command = createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				addCommandParameter(command, "@omrsheetid", iSheetID);
				addCommandParameter(command, "@sheetmarks", sMarks);

				using (DataSet ds = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					conflictingMarks = new OMRLogErrors();
					conflictingMarks.Populate(ds.Tables[TABLE_MISSING], InformationDomainEnum.PupilAttendanceDomain);

					moreThanOneReason = new OMRLogErrors();
					moreThanOneReason.Populate(ds.Tables[TABLE_CONFLICTING], InformationDomainEnum.PupilAttendanceDomain);

					alreadyPresentMarks = new OMRLogErrors();
					alreadyPresentMarks.Populate(ds.Tables[TABLE_EXTRA], InformationDomainEnum.PupilAttendanceDomain);

					archiveError = Convert.ToBoolean(ds.Tables[3].Rows[0]["archive_error"]);
					bReturn = true;
				}
			}
			return bReturn;
		}

		[DatabaseCommand("symetro.att_pix_OMR_SaveExtraMarks")]
		public void SaveExtraMarks()
		{
			// Commit runs only after the command completes, so an exception from ExecuteNoResult
			// skips it while the transaction is disposed.
			using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				using (IDbCommand command = createDatabaseCommandFromAttribute())
				{
					command.CommandType = CommandType.StoredProcedure;
					// Sends every entry held in extraMarks as one XML parameter.
					addCommandParameter(command, "@extraMarksXML", extraMarks.ToXML());
					Cache.CurrentDatabase.ExecuteNoResult(command);
				}
				transaction.Commit();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Records sheetID before dispatching so that copyExtraNameErrors can filter by it. The
		/// four weekly attendance form types take the absence path; every other type takes the
		/// registration path.
		/// </summary>
		private void omrReader_OnProcessSheet(
			Int32 iSheetID, 
			string sData,
			ref ADODB.Recordset rsErrors)
		{
			sheetID = iSheetID;

			if (OMRFormType == OMRFormTypeEnum.WeeklyAttendanceSingleSession ||
				OMRFormType == OMRFormTypeEnum.WeeklyAttendanceMultiSession ||
				OMRFormType == OMRFormTypeEnum.MedicalWeeklyAttendanceSingleSession ||
				OMRFormType == OMRFormTypeEnum.MedicalWeeklyAttendanceMultiSession)
				ReadAbsSheet(iSheetID, sData, ref rsErrors);
			else
				ReadRegSheet(iSheetID, sData, ref rsErrors);
		}

		/// <summary>
		/// Reads weeklyPattern, which is loaded for the week of construction, so the choice follows
		/// that week's pattern and not the dates passed to ReadSheet.
		/// </summary>
		public void  SetFormType()
		{
			//special case for the RR registration organisation when no
            //Saturday or Sunday sessions are in use
            if (RegOrganisation == "RR" && !SaturdayOrSundayInUse())
                this.OMRFormType = OMRFormTypeEnum.UnknownSheetFormat;
            else
                this.OMRFormType = OMRFormTypeEnum.RegistrationMultiSession;
		}

		public void ReadSheet(
			int handle,
			DateTime startDate, 
			DateTime endDate,
			string startSession, 
			string endSession)
		{

			// These fields must be set before ReadSheets, because the sheet handlers read the
			// range and sessions from them.
			this.applicationHandle = handle;
			this.startDate = startDate;
			this.endDate = endDate;
			this.startSession = startSession;
			this.endSession = endSession;

			this.ReadSheets();
		}

		private void ReadAbsSheet(
			int iSheetID, 
			string sData,
			ref Recordset rsErrors)
		{
			// Only the first 400 characters are passed on, in the reader's order and without
			// reordering; input shorter than 400 characters makes Substring throw.
			string sDataSubstring = sData.Substring(0,400);

			// A fresh recordset replaces whatever rsErrors held, so it carries only this sheet's
			// messages.
			createErrorsRecordSet(ref rsErrors);

			if (ProcessAbsenceSheet(iSheetID, sDataSubstring))
			{
				copyConflictingMarkErrors(ref rsErrors);
				copyAlreadyMarkedPresentErrors(ref rsErrors);
				copyMoreThanOneReasonErrors(ref rsErrors);
				copyArchivedYearsErrors(ref rsErrors);
			}
			else
			{
				// Index 2 is the description field appended by createErrorsRecordSet.
				Fields flds = rsErrors.Fields;
				rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				if (flds.Count >= 2)
					flds[2].Value = failUnableToProcessSheet;
			}
		}

		private void ReadRegSheet(
			int iSheetID, 
			string sData,
			ref Recordset rsErrors)
		{
			string sError = "";

			//	Only use an aray of 400 boolean values
			string sDataSubstring = sData.Substring(0,400);
			string sTempString = "";

			//	The omr reader has given positional data as 10 columns of 40
			//	This must be changed to the full 400 character flag return
			for(int iRow=0; iRow<MaxRows; iRow++)
			{
				for(int iCol=0; iCol<MaxCols; iCol++)
				{
					// Output position iRow*10+iCol takes input position iRow+iCol*40. For example,
					// output 1 comes from input 40 and output 10 from input 1, so each row's ten
					// column flags end up side by side.
					sTempString = sTempString + sDataSubstring.Substring(( iRow + (iCol * MaxRows)),1);
				}
			}

			sDataSubstring = sTempString;

			// Time parts are removed so the procedure receives whole dates.
			startDate = startDate.Date;
			endDate = endDate.Date;

			sError = ProcessRegistrationSheet(
				iSheetID,
				startDate,
				startSession,
				endDate,
				endSession,
				sDataSubstring);

			createErrorsRecordSet(ref rsErrors);

			// An empty result means the sheet was saved. Messages are then added in the order
			// missing, conflicting, already present, extra marks, archive.
			if (sError == "")
            {
				copyMissingMarkErrors(ref rsErrors);
				copyConflictingMarkErrors(ref rsErrors);
				copyAlreadyMarkedPresentErrors(ref rsErrors);
				copyExtraNameErrors(ref rsErrors);
				copyArchivedYearsErrors(ref rsErrors);
            }
            else
            {
                // Left-pads the sheet ID with zeros to six digits: 42 becomes "0000042", whose
                // last six characters are "000042".
                string sSheetNo = "00000" + iSheetID.ToString();
				sSheetNo = sSheetNo.Substring(sSheetNo.Length - 6, 6);
				
                Fields flds = rsErrors.Fields;
                // The procedure's "Wrong sheet" text is replaced by failWrongSheet; any other text
                // is appended after failUnableToProcessSheet.
                if (sError == "Wrong sheet")
                {
                    rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    if (flds.Count >= 2)
                        flds[2].Value = "Sheet No " + sSheetNo + " " + failWrongSheet;
                }
                else
                {
                    rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    if (flds.Count >= 2)
                        flds[2].Value = "Sheet No " + sSheetNo + " " + failUnableToProcessSheet + sError;
                }
            }

		}

		private void createErrorsRecordSet(ref Recordset rsErrors)
		{
			//Create empty record set 
			//In Code because a resource file cannot be used as
			//ado error object cannot be found
			Recordset rs = new Recordset();
			// A client-side cursor and a static, optimistic open with no source let AddNew build
			// rows in memory. The fields are appended in order, so index 0 is error_code, 1 system
			// and 2 description, which is the only field the copy methods write.
			rs.CursorLocation = CursorLocationEnum.adUseClient;
			Fields flds = rs.Fields;
			flds.Append("error_code", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("system", DataTypeEnum.adVarChar, 255, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("description", DataTypeEnum.adVarChar, 255, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("level", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("id", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("parent_id", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("key", DataTypeEnum.adVarChar, 255, FieldAttributeEnum.adFldIsNullable, null);
			flds.Append("tag", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			rs.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value,
				CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);
			rsErrors = rs;
		}

		private void copyMissingMarkErrors(ref Recordset rsErrors)
		{
			// Each message is indented by three spaces and names the pupil's full name and the
			// session date.
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			if (missingMarks.Count > 0)
			{
				foreach (OMRLogError missingMark in missingMarks)
				{
					rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
					if (flds.Count >= 2)
						flds[2].Value = sIndent + string.Format(failMissingMark, missingMark.Fullname, missingMark.SessionDate);
				}
			}
		}
		private void copyArchivedYearsErrors(ref Recordset rsErrors)
		{
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			// At most one archive message per sheet, added whenever the last process call set the
			// flag.
			if (archiveError)
			{
				rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				flds[2].Value = sIndent + ARCHIVED_ATTENDANCE_YEARS_MSG;
			}
		}

		private void copyConflictingMarkErrors(ref Recordset rsErrors)
		{
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			if (conflictingMarks.Count > 0)
			{
				foreach (OMRLogError conflictingMark in conflictingMarks)
				{
					rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
					// AllowAutomaticResolution only changes the wording between recorded and saved
					// to CMF. The old mark is shown through MarkCode and the new mark as returned.
					if (flds.Count >= 2)
						if (AttendanceCache.Instance.AtwOMRSetup.AllowAutomaticResolution)
							flds[2].Value = sIndent + string.Format(failConflictingMark, conflictingMark.Fullname, conflictingMark.SessionDate,
								MarkCode(conflictingMark.CurrentMark), conflictingMark.NewMark);
						else
							flds[2].Value = sIndent + string.Format(failConflictingMarkCMF, conflictingMark.Fullname, conflictingMark.SessionDate,
								MarkCode(conflictingMark.CurrentMark), conflictingMark.NewMark);
				}
			}
		}
		
		private void copyAlreadyMarkedPresentErrors(ref Recordset rsErrors)
		{
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			if (alreadyPresentMarks.Count > 0)
			{
				foreach (OMRLogError alreadyPresentMark in alreadyPresentMarks)
				{
					rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
					// A current mark of "!" gets the attendance-not-required wording; both
					// templates report the new mark as ignored.
					if (flds.Count >= 2)
						if (alreadyPresentMark.CurrentMark == "!")
							flds[2].Value = sIndent + string.Format(failAttendanceNotRequired, alreadyPresentMark.Fullname, alreadyPresentMark.SessionDate,
								MarkCode(alreadyPresentMark.CurrentMark), alreadyPresentMark.NewMark);
						else
							flds[2].Value = sIndent + string.Format(failAlreadyMarkedPresent, alreadyPresentMark.Fullname, alreadyPresentMark.SessionDate,					
								MarkCode(alreadyPresentMark.CurrentMark), alreadyPresentMark.NewMark);
				}
			}
		}
		private void copyMoreThanOneReasonErrors(ref Recordset rsErrors)
		{
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			if (moreThanOneReason.Count > 0)
			{
				foreach (OMRLogError thisMoreThanOneReason in moreThanOneReason)
				{
					rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
					// This message also carries the pupil's Adno before the full name.
					if (flds.Count >= 2)
						flds[2].Value = sIndent + string.Format(failMoreThanOneReason, thisMoreThanOneReason.Adno, thisMoreThanOneReason.Fullname, thisMoreThanOneReason.SessionDate);
				}
			}
		}
		private void copyExtraNameErrors(ref Recordset rsErrors)
		{
			string sIndent = "   ";
			Fields flds = rsErrors.Fields;
			if (extraMarks.Value.Count > 0)
			{
				foreach (OMRExtraMark extraMark in extraMarks.Value)
				{
					// extraMarks can hold entries for other sheets, so only those whose SheetID
					// matches the current sheet are listed, by row number and session date.
					if (extraMark.SheetID == sheetID)
					{
						rsErrors.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
						if (flds.Count >= 2)
							flds[2].Value = sIndent + string.Format(failExtraMark, extraMark.RowNumber, extraMark.SessionDate);
					}
				}
			}
		}
		#endregion
		#region Read Mark Codes

		public string MarkCode( string mark )
		{
			SessionCodes sessionCodes = AttendanceCache.Instance.AllSessionCodes;
			SessionCode code;
			// Looks up the cached session code by its internal code. It returns the external code
			// when one is found and the mark unchanged when the lookup gives null.
			code = sessionCodes.GetExternalCodeByCode(mark);
			if (code != null)
					return code.ExternalCode.ToString();
			return mark;
		}

		#endregion

		#region Save Files..?
		public bool SaturdayOrSundayInUse()
		{
			// Any "S" at one of the four weekend positions makes the result true. A pattern
			// shorter than 14 characters makes Substring throw.
			return (
				this.weeklyPattern.WeeklyPattern.Substring(iSaturdayAM,1) == "S" ||
				this.weeklyPattern.WeeklyPattern.Substring(iSaturdayPM,1) == "S" ||
				this.weeklyPattern.WeeklyPattern.Substring(iSundayAM,1) == "S" ||
				this.weeklyPattern.WeeklyPattern.Substring(iSundayPM,1) == "S"
				);
		}
		public DateTime GetWeekBeginningDate( DateTime dDate )
		{
			int iDiff; 
			DateTime dStart = dDate;

			if ( dDate.DayOfWeek != this.startDayOfWeek )
			{
				// Steps back (iDiff + 7) % 7 days. With Monday (1) as start day, a Sunday (0)
				// gives -1 → 6 days back, and a Wednesday (3) gives 2 days back. The time part of
				// dDate is kept.
				iDiff = ( int ) dDate.DayOfWeek - ( int ) this.startDayOfWeek;
				dStart = dDate.AddDays( ( ( iDiff + 7 ) % 7 ) * -1 );
			}
			return dStart;
		}

		#endregion Save Files...?

	}
}
