// Stand-in for the OMR components' database interface (CESDBInterface, COM): how a connection signs in.
namespace CESDBInterface
{
	public enum enumConnectionType
	{
		/// <summary>With the user's login and (encrypted) password.</summary>
		enumUserConnection,
		/// <summary>With the Windows account the program runs as.</summary>
		SSPI
	}
}
