/*
 * Signs a partner in on the school database through a stored procedure, and switches a connection
 * into and out of the partner's application role. All connection details come from one
 * SymetroConnectionBuilder held for the object's life. CanExecute checks those details before
 * Execute is called. Execute returns the signature whose AppRolePassword SetAppRole needs. The
 * cookie that SetAppRole returns must go back to UnsetAppRole on the same connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ThirdPartyCommands.Interfaces;

namespace ThirdPartyCommands.Infrastructure
{
    /// <summary>
    /// Signs the partner in on the school database and sets or clears its application role.
    /// </summary>
    public class PartnerLogin : IPartnerLogin
    {
        /// <summary>
        /// The role that sp_setapprole sets, using the password that Execute reads from the
        /// database.
        /// </summary>
        private const string AppRoleName = "symetro_partner_role";
        /// <summary>
        /// The only SQL error number that Execute turns into a null result instead of an exception.
        /// </summary>
        private const int LoginFailed = 18456;
        private readonly SymetroConnectionBuilder _connection;

        public PartnerLogin(SymetroConnectionBuilder conn)
        {
            _connection = conn;
        }

        public int ConnectionTimeout
        {
            // The connect timeout on the shared builder, so it is the value given to
            // SymetroConnectionBuilder when that was above zero.
            get { return _connection.SqlConnectionStringBuilder.ConnectTimeout; }
        }

        public string SymetroConnectionString
        {
            get { return _connection.SymetroConnectionString; }
        }

        /// <summary>
        /// The details are complete when they name a server and a database and, for a SQL user, a
        /// user name and a password.
        /// </summary>
        public bool CanExecute()
        {
            var builder = _connection.SqlConnectionStringBuilder;
            // Server and database are needed in every case, e.g. server "S" with an empty database
            // gives false whatever the credentials.
            if (string.IsNullOrEmpty(builder.DataSource) || string.IsNullOrEmpty(builder.InitialCatalog))
            {
                return false;
            }
            // A Windows user needs no credentials. A SQL user needs both a user name and a
            // password, e.g. user "pix" with an empty password gives false.
            return _connection.WindowsUser || (!string.IsNullOrEmpty(builder.UserID) && !string.IsNullOrEmpty(builder.Password));
        }

        /// <summary>
        /// Returns the partner's signature, or null when the database refuses the sign-in.
        /// </summary>
        public ISymetroSignature Execute()
        {
            try
            {
                // A new connection for each call, disposed by the using blocks even when the
                // procedure throws.
                using (var connection = new SqlConnection(SymetroConnectionString))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_partner_login";
                    command.Parameters.AddWithValue("@user_name", _connection.SqlConnectionStringBuilder.UserID);
                    // The password goes through Encrypt64.EncryptPassword before it reaches the
                    // procedure; the user name is sent as held.
                    command.Parameters.AddWithValue("@password", Encrypt64.EncryptPassword(_connection.SqlConnectionStringBuilder.Password));
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read. No row means the procedure refused the
                        // sign-in, reported as null just like a login failure.
                        if (!reader.Read())
                        {
                            return null;
                        }
                        return new SymetroSignature
                        {
                            Signature = Convert.ToInt32(reader["signature"]),
                            UserId = Convert.ToInt32(reader["user_id"]),
                            AppRolePassword = Convert.ToString(reader["app_role_password"])
                        };
                    }
                }
            }
            catch (SqlException e) when (e.Number == LoginFailed)
            {
                // Only error LoginFailed becomes null. Any other SqlException, and any failure
                // converting the row's columns, reaches the caller.
                return null;
            }
        }

        public SqlBinary SetAppRole(SqlConnection connection, string appRolePassword)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "sp_setapprole";
                command.Parameters.AddWithValue("@rolename", AppRoleName);
                command.Parameters.AddWithValue("@password", appRolePassword);
                // Asking for a cookie is what lets sp_unsetapprole revert the connection later.
                command.Parameters.AddWithValue("@fCreateCookie", true);
                // The output parameter is sized to the varbinary(8000) cookie that sp_setapprole
                // returns.
                var cookie = command.Parameters.Add("@cookie", SqlDbType.VarBinary, 8000);
                cookie.Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                // The caller must keep this cookie and pass it to UnsetAppRole.
                return new SqlBinary((byte[])cookie.Value);
            }
        }

        public void UnsetAppRole(SqlConnection connection, SqlBinary cookie)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "sp_unsetapprole";
                // The role is reverted only with the cookie SetAppRole returned on this same
                // connection.
                command.Parameters.Add("@cookie", SqlDbType.VarBinary, 8000).Value = cookie.Value;
                command.ExecuteNonQuery();
            }
        }
    }
}
