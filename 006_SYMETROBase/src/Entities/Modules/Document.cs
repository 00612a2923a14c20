using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A document kept in the document store: its type, summary, note, the name of the stored
	/// file, when and by whom it was last changed, and, for a new document, the entities it is
	/// linked to.
	/// </summary>
	public class Document
	{
		private IntegerAttribute documentID;
		private EntityAttribute documentType;
		private StringAttribute summary;
		private StringAttribute note;
		private StringAttribute attachmentName;
		private DateTimeAttribute lastModificationDate;
		private IntegerAttribute lastModifiedByID;
		private DocumentLinkedEntitys linkedEntities;

		/// <summary>
		/// A new document linked to linkedEntities.
		/// </summary>
		public Document(DocumentLinkedEntitys linkedEntities, InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);
			this.linkedEntities = linkedEntities;
		}

		/// <summary>
		/// A stored document, from the columns document_id, document_type_id, summary, note,
		/// attachment_name, last_modification_date and last_modified_by_id.
		/// </summary>
		public Document(DataRow row)
		{
			createAttributes(InformationDomainEnum.Unknown);
			SqlBinding.BindAttribute(row, "document_id", documentID);
			SqlBinding.BindAttribute(row, "document_type_id", documentType);
			SqlBinding.BindAttribute(row, "summary", summary);
			SqlBinding.BindAttribute(row, "note", note);
			SqlBinding.BindAttribute(row, "attachment_name", attachmentName);
			SqlBinding.BindAttribute(row, "last_modification_date", lastModificationDate);
			SqlBinding.BindAttribute(row, "last_modified_by_id", lastModifiedByID);
			ClearChangeFlags();
		}

		private void createAttributes(InformationDomainEnum informationDomain)
		{
			documentID = new IntegerAttribute(informationDomain);
			documentType = new EntityAttribute(informationDomain, () => DocManagementCache.DocumentTypes, true);
			summary = new StringAttribute(1, 255, informationDomain) { Required = true };
			note = new StringAttribute(0, 4000, informationDomain);
			attachmentName = new StringAttribute(1, 260, informationDomain) { Required = true };
			lastModificationDate = new DateTimeAttribute(informationDomain);
			lastModifiedByID = new IntegerAttribute(informationDomain);
		}

		#region Properties

		public DocumentType DocumentType
		{
			get { return documentType.Value as DocumentType; }
			set { documentType.Value = value; }
		}

		public string Summary
		{
			get { return summary.Value; }
			set { summary.Value = value; }
		}

		public string Note
		{
			get { return note.Value; }
			set { note.Value = value; }
		}

		/// <summary>
		/// The name of the file in the document store.
		/// </summary>
		public string AttachmentName
		{
			get { return attachmentName.Value; }
			set { attachmentName.Value = value; }
		}

		public DateTime LastModificationDate
		{
			get { return lastModificationDate.Value; }
			set { lastModificationDate.Value = value; }
		}

		public int LastModifiedByID
		{
			get { return lastModifiedByID.Value; }
			set { lastModifiedByID.Value = value; }
		}

		#endregion

		#region Change tracking and validation

		public bool Changed()
		{
			return AbstractAttribute.Changed(this);
		}

		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}

		/// <summary>
		/// True when the type, summary and file name are given and the texts keep their lengths.
		/// </summary>
		public bool Valid()
		{
			return AbstractAttribute.Valid(this, new ValidationErrors());
		}

		public void SetReadOnly(bool readOnly)
		{
			foreach (AbstractAttribute attribute in new AttributesCollection(this))
			{
				attribute.ReadOnly = readOnly;
			}
		}

		#endregion

		#region Save XML

		/// <summary>
		/// The save columns, in the order WriteXMLSaveParameter writes them.
		/// </summary>
		public static string[] GetXMLColumnNames()
		{
			return new string[] { "document_id", "document_type_id", "summary", "note", "attachment_name",
				"last_modification_date", "last_modified_by_id", "linked_entity_id", "linked_entity_type" };
		}

		/// <summary>
		/// Adds one row for each entity a new document is linked to, or one row without a link for
		/// a stored document. A new document has no document_id.
		/// </summary>
		public void WriteXMLSaveParameter(DatabaseXMLParameter param)
		{
			if (linkedEntities == null)
			{
				param.AppendData(documentID, documentType, summary, note, attachmentName, lastModificationDate,
					lastModifiedByID, null, null);
				return;
			}
			foreach (DocumentLinkedEntity entity in linkedEntities)
			{
				param.AppendData(documentID, documentType, summary, note, attachmentName, lastModificationDate,
					lastModifiedByID, entity.ID, entity.EntityTypeCode);
			}
		}

		#endregion
	}
}
