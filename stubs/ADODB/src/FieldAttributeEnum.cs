// Stand-in for ADODB (ActiveX Data Objects, a COM library that cannot be had here): what a field allows.
namespace ADODB
{
	public enum FieldAttributeEnum
	{
		adFldUnspecified = -1,
		/// <summary>The field takes null (or DBNull).</summary>
		adFldIsNullable = 0x20
	}
}
