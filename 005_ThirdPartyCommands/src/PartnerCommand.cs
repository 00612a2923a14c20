/*
 * Base class for the partner commands: it holds the connection details and a login object, logs
 * in, opens a SQL connection under an application role and hands that connection to an overridable
 * CreateAndExecuteCommand that returns XML. Execute is the entry point. It runs the login check,
 * opens the connection, sets the role, calls the override, and in its finally block unsets the
 * role and closes the connection. The signature stored by the login is shared state that UserId
 * and the role password read, so both work only after a successful login.
 */
using System;
using System.Xml;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ThirdPartyCommands.Infrastructure;
using System.Threading;
using System.Data;
using ThirdPartyCommands.Interfaces;

namespace ThirdPartyCommands
{
    public class PartnerCommand : IPartnerCommand
    {
        private const int DefaultVersion = 1;
        private readonly IPartnerLogin _partnerLogin;
        /// <summary>
        /// Seconds allowed for the connection to reach Open; the first constructor takes this from
        /// the connect timeout of the built connection string, not straight from the commandTimeOut
        /// argument.
        /// </summary>
        private readonly int _commandTimeout;
        private readonly string _symetroConnectionString;
        /// <summary>
        /// Set by CanExecute from the login result, so UserId can't be read before the first login.
        /// </summary>
        private ISymetroSignature _symetroSignature;

        /// <summary>
        /// Every subclass shown runs its procedure only when this is 1; set it before Execute to
        /// change the branch.
        /// </summary>
        public int Version { get; set; }

        public PartnerCommand(string server, string database, bool windowsUser = true, string userName = "", string password = "", int commandTimeOut = 0)
        {
            var conn = new SymetroConnectionBuilder(server, database, windowsUser, userName, password, commandTimeOut);
            this._commandTimeout = conn.SqlConnectionStringBuilder.ConnectTimeout;
            this._symetroConnectionString = conn.SymetroConnectionString;
            this._partnerLogin = new PartnerLogin(conn);
            Version = DefaultVersion;
        }

        /// <summary>
        /// Uses a login object supplied by the caller, taking the timeout and connection string
        /// from it instead of building them.
        /// </summary>
        public PartnerCommand(IPartnerLogin partnerLogin)
        {
            this._partnerLogin = partnerLogin;
            this._commandTimeout = partnerLogin.ConnectionTimeout;
            this._symetroConnectionString = partnerLogin.SymetroConnectionString;
            Version = DefaultVersion;
        }
        
        /// <summary>
        /// Subclasses that declare a private CanExecute hide this one from their own calls, but
        /// Execute still calls this version.
        /// </summary>
        internal bool CanExecute()
        {
            // Try the login
            if (_partnerLogin.CanExecute())
            {
                // The signature is replaced on each successful login, so every Execute logs in
                // again.
                _symetroSignature = _partnerLogin.Execute();
            }
            else
            {
                return false;
            }

            // return the success/otherwise of the login
            return (_symetroSignature != null && _symetroSignature.Signature > 0 && _symetroSignature.UserId > 0);
        }

        /// <summary>
        /// Reads the stored signature, so it is only valid inside or after a successful Execute.
        /// </summary>
        public int UserId { get { return _symetroSignature.UserId; } }

        public XmlDocument Execute()
        {
            if (!this.CanExecute())
            {
                // A failed login throws here instead of returning null.
                throw new ApplicationException("Incorrect or missing connection data; please check the connection details");
            }

            // otherwise go
            using (var connection = new SqlConnection(_symetroConnectionString))
            {
                // Starts as SqlBinary.Null so the finally block skips UnsetAppRole when opening
                // the connection or setting the role throws before a cookie comes back.
                SqlBinary cookie = (byte[])null;
                try
                {
                    WaitForOpenConnection(connection);
                    // The role is set before the override runs, so the subclass's procedure runs
                    // under that role.
                    cookie = _partnerLogin.SetAppRole(connection, _symetroSignature.AppRolePassword);

                    return CreateAndExecuteCommand(connection);
                }
                finally
                {
                    // The role is unset only when SetAppRole returned a cookie, and it is unset
                    // before the connection closes.
                    if (!(cookie.IsNull))
                    {
                        _partnerLogin.UnsetAppRole(connection, cookie);
                    }
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Virtual funxtion that implementers must override to do the work and return an XmlDocument of
        /// the result of their command
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public virtual XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            return null;
        }

        private void WaitForOpenConnection(SqlConnection connection)
        {
            connection.Open();

            // The limit is counted from after Open returns; with a 15-second timeout, for example,
            // the loop polls about 150 times at 100 ms, and with 0 it doesn't wait at all.
            var timeLimit = DateTime.Now.AddSeconds(_commandTimeout);

            // Open is synchronous, so the polling runs only if the state is still Connecting after
            // it returns.
            if (connection.State == ConnectionState.Connecting)
            {
                while (connection.State != ConnectionState.Open && DateTime.Now < timeLimit)
                {
                    Thread.Sleep(100);
                }
            }

            if (connection.State != ConnectionState.Open)
            {
                throw new ApplicationException("Unable to open connection to database");
            }
        }
    }
}
