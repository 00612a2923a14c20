using System;
using System.Data;
using System.Data.SqlClient;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The school's SQL Server database. Every call runs one stored procedure command: on the
	/// connection of the open DatabaseTransaction when there is one, otherwise on a connection
	/// opened for that call. A SQL error whose number a registered DatabaseException carries is
	/// raised as that exception.
	/// </summary>
	public class Database
	{
		private readonly string connectionString;
		private SqlConnection transactionConnection;
		private SqlTransaction transaction;

		public Database(string server, string database, string user, string password)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server;
			builder.InitialCatalog = database;
			builder.UserID = user;
			builder.Password = password;
			connectionString = builder.ConnectionString;
		}

		public DataSet RetrieveDataSet(IDbCommand command)
		{
			DataSet dataSet = new DataSet();
			run(command, delegate(SqlCommand sqlCommand) { new SqlDataAdapter(sqlCommand).Fill(dataSet); return null; });
			return dataSet;
		}

		/// <summary>
		/// The first result set of the command.
		/// </summary>
		public DataTable RetrieveDataTable(IDbCommand command)
		{
			DataTable table = new DataTable();
			run(command, delegate(SqlCommand sqlCommand) { new SqlDataAdapter(sqlCommand).Fill(table); return null; });
			return table;
		}

		/// <summary>
		/// The first column of the first row the command returns, or null when it returns none.
		/// </summary>
		public object RetrieveScalar(IDbCommand command)
		{
			return run(command, delegate(SqlCommand sqlCommand) { return sqlCommand.ExecuteScalar(); });
		}

		/// <summary>
		/// Runs the command; true once it has run (a failure throws).
		/// </summary>
		public bool ExecuteNoResult(IDbCommand command)
		{
			run(command, delegate(SqlCommand sqlCommand) { return sqlCommand.ExecuteNonQuery(); });
			return true;
		}

		/// <summary>
		/// True while a DatabaseTransaction is open on this database.
		/// </summary>
		internal bool InTransaction
		{
			get { return transaction != null; }
		}

		internal void BeginTransaction()
		{
			transactionConnection = new SqlConnection(connectionString);
			transactionConnection.Open();
			transaction = transactionConnection.BeginTransaction();
		}

		/// <summary>
		/// Commits or rolls back the open transaction and closes its connection.
		/// </summary>
		internal void EndTransaction(bool commit)
		{
			try
			{
				if (commit)
					transaction.Commit();
				else
					transaction.Rollback();
			}
			finally
			{
				transactionConnection.Dispose();
				transactionConnection = null;
				transaction = null;
			}
		}

		private object run(IDbCommand command, Func<SqlCommand, object> action)
		{
			SqlCommand sqlCommand = (SqlCommand)command;
			SqlConnection connection = transactionConnection ?? new SqlConnection(connectionString);
			try
			{
				sqlCommand.Connection = connection;
				sqlCommand.Transaction = transaction;
				if (connection.State != ConnectionState.Open)
					connection.Open();
				return action(sqlCommand);
			}
			catch (SqlException error)
			{
				DatabaseException registered = DatabaseException.Create(error.Number, error.Message);
				if (registered != null)
					throw registered;
				throw;
			}
			finally
			{
				if (connection != transactionConnection)
					connection.Dispose();
			}
		}
	}
}
