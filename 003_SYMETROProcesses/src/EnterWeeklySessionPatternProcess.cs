/*
 * Loads the AM and PM sessions for a date range as a list of blank marks, then checks entered
 * marks and saves them as session XML through a stored procedure. Populate runs the weekly pattern
 * load procedure and reads only its first table. Save reads the marks Populate built, so Populate
 * must come first. Save's checks and ref results follow the lesson pattern process, for session
 * marks only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Xml;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	public sealed class EnterWeeklySessionPatternProcess: AbstractProcess
	{
		private const string SHOW_WEEKLY_EVENTS = "symetro.att_pix_load_weekly_pattern";
		private const string SAVE_WEEKLY_SESSION_PATTERN = "symetro.att_pix_save_weekly_session_pattern";
		private const int TABLE_SESSION_EVENTS = 0;
		private SessionEvents sessionEvents;
		private WeekEventInstances weekEventInstances;
		private Marks marks;

		/// <summary>
		/// Holds the last StudentSessionMark created in Populate, whether or not it was added to
		/// Marks; Save uses it only to test that any AM or PM session was found.
		/// </summary>
		StudentSessionMark studentSessionMark;

		public EnterWeeklySessionPatternProcess()
		{
			// Register any process specific exceptions...
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearNotFoundException));
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(AttendanceYearOutofBoundsException));			
			DatabaseException.RegisteredDatabaseExceptions.Add(typeof(MoreThanOneWeeklyPatternException));
			AttendanceCodesProcess attendanceCodesProcess = new AttendanceCodesProcess();
		}
		
		public SessionEvents SessionEvents
		{
			get
			{
				return sessionEvents;
			}
		}

		public WeekEventInstances WeekEventInstances
		{
			get
			{
				return weekEventInstances;
			}
		}

		public Marks Marks
		{
			get
			{
				return marks;
			}
		}

		[DatabaseCommandAttribute(SHOW_WEEKLY_EVENTS)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Populate(DateRangeAndScope dras)
		{
			string errorString = "";
			ResourceManager rm = new ResourceManager("SYMETRO.Processes.AttendanceProcesses", Assembly.GetExecutingAssembly());

			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
			    cmd.CommandType = CommandType.StoredProcedure;
				DatabaseCommandCreator.addCommandParameter(cmd, "@from_date", dras.StartDate);
				DatabaseCommandCreator.addCommandParameter(cmd, "@to_date", dras.EndDate);
				if (GroupCache.CurrentTier != null)
				{
					DatabaseCommandCreator.addCommandParameter(cmd, "@tier_id", GroupCache.CurrentTier.BaseGroupID);
				}

				using (DataSet lookup = Cache.CurrentDatabase.RetrieveDataSet(cmd))
				{
					if (lookup.Tables.Count < 1)
					{
					  errorString = rm.GetString("TABLE_COUNT");
					  throw new Exception(errorString);
					}
					sessionEvents = new SessionEvents(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					sessionEvents.Populate(lookup.Tables[TABLE_SESSION_EVENTS]);
					weekEventInstances = new WeekEventInstances(InformationDomainEnum.WeeklyAttendancePatternsDomain);
					weekEventInstances.AddDummyEntity();
					marks = new Marks();

					foreach (SessionEvent sessionEvent in SessionEvents)
					{
						if (sessionEvent.SessionType == rm.GetString("AM_SESSION_TYPE") ||
						    sessionEvent.SessionType == rm.GetString("PM_SESSION_TYPE"))
						{
							studentSessionMark = new StudentSessionMark(sessionEvent, InformationDomainEnum.WeeklyAttendancePatternsDomain);
							studentSessionMark.EventStartAttribute.Value = dras.StartDate;
							if (sessionEvent.SessionInUse)
							{
								studentSessionMark.Mark = "";
								Marks.Add(studentSessionMark);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false with no database call when a mark is invalid for the range or needs a stat
		/// comment, reported through invalidCodes and errStatCode. Otherwise it commits only when
		/// the scope XML has child elements. The marks XML is sent only if it has entries, so an
		/// all-blank grid still commits and returns true.
		/// </summary>
		public bool Save(DateRangeAndScope dras, bool preserve, ref HashSet<string> invalidCodes, ref bool errStatCode)
		{
			XmlDocument drasXmlDocument = new XmlDocument();
			drasXmlDocument = dras.ToXML();
			bool saved = false;

			SYMETROXmlDocument xmlSessionMarks = new SYMETROXmlDocument();
			XmlNode xmlSessionMarksNode = xmlSessionMarks.CreateElement("data");
			xmlSessionMarks.AppendChild(xmlSessionMarksNode);

			// The studentSessionMark field keeps the last mark created in Populate. If no AM or PM
			// session was found, it is null, and the mark checks are skipped.
			if (studentSessionMark != null && studentSessionMark.GetType() == typeof(StudentSessionMark))
			{
				// The loop variable hides the field of the same name; inside the loop the name
				// means each mark in Marks.
				foreach (StudentSessionMark studentSessionMark in Marks)
				{	
					// Invalid codes take precedence over stat-comment errors: an invalid mark
					// clears errStatCode, and once any code is collected the later branches cannot
					// match.
					if (!studentSessionMark.ValidForDateRange(dras.StartDate, dras.EndDate))
					{	
						if (studentSessionMark.Mark != "")
						{
							errStatCode = false;
							invalidCodes.Add(studentSessionMark.Mark);
						}
					}
					else if (studentSessionMark.IsStatCommentRequiredForDateRange(dras.StartDate, dras.EndDate) && invalidCodes.Count == 0) 
					{
						if (studentSessionMark.Mark != ""  && !errStatCode)
						{
							errStatCode = true;
						}
					}
					else if (studentSessionMark.Mark.Length > 0 && invalidCodes.Count == 0 && !errStatCode)
					{
						xmlSessionMarks.DocumentElement.AppendChild(studentSessionMark.ToXml(xmlSessionMarks));
					}
				}

				// The checks finish before the transaction opens, so a rejected save makes no
				// database call.
				if (invalidCodes.Count > 0 | errStatCode)
				{
					return saved;
				}
			}

			using (DatabaseTransaction transaction = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				if (drasXmlDocument.DocumentElement != null && drasXmlDocument.DocumentElement.ChildNodes.Count > 0)
				{
					if (xmlSessionMarks.DocumentElement != null && xmlSessionMarks.DocumentElement.ChildNodes.Count > 0)
					{
						SaveSessionMarks(drasXmlDocument, xmlSessionMarks, preserve);
					}
					transaction.Commit();
					saved = true;
				}
			}
			return saved;
		}

		/// <summary>
		/// Sends scope XML, marks XML, user ID and preserve flag to the session save procedure, the
		/// same one the lesson pattern process uses for its session marks.
		/// </summary>
		[DatabaseCommandAttribute(SAVE_WEEKLY_SESSION_PATTERN)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveSessionMarks(XmlDocument drasXmlDocument, SYMETROXmlDocument xmlSessionMarks, bool preserve)
		{
			using (IDbCommand cmd = createDatabaseCommandFromAttribute())
			{
				cmd.CommandType = CommandType.StoredProcedure;

				DatabaseCommandCreator.addCommandParameter(cmd, "@drasXML", drasXmlDocument.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@SessionMarksXML", xmlSessionMarks.OuterXml);
				DatabaseCommandCreator.addCommandParameter(cmd, "@userID", Cache.CurrentUser.UserID);
				DatabaseCommandCreator.addCommandParameter(cmd, "@preserve", preserve);

				Cache.CurrentDatabase.ExecuteNoResult(cmd);
			}
		}
	}
}
