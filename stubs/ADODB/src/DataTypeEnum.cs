// Stand-in for ADODB (ActiveX Data Objects, a COM library that cannot be had here): the type of a field.
namespace ADODB
{
	public enum DataTypeEnum
	{
		adSmallInt = 2,
		adInteger = 3,
		adSingle = 4,
		adDouble = 5,
		adCurrency = 6,
		adDate = 7,
		adBoolean = 11,
		adTinyInt = 16,
		adUnsignedTinyInt = 17,
		adUnsignedSmallInt = 18,
		adUnsignedInt = 19,
		adBigInt = 20,
		adUnsignedBigInt = 21,
		adChar = 129,
		adVarChar = 200
	}
}
