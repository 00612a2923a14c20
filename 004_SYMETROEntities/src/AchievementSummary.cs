/*
 * Holds one achievement record for display: its ID, type, activity, date, comments, recorder,
 * class and a student count, each kept in a typed attribute object instead of a plain field.
 * Populate copies named columns from a DataRow into those attributes and then clears the change
 * flags. The three-argument constructor also filters a second table of student rows by this
 * record's ID and wraps the matches in a PersonSummaryCollection. The plain properties read and
 * write attribute values, while the Attribute properties hand out the attribute objects
 * themselves.
 */
using System;
using System.Data;
namespace SYMETRO.Entities
{
	public class AchievementSummary : IIDEntity
	{
		/// <summary>
		/// NumOfStudents has no setter, so inside this class the count is only filled by Populate
		/// from the num_of_students column.
		/// </summary>
		private readonly IntegerAttribute m_NumOfStudents = new IntegerAttribute(InformationDomainEnum.Behaviour);
		protected IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.Behaviour);
		protected IntegerAttribute typeiD = new IntegerAttribute(1, InformationDomainEnum.Behaviour);
		protected StringAttribute comments = new StringAttribute(1,500,InformationDomainEnum.Behaviour);
		protected IntegerAttribute subjectiD = new IntegerAttribute(1,InformationDomainEnum.Behaviour);
		protected StringAttribute code = new StringAttribute(1,10,InformationDomainEnum.Behaviour);
		protected StringAttribute description = new StringAttribute(1,100,InformationDomainEnum.Behaviour);
		protected StringAttribute type=new StringAttribute(1,100,InformationDomainEnum.Behaviour);
		protected StringAttribute subject=new StringAttribute(1,100,InformationDomainEnum.Behaviour);
		protected DateAttribute eventDate=new DateAttribute(InformationDomainEnum.Behaviour);
		protected StringAttribute recordedBy = new StringAttribute(1, 100, InformationDomainEnum.Behaviour);
		protected StringAttribute classdesc = new StringAttribute(1, 50, InformationDomainEnum.Behaviour);		
		public AchievementSummary()
		{}
		/// <summary>
		/// The columns argument is passed on, but Populate looks columns up by name through
		/// SqlBinding.
		/// </summary>
		public AchievementSummary(DataRow dataRow, DataColumnCollection dataColumns)
		{
			Populate(dataRow,dataColumns);
		}
		/// <summary>
		/// The chained constructor runs Populate first, so ID already holds the loaded value when
		/// the filter below is built.
		/// </summary>
		public AchievementSummary(DataRow dataRow, DataColumnCollection dataColumns,DataTable dataTableStudents)
			:this(dataRow,dataColumns)
		{
			DataView dv = dataTableStudents.DefaultView;
			// For a record with ID 42 the filter is "id = 42". This sets the table's shared
			// DefaultView, so the filter stays on that view after the constructor returns, and the
			// next summary built from the same table replaces it.
			dv.RowFilter = "id = " + ID.ToString();
			// ToTable copies only the rows the filter lets through into a new table, so each
			// summary gets its own student rows.
			DataTable dt = dv.ToTable();
			AchievementStudents = new PersonSummaryCollection(dt);
		}
		public int ID
		{
			get
			{
				return iD.Value;
			}
			set
			{
				iD.Value = value;
			}
		}		
		public int TypeID
		{
			get
			{
				return typeiD.Value;
			}
			set
			{
				typeiD.Value = value;
			}
		}		
		public int NumOfStudents
		{
			get{
				return m_NumOfStudents.Value;
			}

		}		
		public DateTime EventDate
		{
			get
			{
				return eventDate.Value;
			}
			set
			{
				eventDate.Value = value;
			}
		}		
		
		public int SubjectID
		{
			get
			{
				return subjectiD.Value;
			}
			set
			{
				subjectiD.Value = value;
			}
		}		
		public string Code
		{
			get
			{
				return code.Value;
			}
			set
			{
				code.Value = value;
			}
		}		
		public string Description
		{
			get
			{
				return description.Value;
			}
			set
			{
				description.Value = value;
			}
		}		
		public string Comments
		{
			get
			{
				return comments.Value;
			}
			set
			{
				comments.Value = value;
			}
		}		
		public string Type
		{
			get
			{
				return type.Value;
			}
			set
			{
				type.Value = value;
			}
		}		
		public string Subject
		{
			get
			{
				return subject.Value;
			}
			set
			{
				subject.Value = value;
			}
		}		
		public string RecordedBy
		{
			get
			{
				return recordedBy.Value;
			}
			set
			{
				recordedBy.Value = value;
			}
		}
		public string ClassDesc
		{
			get {
				return classdesc.Value;
			}
			set
			{
				classdesc.Value = value;
			}
		}
		/// <summary>
		/// Only the student-table constructor sets this; with the other constructors it stays null.
		/// </summary>
		public PersonSummaryCollection AchievementStudents
		{
			get;
			private set;
		}
		#region IIDEntity Members

		public IntegerAttribute IDAttribute
		{
			get
			{
				return iD;
			}
		}

		/// <summary>
		/// Returns the attribute behind TypeID.
		/// </summary>
		public IntegerAttribute BehaviourIDAttribute
		{
			get
			{
				return typeiD;
			}			
		}

		public StringAttribute TypeAttribute
		{
			get
			{
				return type;
			}			
		}

		public IntegerAttribute SubjectIDAttribute
		{
			get
			{
				return subjectiD;
			}			
		}

		public IntegerAttribute NumOfStudentsAttribute
		{
			get
			{
				return m_NumOfStudents;
			}
		}

		public StringAttribute SubjectAttribute
		{
			get
			{
				return subject;
			}			
		}

		public DateAttribute EventDateAttribute
		{
			get
			{
				return eventDate;
			}
		}				

		public StringAttribute CodeAttribute
		{
			get
			{
				return code;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return description;
			}
		}

		public StringAttribute CommentAttribute
		{
			get
			{
				return comments;
			}			
		}

		public StringAttribute RecordedByAttribute
		{
			get
			{
				return recordedBy;
			}			
		}

		public StringAttribute ClassDescriptionAttribute
		{
			get
			{
				return classdesc;
			}
			
		}

		#endregion	
		/// <summary>
		/// Reads eight columns by name. TypeID, SubjectID, Code and Description are not bound here
		/// and keep their initial attribute values.
		/// </summary>
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			SqlBinding.BindAttribute(dataRow,"ID",this.iD);
			SqlBinding.BindAttribute(dataRow,"Type",type);
			// The ActivityType column fills the subject attribute, so Subject and SubjectAttribute
			// return the activity type.
			SqlBinding.BindAttribute(dataRow,"ActivityType",subject);	
			SqlBinding.BindAttribute(dataRow,"EventDate",eventDate);
			SqlBinding.BindAttribute(dataRow,"Comments",comments);
			SqlBinding.BindAttribute(dataRow, "RecordedBy", recordedBy);
			SqlBinding.BindAttribute(dataRow, "ClassDescription", classdesc);
			SqlBinding.BindAttribute(dataRow, "num_of_students", m_NumOfStudents);


			// Runs after all bindings so the loaded values become the baseline that Changed and
			// UndoChanges work from.
			ClearChangeFlags();
		}

		#region Implementation of IAttribute
		/// <summary>
		/// All four methods pass this object to the matching static helper on AbstractAttribute.
		/// </summary>
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public bool Valid()
		{
			return AbstractAttribute.Valid(this);
		}

		public bool Changed()
		{
			return AbstractAttribute.Changed(this);
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}
		#endregion
	}
}
