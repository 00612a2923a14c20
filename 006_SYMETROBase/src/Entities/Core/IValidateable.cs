namespace SYMETRO.Entities
{
	/// <summary>
	/// An entity that validates its values and tracks their changes.
	/// </summary>
	public interface IValidateable
	{
		bool Valid();

		bool Changed();
	}
}
