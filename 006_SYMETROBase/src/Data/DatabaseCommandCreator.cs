using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Builds the stored procedure commands of the processes: the procedure is named by the
	/// [DatabaseCommand] attribute of the method that asks for the command.
	/// </summary>
	public class DatabaseCommandCreator
	{
		/// <summary>
		/// Names the stored procedure a method runs.
		/// </summary>
		[AttributeUsage(AttributeTargets.Method)]
		public class DatabaseCommandAttribute : Attribute
		{
			private readonly string storedProcedure;

			public DatabaseCommandAttribute(string storedProcedure)
			{
				this.storedProcedure = storedProcedure;
			}

			public string StoredProcedure
			{
				get { return storedProcedure; }
			}
		}

		/// <summary>
		/// A stored procedure command for the procedure named by the [DatabaseCommand] attribute of
		/// the calling method, found on the stack: the nearest caller that has the attribute, so
		/// that the callers are marked NoInlining and keep their own frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDbCommand createDatabaseCommandFromAttribute()
		{
			StackTrace stack = new StackTrace(1, false);
			for (int i = 0; i < stack.FrameCount; i++)
			{
				MethodBase caller = stack.GetFrame(i).GetMethod();
				DatabaseCommandAttribute attribute = caller == null ? null
					: (DatabaseCommandAttribute)Attribute.GetCustomAttribute(caller, typeof(DatabaseCommandAttribute));
				if (attribute != null)
				{
					SqlCommand command = new SqlCommand(attribute.StoredProcedure);
					command.CommandType = CommandType.StoredProcedure;
					return command;
				}
			}
			throw new InvalidOperationException("No calling method names a stored procedure with [DatabaseCommand].");
		}

		/// <summary>
		/// Adds an input parameter. An entity attribute gives its value (null when it is null,
		/// the entity's ID for an entity), a DataTable becomes a table-valued parameter and null
		/// becomes DBNull.
		/// </summary>
		public static void addCommandParameter(IDbCommand command, string name, object value)
		{
			addCommandParameter(command, name, value, ParameterDirection.Input);
		}

		public static void addCommandParameter(IDbCommand command, string name, object value, ParameterDirection direction)
		{
			AbstractAttribute attribute = value as AbstractAttribute;
			if (attribute != null)
				value = attribute.Value;
			IIDEntity entity = value as IIDEntity;
			if (entity != null)
				value = entity.ID;
			else if (value is IIDCodeDescriptionEntity)
				value = ((IIDCodeDescriptionEntity)value).ID;
			SqlParameter parameter = new SqlParameter(name, value ?? DBNull.Value);
			if (value is DataTable)
				parameter.SqlDbType = SqlDbType.Structured;
			parameter.Direction = direction;
			command.Parameters.Add(parameter);
		}
	}
}
