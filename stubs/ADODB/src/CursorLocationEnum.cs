// Stand-in for ADODB (ActiveX Data Objects, a COM library that cannot be had here): where a recordset's cursor lives.
namespace ADODB
{
	public enum CursorLocationEnum
	{
		/// <summary>A client cursor: the recordset holds its rows itself and needs no connection.</summary>
		adUseClient = 3
	}
}
