/*
 * Adds an event instance ID, a row index and a base group ID, each read from its own column, to
 * the mark analysis built by the base class. Both the attributes and their integer values are
 * exposed.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EventInstanceAnalysis : MarkAnalysis
	{
		IntegerAttribute		eventInstanceID;	
		IntegerAttribute        index;
		IntegerAttribute        base_group_id;
		

		public EventInstanceAnalysis(DataRow row, InformationDomainEnum informationDomain)   : base(row, informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			eventInstanceID       = new IntegerAttribute(1, informationDomain);
			index               = new IntegerAttribute(1,informationDomain)  ;
			base_group_id       = new IntegerAttribute(1,informationDomain);
			

			SqlBinding.BindAttribute(row, "event_instance_id", eventInstanceID);
			// The index comes from the column named "Id", not a column called index, so queries
			// must return it under that name.
			SqlBinding.BindAttribute(row, "Id", index);
			SqlBinding.BindAttribute(row, "base_group_id", base_group_id);
		}



		public IntegerAttribute EventInstanceIDAttribute
		{
			get{return eventInstanceID;}
		}

		public IntegerAttribute IndexAttribute
		{
			get{return index;}
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get{return base_group_id;}
		}


		public int EventInstanceID
		{
			get{return eventInstanceID.Value;}	
		}
		public int Index
		{
			get{return index.Value;}	
		}
		public int BaseGroupID
		{
			get{return base_group_id.Value;}	
		}
		
		
		
		
	}
}
