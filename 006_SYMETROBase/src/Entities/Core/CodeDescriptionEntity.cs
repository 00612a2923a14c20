namespace SYMETRO.Entities
{
	/// <summary>
	/// An active lookup entity made of an ID, a code and a description.
	/// </summary>
	public class CodeDescriptionEntity : AbstractLookup
	{
		public CodeDescriptionEntity(int id, string code, string description)
			: base(id, code, description, true)
		{
		}
	}
}
