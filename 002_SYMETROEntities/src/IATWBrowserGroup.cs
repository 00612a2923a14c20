namespace SYMETRO.Entities
{
	/// <summary>
	///  Group Browser Interface
	/// </summary>
	public interface  IATWBrowserGroup
	{
        /// <summary>
        /// Create List View item from group
        /// </summary>
        /// <returns></returns>
        string[] BuildListViewItem();
	}
}
