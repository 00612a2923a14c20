/*
 * Read-only view of one behaviour change-log row for display. The constructor binds raw columns,
 * derives a combined recorded-on text and a one-line summary, and then clears change flags so that
 * these derived assignments are not reported by Changed. Attributes() hands a display grid three
 * captioned columns.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for BehaviourChangeLog.
	/// </summary>
	public class BehaviourChangeLog : EntityDataSetMapper.IGetAttributes
	{
		readonly IntegerAttribute id	= new IntegerAttribute(InformationDomainEnum.read);
		readonly StringAttribute recordedOn	= new StringAttribute(InformationDomainEnum.read);
		readonly DateAttribute recordedDate = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate, InformationDomainEnum.read);
		readonly DateTimeAttribute recordedTime = new DateTimeAttribute(Cache.DBMinDate, Cache.DBMaxDate, InformationDomainEnum.read);
		readonly StringAttribute recordedBy			= new StringAttribute(1, 200, InformationDomainEnum.read);
		readonly StringAttribute summary			= new StringAttribute(0, 5000, InformationDomainEnum.read);
		readonly StringAttribute shortSummary = new StringAttribute(0, 5000, InformationDomainEnum.read);
		const string MULTIPLE_CHANGES_LOG = "There are multiple changes - see Current Summary below for details.";

		public IntegerAttribute IDAttribute
		{
			get { return id; }
		}		
		
		public StringAttribute RecordedOnAttribute
		{
			get{return recordedOn;}
		}	

		public StringAttribute RecordedByAttribute
		{
			get{return recordedBy;}
		}

		public StringAttribute SummaryAttribute
		{
			get{return summary;}
		}
		public StringAttribute ShortSummaryAttribute
		{
			get{return shortSummary;}
		}
		protected AttributesCollection attributes;

		private BehaviourChangeLog()
		{
			attributes = new AttributesCollection(this);
		}

		public BehaviourChangeLog(DataRow dataRow):this()
		{			
			SqlBinding.BindAttribute(dataRow, "behaviour_change_log_id", id);	
			SqlBinding.BindAttribute(dataRow, "recorded_date", recordedDate);	
			SqlBinding.BindAttribute(dataRow, "recorded_time", recordedTime);
			// Takes the date part of recordedDate plus the time of day of recordedTime and formats
			// the result with the current culture's short "g" pattern.
			recordedOn.Value = (recordedDate.Value.Date + recordedTime.Value.TimeOfDay).ToString("g");
			SqlBinding.BindAttribute(dataRow, "recorded_by", recordedBy);	
			SqlBinding.BindAttribute(dataRow, "summary", summary);
			// Reads the raw column, so DBNull becomes "" and yields one empty entry. Splitting on
			// '\n' and '\r' separately means any line break, including "\r\n", gives more than one
			// entry.
			string[] savedValues = dataRow["summary"].ToString().Trim().Split(new char[]{'\n','\r'});
			// A single line keeps its text. By contrast, "a\r\nb" splits into three entries and
			// gets the fixed multiple-changes message.
			shortSummary.Value = ( savedValues.Length > 1) ? MULTIPLE_CHANGES_LOG : savedValues[0];
			this.ClearChangeFlags();
		}	
		
		public bool Changed()
		{
			return AbstractAttribute.Changed(this);			
		}

		public void ClearChangeFlags() 
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public virtual void UndoChanges()
		{		
			AbstractAttribute.UndoChanges(this);			
		}
		
		/// <summary>
		/// Only these three attributes are exposed, and their captions are set again on every call.
		/// </summary>
		public AbstractAttribute[] Attributes()
		{
			RecordedOnAttribute.Description = "Recorded On";
			RecordedByAttribute.Description = "Recorded By";
			ShortSummaryAttribute.Description = "Summary";
			return new AbstractAttribute[]{
											  (AbstractAttribute)RecordedOnAttribute,
											  (AbstractAttribute)RecordedByAttribute,
											  (AbstractAttribute)ShortSummaryAttribute
										  };	
		}
	}
}
