using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace ThirdPartyCommands.Interfaces
{
    /// <summary>
    /// Signs a partner in on the school database and sets the application role on a connection.
    /// </summary>
    public interface IPartnerLogin
    {
        int ConnectionTimeout { get; }
        string SymetroConnectionString { get; }
        bool CanExecute();
        ISymetroSignature Execute();
        SqlBinary SetAppRole(SqlConnection connection, string appRolePassword);
        void UnsetAppRole(SqlConnection connection, SqlBinary cookie);
    }
}
