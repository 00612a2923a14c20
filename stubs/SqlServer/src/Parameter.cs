// Stand-in for SQL Server (the school's database host), used because no SQL Server runs here.
namespace SqlServerStandIn
{
	/// <summary>One parameter of an RPC call as the client sent it.</summary>
	internal class Parameter
	{
		public string Name;
		public bool Output;
		public TdsType Type;
		/// <summary>null for NULL; a List&lt;object[]&gt; of rows for a table-valued parameter.</summary>
		public object Value;
	}
}
