/*
 * Wraps one timetable-model row as typed attributes. The constructor creates each attribute for
 * the given information domain and then binds it from a named column of the DataRow. Each value is
 * exposed twice, once as the attribute object and once as its unwrapped value.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;

	public class TTModel
	{
		private IntegerAttribute eventInstanceId;
		public IntegerAttribute EventInstanceIdAttribute
		{
			get{return eventInstanceId;}
		}
		public int EventInstanceId
		{
			get{return eventInstanceId.Value;}
		}
		private DateTimeAttribute eventStart;
		public DateTimeAttribute EventStartAttribute
		{
			get{return eventStart;}
		}
		public DateTime EventStart
		{
			get{return eventStart.Value;}
		}
		private DateTimeAttribute eventEnd;
		public DateTimeAttribute EventEndAttribute
		{
			get{return eventEnd;}
		}
		public DateTime EventEnd
		{
			get{return eventEnd.Value;}
		}
		private StringAttribute description;
		public StringAttribute DescriptionAttribute
		{
			get{return description;}
		}
		public string Description
		{
			get{return description.Value;}
		}
		private BoolAttribute current;
		public BoolAttribute CurrentAttribute
		{
			get{return current;}
		}
		public bool Current
		{
			get{return current.Value;}
		}

		public TTModel(DataRow row, InformationDomainEnum informationDomain)
		{
			eventInstanceId = new IntegerAttribute(informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			eventEnd = new DateTimeAttribute(informationDomain);
			description = new StringAttribute(informationDomain);
			current = new BoolAttribute(informationDomain);
			// Binding has to follow creation, because each BindAttribute call fills an attribute
			// object made just above. The id is read from the timetable_model_id column.
			SqlBinding.BindAttribute(row, "timetable_model_id",eventInstanceId);
			SqlBinding.BindAttribute(row, "start_date", eventStart);
			SqlBinding.BindAttribute(row, "end_date", eventEnd);
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "current", current);
		}//Ctor

	}//Class
}//Namespace
