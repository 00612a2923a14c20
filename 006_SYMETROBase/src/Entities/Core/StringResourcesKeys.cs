namespace SYMETRO.Entities
{
	/// <summary>
	/// Keys of the user interface strings.
	/// </summary>
	public class StringResourcesKeys
	{
		/// <summary>
		/// Keys of the texts of drop-down lists.
		/// </summary>
		public enum dropDown
		{
			ALL, ALL_DESC
		}
	}
}
