// Stand-in for the OMR components' database interface (CESDBInterface, COM): the connection details that the OMR
// print and read components use.
namespace CESDBInterface
{
	public interface IConnectionInfo
	{
		void SetModuleCode(ref string moduleCode);

		void SetConnectionType(enumConnectionType connectionType);

		/// <summary>
		/// Puts the user the OMR components connect as into their user cache.
		/// </summary>
		void SetUserCache(ref string userName, ref string password);
	}
}
