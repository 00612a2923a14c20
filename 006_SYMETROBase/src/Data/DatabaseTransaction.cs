using System;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// A transaction on a Database: the commands run on it until Commit or RollBack belong to it.
	/// Disposing a transaction that was neither committed nor rolled back rolls it back. A
	/// transaction begun while another is open on the same database joins it, and the outer one
	/// decides.
	/// </summary>
	public class DatabaseTransaction : IDisposable
	{
		private readonly Database database;
		private bool open;

		/// <summary>
		/// A transaction on Cache.CurrentDatabase.
		/// </summary>
		public DatabaseTransaction() : this(Cache.CurrentDatabase)
		{
		}

		public DatabaseTransaction(Database database)
		{
			this.database = database;
			if (!database.InTransaction)
			{
				database.BeginTransaction();
				open = true;
			}
		}

		public void Commit()
		{
			end(true);
		}

		public void RollBack()
		{
			end(false);
		}

		public void Dispose()
		{
			end(false);
		}

		private void end(bool commit)
		{
			if (open)
			{
				open = false;
				database.EndTransaction(commit);
			}
		}
	}
}
