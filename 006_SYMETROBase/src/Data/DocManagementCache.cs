using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	public static partial class DocManagementCache
	{
		/// <summary>
		/// Loads the document types and the linked entity types.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DatabaseCommandCreator.DatabaseCommand("symetro.dms_pix_DocManagement_Cache_Populate")]
		public static void Populate()
		{
			using (IDbCommand command = new DatabaseCommandCreator().createDatabaseCommandFromAttribute())
			{
				using (DataSet data = Cache.CurrentDatabase.RetrieveDataSet(command))
				{
					Populate(data.Tables);
				}
			}
		}
	}
}
