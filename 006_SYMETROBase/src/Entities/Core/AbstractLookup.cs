namespace SYMETRO.Entities
{
	/// <summary>
	/// A lookup entity built from its values rather than read from the database.
	/// </summary>
	public class AbstractLookup : AbstractDataLookup
	{
		public AbstractLookup(int id, string code, string description, bool active)
		{
			this.id.Value = id;
			this.code.Value = code;
			this.description.Value = description;
			this.active.Value = active;
			AbstractAttribute.ClearChangeFlags(this);
		}
	}
}
