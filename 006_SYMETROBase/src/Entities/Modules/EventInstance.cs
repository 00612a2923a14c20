using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// One occurrence of an event in the calendar, such as a lesson, a term or an academic year:
	/// its ID, start, end, description and notes.
	/// </summary>
	public class EventInstance
	{
		protected AttributesCollection attributes;
		private IntegerAttribute id = new IntegerAttribute(InformationDomainEnum.EVENT);
		private DateTimeAttribute startDate = new DateTimeAttribute(InformationDomainEnum.EVENT);
		private DateTimeAttribute endDate = new DateTimeAttribute(InformationDomainEnum.EVENT);
		private StringAttribute description = new StringAttribute(InformationDomainEnum.EVENT);
		private StringAttribute notes = new StringAttribute(InformationDomainEnum.EVENT);

		public EventInstance()
		{
			attributes = new AttributesCollection(this);
		}

		/// <summary>
		/// Reads the columns event_instance_id, start_date, end_date, description and notes; a
		/// column the row lacks leaves its value null.
		/// </summary>
		public EventInstance(DataRow row) : this()
		{
			SqlBinding.BindAttribute(row, "event_instance_id", id);
			SqlBinding.BindAttribute(row, "start_date", startDate);
			SqlBinding.BindAttribute(row, "end_date", endDate);
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "notes", notes);
			attributes.ClearChangeFlags();
		}

		/// <summary>
		/// A copy of eventInstance; withChangeState copies its change flags too, otherwise the
		/// copied values are the unchanged state.
		/// </summary>
		public EventInstance(EventInstance eventInstance, bool withChangeState) : this()
		{
			attributes.CloneValues(eventInstance.attributes, withChangeState);
			if (!withChangeState)
				attributes.ClearChangeFlags();
		}

		public int ID
		{
			get { return id.Value; }
		}

		public DateTime StartDate
		{
			get { return startDate.Value; }
			set { startDate.Value = value; }
		}

		public DateTime EndDate
		{
			get { return endDate.Value; }
			set { endDate.Value = value; }
		}

		/// <summary>
		/// The description, or an empty string when there is none.
		/// </summary>
		public string Description
		{
			get { return description.Value ?? string.Empty; }
		}

		public string Notes
		{
			get { return notes.Value; }
			set { notes.Value = value; }
		}

		public IntegerAttribute IDAttribute
		{
			get { return id; }
		}

		public DateTimeAttribute StartDateAttribute
		{
			get { return startDate; }
		}

		public DateTimeAttribute EndDateAttribute
		{
			get { return endDate; }
		}

		public StringAttribute DescriptionAttribute
		{
			get { return description; }
		}

		public bool Changed()
		{
			return attributes.Changed();
		}

		public void ClearChangeFlags()
		{
			attributes.ClearChangeFlags();
		}

		public void UndoChanges()
		{
			attributes.UndoChanges();
		}
	}
}
