/*
 * Holds one report card row for a student: a dated period, a negative behaviour type, comments, a
 * template and print flags, plus an embedded StudentSummary. Each value sits in a typed attribute
 * gated by the behaviour-type privilege. An instance is filled from a DataRow through Populate, or
 * copied from another instance through Assign, which also recomputes the current flag from the end
 * date. ReportCardSummarys wraps a list of these, and its GetDeleteXML emits the ids of entries
 * whose EntityState is Deleted. Callers set that state through EntityState, since nothing here
 * marks an item Deleted.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;

namespace SYMETRO.Entities
{
	//=== ReportCardSummary ===

	public class ReportCardSummary : IIDEntity
	{
		#region Attributes
		/// <summary>
		/// The id uses the AllDomains domain, while every other attribute in this class takes the
		/// behaviour-type privilege.
		/// </summary>
		protected IntegerAttribute reportCardId = new IntegerAttribute(InformationDomainEnum.AllDomains) ;
		protected DateAttribute    startDate    = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate,StudentBehaviourPrivileges.BehaviourTypeId) ;
		protected DateAttribute    endDate      = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate,StudentBehaviourPrivileges.BehaviourTypeId) ;
		/// <summary>
		/// Looks up values among the negative behaviour types from
		/// StudentCache.GetNegBehaviourTypes. The BehaviourType getter casts with as, so a value of
		/// another type reads as null.
		/// </summary>
		protected EntityAttribute  behaviourType = new EntityAttribute(StudentBehaviourPrivileges.BehaviourTypeId,new AbstractCollectionReference(StudentCache.GetNegBehaviourTypes),true) ;
		protected BoolAttribute    active       = new BoolAttribute(StudentBehaviourPrivileges.BehaviourTypeId);
		protected BoolAttribute    iscurrent    = new BoolAttribute(StudentBehaviourPrivileges.BehaviourTypeId);
		protected StringAttribute  comments     = new StringAttribute(0,1000,StudentBehaviourPrivileges.BehaviourTypeId) ;
		protected DateAttribute    doa           = new DateAttribute(Cache.DBMinDate, Cache.DBMaxDate,StudentBehaviourPrivileges.BehaviourTypeId) ;

		/// <summary>
		/// Created in initialiseAttributes, so it exists after construction unless replaced through
		/// the StudentSummary setter. Populate and Assign write into this instance.
		/// </summary>
		protected StudentSummary student ;
		#endregion
		#region Construction
		public ReportCardSummary ()
		{
			initialiseAttributes() ;
		}
		/// <summary>
		/// Chains to the default constructor first, so student exists before Populate calls
		/// student.Populate on it.
		/// </summary>
		public ReportCardSummary(DataRow dataRow):this()
		{
			Populate(dataRow) ;
		}
		#endregion

		#region Report Card Template

		/// <summary>
		/// A plain field rather than an attribute, starting as Unchanged. Assign copies it directly
		/// from the source object.
		/// </summary>
		private EntityStatusEnum state = EntityStatusEnum.Unchanged;
		private IntegerAttribute templateId = new IntegerAttribute(StudentBehaviourPrivileges.BehaviourTypeId);

		public int TemplateId
		{
			get
			{
				return templateId.Value;
			}
			set
			{
				templateId.Value = value;
			}
		}

		#endregion

		#region comments and initials flag to report card

		private BoolAttribute m_CommentsIncluded = new BoolAttribute(StudentBehaviourPrivileges.BehaviourTypeId);
		private BoolAttribute m_InitialsIncluded = new BoolAttribute(StudentBehaviourPrivileges.BehaviourTypeId);

		public bool CommentsIncluded
		{
			get
			{
				return m_CommentsIncluded.Value;
			}
			set
			{
				m_CommentsIncluded.Value = value;
			}
		}

		public bool InitialsIncluded
		{
			get
			{
				return m_InitialsIncluded.Value;
			}
			set
			{
				m_InitialsIncluded.Value = value;
			}
		}
		#endregion

		#region Getters & Setters

		/// <summary>
		/// No setter here; the id is written through ID, Populate or Assign.
		/// </summary>
		public int ReportCardId
		{
			get 
			{
				return reportCardId.Value;
			}
		}
		
		public DateTime StartDate
		{
			get
			{
				return startDate.Value;
			}
			set
			{
				startDate.Value = value; 
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate.Value ;
			}
			set
			{
				endDate.Value = value;
			}
		}
		public NegBehaviourType BehaviourType
		{
			get
			{
				return behaviourType.Value as NegBehaviourType ;
			}
			set
			{
				behaviourType.Value = value;
			}
		}

		/// <summary>
		/// Active and IsCurrent have no setters. They are written only by initialiseAttributes,
		/// Populate and Assign, or through the exposed attribute objects.
		/// </summary>
		public bool Active
		{
			get
			{
				return active.Value ;
			}
		}

		public bool IsCurrent
		{
			get
			{
				return iscurrent.Value;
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

		public DateTime DateofAdmission
		{
			get
			{
				return doa.Value;
			}
			set
			{
				doa.Value = value;
			}
		}
		#endregion

		#region IStudentSummary Implementation
		public StudentSummary StudentSummary
		{
			get
			{
				return student;
			}
			set
			{
				student = value;
			}
		}
		#endregion

		#region IIDEntity Implementation

		public int ID
		{
			get
			{
				return reportCardId.Value;
			}
			set
			{
				reportCardId.Value = value;
			}
		}

		/// <summary>
		/// Uses the id as display text, so id 42 gives "42".
		/// </summary>
		public string Description
		{
			get
			{
				return ID.ToString();
			}
		}

		public EntityStatusEnum EntityState
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		#endregion

		#region Attribute Getters & setters
		public IntegerAttribute TemplateIdAttribute
		{
			get
			{
				return templateId;
			}
		}

		public BoolAttribute CommentsIncludedAttribute
		
		{
			get
			{
				return m_CommentsIncluded;
			}
		}

		public BoolAttribute InitialsIncludedAttribute
		
		{
			get
			{
				return m_InitialsIncluded;
			}
		}

		public IntegerAttribute ReportCardIdAttribute
		{
			get 
			{
				return reportCardId;
			}
		}
		
		public DateAttribute StartDateAttribute
		{
			get
			{
				return startDate;
			}
		}

		public DateAttribute EndDateAttribute
		{
			get
			{
				return endDate;
			}
		}
		public EntityAttribute BehaviourTypeAttribute
		{
			get
			{
				return behaviourType;
			}
		}

		public BoolAttribute ActiveAttribute
		{
			get
			{
				return active;
			}
		}

		public BoolAttribute IsCurrentAttribute
		{
			get
			{
				return iscurrent;
			}
		}

		public StringAttribute CommentsAttribute
		{
			get
			{
				return comments;
			}
		}

		public DateAttribute DateOfAdmissionAttribute
		{
			get
			{
				return doa;
			}
		}
		#endregion

		/// <summary>
		/// Marks start and end dates required and gives them display descriptions. Both flags start
		/// false and the entity starts Unchanged.
		/// </summary>
		private void initialiseAttributes()
		{
			student = new StudentSummary();
			
			startDate.Required = true;
			endDate.Required = true;

			startDate.Description = "Start Date";
			endDate.Description = "End Date";

			active.Value = false;
			iscurrent.Value = false;

			state = EntityStatusEnum.Unchanged;
		}

		#region XML StudInit and helpers
		/// <summary>
		/// Binds each named column into its attribute, then lets the embedded StudentSummary read
		/// its own columns from the same row.
		/// </summary>
		public void Populate(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow, "report_card_id", reportCardId) ;
			SqlBinding.BindAttribute(dataRow, "behaviour_type_id", behaviourType) ;
			SqlBinding.BindAttribute(dataRow, "start_date", startDate) ;
			SqlBinding.BindAttribute(dataRow, "end_date", endDate) ;
			SqlBinding.BindAttribute(dataRow, "comments", comments) ;
			SqlBinding.BindAttribute(dataRow, "active", active) ;
			SqlBinding.BindAttribute(dataRow, "iscurrent", iscurrent) ;
			SqlBinding.BindAttribute(dataRow, "date_of_admission", doa) ;
			SqlBinding.BindAttribute(dataRow, "template_id", templateId);
			SqlBinding.BindAttribute(dataRow, "initials_included", m_InitialsIncluded);
			SqlBinding.BindAttribute(dataRow, "comments_included", m_CommentsIncluded);

			student.Populate(dataRow);
		}

		/// <summary>
		/// Copies each value field from copyof. ReportCardId has no setter, so the id goes straight
		/// into the attribute.
		/// </summary>
		public void Assign(ReportCardSummary copyof)
		{
			reportCardId.Value = copyof.ReportCardId ;
			this.StartDate = copyof.StartDate ;
			this.EndDate = copyof.EndDate ;
			this.Comments = copyof.Comments ;
			this.BehaviourType = copyof.BehaviourType ;
			this.TemplateId = copyof.TemplateId ;
			this.DateofAdmission = copyof.DateofAdmission ;
			this.CommentsIncluded = copyof.CommentsIncluded ;
			this.InitialsIncluded = copyof.InitialsIncluded ;
			this.active.Value = copyof.Active ;

			// IsCurrent is recomputed rather than copied: it is true only when the end date is
			// strictly after today. An end date of tomorrow gives true, while an end date of today
			// gives false.
			if(this.EndDate > DateTime.Today)
			{
				iscurrent.Value = true;
			}
			else
			{
				iscurrent.Value = false;
			}

			// Copies into this instance's own StudentSummary rather than taking copyof's
			// reference.
			student.Assign(copyof.StudentSummary);
			state = copyof.state;
		}

		/// <summary>
		/// Refreshes only the admission date and the student details, leaving the report card
		/// fields as they were.
		/// </summary>
		public void PopulateStudent(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow, "date_of_admission", doa) ;
			student.Populate(dataRow);
		}

		/// <summary>
		/// Appends only the id, so this one value lines up with the single column from
		/// GetXMLColumnNamesforDelete.
		/// </summary>
		public void BuildDeleteXML(DatabaseXMLParameter xmlParam)
		{
			xmlParam.AppendData(
				reportCardId
			) ;
		}

		public static string[] GetXMLColumnNamesforDelete()
		{
			return new string[]{
				"report_card_id",
			};
		}
		#endregion
	}

	//===== Report Card Summary Collection======
	#region ReportCardCollection
    public class ReportCardSummarys : CollectionBase
	{
		#region construction
		public ReportCardSummarys()
		{
		}
		public ReportCardSummarys(DataTable table)
		{
			Populate(table) ;
		}
		#endregion

		#region Collection maintenance methods
		/// <summary>
		/// Appends one entry per row without clearing first, so calling it twice holds each row
		/// twice.
		/// </summary>
		public void Populate(DataTable table)
		{
			foreach (DataRow row in table.Rows)
			{
				this.Add(new ReportCardSummary(row)) ;
			}
		}
		public void Add(ReportCardSummary instance)
		{
			InnerList.Add(instance) ;
		}
		#endregion

		#region XMLStudInit
		public string GetDeleteXML()
		{
			DatabaseXMLParameter xmlParam = new DatabaseXMLParameter();
			
			// Only entries whose EntityState is Deleted are written; all others are skipped.
			foreach(ReportCardSummary reportCardSumm in this.List)
			{
				if(reportCardSumm.EntityState == EntityStatusEnum.Deleted)
				{
					reportCardSumm.BuildDeleteXML(xmlParam) ;
				}
			}
			return xmlParam.XMLContent(ReportCardSummary.GetXMLColumnNamesforDelete()) ;
		}
		#endregion

		/// <summary>
		/// Returns true as soon as one entry is marked Deleted, and false for an empty list.
		/// </summary>
		public bool Deleted()
		{
			foreach(ReportCardSummary instance in this.List)
			{
				if(instance.EntityState == EntityStatusEnum.Deleted)
				{
					return true;
				}
			}
			return false;
		}

		#region Item From Index
		public ReportCardSummary GetItemAt(int index)
		{
			// ArrayList indexing throws for an index outside the list.
			return InnerList[index] as ReportCardSummary ;
		}
		#endregion
		

	}
	#endregion

}
