using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A type of document, such as GENERAL or ATTENDANCE.
	/// </summary>
	public class DocumentType : ExtendedDataLookup
	{
		public DocumentType(DataRow row) : base(row)
		{
		}
	}
}
