/*
 * A timetable period row for browsing, binding its own set of column names into the attributes
 * inherited from ATWPeriod and carrying the teacher read from the same row.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class BrowsePeriod : ATWPeriod
	{

		private EventTeacher teacher;

		public BrowsePeriod(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			// The teacher is built from the same row, after the base constructor has run.
			this.teacher = new EventTeacher(row,informationDomain);
		}
		
		#region Populate Method
		
		/// <summary>
		/// Binds this query's column names into the inherited attributes; the multipleClasses field
		/// from the base is bound directly.
		/// </summary>
		protected override void Populate(DataRow row)
		{
			SqlBinding.BindAttribute(row, "event_instance_id", this.PeriodEventIDAttribute);
			SqlBinding.BindAttribute(row, "event_description", this.EventDescriptionAttribute);
			SqlBinding.BindAttribute(row, "room", this.RoomAttribute);
			SqlBinding.BindAttribute(row, "Class", this.DescriptionAttribute);			
			SqlBinding.BindAttribute(row, "base_group_id", this.BaseGroupIDAttribute);
			SqlBinding.BindAttribute(row, "event_instance_event_start", this.StartDateTimeAttribute);
			SqlBinding.BindAttribute(row, "event_instance_event_end", this.EndDateTimeAttribute);
			SqlBinding.BindAttribute(row, "session_or_lesson", this.EventTypeAttribute);
			SqlBinding.BindAttribute(row, "multiple_classes", this.multipleClasses);
			SqlBinding.BindAttribute(row, "subject", this.SubjectAttribute);
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Maps the session_or_lesson text onto the enum; only the exact strings Lesson and Session
		/// are accepted, and any other value, including null or different casing, throws
		/// InvalidOperationException on each read.
		/// </summary>
		public override PeriodEventType EventType
		{
			get
			{
				PeriodEventType rc;
				switch (this.EventTypeAttribute.Value)
				{
					case "Lesson":
						rc = PeriodEventType.Lesson;
						break;
					case "Session":
						rc = PeriodEventType.Session;
						break;
					default:
						throw new InvalidOperationException("Unrecognized event type.");
				}
				return rc;
			}
		}

		public EventTeacher Teacher
		{
			get
			{
				return teacher;
			}
		}





		#endregion

	}
}
