using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A kind of entity documents can be linked to, such as PERSON or DETN.
	/// </summary>
	public class DocumentLinkedEntityType : ExtendedDataLookup
	{
		public DocumentLinkedEntityType(DataRow row) : base(row)
		{
		}
	}
}
