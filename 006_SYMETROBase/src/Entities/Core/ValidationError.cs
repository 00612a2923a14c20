namespace SYMETRO.Entities
{
	/// <summary>
	/// One failed validation rule: the message, the entity it was found in and the attribute or
	/// object at fault.
	/// </summary>
	public class ValidationError
	{
		private string message;

		public ValidationError()
		{
		}

		public ValidationError(string message)
		{
			this.message = message;
		}

		public ValidationError(string message, string entity, object source)
		{
			this.message = message;
		}

		public string Message
		{
			get { return message; }
			set { message = value; }
		}
	}
}
