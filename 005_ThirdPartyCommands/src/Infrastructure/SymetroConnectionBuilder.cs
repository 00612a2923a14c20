/*
 * Turns the partner's server, database, kind of sign-in, credentials and timeout into a
 * SqlConnectionStringBuilder, which PartnerLogin reads both for its checks and for its connection
 * string.
 */
using System.Data.SqlClient;

namespace ThirdPartyCommands.Infrastructure
{
    /// <summary>
    /// Builds the connection string to the school database from the partner's connection details.
    /// </summary>
    public class SymetroConnectionBuilder
    {
        public SqlConnectionStringBuilder SqlConnectionStringBuilder { get; private set; }
        public bool WindowsUser { get; private set; }

        public SymetroConnectionBuilder(string server, string database, bool windowsUser, string userName, string password, int commandTimeOut)
        {
            WindowsUser = windowsUser;
            // Null server or database become empty strings, so the builder always holds a string
            // and CanExecute reads a missing value as empty.
            SqlConnectionStringBuilder = new SqlConnectionStringBuilder
            {
                DataSource = server ?? string.Empty,
                InitialCatalog = database ?? string.Empty,
                IntegratedSecurity = windowsUser
            };
            // A Windows user leaves UserID and Password unset, which CanExecute accepts.
            if (!windowsUser)
            {
                SqlConnectionStringBuilder.UserID = userName ?? string.Empty;
                SqlConnectionStringBuilder.Password = password ?? string.Empty;
            }
            // Zero keeps the builder's default connect timeout.
            if (commandTimeOut > 0)
            {
                SqlConnectionStringBuilder.ConnectTimeout = commandTimeOut;
            }
        }

        public string SymetroConnectionString
        {
            // Rebuilt from the builder on every read, so it always matches the builder's current
            // values.
            get { return SqlConnectionStringBuilder.ConnectionString; }
        }
    }
}
