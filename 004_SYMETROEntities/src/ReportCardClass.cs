/*
 * Builds one row of a per-class editing grid: report card ID, the event class's ID, date and
 * description, an achieved value for each linked target, then comments and initials.
 * generateAttributes rebuilds this attribute collection whenever the target list changes. Change
 * tracking, validation, undo and read-only act only on that collection, so they see nothing until
 * it has been built. Rows sort newest date first.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// an instance of this class represents the class of an event and
	/// the targets linked to the event in an continous edit interface for 
	/// editing the comments and the achieved values for each target
	/// for a specific class
	/// </summary>
	public class ReportCardClass : EntityDataSetMapper.IGetAttributes, IComparable 
	{
		/// <summary>
		/// Stays empty until generateAttributes runs, which Populate(DataRow) alone does not do.
		/// </summary>
		private AttributesCollection attributes = new AttributesCollection();
		private ValidationErrors errors = new ValidationErrors();
		public ValidationErrors Errors{get{return errors;}}
		private IntegerAttribute reportCardID = new IntegerAttribute(default(InformationDomainEnum) );
		private TargetClasses targets = new TargetClasses();
		private EventClass eventClass = new EventClass();
		/// <summary>
		/// Comments allow 0 to 1000 characters and initials 0 to 10.
		/// </summary>
		private StringAttribute  comments = new StringAttribute(0,1000, default(InformationDomainEnum));
		private StringAttribute initials = new StringAttribute(0,10, default(InformationDomainEnum));
		private IntegerAttribute m_SubjectId = new IntegerAttribute(default(InformationDomainEnum));
		private BoolAttribute m_IncludedInTemplate = new BoolAttribute(default(InformationDomainEnum));
		public int SubjectID
		{
			get{return m_SubjectId.Value;}set{m_SubjectId.Value = value;}
		}
		public int ReportCardID
		{
			get{return reportCardID.Value;}
			set{reportCardID.Value = value;}
		}
		public TargetClasses Targets
		{
			get {return targets;}
			set{targets = value;}
		}
		public EventClass EventClass
		{
			get{return eventClass;}
			set{eventClass = value;}
		}
		public string Comments
		{
			get{return comments.Value;}
			set{comments.Value = value;}
		}
		public string Initials
		{
			get{return initials.Value;}
			set{initials.Value = value;}
		}
		public bool IncludedInTemplate
		{
			get{return m_IncludedInTemplate.Value;}
			set{m_IncludedInTemplate.Value = value;}
		}
		public IntegerAttribute ReportCardIDAttribute
		{
			get{return this.reportCardID;}
		}
		public IntegerAttribute SubjectIDAttribute
		{
			get{return m_SubjectId;}
		}
		public StringAttribute CommentsAttribute
		{
			get{return comments;}
		}
		public StringAttribute InitialsAttribute
		{
			get{return initials;}
		}
		public BoolAttribute IncludedInTemplateAttribute
		{
			get{return m_IncludedInTemplate;}
		}
		public ReportCardClass()
		{
		}
		public ReportCardClass( DataRow dataRow ) : this()
		{
			Populate( dataRow );
		}
		public ReportCardClass( DataRow dataRow, TargetClasses targets) : this()
		{
			Populate( dataRow, targets );
		}
		
		/// <summary>
		/// this constructor is used to create a new replacement ReportCardClass
		/// instance
		/// </summary>
		/// <param name="trgts">an instance of classtargets that contains the targets for this class and event</param>
		/// <param name="evntcls">the event instance linked to this class</param>
		/// <param name="cardid">the reportcardid with which this class would be associated</param>
		public ReportCardClass( TargetClasses trgts , EventClass evntcls, int cardid)
			: this()
		{
			// The given list is kept by reference, so later changes to it through AddTarget or
			// RemoveTarget also show in the caller's list.
			targets = trgts;
			eventClass = evntcls;
			this.ReportCardID = cardid;
			// Comments and initials are loaded from the event class here.
			comments.Value = eventClass.Comments;
			initials.Value = eventClass.Initials;
			// Builds the grid columns for the supplied targets.
			generateAttributes();
		}

		public void AddTarget( TargetClass trgt )
		{
			targets.Add( trgt );
			// Rebuilt so the new target's achieved value appears as a column.
			generateAttributes();
		}

		public void RemoveTarget( TargetClass tgt )
		{
			Targets.Remove( tgt );
			generateAttributes();
		}

		public void Populate( DataRow dataRow )
		{
			SqlBinding.BindAttribute( dataRow, "report_card_id", reportCardID );
			SqlBinding.BindAttribute( dataRow, "comments", comments );
			SqlBinding.BindAttribute( dataRow, "initials", initials );
			SqlBinding.BindAttribute( dataRow, "subject_id", m_SubjectId );
			// The event class is read from the same row, which must carry its columns too.
			eventClass.Populate( dataRow );
		}

		public void Populate( DataRow dataRow, TargetClasses tcs )
		{
			this.Populate( dataRow );
			// Takes only the links for this class's event ID. Comments and initials are then
			// replaced by the event class's values, overriding the ones just bound from the row.
			targets = tcs.GetLinksForClass( eventClass.ID );
			comments.Value = eventClass.Comments;
			initials.Value = eventClass.Initials;
			generateAttributes();
		}

		private void generateAttributes()
		{
			// A new collection each time; the add order sets the column order: card ID, event ID,
			// date, class, one column per target, comments, initials.
			attributes = new AttributesCollection();
			
			this.reportCardID.Description = "ReportCardID";
			attributes.Add( reportCardID );

			eventClass.IDAttribute.Description = "EventInstanceID";
			attributes.Add( eventClass.IDAttribute );

			eventClass.StartDateAttribute.Description = "Date";
			// Date and description are locked here, but a later SetReadOnly(false) unlocks every
			// attribute, these included.
			eventClass.StartDateAttribute.ReadOnly = true;
			attributes.Add( eventClass.StartDateAttribute );
			
			eventClass.DescriptionAttribute.Description = ("Class");
			eventClass.DescriptionAttribute.ReadOnly = true;
			attributes.Add( eventClass.DescriptionAttribute );

			foreach( TargetClass targetClass in targets )
			{
				// Each target's column is headed with its target type code.
				targetClass.AchievedAttribute.Description = targetClass.Target.TargetType.CodeAttribute.Value;
				attributes.Add( targetClass.AchievedAttribute );
			}

			comments.Description = "Comments";
			attributes.Add( comments );

			initials.Description = "Initials";
			attributes.Add( initials );

		}

		public AbstractAttribute[] Attributes()
		{
			// Copies the collection into an array in its current order.
			AbstractAttribute[] attributes = new AbstractAttribute[this.attributes.Count];
			int index = 0;
			foreach( AbstractAttribute attribute in this.attributes )
			{
				attributes[index] = attribute;
				index ++;
			}
			return attributes;
		}
		public void ClearChangeFlags()
		{
			this.attributes.ClearChangeFlags();
		}
		public bool Changed()
		{
			return this.attributes.Changed();
		}

		public bool Valid()
		{
			this.errors.Clear();
			this.attributes.Valid( errors );
			return errors.Count == 0;
		}
		public void UndoChanges()
		{
			this.attributes.UndoChanges();
		}
		public void SetReadOnly(bool readOnly)
		{
			foreach(AbstractAttribute attr in this.attributes)
			{
				attr.ReadOnly = readOnly;
			}
		}

		public void BuildSaveXML(DatabaseXMLParameter xmlParam)
		{
			// Only these four values are saved, in the order of GetSaveXMLColumnNames; SubjectID
			// and IncludedInTemplate are not written.
			xmlParam.AppendData(new object[] { reportCardID, eventClass.IDAttribute , comments, initials });
		}

		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] { "report_card_id", "event_instance_id", "comments", "initials" };
		}

		/// <summary>
		/// Throws on a cast failure if obj is not a ReportCardClass. A later StartDate sorts first;
		/// when StartDates are equal, the earlier StartDateTime comes first.
		/// </summary>
		public int CompareTo(object obj)
		{
			ReportCardClass classCompare = (ReportCardClass) obj;
			int result = this.EventClass.StartDate.CompareTo( classCompare.EventClass.StartDate ) * -1;
			if (result == 0)
				result = this.EventClass.StartDateTime.CompareTo( classCompare.EventClass.StartDateTime );
			return result;

		}
	}
}
