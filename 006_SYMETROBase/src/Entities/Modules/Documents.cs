using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The documents of an entity.
	/// </summary>
	public class Documents : CollectionBase
	{
		public void Add(Document document)
		{
			InnerList.Add(document);
		}

		/// <summary>
		/// Adds the documents of documents, by reference.
		/// </summary>
		public void AddRange(Documents documents)
		{
			InnerList.AddRange(documents.InnerList);
		}

		/// <summary>
		/// Makes this list hold the documents of documents, by reference.
		/// </summary>
		public void Assign(Documents documents)
		{
			InnerList.Clear();
			AddRange(documents);
		}

		/// <summary>
		/// Replaces the list with the stored documents of the table, one for each row.
		/// </summary>
		public void Populate(DataTable table)
		{
			InnerList.Clear();
			foreach (DataRow row in table.Rows)
			{
				InnerList.Add(new Document(row));
			}
		}

		public bool Changed()
		{
			foreach (Document document in InnerList)
			{
				if (document.Changed())
					return true;
			}
			return false;
		}

		public void ClearChangeFlags()
		{
			foreach (Document document in InnerList)
			{
				document.ClearChangeFlags();
			}
		}

		public void UndoChanges()
		{
			foreach (Document document in InnerList)
			{
				document.UndoChanges();
			}
		}

		public void SetReadOnly(bool readOnly)
		{
			foreach (Document document in InnerList)
			{
				document.SetReadOnly(readOnly);
			}
		}

		/// <summary>
		/// Adds the save rows of the changed documents to xmlParameter.
		/// </summary>
		public void GetSaveXMLContent(DatabaseXMLParameter xmlParameter)
		{
			foreach (Document document in InnerList)
			{
				if (document.Changed())
					document.WriteXMLSaveParameter(xmlParameter);
			}
		}

		/// <summary>
		/// The save XML of the changed documents, in the columns of Document.GetXMLColumnNames.
		/// </summary>
		public string GetSaveXMLContent()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			GetSaveXMLContent(xmlParameter);
			return xmlParameter.XMLContent(Document.GetXMLColumnNames());
		}
	}
}
