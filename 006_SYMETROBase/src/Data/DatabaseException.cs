using System;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Base of the errors a stored procedure reports. A process registers the subclasses it
	/// expects; the database layer raises the registered class whose static ExceptionID equals the
	/// SQL error number, created with the error's message as its one parameter.
	/// </summary>
	public class DatabaseException : Exception
	{
		private static readonly HashSet<Type> registeredDatabaseExceptions = new HashSet<Type>();

		public DatabaseException()
		{
		}

		/// <summary>
		/// The registered subclasses of DatabaseException.
		/// </summary>
		public static HashSet<Type> RegisteredDatabaseExceptions
		{
			get { return registeredDatabaseExceptions; }
		}

		/// <summary>
		/// The registered exception for this SQL error number and message, or null when none is
		/// registered for it.
		/// </summary>
		internal static DatabaseException Create(int errorNumber, string message)
		{
			foreach (Type type in registeredDatabaseExceptions)
			{
				System.Reflection.FieldInfo id = type.GetField("ExceptionID");
				if (id != null && Convert.ToInt32(id.GetValue(null)) == errorNumber)
					return (DatabaseException)Activator.CreateInstance(type, new object[] { new string[] { message } });
			}
			return null;
		}
	}
}
