// Stand-in for ADODB (ActiveX Data Objects, a COM library that cannot be had here): the lock type Open asks for.
namespace ADODB
{
	public enum LockTypeEnum
	{
		adLockOptimistic = 3
	}
}
