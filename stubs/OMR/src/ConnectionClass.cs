// Stand-in for the OMR components' database connection (CESDB.Connection, COM): it keeps the connection details in
// the user cache that the OMR print and read components share in the process.
using CESDBInterface;

namespace CESDB
{
	public class ConnectionClass : IConnectionInfo
	{
		private static string moduleCode;
		private static enumConnectionType connectionType;
		private static string userName;
		private static string password;

		public void SetModuleCode(ref string moduleCode)
		{
			ConnectionClass.moduleCode = moduleCode;
		}

		public void SetConnectionType(enumConnectionType connectionType)
		{
			ConnectionClass.connectionType = connectionType;
		}

		public void SetUserCache(ref string userName, ref string password)
		{
			ConnectionClass.userName = userName;
			ConnectionClass.password = password;
		}

		/// <summary>
		/// The user the components connect as, or null while no user cache has been set.
		/// </summary>
		internal static string UserName
		{
			get { return userName; }
		}
	}
}
