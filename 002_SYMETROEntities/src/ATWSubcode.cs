/*
 * Represents a student's subcode mark built from a data row on top of StudentLessonMark. The row
 * constructor creates its ID, display order and lesson session attributes, then Populate binds
 * them along with the inherited person, event start, event description and subcode description
 * attributes. The constructor taking only a domain calls CreateAttributes, which creates nothing,
 * so those three attributes are created only on the row path.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWSubcode.
	/// </summary>
	public class ATWSubcode : StudentLessonMark
	{
		IntegerAttribute Id;
		IntegerAttribute displayOrder;
		StringAttribute lessonSession;

		public ATWSubcode(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			CreateAttributes(informationDomain);
		}
		public ATWSubcode(System.Data.DataRow row, InformationDomainEnum informationDomain) : 
			base(row, informationDomain)
		{
			// Checked after the base constructor has already received the row.
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}
			Id = new IntegerAttribute(1, informationDomain);
			displayOrder = new IntegerAttribute(0, informationDomain);
			lessonSession = new StringAttribute(1, 10, informationDomain);
			// Must follow the attribute creation above, as Populate binds into those objects.
			Populate(row);
		}

		/// <summary>
		/// creates the containing attributes
		/// </summary>
		private void CreateAttributes(InformationDomainEnum informationDomain)
		{
		}

		/// <summary>
		/// Populates the containing attributes
		/// </summary>
		protected void Populate(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			//setup the fields based on SQL row returned 
			SqlBinding.BindAttribute(row, "ID", Id);
			SqlBinding.BindAttribute(row, "display_order", displayOrder);
			SqlBinding.BindAttribute(row, "lesson_session", lessonSession);
			SqlBinding.BindAttribute(row, "person_id", this.PersonIDAttribute);
			SqlBinding.BindAttribute(row, "event_start", this.EventStartAttribute);
			SqlBinding.BindAttribute(row, "event_description", this.EventDescAttribute);
			// The subcode column fills the inherited subcode description attribute rather than a
			// field of this class.
			SqlBinding.BindAttribute(row, "subcode", this.SubCodeDescAttribute);
		}

		public IntegerAttribute IDAttribute
		{
			get { return Id; }
		}
		public IntegerAttribute DisplayOrderAttribute
		{
			get { return displayOrder; }
		}
		public StringAttribute LessonSessionAttribute
		{
			get { return lessonSession; }
		}
		public int ID
		{
			get { return Id.Value; }
			set { Id.Value = value; }
		}
		public int DisplayOrder
		{
			get { return displayOrder.Value; }
			set { displayOrder.Value = value; }
		}
		public string LessonSession
		{
			get { return lessonSession.Value; }
			set { lessonSession.Value = value; }
		}
	}
}
