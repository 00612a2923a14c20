using System.Data;
using System.Runtime.CompilerServices;
using SYMETRO.Processes;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The lookup lists of document management; null until Populate has run.
	/// </summary>
	public static class DocManagementCache
	{
		private const int TABLE_DOCUMENT_TYPES = 0;
		private const int TABLE_LINKED_ENTITY_TYPES = 1;

		public static ExtendedDataLookups DocumentTypes { get; private set; }

		public static DocumentLinkedEntityTypes DocumentLinkedEntityTypes { get; private set; }

		/// <summary>
		/// Fills the document types and the linked entity types from two tables of rows with id,
		/// code, description and active.
		/// </summary>
		public static void Populate(DataTableCollection tables)
		{
			ExtendedDataLookups documentTypes = new ExtendedDataLookups();
			foreach (DataRow row in tables[TABLE_DOCUMENT_TYPES].Rows)
			{
				documentTypes.Add(new DocumentType(row));
			}
			DocumentLinkedEntityTypes entityTypes = new DocumentLinkedEntityTypes();
			foreach (DataRow row in tables[TABLE_LINKED_ENTITY_TYPES].Rows)
			{
				entityTypes.Add(new DocumentLinkedEntityType(row));
			}
			DocumentTypes = documentTypes;
			DocumentLinkedEntityTypes = entityTypes;
		}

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
