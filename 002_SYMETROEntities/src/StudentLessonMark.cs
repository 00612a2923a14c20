/*
 * Extends the lesson mark with the period date, event description, clash flag and
 * required-to-attend flag taken from a data row. The row constructors bind these extra columns and
 * make the mark attribute read-only, and the callback constructor also wires a mark-changed
 * delegate. The Populate override binds the base lesson columns by name. The row-less constructor
 * swallows the first attribute change notification, and ToXml adds the period number and event
 * start to the base element.
 */
namespace SYMETRO.Entities 
{
	using System;
	using System.Data;
	using System.Xml;

	/// <summary>
	/// A StudentLessonMark adds a DateTimeAttribute for SessionDate to ATWLessonMark.
	/// </summary>
	public class StudentLessonMark : ATWLessonMark
	{
		#region Fields
		DateTimeAttribute periodDate;
		StringAttribute eventDesc;
		BoolAttribute clash;
		BoolAttribute reqdToAttend;
		bool suppressOnAttributeValueChanged;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Binds the extra columns after the base constructor has run, then sets the mark attribute
		/// read-only.
		/// </summary>
		public StudentLessonMark(DataRow row, InformationDomainEnum informationDomain)
			: base(row, informationDomain)
		{
			if(row==null) 
			{
				throw new ArgumentNullException("row");
			}
			this.periodDate = new DateTimeAttribute(informationDomain);
			this.eventDesc = new StringAttribute(0, 32, informationDomain);
			this.clash = new BoolAttribute(informationDomain);
			this.reqdToAttend = new BoolAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "period_date", this.PeriodDateAttribute);
			SqlBinding.BindAttribute(row, "event_description", eventDesc);
			SqlBinding.BindAttribute(row, "is_clash", ClashAttribute);
			SqlBinding.BindAttribute(row, "reqd_to_attend", ReqdToAttendAttribute);
			this.MarkAttribute.ReadOnly = true;
		}

		/// <summary>
		/// Runs the row constructor first and then assigns the callback, so the callback is set
		/// only after all binding is done.
		/// </summary>
		public StudentLessonMark(DataRow row, MarkChangedCallBack markChanged, InformationDomainEnum informationDomain)
			: this(row, informationDomain)
		{
			if(row==null)
			{
				throw new ArgumentNullException("row");
			}
			base.MarkChangedDelegate = markChanged;
		}

		/// <summary>
		/// Sets the flag so that the first attribute change notification is not passed on to the
		/// base class.
		/// </summary>
		public StudentLessonMark(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			this.suppressOnAttributeValueChanged = true;
		}
		#endregion Constructors

		/// <summary>
		/// While the flag is set, the notification is dropped and the flag cleared, so later
		/// changes reach the base class. The other constructors leave the flag false, so every
		/// notification is passed on.
		/// </summary>
		protected override void OnAttributeValueChanged(AttributeValueChangedEventArgs args) 
		{
			if(!this.suppressOnAttributeValueChanged) 
			{
				base.OnAttributeValueChanged(args);
			} 
			else 
			{
				this.suppressOnAttributeValueChanged = false;
			}
		}

		/// <summary>
		/// Throws on a null row. Binds the base lesson columns plus LinkedSessionType and
		/// bestquality_mark. PXSiteType is bound only when the row's table has that column, so rows
		/// without it still load. ConfigureAttributes runs after all binding.
		/// </summary>
		protected override void Populate(DataRow row)
		{
			if(row==null)
			{
				throw new ArgumentNullException("row");
			}
			SqlBinding.BindAttribute(row, "base_group_id", base.BaseGroupIDAttribute);
			SqlBinding.BindAttribute(row, "class_description", base.BaseGroupNameAttribute);
			SqlBinding.BindAttribute(row, "teacher_id", base.TeacherIDAttribute);
			SqlBinding.BindAttribute(row, "room_id", base.RoomIDAttribute);
			SqlBinding.BindAttribute(row, "room_name", base.RoomNameAttribute);
			SqlBinding.BindAttribute(row, "teacher_name", base.TeacherNameAttribute);
			SqlBinding.BindAttribute(row, "person_id", base.PersonIDAttribute);
			SqlBinding.BindAttribute(row, "event_instance_id", base.EventInstanceIDAttribute);
			SqlBinding.BindAttribute(row, "mark", base.MarkAttribute);
			SqlBinding.BindAttribute(row, "comment", base.CommentsAttribute);
			SqlBinding.BindAttribute(row, "stat_comment", base.StatCommentsAttribute);
			SqlBinding.BindAttribute(row, "minutes_late", base.MinutesLateAttribute);
			SqlBinding.BindAttribute(row, "event_start", base.EventStartAttribute);
			SqlBinding.BindAttribute(row, "event_end", base.EventEndAttribute);
			SqlBinding.BindAttribute(row, "class_period_id", base.ClassPeriodIDAttribute);
			SqlBinding.BindAttribute(row, "period", base.PeriodAttribute);
			SqlBinding.BindAttribute(row, "LinkedSessionType", this.LinkedSessionTypeAttribute);
			SqlBinding.BindAttribute(row, "bestquality_mark", this.BestQualityMarkAttribute);
			if(row.Table.Columns.Contains("PXSiteType"))
			{
				SqlBinding.BindAttribute(row, "PXSiteType", this.PxSiteTypeAttribute);
			}
			
			this.ConfigureAttributes();
		}

		/// <summary>
		/// Adds PeriodNumber, converted through XmlConvert, to the element built by the base class.
		/// Also adds EventStart as year-month-day followed by a 24-hour time.
		/// </summary>
		public override System.Xml.XmlElement ToXml(SYMETROXmlDocument doc)
		{
			XmlElement element = base.ToXml(doc);
			element.Attributes.Append(CreateAttribute(doc, "PeriodNumber", XmlConvert.ToString(base.Period)));
			element.Attributes.Append(CreateAttribute(doc, "EventStart", base.EventStart.ToString("yyyy-MM-dd HH:mm:ss")));

			return element;
		}
	
		#region Attribute Properties
		public DateTimeAttribute PeriodDateAttribute
		{
			get 
			{
				return this.periodDate;
			}
		}

		public DateTime PeriodDate
		{
			get 
			{
				return this.periodDate.Value;
			}
		}

		public StringAttribute EventDescAttribute
		{
			get 
			{
				return this.eventDesc;
			}
		}

		public string EventDesc
		{
			get 
			{
				return this.eventDesc.Value;
			}
		}

		public BoolAttribute ClashAttribute
		{
			get 
			{
				return this.clash;
			}
		}

		public bool Clash
		{
			get
			{
				return this.clash.Value;
			}
		}

		public BoolAttribute ReqdToAttendAttribute
		{
			get 
			{
				return this.reqdToAttend;
			}
		}

		public bool ReqdToAttend
		{
			get
			{
				return this.reqdToAttend.Value;
			}
		}
		#endregion Attribute Properties
	}
}
