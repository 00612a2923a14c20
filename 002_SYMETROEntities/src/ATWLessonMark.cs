/*
 * Represents one student's lesson attendance mark loaded from a data row. It adds lesson fields
 * such as base group, class period, period, teacher, room, mark hint and site type to those of
 * MarkBase. Entered marks are checked against the lesson codes in the shared AttendanceCache for
 * the event's start, and the same codes turn marks into the code values that ToXml writes. Other
 * marks with the same mark ID, person and event instance can be attached through
 * PopulateOtherMarks. MarkStatus then asks the cache whether all these marks conflict. Every
 * constructor creates the lesson attributes before Populate binds row columns into them.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A lesson attendance mark for a student.
	/// </summary>
	public class ATWLessonMark : MarkBase
	{

		/// <summary>
		/// These fields are null until CreateAttributes runs, so each constructor calls it before
		/// Populate binds into them.
		/// </summary>
		private IntegerAttribute baseGroupID;
		private IntegerAttribute classPeriodID;

		private IntegerAttribute period;

		private IntegerAttribute teacherID;
		private IntegerAttribute roomID;
		private StringAttribute roomName;

		private StringAttribute markHint;
		private IntegerAttribute pxSiteType;

		#region Conflicting marks

		/// <summary>
		/// Wraps one row that holds another mark for a person and event instance, with the staff
		/// and class names. Only the mark text can be changed.
		/// </summary>
		public class OtherMark 
		{
			public int LessonMarkID   { get { return this.lessonMarkID.Value; } }
			public int PersonID       { get { return this.personID.Value; } }
			public int EventInstanceID { get { return this.eventInstanceID.Value; } }
			public string Mark        
			{ 
				get { return this.mark.Value; }
				set { this.mark.Value = value; }
			}
			public string TeacherName  { get { return this.teacherName.Value; } }
			public string ClassName  { get { return this.className.Value; } }
			/// <summary>
			/// The field initialisers run before the constructor body, so every attribute exists
			/// when the row is bound. They always use the Establishment domain.
			/// </summary>
			IntegerAttribute lessonMarkID = new IntegerAttribute(1, InformationDomainEnum.Establishment );
			IntegerAttribute personID = new IntegerAttribute(1, InformationDomainEnum.Establishment );
			IntegerAttribute eventInstanceID = new IntegerAttribute(1, InformationDomainEnum.Establishment );
			StringAttribute mark = new StringAttribute(1,1,InformationDomainEnum.Establishment );
			StringAttribute teacherName = new StringAttribute(1,1,InformationDomainEnum.Establishment );
			StringAttribute className = new StringAttribute(1,1,InformationDomainEnum.Establishment );

			public OtherMark( DataRow row ) 
			{
				SqlBinding.BindAttribute(row, "LessonMarkId", this.lessonMarkID);
				SqlBinding.BindAttribute(row, "PersonId", this.personID);
				SqlBinding.BindAttribute(row, "EventInstanceId", this.eventInstanceID);
				SqlBinding.BindAttribute(row, "OtherMark", this.mark);
				SqlBinding.BindAttribute(row, "StaffName", this.teacherName);
				SqlBinding.BindAttribute(row, "ClassName", this.className);
			}
		}


		/// <summary>
		/// MarkStatus returns whatever value AttendanceCache.CheckConflict gives for the list of
		/// marks.
		/// </summary>
		public enum ConflictingMarkStatus 
		{
			None = 0,
			Major = 1,
			Minor = 2,
			Conflict = 3
		}
	
		public ConflictingMarkStatus MarkStatus()
		{
			// This mark goes first, then each attached other mark in order. With no other marks,
			// the cache gets a one-item list.
			List<string> marks = new List<string>();
			marks.Add( this.Mark );
			foreach( OtherMark otherMark in this.OtherMarks ) 
			{
				marks.Add( otherMark.Mark );
			}
			AttendanceCache cache = AttendanceCache.Instance;
			return cache.CheckConflict( marks );
		}

		private List<OtherMark> otherMarks = new List<OtherMark>();
		public List<OtherMark> OtherMarks 
		{
			get { return otherMarks; }
		}

		#endregion

		#region Constructors
		public ATWLessonMark(InformationDomainEnum informationDomain) : base (informationDomain)
		{
			CreateAttributes(informationDomain);
		}

		public ATWLessonMark(DataRow row, InformationDomainEnum informationDomain)
			:base(informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			// Attributes must exist before Populate binds into them.
			CreateAttributes(informationDomain);
			Populate(row);
		}

		public  ATWLessonMark(DataRow row, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, RegisterView registerView, ATWPeriod timelineEvent, bool manuallyAdded)
			:base(informationDomain, markChanged, registerView, timelineEvent, manuallyAdded)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			CreateAttributes(informationDomain);
			Populate(row);
		}

		public void PopulateOtherMarks( List<OtherMark> marks ) 
		{
			// Clears first, so each call replaces the list instead of adding to it. A mark is kept
			// only if its LessonMarkID, PersonID and EventInstanceID all equal this mark's. For
			// example, a list of four with one match leaves one item.
			otherMarks.Clear();
			foreach( OtherMark mark in marks ) 
			{
				if ( mark.LessonMarkID == this.MarkID && mark.PersonID == this.PersonID && mark.EventInstanceID == this.EventInstanceID ) 
				{
					otherMarks.Add( mark );
				}
			}
		}

		private void CreateAttributes(InformationDomainEnum informationDomain)
		{
			this.baseGroupID = new IntegerAttribute(1, informationDomain);
			this.teacherID = new IntegerAttribute(1, informationDomain);
			this.roomID = new IntegerAttribute(1, informationDomain);
			this.roomName = new StringAttribute(1,500, informationDomain);
			this.pxSiteType = new IntegerAttribute(1, informationDomain);
			this.classPeriodID = new IntegerAttribute(1, informationDomain);
			this.period = new IntegerAttribute(1, informationDomain);
			this.markHint = new StringAttribute(1,500, informationDomain);
		}

		public override XmlElement ToXml(IRegisterData registerData, SYMETROXmlDocument doc)
		{
			// Writes twelve attributes. MarkCode turns the current mark into its code, and
			// ExtraName is 1 or 0 from ManuallyAdded. The Previous attributes carry the prior
			// values held by the mark, comment and stat comment attributes.
			XmlElement ele = doc.CreateElement("row");


			ele.Attributes.Append(
				this.CreateAttribute(doc, "PersonID", XmlConvert.ToString(this.PersonID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "EventInstanceID", XmlConvert.ToString(this.EventInstanceID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "MarkCode", this.MarkCode(this.Mark)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "ClassPeriodID", XmlConvert.ToString(this.ClassPeriodID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "MinutesLate", XmlConvert.ToString(this.MinutesLate)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "Comment", this.Comments));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "StatComment",this.StatComments));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "ExtraName", XmlConvert.ToString(Convert.ToInt32(this.ManuallyAdded))));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "BaseGroupID", XmlConvert.ToString(this.BaseGroupID)));
			// The previous mark is looked up in AllLessonCodes rather than LessonCodes and becomes
			// empty text when no code matches.
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousMark",this.AllMarkCode(this.MarkAttribute.PreviousValue)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousComment", this.CommentsAttribute.PreviousValue));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousStatComment", this.StatCommentsAttribute.PreviousValue));
			return ele;
		}

		public override XmlElement ToXml(SYMETROXmlDocument doc)
		{
			// Same element and attributes as the overload above, for callers without register
			// data.
			XmlElement ele = doc.CreateElement("row");

			ele.Attributes.Append(
				this.CreateAttribute(doc, "PersonID", XmlConvert.ToString(this.PersonID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "EventInstanceID", XmlConvert.ToString(this.EventInstanceID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "MarkCode", this.MarkCode(this.Mark)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "ClassPeriodID", XmlConvert.ToString(this.ClassPeriodID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "MinutesLate", XmlConvert.ToString(this.MinutesLate)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "Comment", this.Comments));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "StatComment",this.StatComments));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "ExtraName", XmlConvert.ToString(Convert.ToInt32(this.ManuallyAdded))));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "BaseGroupID", XmlConvert.ToString(this.BaseGroupID)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousMark",this.AllMarkCode(this.MarkAttribute.PreviousValue)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousComment", this.CommentsAttribute.PreviousValue));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "PreviousStatComment", this.StatCommentsAttribute.PreviousValue));

			return ele;
		}
		#endregion

		protected virtual void Populate(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Column names differ from member names: BaseGroup fills baseGroupID, LessonMarkID
			// fills the mark ID, MinsLate fills the minutes late and BaseGroupDesc fills the base
			// group name.
			SqlBinding.BindAttribute(row, "BaseGroup", baseGroupID);
			SqlBinding.BindAttribute(row, "Teacher", teacherID);
			SqlBinding.BindAttribute(row, "Room", roomID);
			SqlBinding.BindAttribute(row, "RoomDesc", roomName);

			SqlBinding.BindAttribute(row, "ClassPeriodID", classPeriodID);
			SqlBinding.BindAttribute(row, "Period", period);

			SqlBinding.BindAttribute(row, "PersonID", PersonIDAttribute);
			SqlBinding.BindAttribute(row, "EventInstanceID", EventInstanceIDAttribute);
			SqlBinding.BindAttribute(row, "LessonMarkID", MarkIDAttribute);
			SqlBinding.BindAttribute(row, "LessonMark", MarkAttribute);
			SqlBinding.BindAttribute(row, "Comment", CommentsAttribute);
			SqlBinding.BindAttribute(row, "StatComment", StatCommentsAttribute);
			SqlBinding.BindAttribute(row, "MinsLate", MinutesLateAttribute);
			SqlBinding.BindAttribute(row, "EventStart", EventStartAttribute);
			SqlBinding.BindAttribute(row, "EventEnd", EventEndAttribute);
			SqlBinding.BindAttribute(row, "BaseGroupDesc", base.BaseGroupNameAttribute);
			SqlBinding.BindAttribute(row, "TeacherName", TeacherNameAttribute);
			// ReadOnly and PXSiteType are bound only when the table has those columns, so tables
			// without them still load. Every other column is bound unconditionally.
			if (row.Table.Columns.Contains("ReadOnly"))
			{
				SqlBinding.BindAttribute(row, "ReadOnly", ReadOnlyAttribute);
			}
			SqlBinding.BindAttribute(row, "LinkedSessionType", LinkedSessionTypeAttribute);
			SqlBinding.BindAttribute(row, "MarkHint", this.markHint);
			if (row.Table.Columns.Contains("PXSiteType"))
			{
				SqlBinding.BindAttribute(row, "PXSiteType", PxSiteTypeAttribute);
			}

			// Runs after every binding, so it sees the values that have just been loaded.
			this.ConfigureAttributes();
		}

		public IntegerAttribute BaseGroupIDAttribute 
		{
			get
			{
				return this.baseGroupID;
			}
		}

		public IntegerAttribute ClassPeriodIDAttribute
		{
			get
			{
				return this.classPeriodID;
			}
		}

		public IntegerAttribute PeriodAttribute
		{
			get
			{
				return this.period;
			}
		}

		public IntegerAttribute TeacherIDAttribute
		{
			get
			{
				return this.teacherID;
			}
		}

		public IntegerAttribute RoomIDAttribute
		{
			get
			{
				return this.roomID;
			}
		}

		public StringAttribute RoomNameAttribute
		{
			get
			{
				return this.roomName;
			}
		}

		public IntegerAttribute PxSiteTypeAttribute
		{
			get
			{
				return this.pxSiteType;
			}
		}

		public int BaseGroupID
		{
			get
			{
				return this.baseGroupID.Value;
			}
		}

		public int ClassPeriodID
		{
			get
			{
				return this.classPeriodID.Value;
			}
		}

		public int Period
		{
			get
			{
				return this.period.Value;
			}
		}

		public int TeacherID
		{
			get
			{
				return this.teacherID.Value;
			}
		}

		public int RoomID
		{
			get
			{
				return this.roomID.Value;
			}
		}

		public string RoomName
		{
			get
			{
				return this.roomName.Value;
			}
		}

		public int PXSiteType
		{
			get
			{
				return this.pxSiteType.Value;
			}
		}

		public string MarkHint
		{
			get
			{
				// A null hint reads as an empty string, so callers need no null check.
				if (!this.markHint.IsNull)
				{
					return this.markHint.Value;
				}
				else
				{
					return "";
				}
			}
		}

		#region Validation



		public override bool IsValidValue( string value )
		{
			// First looks for an exact external-code match for the event start, then falls back to
			// the first code whose external code starts with the value. A code that is found but
			// not available fails at once. Otherwise the value is valid only when a code was found
			// and ExistsCode confirms it.
			LessonCodes codes = AttendanceCache.Instance.LessonCodes;	
			LessonCode code = codes.GetCodeByExternalCode( value.ToString(),EventStartAttribute.ToString());			
			if (code == null)
			{
				code = codes.GetCodeStartwithExternalCode( value.ToString(),EventStartAttribute.ToString());			
			}

			if (code != null)
			{
				if (!code.IsAvailableCode)
				{
					return false;
				}
			}
            
			// code is tested for null first, so code.Code is read only when a match exists.
			return ( code != null && codes != null && codes.ExistsCode(code.Code.ToString()) );
		}

		public override bool lengthofValidExternalCode( string value ,bool checkCount)
		{
			LessonCodes codes = AttendanceCache.Instance.LessonCodes;
		
			int CodeCount =0;
			// With checkCount true, only an exact match that ExistsCode confirms passes. With it
			// false, exactly one code must start with the value, and that value must also match
			// exactly and be confirmed. For example, a value that is the start of two codes fails
			// even if it equals one of them.
			CodeCount = codes.GetCodeCountStartwithExternalCode( value.ToString(),EventStartAttribute.ToString());
			LessonCode code = codes.GetCodeByExternalCode(value.ToString(),EventStartAttribute.ToString());	
				if (checkCount)
				{
					if (code == null)
					{
						return false;
					}
					else if (codes.ExistsCode(code.Code.ToString()))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				
				if (CodeCount == 1 && code != null)
				{
					if (codes.ExistsCode(code.Code.ToString()))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
		}

		public override bool IsStatCommentRequired( string value )
		{
			
			LessonCodes codes = AttendanceCache.Instance.LessonCodes;

			// Uses the event start, like the other code lookups here.
			return codes.IsStatCommentRequired( value,EventStartAttribute.ToString()  );
		}

		protected override void OnAttributeValueChanged(AttributeValueChangedEventArgs args)
		{
			base.OnAttributeValueChanged (args);

			// After base handling, a mark that trims to a backslash becomes a forward slash. If
			// setting Value raises this handler again, the mark is then a forward slash and this
			// branch is skipped, so it does not repeat.
			if ( this.MarkAttribute.Value.Trim() == "\\" )
			{
				this.MarkAttribute.Value = "/";
			}
		}

		public override bool Valid()
		{
			LessonCodes codes = AttendanceCache.Instance.LessonCodes;
			// Only an exact external-code match counts here, without the prefix fallback used in
			// IsValidValue.
			LessonCode code = codes.GetCodeByExternalCode( Mark,EventStartAttribute.ToString() );

			return ( code != null && AttendanceCache.Instance.LessonCodes.ExistsCode( code.Code.ToString() ) );
		}
		#endregion

		public virtual string MarkCode(string Mark)
		{

			LessonCodes codes = AttendanceCache.Instance.LessonCodes;
			// Returns the internal code text for an external mark at the event start, or an empty
			// string when nothing matches.
			LessonCode code = codes.GetCodeByExternalCode( Mark,EventStartAttribute.ToString() );
				if (code == null)
				{
					return string.Empty;
				}
				else
				{
					return code.Code.ToString();
				}
		}

		private string AllMarkCode(string Mark)
		{
			// Same lookup over AllLessonCodes; ToXml uses it only for the previous mark.
			LessonCode code = AttendanceCache.Instance.AllLessonCodes.GetCodeByExternalCode( Mark ,EventStartAttribute.ToString());
			if (code == null)
			{
				return string.Empty;
			}
			else
			{
				return code.Code.ToString();
			}
		}

		

	}

}
