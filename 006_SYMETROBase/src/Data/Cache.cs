using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The cache of the session: the host signs in once, which opens the database and loads the
	/// signed-in user, the school, the settings, the processes the user may use and the
	/// information domains the user may see; with the date limits of the database and the region
	/// checks that the school's settings answer.
	/// </summary>
	public static class Cache
	{
		private const int TABLE_USER = 0;
		private const int TABLE_SCHOOL = 1;
		private const int TABLE_SETTINGS = 2;
		private const int TABLE_PROCESSES = 3;
		private const int TABLE_INFORMATION_DOMAINS = 4;

		private static Dictionary<string, bool> processesAvailable = new Dictionary<string, bool>();
		private static Dictionary<string, bool> processesVisible = new Dictionary<string, bool>();

		/// <summary>
		/// Raised by StatusMessage with the message and its kind, for the host to show.
		/// </summary>
		public static event Action<string, UserMessageEventEnum> StatusMessageRaised;

		/// <summary>
		/// The database signed in to, or null before sign-in.
		/// </summary>
		public static Processes.Database CurrentDatabase { get; private set; }

		public static User CurrentUser { get; private set; }

		public static School CurrentSchool { get; private set; }

		/// <summary>
		/// The school's settings by name; a missing setting reads as null.
		/// </summary>
		public static NameValueCollection Settings { get; private set; }

		public static InformationDomainRights InformationDomains { get; private set; }

		/// <summary>
		/// The information domain of data loaded for the signed-in session.
		/// </summary>
		public static InformationDomainEnum DomainSessionID
		{
			get { return InformationDomainEnum.Attendance; }
		}

		/// <summary>
		/// The information domain of data that has no domain of its own.
		/// </summary>
		public static InformationDomainEnum DefaultInformationDomain
		{
			get { return InformationDomainEnum.DefaultDomain; }
		}

		/// <summary>
		/// The wildcard the user types for "any text" in a search.
		/// </summary>
		public static string WildcardAny
		{
			get { return "*"; }
		}

		/// <summary>
		/// Signs in to database on server as user and loads what the cache serves, then the system
		/// configuration and the document management lookups. A wrong user or password fails the
		/// sign-in with the server's error before anything is loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.sys_pix_SignIn_Cache_Populate")]
		public static void SignIn(string server, string database, string user, string password)
		{
			Processes.Database signedIn = new Processes.Database(server, database, user, password);
			DataSet data;
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				DatabaseCommandCreator.addCommandParameter(command, "@login", user);
				data = signedIn.RetrieveDataSet(command);
			}
			if (data.Tables.Count < 5)
				throw new InvalidOperationException("Invalid number of tables returned from database.");
			if (data.Tables[TABLE_USER].Rows.Count != 1)
				throw new UnauthorizedAccessException(user + " is not a user of this school.");

			Populate(data.Tables, password);
			CurrentDatabase = signedIn;
			// The configuration and the document lookups are read by entities that no process
			// loads first.
			SystemConfigurationCache.Populate();
			DocManagementCache.Populate();
		}

		/// <summary>
		/// Fills the user, the school, the settings, the processes and the information domains from
		/// the tables that sign-in reads (user, school, settings, processes, information domains),
		/// for a host that hands them in without a database; password is the one the user signed in with.
		/// </summary>
		public static void Populate(DataTableCollection tables, string password = null)
		{
			DataRow userRow = tables[TABLE_USER].Rows[0];
			DataRow schoolRow = tables[TABLE_SCHOOL].Rows[0];
			NameValueCollection settings = new NameValueCollection();
			foreach (DataRow row in tables[TABLE_SETTINGS].Rows)
				settings[row["setting_name"].ToString()] = row["setting_value"].ToString();
			Dictionary<string, bool> available = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, bool> visible = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
			foreach (DataRow row in tables[TABLE_PROCESSES].Rows)
			{
				available[row["process_name"].ToString()] = Convert.ToBoolean(row["available"]);
				visible[row["process_name"].ToString()] = Convert.ToBoolean(row["visible"]);
			}

			CurrentUser = new User(Convert.ToInt32(userRow["user_id"]), Convert.ToInt32(userRow["person_id"]),
				userRow["login"].ToString(), Convert.ToInt32(userRow["signature"]), password);
			CurrentSchool = new School(schoolRow["school_name"].ToString(),
				(RegionEnum)Enum.Parse(typeof(RegionEnum), schoolRow["region"].ToString(), true));
			Settings = settings;
			processesAvailable = available;
			processesVisible = visible;
			InformationDomains = new InformationDomainRights(tables[TABLE_INFORMATION_DOMAINS]);
		}

		/// <summary>
		/// How the user signed in: with a login and password, so Normal.
		/// </summary>
		public static SecurityModeEnum SecurityMode
		{
			get { return SecurityModeEnum.Normal; }
		}

		/// <summary>
		/// The code of the school's module that the OMR components connect for: the setting ModuleCode
		/// of the sign-in (null when the school has none).
		/// </summary>
		public static string ModuleCode
		{
			get { return Settings == null ? null : Settings["ModuleCode"]; }
		}

		/// <summary>
		/// True when the signed-in user may use the process (and the school is licensed for it).
		/// </summary>
		public static bool ProcessAvailable(string processName)
		{
			bool available;
			return processesAvailable.TryGetValue(processName, out available) && available;
		}

		/// <summary>
		/// True when the process is shown to the signed-in user.
		/// </summary>
		public static bool ProcessVisible(string processName)
		{
			bool visible;
			return processesVisible.TryGetValue(processName, out visible) && visible;
		}

		public static void StatusMessage(string message)
		{
			StatusMessage(message, UserMessageEventEnum.StatusMessage);
		}

		public static void StatusMessage(string message, UserMessageEventEnum kind)
		{
			Action<string, UserMessageEventEnum> handler = StatusMessageRaised;
			if (handler != null)
				handler(message, kind);
		}

		/// <summary>
		/// The signed-in user.
		/// </summary>
		public sealed class User
		{
			public User(int userID, int personID, string login, int signature, string password)
			{
				UserID = userID;
				PersonID = personID;
				Login = login;
				Signature = signature;
				Password = password;
			}

			public int UserID { get; private set; }

			public int PersonID { get; private set; }

			public string Login { get; private set; }

			public int Signature { get; private set; }

			/// <summary>
			/// The password the user signed in with (the OMR components connect with it).
			/// </summary>
			public string Password { get; private set; }
		}

		/// <summary>
		/// The school signed in to.
		/// </summary>
		public sealed class School
		{
			public School(string schoolName, RegionEnum region)
			{
				SchoolName = schoolName;
				Region = region;
			}

			public string SchoolName { get; private set; }

			public RegionEnum Region { get; private set; }
		}

		/// <summary>
		/// The information domains whose data the signed-in user may see, from rows of
		/// information_domain (the InformationDomainEnum name) and view_permitted.
		/// </summary>
		public sealed class InformationDomainRights
		{
			private readonly HashSet<InformationDomainEnum> viewPermitted = new HashSet<InformationDomainEnum>();

			public InformationDomainRights(DataTable domains)
			{
				foreach (DataRow row in domains.Rows)
				{
					InformationDomainEnum domain;
					if (Convert.ToBoolean(row["view_permitted"]) && Enum.TryParse(row["information_domain"].ToString(), out domain))
						viewPermitted.Add(domain);
				}
			}

			public bool ViewPermitted(InformationDomainEnum domain)
			{
				return viewPermitted.Contains(domain);
			}
		}

		/// <summary>
		/// The earliest date the database can store (1753-01-01).
		/// </summary>
		public static System.DateTime DBMinDate
		{
			get { return SqlDateTime.MinValue.Value; }
		}

		/// <summary>
		/// The latest date the database can store (9999-12-31 23:59:59.997).
		/// </summary>
		public static System.DateTime DBMaxDate
		{
			get { return SqlDateTime.MaxValue.Value; }
		}

		/// <summary>
		/// The text the user interface shows for label. The labels are written in the language
		/// shown, so the text is the label itself.
		/// </summary>
		public static string UserInterfaceLabel(string label)
		{
			return label;
		}

		/// <summary>
		/// True when the school's region allows attendance codes beyond the statutory set: the
		/// setting AttendanceCodeExtension is "T".
		/// </summary>
		public static bool RegionCheckForAttendanceCodeExtension
		{
			get { return settingIsTrue("AttendanceCodeExtension"); }
		}

		/// <summary>
		/// True when the school's region requires a statutory explanation for absences: the
		/// setting StatutoryExplanation is "T".
		/// </summary>
		public static bool RegionCheckForStatutoryExplanation
		{
			get { return settingIsTrue("StatutoryExplanation"); }
		}

		private static bool settingIsTrue(string name)
		{
			return Settings != null && Settings[name] == "T";
		}
	}
}
