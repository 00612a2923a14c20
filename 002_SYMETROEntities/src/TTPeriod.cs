/*
 * Holds one timetable period as grid attributes, either with only its attributes created or bound
 * from a DataRow. Both constructors store the information domain before calling createAttributes,
 * because that method reads the field. For grids, the description is the only column, no column
 * can change visibility, and event_id serves as the row identity.
 */
namespace SYMETRO.Entities
{
	using System.Data;

	public class TTPeriod: IGridAttributes
	{
		InformationDomainEnum informationDomainEnum;
		private IntegerAttribute event_id;
		public IntegerAttribute EventIDAttribute
		{
			get{return event_id;}
		}
		public int EventID
		{
			get{return event_id.Value;}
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
		private IntegerAttribute period_number;
		public IntegerAttribute PeriodNumberAttribute
		{
			get{return period_number;}
		}
		public int PeriodNumber
		{
			get{return period_number.Value;}
		}
		private IntegerAttribute day_event_id;
		public IntegerAttribute DayEventIDAttribute
		{
			get{return day_event_id;}
		}
		public int DayEventID
		{
			get{return day_event_id.Value;}
		}

		public TTPeriod(InformationDomainEnum informationDomainEnum)
		{
			this.informationDomainEnum = informationDomainEnum;
			createAttributes();
		}//Ctor


		public TTPeriod(DataRow row, InformationDomainEnum informationDomainEnum)
		{
			this.informationDomainEnum = informationDomainEnum;
			createAttributes();
			SqlBinding.BindAttribute(row, "event_id", event_id);
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "period_number", period_number);
			SqlBinding.BindAttribute(row, "day_event_id", day_event_id);
			// Only the row-bound constructor labels the id and hides it; a period made with the
			// domain-only constructor leaves those settings untouched.
			event_id.Description = "ID";
			event_id.Visible = false;

		}//Ctor


		private void createAttributes()
		{
			// Every attribute object is replaced here, so this has to run before any binding, as
			// both constructors ensure.
			event_id = new IntegerAttribute(-1, informationDomainEnum);
			description = new StringAttribute(informationDomainEnum);
			period_number = new IntegerAttribute(1, informationDomainEnum);
			day_event_id = new IntegerAttribute(1, informationDomainEnum);
		}//createAttributes


	
		public AbstractAttribute[] Attributes
		{
			get{return new AbstractAttribute[] {DescriptionAttribute};}
		}
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get{return new AbstractAttribute[0];}
		}
		public IntegerAttribute IDAttribute
		{
			get{return event_id;}
		}
	}//Class
}//Namespace
