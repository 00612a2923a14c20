namespace SYMETRO.Entities
{
	/// <summary>
	/// The region whose rules the school follows.
	/// </summary>
	public enum RegionEnum
	{
		England,
		Wales,
		NorthernIreland
	}
}
