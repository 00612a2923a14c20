namespace SYMETRO.Entities
{
	/// <summary>
	/// A lookup entity that can be switched off.
	/// </summary>
	public interface IIDCodeDescriptionInactiveEntity
	{
		bool Active { get; }
	}
}
