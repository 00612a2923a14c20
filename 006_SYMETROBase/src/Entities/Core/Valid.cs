namespace SYMETRO.Entities
{
	/// <summary>
	/// An extra validation rule attached to an attribute; returns false when the value fails.
	/// </summary>
	public delegate bool Valid();
}
