namespace SYMETRO.Entities
{
	/// <summary>
	/// Returns the collection that holds the valid values of an entity attribute.
	/// </summary>
	public delegate object AbstractCollectionReference();
}
