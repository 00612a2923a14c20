using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A subject classes are taught in, from a row with id, code, description and active.
	/// </summary>
	public class ClassSubject : ExtendedDataLookup
	{
		public ClassSubject()
		{
		}

		public ClassSubject(DataRow row) : base(row)
		{
		}
	}
}
