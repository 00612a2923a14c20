/*
 * Represents one minutes-late record for a student, built from a data row on top of the
 * StudentLessonMark base. The row constructor creates its own ID, display order and lesson session
 * attributes, then Populate binds those plus the inherited person, event start, event description
 * and minutes-late attributes, and the mark code when the row has a code column. The constructor
 * taking only a domain goes through CreateAttributes, which creates nothing, so the three own
 * attributes are created only on the row path.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWMinutesLate.
	/// </summary>
	public class ATWMinutesLate : StudentLessonMark
	{
		IntegerAttribute Id;
		IntegerAttribute displayOrder;
		StringAttribute lessonSession;
		StringAttribute mark;

		public ATWMinutesLate(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			CreateAttributes(informationDomain);
		}
		public ATWMinutesLate(System.Data.DataRow row, InformationDomainEnum informationDomain) : 
			base(row, informationDomain)
		{
			// The base constructor has already received the row before this check runs.
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}
			Id = new IntegerAttribute(1, informationDomain);
			displayOrder = new IntegerAttribute(0, informationDomain);
			lessonSession = new StringAttribute(1, 10, informationDomain);
			// Populate binds into the attributes just created, so it has to run after them.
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
			SqlBinding.BindAttribute(row, "minutes_late", this.MinutesLateAttribute);
			// The code column is optional; when the table lacks it, the mark attribute is not
			// bound from the row.
			if (row.Table.Columns.Contains("code"))
			{
				SqlBinding.BindAttribute(row, "code", this.MarkAttribute);
			}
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
