/*
 * Loads conflicting attendance session marks and their attendees from one stored procedure, sorts
 * the marks by the name orderings switched on in the attendance setup, and writes the changed
 * marks back as a single XML document inside a database transaction. The constructor fills the
 * shared attendance cache, which Populate then reads for the ordering flags. Populate has to run
 * before Save, Changed, UndoChanges, ClearChangedFlags, Valid or GenerateXml, because those use
 * the marks collection it creates. The same loaded data is also served as an XML report with an
 * XSL stylesheet embedded in the assembly.
 */
namespace SYMETRO.Processes
{
	using System;
	using System.Collections;
	using System.Data;
	using System.IO;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Xml;
	using System.Xml.Xsl;

	using SYMETRO.Entities;
	using SYMETRO.XMLServices;



	/// <summary>
	/// Summary description for ConflictingSessionMarksProcess.
	/// </summary>
	public sealed class ConflictingSessionMarksProcess : AbstractProcess, IXmlReport
	{
		/// <summary>
		/// Positions of the result sets in the DataSet returned by the load procedure: attendees
		/// come first, then the marks.
		/// </summary>
		private const int TABLE_ATTENDEES = 0;
		private const int TABLE_CONFLICTING_SESSION_MARKS = 1;

		private const string PROC_LOAD_CONFLICTING_SESSION_MARKS = "symetro.att_pix_load_conflicting_session_marks";
		private const string PROC_SAVE_CONFLICTING_SESSION_MARKS = "symetro.att_pix_save_conflicting_session_marks";

		private ATWAttendees m_Attendees;
		private ConflictingSessionMarks m_SessionMarks;

		/// <summary>
		/// Parallel arrays: the report name at index i is rendered by the stylesheet at the same
		/// index in PredefinedReport.
		/// </summary>
		private string[]	m_ReportNames = { "Conflicting Session Marks Report" };
		private string[]	m_Reports = { "ConflictingSessionMarks.xsl" };

		public ConflictingSessionMarksProcess()
			:base()
		{
			// Populate reads the ATWSetup ordering flags from this cache.
			AttendanceCacheProcess.Instance.PopulateAttendanceCache();
		}


		/// <summary>
		/// NoInlining keeps this method a distinct frame; the command is built from the
		/// DatabaseCommand attribute on the method rather than from a passed name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand("symetro.att_pix_load_conflicting_session_marks")]
		public void Populate()
		{
			IDbCommand statement;

			using(statement = createDatabaseCommandFromAttribute())
			{
				statement.CommandType = CommandType.StoredProcedure;
				// Timeout of 300 seconds, i.e. five minutes, for this load.
				statement.CommandTimeout = 300;

				using(DataSet results = Cache.CurrentDatabase.RetrieveDataSet(statement))
				{
					// With no result tables, neither field is replaced.
					if ( results.Tables.Count > 0 ) 
					{
						m_Attendees = new ATWAttendees();
						// Attendees are loaded before the marks because the marks' Populate takes
						// the attendee collection to link each mark to its attendee.
						m_Attendees.Populate(results.Tables[TABLE_ATTENDEES], InformationDomainEnum.ConflictingSessionMarks);

						m_SessionMarks = new ConflictingSessionMarks(InformationDomainEnum.ConflictingSessionMarks);
						m_SessionMarks.Populate(results.Tables[TABLE_CONFLICTING_SESSION_MARKS], InformationDomainEnum.ConflictingSessionMarks, m_Attendees);
					}
				}
			}

			// Keys are appended in a fixed sequence, so the setup flags choose which keys apply
			// but not their priority. For example, with DOB and legal surname both on, date of
			// birth is always compared first.
			ArrayList orders = new ArrayList();

			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByYearGroupAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.YearGroup);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByGenderAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.Gender);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByDOBAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.DateOfBirth);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredSurnameAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.PreferredSurname);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalSurnameAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.LegalSurname);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByPreferredForenameAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.PreferredForename);
			}
			if (AttendanceCacheProcess.Instance.ATWSetup.NamesByLegalForenameAttribute.Value)
			{
				orders.Add(AttendeeOrderComparer.OrderStudents.LegalForename);
			}

			// Sorts the loaded marks in place, so later reads and the XML report see this order.
			SessionMarks.Value.Sort(new ConflictingSessionMarksInstanceComparer(orders));
		}


		/// <summary>
		/// Call explicitly by worker process after validation!!!
		/// </summary>
		public bool Save()
		{
			bool	saved = false;

			SYMETROXmlDocument sessionMarks = new SYMETROXmlDocument();

			XmlNode node = sessionMarks.CreateElement("data");
			sessionMarks.AppendChild(node);

			// Only marks flagged as changed go under the data root; unchanged ones are not sent.
			foreach(ATWSessionMark mark in m_SessionMarks.Value)
			{
				if (mark.Changed)
				{
					sessionMarks.DocumentElement.AppendChild(mark.ToXml(sessionMarks));
				}
			}

			using (DatabaseTransaction trans = new DatabaseTransaction(Cache.CurrentDatabase))
			{
				// The procedure runs and commits only when at least one changed mark was
				// serialised. Otherwise the transaction is left uncommitted and Save returns
				// false.
				if (sessionMarks.DocumentElement != null && sessionMarks.DocumentElement.ChildNodes.Count > 0)
				{
					SaveSessionMarks(sessionMarks);

					trans.Commit();

					saved = true;
				}
			}

			return saved;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommand("symetro.att_pix_save_conflicting_session_marks")]
		private void SaveSessionMarks(SYMETROXmlDocument sessionMarks)
		{
			IDbCommand statement;

			using(statement = createDatabaseCommandFromAttribute())
			{
				statement.CommandType = CommandType.StoredProcedure;

				// The whole batch of changes goes as one XML string, along with the current user's
				// ID.
				addCommandParameter(statement, "@SessionMarks", sessionMarks.OuterXml);
				addCommandParameter(statement, "@user_ID", Cache.CurrentUser.UserID);

				// submit to the database
				Cache.CurrentDatabase.ExecuteNoResult(statement);
			}
		}


		/// <summary>
		/// These members delegate to the marks collection and need Populate to have run first.
		/// </summary>
		public bool Changed()
		{
			return SessionMarks.Changed();
		}


		public void UndoChanges()
		{
			SessionMarks.UndoChanges();
		}


		public void ClearChangedFlags()
		{
			SessionMarks.ClearChangeFlags();
		}


		public bool Valid()
		{
			return SessionMarks.Valid();
		}


		/// <summary>
		/// Orders ConflictingSessionMark objects for Populate's sort, using the ordering keys
		/// handed in.
		/// </summary>
		internal sealed class ConflictingSessionMarksInstanceComparer : IComparer
		{
			private ArrayList m_OrderFields;

			public ConflictingSessionMarksInstanceComparer(ArrayList orderFields)
			{
				m_OrderFields = orderFields;
			}

	
			public int Compare(Object x, Object y)
			{
				ConflictingSessionMark sessionx = x as ConflictingSessionMark;
				ConflictingSessionMark sessiony = y as ConflictingSessionMark;

				int i = 0;

				// Either argument that is null or not a ConflictingSessionMark causes an
				// ArgumentException.
				if (sessionx == null)
				{
					throw new ArgumentException("x does not inherit from ConflictingSessionMark");
				}
				if (sessiony == null)
				{
					throw new ArgumentException("y does not inherit from ConflictingSessionMark");
				}

				// Sort Regs by setup ordering on names
				foreach (AttendeeOrderComparer.OrderStudents field in m_OrderFields)
				{
					switch (field)
					{
						case AttendeeOrderComparer.OrderStudents.YearGroup :
							i = sessionx.Attendee.CurrentYearGroup.CompareTo(sessiony.Attendee.CurrentYearGroup);
							break;
						case AttendeeOrderComparer.OrderStudents.Gender :
							i = sessionx.Attendee.Gender.CompareTo(sessiony.Attendee.Gender);
							break;
						case AttendeeOrderComparer.OrderStudents.DateOfBirth :
							i = sessionx.Attendee.DateOFBirth.CompareTo(sessiony.Attendee.DateOFBirth);
							break;

						case AttendeeOrderComparer.OrderStudents.PreferredSurname:
							i = sessionx.Attendee.Surname.CompareTo(sessiony.Attendee.Surname);
							break;
						case AttendeeOrderComparer.OrderStudents.LegalSurname :
							i = sessionx.Attendee.LegalSurname.CompareTo(sessiony.Attendee.LegalSurname);
							break;

						case AttendeeOrderComparer.OrderStudents.PreferredForename :
							i = sessionx.Attendee.Forename.CompareTo(sessiony.Attendee.Forename);
							break;
						case AttendeeOrderComparer.OrderStudents.LegalForename :
							i = sessionx.Attendee.LegalForename.CompareTo(sessiony.Attendee.LegalForename);
							break;
					}

					if (i != 0)
					{
						break;
					}
				}

				// When all configured keys tie, or none are enabled, the comparison falls back to
				// display name, then event start, then session type. The result is 0 only if every
				// one of these is equal.
				if (i == 0)
				{
					i = sessionx.Attendee.DisplayName.CompareTo(sessiony.Attendee.DisplayName);
				}

				// Sort by date/time
				if (i == 0)
				{
					i = sessionx.EventStart.CompareTo(sessiony.EventStart);
				}

				// Now sort by Session Type
				if (i == 0)
				{
					i = sessionx.SessionType.CompareTo(sessiony.SessionType);
				}

				return i;
			}
		}

		#region IXmlReport Members

		/// <summary>
		/// Gets the attendees loaded with the conflicting session marks.
		/// </summary>
		public ATWAttendees Attendees
		{
			get { return m_Attendees; }
		}

		/// <summary>
		/// Gets the conflicting session marks.
		/// </summary>
		public ConflictingSessionMarks SessionMarks
		{
			get { return m_SessionMarks; }
		}

		public string[] PredefinedReports()
		{
			return m_ReportNames;
		}

		public XslTransform PredefinedReport(int iIndex)
		{
			Assembly asm = this.GetType().Assembly;

			// The resource name is the Reports namespace prefix plus the file at iIndex, so an
			// index outside the array throws IndexOutOfRangeException.
			Stream stream = asm.GetManifestResourceStream("SYMETRO.Processes.Reports." + m_Reports[iIndex]);

			XslTransform transform = new XslTransform();
			// The stylesheet is loaded with a null resolver and the assembly's evidence.
			transform.Load(new XmlTextReader(stream), null, asm.Evidence);

			return transform;
		}

		public void GenerateXml(XmlTextWriter xmlWriter)
		{
			// With no marks, nothing is written.
			if (SessionMarks.Value.Count > 0)
			{
				ConflictingSessionMark session = SessionMarks[0];

				// Header XML is built from the first mark and its attendee, and the mark and
				// attendee lists are written only if that call returns true.
				if (session != null && ATWXmlServices.GenerateXML(xmlWriter, session, session.Attendee))
				{
					// All marks are written in sorted order, then every loaded attendee.
					foreach (ConflictingSessionMark mark in SessionMarks.Value)
					{
						XmlReporter.AttributeEntityWriter(xmlWriter, "Marks", mark);
					}

					foreach (ATWAttendee attendee in Attendees)
					{
						XmlReporter.AttributeEntityWriter(xmlWriter, "Attendees", attendee);
					}
				}
			}
		}

		#endregion
	}
}
