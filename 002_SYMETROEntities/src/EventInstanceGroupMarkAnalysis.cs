/*
 * Adds the event instance ID, read from the event_instance_id column, to a group mark analysis
 * row, exposing both the attribute and its integer value.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EventInstanceGroupMarkAnalysis : GroupMarkAnalysis
	{
		IntegerAttribute event_instance_id;

		public EventInstanceGroupMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			event_instance_id = new IntegerAttribute(1, informationDomain);
			SqlBinding.BindAttribute(row, "event_instance_id", event_instance_id);
		}

		public int EventInstanceID 
		{
			get{return event_instance_id.Value;}
		}

		public IntegerAttribute EventInstanceIDAttribute
		{
			get{return event_instance_id;}
		}
	}
}
