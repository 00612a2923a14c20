/*
 * Loads attendance letter types, templates and field lists through stored procedures, then runs
 * either the session or the lesson letter query. The query's result tables are kept in instance
 * fields: code totals, marks, PRT dates and student letters. TableToCSV writes a letter data table
 * to CSV and reads those fields to build per-student date ranges and totals, so a print must run
 * first; before that the helpers find null fields and write empty text. Generated letters can be
 * uploaded to the document management server and recorded against the student, or deleted from it.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using SYMETRO.Entities;
using System.Collections.Generic;
using System.Linq;
using SYMETRO.Utilities;
using Microsoft.Win32;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The Process class for the Print Letters feature
	/// </summary>
	public class PrintLettersProcess : AbstractProcess
	{

		public const string CVSFileName = "Attendance7Fields.csv";
		public const string CVSLFileName = "Attendance7LFields.csv";
		private const string TemplatesFolder = "\\Attend\\Templates\\";
		private const string LettersFolder = "\\Attend\\Letters\\";
		/// <summary>
		/// LoadLetterFields needs at least this many tables back, with session fields in table 0
		/// and lesson fields in table 1.
		/// </summary>
		private const int CSV_FIELDS_EXPECTED_TABLE_COUNT = 2;
		private const int TABLE_SESSION_FIELDS = 0;
		private const int TABLE_LESSON_FIELDS = 1;
		/// <summary>
		/// Table positions in the print result set. The session query must return at least
		/// SESSION_TABLES_COUNT tables and the lesson query at least LESSON_TABLES_COUNT, because
		/// only the lesson query supplies TABLE_PRT.
		/// </summary>
		private const int TABLE_MAIN = 0;
		private const int TABLE_CODE_TOTALS = 1;
		private const int TABLE_MARKS = 2;
		private const int TABLE_PRT = 3;
		private const int LESSON_TABLES_COUNT = 4;
		private const int SESSION_TABLES_COUNT = 3;
		private const string MSG_DMS_FAILURE = "The Document Management Server is not working. Please ensure that it is started.";

		/// <summary>
		/// Each of these is null until its Load, Get or Print method has run.
		/// </summary>
		private LetterTypes letterTypes;
		private LetterTemplates letterTemplates;
		private PrintLettersParameters printParams;
		private DateRangeAndScope dras;
		/// <summary>
		/// Replaced on every print call and read later by the CSV helpers.
		/// </summary>
		private ChosenCodeMarks codeTotals;
		private StudentMarks sMarks;
		/// <summary>
		/// Only PrintLessonLetters sets this, so a session print leaves whatever an earlier lesson
		/// print loaded.
		/// </summary>
		private StudentMarks prtDates;

		private ATWStudentLetters studentLetters;
		private UnauthorisedAbsenceAlerts unauthorisedAbsenceAlerts;
		/// <summary>
		/// Overwritten by each successful UploadDocument with the document it built.
		/// </summary>
		public Document document;

		/// <summary>
		/// Default Constructor for the process.
		/// </summary>
		public PrintLettersProcess()
		{
			// Construction fails with ProcessUnavailableException when the cache reports this
			// process as unavailable.
			if (!Cache.ProcessAvailable(typeof(PrintLettersProcess).Name))
			{
				throw new ProcessUnavailableException("PrintLettersProcess is not available");
			}
			
			// This ensures that every user using ATW beit the unmanaged assessor or the full blown person has a connection
			// to the database which can be used.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();

			//init params
			this.printParams = new PrintLettersParameters(InformationDomainEnum.Attendance);
		}

		#region Public properties

		/// <summary>
		/// Public property returning the Letter types.
		/// </summary>
		public LetterTypes ATWLetterTypes
		{
			get { return this.letterTypes; }
		}

		/// <summary>
		/// Public property returning the Letter templates.
		/// </summary>
		public LetterTemplates ATWLetterTemplates
		{
			get { return this.letterTemplates; }
		}

		/// <summary>
		/// Public property returning the UnAuthorisedAbsAlert
		/// </summary>
		public UnauthorisedAbsenceAlerts UnAuthorisedAbsAlert
		{
			get { return this.unauthorisedAbsenceAlerts; }
		}

		/// <summary>
		/// Public property returning the Print Params.
		/// </summary>
		public PrintLettersParameters PrintParams
		{
			get { return this.printParams; }
		}

		/// <summary>
		/// Must be set before either print method runs; both throw ArgumentNullException while it
		/// is null.
		/// </summary>
		public DateRangeAndScope Dras
		{
			get { return this.dras; }
			set { this.dras = value; }
		}

		/// <summary>
		/// Public property returning the Student Letters.
		/// </summary>
		public ATWStudentLetters StudentLetters
		{
			get { return this.studentLetters; }
		}

		#endregion

		/// <summary>
		/// Method to load the Letter types.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_get_letter_types")]
		public void LoadLetterTypes()
		{
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				DataSet resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);
				// Only the first table is used; an empty result set is treated as an error.
				if (resultSet.Tables.Count < 1)
				{
					throw new InvalidOperationException("No Letter types returned from database.");
				}
				this.letterTypes = new LetterTypes(resultSet.Tables[0]);
			}
		}

		/// <summary>
		/// Method to load the Letter Fields.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_get_letter_fields")]
		public DataTable LoadLetterFields()
		{
			DataTable lfs = null;
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				// we go to SYMETRO to get the setting as this is used in multiple areas.
				DatabaseCommandCreator.addCommandParameter(command, "@IncludeWelsh", AttendanceCache.Instance.AtwSetup.UseWelsh ? 1 : 0);
				DataSet resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);
				// Both field tables must be present even though only one is returned.
				if (resultSet.Tables.Count < CSV_FIELDS_EXPECTED_TABLE_COUNT)
				{
					throw new InvalidOperationException("No Letter fields returned from database.");
				}
				// Only the exact value "Lessons" picks the lesson field table; any other value,
				// null included, gets the session fields.
				if (this.printParams.AttendanceType == "Lessons")
				{
					lfs = resultSet.Tables[TABLE_LESSON_FIELDS];
				}
				else 
				{
					lfs = resultSet.Tables[TABLE_SESSION_FIELDS]; 
				}
			}
			return lfs;
		}
		
		/// <summary>
		/// Method to load the Letter templates.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_get_letter_templates")]
		public void LoadLetterTemplates()
		{
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				DataSet resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);
				if (resultSet.Tables.Count < 1)
				{
					throw new InvalidOperationException("No Letter templates returned from database.");
				}
				// A fresh collection is built on each call, so the property always reflects the
				// latest load.
				this.letterTemplates = new LetterTemplates(InformationDomainEnum.Attendance);
				this.letterTemplates.Populate(resultSet.Tables[0], InformationDomainEnum.Attendance);
			}
		}

		/// <summary>
		/// Method to Print letters based on the set parameters to produce Dataset to display in 
		/// Crystal reports.
		/// </summary>
		public DataSet PrintLetters()
		{
			DataSet results;
			// Only the exact value "Sessions" runs the session query; any other value runs the
			// lesson query. LoadLetterFields tests the other way round, so a null AttendanceType
			// gives session fields but lesson letters.
			if (printParams.AttendanceType == "Sessions")
			{
				results = PrintSessionLetters();
			}
			else
			{
				results = this.PrintLessonLetters();
			}
			return results;
		}

        [DatabaseCommand( "symetro.att_pix_print_letters" )]
        public DataSet PrintSessionLetters()
		{
			DataSet resultSet = null;
			if (this.dras == null)
			{
				throw new System.ArgumentNullException("dras");
			}
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
                command.CommandType = CommandType.StoredProcedure;
                // A whole-school scope is given 1800 seconds (30 minutes); any narrower scope gets
                // 500 seconds.
                if (this.dras.SelectedScope.Code == "SCHOOL")
                {
                    command.CommandTimeout = 1800;
                }
                else
                {
                    command.CommandTimeout = 500;
                }

                // The date range and scope are passed to the procedure as one XML string.
                DatabaseCommandCreator.addCommandParameter(command, "@ScopeXML", this.dras.ToXML().OuterXml);
                DatabaseCommandCreator.addCommandParameter(command, "@LetterType", this.printParams.LetterType);
                DatabaseCommandCreator.addCommandParameter(command, "@FilterType", this.printParams.ValueRange);
                DatabaseCommandCreator.addCommandParameter(command, "@MinFilterValue", this.printParams.ValueRangeMin);
                DatabaseCommandCreator.addCommandParameter(command, "@MaxFilterValue", this.printParams.ValueRangeMax);
                DatabaseCommandCreator.addCommandParameter(command, "@LateCodes", this.printParams.LateCodesValue);
                DatabaseCommandCreator.addCommandParameter(command, "@ChosenCodes", this.printParams.Codes);
               
                resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);

				// Fewer than three tables is an error, and any extra tables are ignored.
				if (resultSet.Tables.Count < SESSION_TABLES_COUNT)
				{
					throw new InvalidOperationException("No Letter data returned from database.");
				}
				// All three collections are rebuilt, so the CSV helpers always see this print's
				// data.
				this.codeTotals = new ChosenCodeMarks();
				this.codeTotals.Populate(resultSet.Tables[TABLE_CODE_TOTALS], InformationDomainEnum.Attendance);

				this.sMarks = new StudentMarks();
				this.sMarks.Populate(resultSet.Tables[TABLE_MARKS], InformationDomainEnum.Attendance);

				this.studentLetters = new ATWStudentLetters(InformationDomainEnum.Attendance);
				this.studentLetters.Populate(resultSet.Tables[TABLE_MAIN]);
			}
			return resultSet;
		}

		[DatabaseCommand("symetro.att_pix_print_lesson_letters")]
        public DataSet PrintLessonLetters()
		{
			DataSet resultSet = null;
			if (this.dras == null)
			{
				throw new System.ArgumentNullException("dras");
			}
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
                if (this.dras.SelectedScope.Code == "SCHOOL")
                {
                    // A timeout of 0 tells ADO.NET to wait with no limit for whole-school lesson
                    // letters.
                    command.CommandTimeout = 0;
                }
                else
                {
                    command.CommandTimeout = 500;
                }
                DatabaseCommandCreator.addCommandParameter(command, "@ScopeXML",        this.dras.ToXML().OuterXml); 
				DatabaseCommandCreator.addCommandParameter(command, "@LetterType",      this.printParams.LetterType);
				DatabaseCommandCreator.addCommandParameter(command, "@FilterType",      this.printParams.ValueRange);
				DatabaseCommandCreator.addCommandParameter(command, "@MinFilterValue",  this.printParams.ValueRangeMin);
				DatabaseCommandCreator.addCommandParameter(command, "@MaxFilterValue",  this.printParams.ValueRangeMax);
				DatabaseCommandCreator.addCommandParameter(command, "@LateCodes",       this.printParams.LateCodesValue);
				// The PRT value is only sent to the lesson procedure; the session procedure has no
				// such parameter.
				DatabaseCommandCreator.addCommandParameter(command, "@PRT",             this.printParams.Prt);
				DatabaseCommandCreator.addCommandParameter(command, "@ChosenCodes",     this.printParams.Codes);
                resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);

                if (resultSet.Tables.Count < LESSON_TABLES_COUNT)
				{
					throw new InvalidOperationException("No Letter data returned from database.");
				}
				this.codeTotals = new ChosenCodeMarks();
				this.codeTotals.Populate(resultSet.Tables[TABLE_CODE_TOTALS], InformationDomainEnum.Attendance);

				this.sMarks = new StudentMarks();
				this.sMarks.Populate(resultSet.Tables[TABLE_MARKS], InformationDomainEnum.Attendance);

				// The fourth table goes into the collection that GetPRTDatesString reads.
				this.prtDates = new StudentMarks();
				this.prtDates.Populate(resultSet.Tables[TABLE_PRT], InformationDomainEnum.Attendance);

				this.studentLetters = new ATWStudentLetters(InformationDomainEnum.Attendance);
				this.studentLetters.Populate(resultSet.Tables[TABLE_MAIN]);
			}
			return resultSet;
		}

		/// <summary>
		/// Method to Get data for Unauthoirsed Absences.
		/// </summary>
		[DatabaseCommand("symetro.att_pix_get_unauthorised_absence_reminder_details")]
		public void GetUnauthorisedData()
		{
			using (IDbCommand command = this.createDatabaseCommandFromAttribute())
			{
				command.CommandType = CommandType.StoredProcedure;
				DataSet resultSet = Cache.CurrentDatabase.RetrieveDataSet(command);
				// The alerts object is replaced even when nothing comes back, so after this call
				// the property is non-null but may be empty.
				this.unauthorisedAbsenceAlerts = new UnauthorisedAbsenceAlerts();
				if ((resultSet.Tables.Count > 0) && (resultSet.Tables[0].Rows.Count > 0))
				{
					this.unauthorisedAbsenceAlerts.Populate(resultSet.Tables[0]);
				}
			}
		}

		/// <summary>
		/// Create a CSV table of the available field names
		/// </summary>
		/// <param name="dt">The table of field names.</param>
		/// <param name="filename">The path and the filename of the CSV.</param>
		public void CreateFieldsCSV(DataTable dt, string filename)
		{
			// Remove the file if it already exists to start from scratch.
			if (File.Exists(filename))
			{
				// Only IOException is caught; the user gets a status message and no file is
				// written.
				try
				{
					File.Delete(filename);
				}
				catch (IOException)
				{
					Cache.StatusMessage("Unable to delete CSV File, may be in use", UserMessageEventEnum.Error);
					return;
				}
			}

			// Create a new file.
			// Encoding the Default makes it easier for Excel to 
			// work with the csv as Excel's default encoding is Windows 1252
			// saves the tee-hee characters at the top of the file
			StreamWriter sw = new StreamWriter(filename, false, Encoding.Default);
			try
			{
				string stDelim = ",";
				string stCarriageReturn = "\r\n";
				string stDoubleQuote = "\"";
				int iCount = 1;

				// The first line holds the first column of every row, each quoted and comma
				// separated; rows "name" and "dob" give "name","dob".
				foreach(DataRow row in dt.Rows)
				{
					if (iCount > 1)
					{
						sw.Write(stDelim);
					}
					sw.Write(stDoubleQuote + row[0].ToString() + stDoubleQuote);
					iCount += 1;
				}
				sw.Write(stCarriageReturn);
				
				iCount = 1;
				// The second line has one empty value per row, so three rows give ",,". An empty
				// table gives two blank lines.
				foreach(DataRow row in dt.Rows)
				{
					if (iCount > 1)
					{
						sw.Write(stDelim);
					}
					iCount += 1;	// just leave blank for now.
				}
				sw.Write(stCarriageReturn);
			}
			finally
			{
				sw.Close();
			}
		}

		/// <param name="dt">The Dataset being converted to CSV</param>
		/// <param name="filename">The path and the filename of the CSV.</param>
		/// <param name="studentID"> ID of the student in the dataset for which you want to create the CSV </param>
		public void TableToCSV(DataTable dt, string filename, int studentID)
		{
			// Create a new file.
			// Encoding the Default makes it easier for Excel to 
			// work with the csv as Excel's default encoding is Windows 1252
			// saves the tee-hee characters at the top of the file
			StreamWriter sw = new StreamWriter(filename, false, Encoding.Default);
			try
			{
				string stDelim = ",";
				string stCarriageReturn = "\r\n";
				string stDoubleQuote = "\"";
				string stData;
				int iCount = 0;
				// A studentID of -1 writes every row; any other value writes only the rows for
				// that person.
				bool bStudentOnly = studentID != -1;
				int intPersonId;
				
				// add the Field Names from the DatatTable, skipping the Person ID column
				foreach(DataColumn col in dt.Columns)
				{
					// Column 0 holds the person ID and is skipped. A comma is written only from
					// column 2 on, so columns id, a, b give "a","b" with no leading comma.
					if (iCount > 1)
					{
						sw.Write(stDelim);
					}
					if (iCount > 0)
					{
						sw.Write(stDoubleQuote + col.Caption + stDoubleQuote);
					}
					iCount += 1;
				}
				sw.Write(stCarriageReturn);
					
				foreach(DataRow row in dt.Rows)
				{
					// Column 0 must hold boxed Int32 values, or the unboxing cast throws.
					intPersonId = (int)row.ItemArray[0];
					if ( (bStudentOnly == false) || ((bStudentOnly == true) && (studentID == intPersonId)) )
					{
						for ( int i = 1; i < row.ItemArray.Length ; i++ )
						{
							if (i > 1)
							{
								sw.Write(stDelim);
							}
							object field = row.ItemArray[i];
							stData = "";
							// The column caption, not the cell value, chooses the output. These
							// named columns get text built from the stored marks, PRT dates or
							// totals for this person, and their own cell contents are ignored.
							switch(dt.Columns[i].Caption)
							{
								case "dates_of_lates_before" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, false) + stDoubleQuote;
									break;
								case "dates_of_lates_after" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, false) + stDoubleQuote;
									break;
								case "dates_of_lates_both" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, false) + stDoubleQuote;
									break;
								case "periods_of_absence" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, false) + stDoubleQuote;
									break;
								case "dates_of_specified_codes" :
									stData = stDoubleQuote + GetCodeDatesString(intPersonId, false) + stDoubleQuote;
									break;
								case "total_of_specified_codes" :
									stData = stDoubleQuote + GetTotalsString(intPersonId) + stDoubleQuote;
									break;
								// Welsh captions pass true so day names come out in Welsh;
								// absencesW also passes true.
								case "dyddiadau'n_hwyr_cyn_cofrestru" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, true) + stDoubleQuote;
									break;
								case "dyddiadau'n_hwyrach_na_chofrestru" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, true) + stDoubleQuote;
									break;			
								case "dyddiadau'n_hwyr_cyn_neu'n_hwyrach" :
									stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, true) + stDoubleQuote;
									break;
                                case "absencesW":
                                    stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, true) + stDoubleQuote;
                                    break;
                                case "dyddiadau_absenoldeb_heb_eglurhad":
                                    stData = stDoubleQuote + GetDatesString(intPersonId, dt.Columns[i].Caption, true) + stDoubleQuote;
                                    break;
								case "dyddiadau'r_codau_a_ddewiswyd" :
									stData = stDoubleQuote + GetCodeDatesString(intPersonId, true) + stDoubleQuote;
									break;
								case "dates_of_unexplained_PRT" :
									stData = stDoubleQuote + GetPRTDatesString(intPersonId, false) + stDoubleQuote;
									break;
								default :
									// DBNull becomes an unquoted space, and Int32 is written bare.
									// DateTime is quoted as two-digit day, full month name and
									// four-digit year in the current culture. Anything else is
									// quoted, and an empty string becomes a quoted space.
									if (field is System.DBNull)
									{
										stData = " ";
									}
									else if ( field is System.DateTime )
									{
										System.DateTime dtStamp = (System.DateTime)field;
										stData = stDoubleQuote + dtStamp.ToString("dd MMMM yyyy") + stDoubleQuote;
									}
									else if ( field is System.Int32)
									{
										stData = field.ToString();
									}
									else
									{
										stData = field.ToString();
										if (stData == "")
										{
											stData = " ";
										}
										stData = stDoubleQuote + stData + stDoubleQuote;
									}
									break;
							}
							sw.Write(stData);
						}
						// Each written row ends with CRLF, so rows for other students leave no
						// blank lines.
						sw.Write(stCarriageReturn);
				}
				}
			}
			finally
			{
				sw.Close();
			}
		}
		
		private string GetDatesString(int personID, string fieldName, bool welsh)
		{
			StringBuilder sb = new StringBuilder();
			// Codes for each special purpose come back as one string; for "both" fields the
			// LateBefore and LateAfter strings are joined.
			var lessonCodes = AttendanceCacheProcess.Instance.GetLessonCodes();
			string stCodes = string.Empty;
			// A caption not listed leaves stCodes empty, so nothing matches and no dates are
			// produced.
			switch (fieldName)
			{
				case "dates_of_lates_before" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateBefore", false);
					break;
				case "dates_of_lates_after" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateAfter", false);
					break;
				case "dates_of_lates_both" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateBefore", false);
					stCodes += lessonCodes.GetCodesBySpecialPurpose("LateAfter", false);
					break;
				case "periods_of_absence":
					stCodes += lessonCodes.GetCodesBySpecialPurpose("NoReason", false);
					break;
				case "dyddiadau'n_hwyr_cyn_cofrestru" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateBefore", false);
					break;
				case "dyddiadau'n_hwyrach_na_chofrestru" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateAfter", false);
					break;
				case "dyddiadau'n_hwyr_cyn_neu'n_hwyrach" :
					stCodes = lessonCodes.GetCodesBySpecialPurpose("LateBefore", false);
					stCodes += lessonCodes.GetCodesBySpecialPurpose("LateAfter", false);
					break;
				case "absencesW" :
                    stCodes += lessonCodes.GetCodesBySpecialPurpose("NoReason", false);
                    break;
                case "dyddiadau_absenoldeb_heb_eglurhad":
                    stCodes += lessonCodes.GetCodesBySpecialPurpose("NoReason", false);
                    break;
            }
			
			// Walks this student's marks in collection order and merges consecutive matching marks
			// into runs. A run opens with the start date and period number of its first mark and
			// tracks the end date of its latest one. A non-matching mark closes the run unless its
			// meaning is "Attendance not required"; those marks neither extend nor break it. For
			// example, late marks in periods 1 and 2 followed by a present mark in period 3 give
			// "Mon dd/MM/yy 1 - Mon dd/MM/yy 2".
			bool startNewSequence = true;
			string previousDate = String.Empty;
			string sequenceDate = String.Empty;
			string lastDate = String.Empty;
			if (sMarks != null)
			{
				foreach(StudentMark sm in sMarks)
				{
					if (sm.PersonID == personID)
					{
						// Membership is a substring search, so a mark matches if its text appears
						// anywhere in the joined code string.
						if (stCodes.IndexOf(sm.Mark) >= 0)
						{
							if (startNewSequence)
							{
								sequenceDate = formatDate(sm.EventStart, welsh) + " " + sm.SessionORperiodNo;
								sb.Append(sequenceDate); 
								startNewSequence = false;
							}
							lastDate = formatDate(sm.EventEnd, welsh) + " " + sm.SessionORperiodNo;
						}
						else
						{
							if (stCodes.IndexOf(sm.Mark) < 0 && startNewSequence == false && sm.StatMeaning != "Attendance not required")
							{
								// previousDate still holds the mark before the breaking one. If
								// that is the run's own first mark, the run had one entry and only
								// a line break is added.
								if (sequenceDate != previousDate)
								{
									sb.Append(" - " + lastDate + "\r\n");
								}
								else
								{
									sb.Append("\r\n");
								}
								startNewSequence =true;
							}
						}
						// Updated for every mark of this student, matching or not, so it always
						// names the mark just seen.
						previousDate = formatDate(sm.EventStart, welsh) + " " + sm.SessionORperiodNo;
					}
				}
				// A run still open at the end is closed with its range only when the last mark
				// seen differs from its start. A one-mark run at the very end gets no trailing
				// line break.
				if (startNewSequence == false && sequenceDate != previousDate )
				{
					sb.Append(" - " + lastDate + "\r\n");		
				}
			}
			return sb.ToString();
		}

		private string GetCodeDatesString(int personID, bool welsh)
		{
			StringBuilder sb = new StringBuilder();
			// Codes come from AttendanceCache here, whereas GetDatesString reads them through
			// AttendanceCacheProcess.
			LessonCodes codes = AttendanceCache.Instance.LessonCodes;
			
			if (sMarks != null)
			{
				// The chosen codes string is split on commas, trimmed and stripped of blanks, so
				// "A, B,,C" gives A, B and C. Each code is then scanned separately, so the output
				// is grouped by code, not by date.
				List<string> chosenCodes = printParams.Codes.ToString().Split(',').Select(e => e.Trim()).Where(e => !string.IsNullOrWhiteSpace(e)).ToList();

				foreach (string code in chosenCodes)
				{
					bool startNewSequence = true;
					string previousDate = String.Empty;
					string sequenceDate = String.Empty;
					string lastDate = String.Empty;

					// The code's entry is cast to SessionCode so its ExternalCode can be appended
					// in brackets after each run.
					LessonCode lessonCode = codes.GetExternalCodeByCode(code.ToString());

					foreach (StudentMark sm in sMarks)
					{
						if (sm.PersonID == personID)
						{
							// Unlike GetDatesString, a mark matches only by exact equality with
							// the chosen code.
							if (code.ToString() == sm.Mark)
							{
								if (startNewSequence)
								{
									sequenceDate = formatDate(sm.EventStart, welsh) + " " + sm.SessionORperiodNo;
									sb.Append(sequenceDate);
									startNewSequence = false;
								}
								lastDate = formatDate(sm.EventEnd, welsh) + " " + sm.SessionORperiodNo;
							}
							else
							{
								if (code.ToString() != sm.Mark && startNewSequence == false && sm.StatMeaning != "Attendance not required")
								{
									if (sequenceDate != previousDate)
									{
										sb.Append(" - " + lastDate + " (" + ((SessionCode)lessonCode).ExternalCode.ToString() + ")\r\n");
									}
									else
									{
										sb.Append(" (" + ((SessionCode)lessonCode).ExternalCode.ToString() + ")\r\n");
									}
									startNewSequence = true;
								}
							}
							previousDate = formatDate(sm.EventStart, welsh) + " " + sm.SessionORperiodNo;
						}
					}
					// Here a one-mark run at the end still gets its code and a line break, unlike
					// the ending in GetDatesString.
					if (startNewSequence == false && sequenceDate != previousDate)
					{
						sb.Append(" - " + lastDate + " (" + ((SessionCode)lessonCode).ExternalCode.ToString() + ")\r\n");
					}
					else if (startNewSequence == false)
					{
						sb.Append(" (" + ((SessionCode)lessonCode).ExternalCode.ToString() + ")\r\n");
					}
				}
			}
			return sb.ToString();
		}

		private string GetPRTDatesString(int personID, bool welsh)
		{
			StringBuilder sb = new StringBuilder();
			string date = string.Empty;
			string sessions = string.Empty;
			// -1 means no session has been seen yet, so the first matching mark always opens a
			// group.
			int sessionNo = -1;

			if (prtDates != null)
			{
				foreach (StudentMark sm in prtDates)
				{
					if (sm.PersonID == personID)
					{
						// Groups consecutive marks that share a SessionNo. The first mark writes
						// its date and "p" period, and each later mark in the group overwrites
						// sessions with its own period. Periods 1, 2 and 3 in one session
						// therefore give "Mon dd/MM/yy p1 - p3". A group ends only when the
						// SessionNo changes from the previous mark, so a session number that comes
						// back later starts a new line.
						if (sessionNo != sm.SessionNo)
						{
							//if we have sessions, delimit the old one.
							if (sessions != string.Empty)
							{ sb.Append(" - " + sessions + "\r\n"); sessions = string.Empty; }
							else if (sessionNo != -1)
							{ sb.Append("\r\n"); }

							// Starts the new group's line; the previous group was already closed
							// above, with its last period when it had more than one mark or with a
							// bare line break when it had one.
							date = formatDate(sm.EventStart, welsh) + " p" + sm.SessionORperiodNo;
							sb.Append(date);
							sessionNo = sm.SessionNo;
						}
						else if (sessionNo == sm.SessionNo)
						{
							sessions = "p" + sm.SessionORperiodNo;
						}
					}
				}
				//don't forget the last one if we've had sessions
				if (sessions != string.Empty) { sb.Append(" - " + sessions + "\r\n"); }
			}
			return sb.ToString();
		}

		/// <summary>
		/// Format date in the correct way
		/// </summary>
		private string formatDate(DateTime dt, bool welsh)
		{
			StringBuilder sb = new StringBuilder();
			
			if (!welsh) 
			{
				// DayOfWeek enum names are English whatever the culture, so their first three
				// letters give "Mon" to "Sun". In the dd/MM/yy pattern the "/" is replaced by the
				// current culture's date separator.
				sb.Append((dt.DayOfWeek.ToString()).Substring(0,3));
			} 
			else
			{
				// With welsh set, the English abbreviation is mapped, so a Wednesday gives "Mer".
				sb.Append(getWelshDay((dt.DayOfWeek.ToString()).Substring(0,3)));
			}
			sb.Append(" "); 
			sb.Append(dt.ToString("dd/MM/yy"));
			return sb.ToString();
		}

		private string getWelshDay(string sDay)
		{
			switch (sDay)
			{
				case "Mon":
					return "Llu";
				case "Tue" :
					return "Maw";
				case "Wed" :
					return "Mer";
				case "Thu" :
					return "Iau";
				case "Fri" :
					return "Gwe";
				case "Sat" :
					return "Sad" ;
				case "Sun" :
					return "Sul";
				// Any value not listed comes back unchanged.
				default : 
					return sDay;
			}
		}

		private string GetTotalsString(int personID)
		{
			StringBuilder sb = new StringBuilder();

			if ( codeTotals != null )
			{
				foreach (ChosenCodeMark ccm in codeTotals)
				{
					if (ccm.PersonID == personID)
					{
						// One line per code total row for this person, such as "Total for X = 3"
						// followed by CRLF; the text stays English even for Welsh letters.
						sb.Append("Total for " + ccm.Mark + " = " + ccm.Total.ToString() + "\r\n");
					}
				}
			}
			return sb.ToString();
		}

       
        /// <summary>
        /// Method for Generating the Latest Filepath
        /// </summary>
		public string GetSYMETROPath()
		{
			string ReturnPath = String.Empty;
			// SYMETRO.ini is looked for in the folder that SystemRoot names, usually the Windows
			// folder, as the Extractor reads it. If the file is missing, or has no SYMETRODirectory
			// entry, an empty string is returned.
			string FilePath = Environment.GetEnvironmentVariable("SystemRoot") + "\\SYMETRO.ini";
			if (File.Exists(FilePath))
			{
				INIFile iniFile = new INIFile(FilePath);
				// An empty default is passed, so a missing key also gives an empty path.
				ReturnPath = (iniFile.Read("Setup", "SYMETRODirectory", ""));
			}

			return ReturnPath;
		}

		/// <summary>
		/// Method for Uploading documents to DMS and Database
		/// </summary>
		[DatabaseCommand("symetro.att_pix_upload_documents")]
		public bool UpdateDocument(ATWStudentLetter studLetter)
		{
			bool uploadValid = false;
			// Uploading happens first; an empty XML string means the server did not answer or the
			// upload failed, and then nothing is written to the database.
			string docXML = UploadDocument(studLetter);

			if (docXML == "") { return uploadValid; }
			uploadValid = true;
			// Set the command
			IDbCommand command = createDatabaseCommandFromAttribute();
			command.CommandType = CommandType.StoredProcedure;
			DatabaseCommandCreator.addCommandParameter(command, "@documents_xml", docXML);
			DatabaseCommandCreator.addCommandParameter(command, "@student_id", studLetter.PersonId);
			
			// Call the stored procedure
			Database db = Cache.CurrentDatabase;
			// Records the uploaded document against the student. True is returned once the upload
			// succeeded, and database errors propagate to the caller.
			db.ExecuteNoResult(command);
			return uploadValid;
		}

		/// <summary>
		/// Method to upload a file to the Document Management Server
		/// </summary>
		/// <param name="studLetter"></param>
		/// <returns>The XML of the saved document, or an empty string if the upload failed.</returns>
		public string UploadDocument(ATWStudentLetter studLetter)
		{
			bool uploadValid = false;
			
			string remoteUNCPath;
			string retXML = "";

			DocumentServers docSvrs = new DocumentServers();
			// When Ping fails, no upload is tried and an empty string is returned.
			if (docSvrs.Ping())
			{
				// The local file is the letter name inside the user's documents folder; on success
				// the server reports the remote UNC path it stored it under.
				uploadValid = docSvrs.UploadFile(DocumentManagement.MySYMETRODocumentsFolder + "\\" + studLetter.LetterName, out remoteUNCPath);
				if (uploadValid)
				{
					// The public document field is replaced, so after the call it holds this
					// letter's document.
					document = studLetter.CreateNewDocument(studLetter.PersonId);

					document.Summary = studLetter.LetterName;
					// The attendance type is added to the note only when lesson monitor reports
					// are available; otherwise the note is just the letter type.
					if (Cache.ProcessAvailable("ViewLessonMonitorReports"))
					{
						document.Note = printParams.LetterType + " letter for " + printParams.AttendanceType;
					}
					else
					{
						document.Note = printParams.LetterType;
					}
						
					document.AttachmentName = remoteUNCPath;
					document.LastModificationDate = System.DateTime.Now;
					document.LastModifiedByID = Cache.CurrentUser.UserID;

                    DatabaseXMLParameter param = new DatabaseXMLParameter();
                    document.WriteXMLSaveParameter(param);
                    // The document's save parameter is serialised to XML using the Document column
                    // names, and this is what UpdateDocument sends to the database.
                    retXML = param.XMLContent(Document.GetXMLColumnNames());
				}
			}        
			return retXML;
		}

		/// <summary>
		/// Method to Delete documnets from Document Management Server
		/// </summary>
		/// <param name="localFile"></param>
		/// <returns></returns>
		public bool DeleteDocument(string localFile)
		{
			bool deleteDone = false;
			DocumentServers docSvrs = new DocumentServers();
			// Returns false without trying the delete when the server does not answer the ping;
			// otherwise it returns the server's delete result.
			if (docSvrs.Ping())
			{
				deleteDone = docSvrs.Delete(localFile);
			}
			return deleteDone;
		}

	}

}
