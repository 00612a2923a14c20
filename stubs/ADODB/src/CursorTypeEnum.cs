// Stand-in for ADODB (ActiveX Data Objects, a COM library that cannot be had here): the cursor type Open asks for.
namespace ADODB
{
	public enum CursorTypeEnum
	{
		adOpenStatic = 3
	}
}
