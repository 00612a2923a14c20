/*
 * A period read from rows with a different column layout. It overrides Populate to bind ten
 * columns, leaving the event type code and scheduled person attributes unbound. It maps "Lesson"
 * and "Session" to the event type and adds the teacher read from the same row.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourBrowsePeriod : BehaviourATWPeriod
    {
        public BehaviourBrowsePeriod(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
        {
            // Runs after the base constructor, including the overridden Populate, has finished.
            // Populate must not use teacher, which is still null at that point.
            teacher = new BehaviourEventTeacher(row,informationDomain);
        }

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
            // multipleClasses is a protected field and is bound directly, since the base exposes
            // no attribute property for it.
            SqlBinding.BindAttribute(row, "multiple_classes", multipleClasses);
            SqlBinding.BindAttribute(row, "subject", this.SubjectAttribute);
        }

        /// <summary>
        /// Same contract as the base mapping but with these codes. Any other value throws
        /// InvalidOperationException, which also makes the inherited timeline text throw.
        /// </summary>
        public override BehaviourPeriodEventType EventType
        {
            get
            {
                switch (this.EventTypeAttribute.Value)
                {
                    case "Lesson":
                        return BehaviourPeriodEventType.Lesson;
                    case "Session":
                        return BehaviourPeriodEventType.Session;
                    default:
                        throw new InvalidOperationException("Unrecognized event type.");
                }
            }
        }

        BehaviourEventTeacher teacher = null;

        /// <summary>
        /// Gets the Teacher for the event
        /// </summary>
        public BehaviourEventTeacher Teacher
        {
            get { return this.teacher; }
        }
    }
}
