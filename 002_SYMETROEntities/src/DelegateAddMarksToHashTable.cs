namespace SYMETRO.Entities
{
	/// <summary>
	/// This contains the delegate that is used in adding marks to Hashtable.
	/// </summary> 
	public delegate void DelegateAddMarksToHashTable(MarkBase mark);
}
