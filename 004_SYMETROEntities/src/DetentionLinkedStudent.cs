/*
 * Represents one student linked to a detention, extending the person summary with the link,
 * reason, attendance, staff and incident details. Populate binds a data row, including the nested
 * behaviour incident, and sets the full name. Assign copies another instance, and the status field
 * marks rows as new, updated or deleted. BuildLinkedStudentSaveXML writes one save row whose
 * fourteen values must stay in the order of GetSaveXMLColumnNames. Attributes exposes a display
 * set that includes a freshly formatted incident date, and Valid adds a future-date check to the
 * generic attribute validation.
 */
using System;

namespace SYMETRO.Entities 
{
	using System.Data;

	public class DetentionLinkedStudent : PersonSummary, IValidateable, EntityDataSetMapper.IGetAttributes 
	{
		#region Fields

		/// <summary>
		/// Save state that BuildLinkedStudentSaveXML and Changed read. Assign copies it from the
		/// source, while the reset methods set it to Unchanged.
		/// </summary>
		EntityStatusEnum status = EntityStatusEnum.Unchanged;
		//CreateBehaviourLink set up to indicate whether a behaviour link should be
		//saved in the back end.
		private bool m_CreateBehaviourLink = true;

	
		#endregion Fields
		#region Errors
		
		/// <summary>
		/// Message that checkIncidentDate adds when the incident date lies after the start of
		/// today.
		/// </summary>
		private const string INCIDENT_DATE = "Incident date cannot be a future date.";
		#endregion Errors
				
		#region Private Attributes
		private IntegerAttribute detentionID = new IntegerAttribute(InformationDomainEnum.SEMIS);
		private IntegerAttribute detentionLinkID = new IntegerAttribute(InformationDomainEnum.SEMIS);
		/// <summary>
		/// Holds a NegBehaviourType chosen from the student cache collection; it is the one
		/// attribute that setUpAttributes marks as Required.
		/// </summary>
		private EntityAttribute reasonForDetention = new EntityAttribute(InformationDomainEnum.SEMIS, new AbstractCollectionReference(StudentCache.GetNegBehaviourTypes));

		private StringAttribute reasonForNonAttendance = new StringAttribute(0, 100, InformationDomainEnum.SEMIS);
		/// <summary>
		/// Attendance choice. Its code decides whether the non-attendance reason and the
		/// next-session flag are written in the save XML.
		/// </summary>
		private EntityAttribute attendedFlag = new EntityAttribute(InformationDomainEnum.SEMIS, new AbstractCollectionReference(BehaviourCache.GetDetentionAttendances));

		private BoolAttribute attendNextSession = new BoolAttribute(InformationDomainEnum.SEMIS);
		private StringAttribute studentFullName = new StringAttribute(0, 100, InformationDomainEnum.SEMIS);
		private IntegerAttribute m_StaffID = new IntegerAttribute(0, InformationDomainEnum.SEMIS);
		private StringAttribute m_StaffFullName = new StringAttribute(0, 100, InformationDomainEnum.SEMIS);
		protected StringAttribute incidentDescription = new StringAttribute(0, 500, InformationDomainEnum.School);
		protected DateAttribute incidentDate = new DateAttribute(InformationDomainEnum.SEMIS);
		private StringAttribute m_StaffComments = new StringAttribute(0, 200, InformationDomainEnum.SEMIS);
		private DetentionLinkedActivities detentionActivities = new DetentionLinkedActivities();
		private IntegerAttribute behaviourID = new IntegerAttribute(InformationDomainEnum.SEMIS);
		protected StringAttribute age = new StringAttribute(true, InformationDomainEnum.SEMIS);
		/// <summary>
		/// Nested incident summary, filled from the same data row in Populate. When it has a
		/// positive ID, Assign takes the incident description from its comment.
		/// </summary>
		private BehaviourIncidentSummary behaviourIncident = new BehaviourIncidentSummary();
		private StringAttribute location = new StringAttribute(0, 100, InformationDomainEnum.SEMIS);
		private DateAttribute detentionDate = new DateAttribute(InformationDomainEnum.SEMIS);
		/// <summary>
		/// Backing store for DisplayIncidentDateAttribute, rebuilt from incidentDate on every read.
		/// </summary>
		private StringAttribute m_DisplayIncidentDate = new StringAttribute (InformationDomainEnum.SEMIS);
		#endregion
		
		#region Public Accessors

		public int	DetentionID
		{
			get {return this.detentionID.Value;}
			set {this.detentionID.Value = value;}
		}


		public int	DetentionLinkID
		{
			get {return this.detentionLinkID.Value;}
			set {this.detentionLinkID.Value = value;}
		}


		public NegBehaviourType	ReasonForDetention
		{
			get {return this.reasonForDetention.Value as NegBehaviourType;}
			set {this.reasonForDetention.Value = value;}
		}


		public String	ReasonForNonAttendance
		{
			get {return this.reasonForNonAttendance.Value;}
			set {this.reasonForNonAttendance.Value = value;}
		}


		public String	IncidentDescription
		{
			get {return incidentDescription.Value;}
			set {incidentDescription.Value = value;}
		}


		public String	StaffComments
		{
			get {return this.m_StaffComments.Value;}
			set {this.m_StaffComments.Value = value;}
		}

		public string StaffName
		{
			get { return this.m_StaffFullName.Value; }
			set { this.m_StaffFullName.Value = value; }
		}
		public int StaffID
		{
			get { return this.m_StaffID.Value; }
			set { this.m_StaffID.Value = value; }
		}

		public DateTime IncidentDate
		{
			get { return this.incidentDate.Value; }
			set { this.incidentDate.Value = value; }
		}


		public bool	AttendNextSession
		{
			get {return this.attendNextSession.Value;}
			set {this.attendNextSession.Value = value;}
		}


		public DetentionLinkedActivities DetentionActivities
		{
			get {return this.detentionActivities;}
			set {this.detentionActivities = value;}
		}


		public int	BehaviourID
		{
			get {return this.behaviourID.Value;}
			set {this.behaviourID.Value = value;}
		}


		public DetentionAttendance	AttendedFlag
		{
			get {return this.attendedFlag.Value as DetentionAttendance;}
			set {this.attendedFlag.Value = value;}
		}


		/// <summary>
		/// Has no setter; the value comes from the location column in Populate.
		/// </summary>
		public String	Location
		{
			get {return this.location.Value;}
		}


		public DateTime	DetentionDate
		{
			get {return this.detentionDate.Value;}
		}


		public bool CreateBehaviourLink
		{
			get {
				return m_CreateBehaviourLink;
			}
			set {
				m_CreateBehaviourLink = value;
			}
		}

		#endregion Public Accessors
		#region Private Accessors
		
		public IntegerAttribute DetentionIDAttribute
		{
			get {return this.detentionID;}
		}


		public IntegerAttribute DetentionLinkIDAttribute
		{
			get {return this.detentionLinkID;}
		}


		public EntityAttribute ReasonForDetentionAttribute
		{
			get {return this.reasonForDetention;}
			set {this.reasonForDetention = value;}
		}


		public StringAttribute ReasonForNonAttendanceAttribute
		{
			get {return this.reasonForNonAttendance;}
			set {this.reasonForNonAttendance = value;}
		}


		public StringAttribute StudentFullNameAttribute
		{
			get {return this.studentFullName;}
		}


		public StringAttribute StaffNameAttribute
		{
			get {return this.m_StaffFullName;}
		}

		public IntegerAttribute StaffIDAttribute
		{
			get {return this.m_StaffID;}
		}

		public StringAttribute IncidentDescriptionAttribute
		{
			get {return this.incidentDescription;}
		}

		public DateAttribute IncidentDateAttribute
		{
			get { return this.incidentDate; }
		}

		/// <summary>
		/// Recomputed on each get. It holds an empty string when the date is null, otherwise the
		/// short date string in the current culture. The change flag is cleared after each refresh
		/// so the attribute stays flagged as unchanged.
		/// </summary>
		private StringAttribute DisplayIncidentDateAttribute
		{
			get
			{
				if (incidentDate.IsNull)
				{
					m_DisplayIncidentDate.Value = String.Empty;
					m_DisplayIncidentDate.ClearChangeFlag();
					return m_DisplayIncidentDate;
				}
				m_DisplayIncidentDate.Value = incidentDate.Value.ToShortDateString();
				m_DisplayIncidentDate.ClearChangeFlag();
				return m_DisplayIncidentDate;
			}
		}


		public StringAttribute StaffCommentsAttribute
		{
			get {return this.m_StaffComments;}
		}


		public BoolAttribute AttendNextSessionAttribute
		{
			get {return this.attendNextSession;}
			set {this.attendNextSession = value;}
		}


		public DetentionLinkedActivities DetentionActivitiesAttribute
		{
			get {return this.detentionActivities;}
			set {this.detentionActivities = value;}
		}


		public IntegerAttribute BehaviourIDAttribute
		{
			get {return this.behaviourID;}
		}


		public EntityAttribute AttendedFlagAttribute
		{
			get {return this.attendedFlag;}
		}


		public BehaviourIncidentSummary BehaviourIncident
		{
			get {return this.behaviourIncident;}
			set {this.behaviourIncident = value;}
		}


		public StringAttribute LocationAttribute
		{
			get {return this.location;}
		}


		public DateAttribute DetentionDateAttribute
		{
			get {return this.detentionDate;}
		}

		public EntityStatusEnum Status { get { return status; } set {status = value;} } 

		#endregion Private Accessors

		#region Construction
		public ValidationErrors ValidationErrors = new ValidationErrors();
		
		/// <summary>
		/// Every other constructor chains to this one, so the display settings are applied before
		/// any population.
		/// </summary>
		public DetentionLinkedStudent()
		{
			this.setUpAttributes();
		}

		/// <summary>
		/// Sets only the inherited ID; none of the link fields are filled.
		/// </summary>
		public DetentionLinkedStudent(int personID) : this()
		{
			this.ID = personID;
		}

		public DetentionLinkedStudent(DataRow dataRow) : this()
		{
			this.Populate(dataRow);
		}

		public DetentionLinkedStudent(DetentionLinkedStudent linkedStudent) : this()
		{
			this.Assign(linkedStudent);
		}

		/// <summary>
		/// Reapplies the display settings, then copies the fields one by one, including status, so
		/// the target takes the source's save state. The behaviour ID and incident date null flags
		/// are set after their values, so the target ends with the source's null state. If the
		/// source incident has an ID above zero, that incident is copied and its comment replaces
		/// the description set just before. Location, the detention date and the other name parts
		/// bound in Populate are not copied.
		/// </summary>
		public void Assign(DetentionLinkedStudent linkedStudent)
		{
			this.setUpAttributes();
			this.detentionID.Value = linkedStudent.detentionID.Value;
			this.detentionLinkID.Value = linkedStudent.detentionLinkID.Value;

			behaviourID.Value = linkedStudent.behaviourID.Value;
			behaviourID.IsNull = linkedStudent.behaviourID.IsNull;

			reasonForDetention.Value = linkedStudent.reasonForDetention.Value;
			reasonForNonAttendance.Value = linkedStudent.reasonForNonAttendance.Value;
			attendNextSession.Value = linkedStudent.attendNextSession.Value;


			personID.Value = linkedStudent.personID.Value;
			studentFullName.Value = linkedStudent.studentFullName.Value;
			m_StaffFullName.Value = linkedStudent.m_StaffFullName.Value;
			m_StaffID.Value = linkedStudent.m_StaffID.Value;
			
			m_StaffComments.Value = linkedStudent.m_StaffComments.Value;
			surname.Value = linkedStudent.surname.Value;
			forename.Value = linkedStudent.forename.Value;
			status = linkedStudent.status;
			attendedFlag.Value = linkedStudent.attendedFlag.Value;
			incidentDate.Value = linkedStudent.IncidentDate;
			incidentDate.IsNull = linkedStudent.incidentDate.IsNull;
			this.IncidentDescription = linkedStudent.IncidentDescription;
			if(linkedStudent.behaviourIncident != null && linkedStudent.behaviourIncident.ID > 0)
			{
				this.behaviourIncident.Assign(linkedStudent.behaviourIncident);
				this.incidentDescription.Value = linkedStudent.behaviourIncident.CommentAttribute.Value;
			}
		}
		#endregion

		#region XML
		/// <summary>
		/// Nothing is written while the row is unchanged. For a deleted row only the link id,
		/// status and incident date carry values; the rest are null. The non-attendance reason is
		/// sent only when the attendance code is "NAT" and is an empty string otherwise. Under that
		/// code the next-session flag is sent as 1 or 0, and otherwise as 0. CreateBehaviourLink is
		/// inverted: true sends 0 and false sends 1.
		/// </summary>
		public void BuildLinkedStudentSaveXML(DatabaseXMLParameter xmlParameter)
		{
			if (Status == EntityStatusEnum.Unchanged)
			{
				return;
			}

			xmlParameter.AppendData(this.detentionLinkID
				, status != EntityStatusEnum.Deleted ? this.detentionID : null
				, status != EntityStatusEnum.Deleted ? this.personID : null
				, status != EntityStatusEnum.Deleted ? this.attendedFlag : null
				, status != EntityStatusEnum.Deleted ? this.reasonForDetention : null
				, status != EntityStatusEnum.Deleted ? ((this.AttendedFlag != null && this.AttendedFlag.CodeAttribute.Value == "NAT")?(object)this.reasonForNonAttendance:String.Empty) : null
				, status != EntityStatusEnum.Deleted ? (object)((this.AttendedFlag != null && this.AttendedFlag.CodeAttribute.Value == "NAT")?(this.attendNextSession.Value ? 1 : 0):0) : null
				, status != EntityStatusEnum.Deleted ? this.behaviourID : null
				, status != EntityStatusEnum.Deleted ? this.m_StaffID : null
				, status != EntityStatusEnum.Deleted ? this.m_StaffFullName : null
				, status != EntityStatusEnum.Deleted ? this.m_StaffComments : null
				, status != EntityStatusEnum.Deleted ? (object)((m_CreateBehaviourLink)?0:1) : null //For when behaviour link should not be saved in back end.
				, (int) this.Status
				, this.incidentDate);
		}

		/// <summary>
		/// Adds only the person ID, matching the single column from GetStudentXMLColumnNames.
		/// </summary>
		public void BuildLinkedStudentXML(DatabaseXMLParameter xmlParameter)
		{
			xmlParameter.AppendData(this.personID);
		}

		public static string[] GetStudentXMLColumnNames()
		{
			return new string[] {"student_id"};
		}

		/// <summary>
		/// The order must match the argument order in BuildLinkedStudentSaveXML: fourteen names for
		/// fourteen values.
		/// </summary>
		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] {"detention_student_link_id", "detention_id", "student_id"
				, "attended", "behaviour_type_id", "reason_for_non_attendance"
				, "attend_next_detention_session", "behaviour_id", "staff_id"
				, "staff_full_name", "staffComments", "createBehaviourLink", "status", "incident_date"};
		}
		#endregion

		#region Transfer object
		/// <summary>
		/// Binds each column into its attribute, including the inherited name fields, and lets the
		/// nested incident read the same row. The full name is read from the base only after the
		/// name columns are bound. Change flags are cleared last so the loaded values count as
		/// unchanged. The surname rules are relaxed afterwards so validation does not demand a
		/// surname.
		/// </summary>
		public void Populate(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow, "detention_student_link_id", this.detentionLinkID);
			SqlBinding.BindAttribute(dataRow, "detention_id", this.detentionID);
			SqlBinding.BindAttribute(dataRow, "student_id", this.personID);
			SqlBinding.BindAttribute(dataRow, "behaviour_type_id", this.reasonForDetention);
			SqlBinding.BindAttribute(dataRow, "reason_for_non_attendance", this.reasonForNonAttendance);
			SqlBinding.BindAttribute(dataRow, "behaviour_id", this.behaviourID);
			SqlBinding.BindAttribute(dataRow, "staff_id", this.m_StaffID);
			SqlBinding.BindAttribute(dataRow, "staff_full_name", this.m_StaffFullName);
			SqlBinding.BindAttribute(dataRow,"staffComments", this.m_StaffComments);
			SqlBinding.BindAttribute(dataRow, "attended_type_id", this.attendedFlag);
			SqlBinding.BindAttribute(dataRow, "attend_next_session", this.attendNextSession);
			SqlBinding.BindAttribute(dataRow, "eventdate", this.incidentDate);
			SqlBinding.BindAttribute(dataRow, "incident_comments", this.incidentDescription);
			SqlBinding.BindAttribute(dataRow, "location", this.location);
			SqlBinding.BindAttribute(dataRow, "detention_date", this.detentionDate);
			SqlBinding.BindAttribute(dataRow, "Surname", this.surname);
			SqlBinding.BindAttribute(dataRow, "Forename", this.forename);
			SqlBinding.BindAttribute(dataRow, "MiddleName", this.middleName);
			SqlBinding.BindAttribute(dataRow, "ChosenForename", this.chosenName);
			SqlBinding.BindAttribute(dataRow, "LegalSurname", this.legalSurname);
			SqlBinding.BindAttribute(dataRow, "TitleID", this.title);
			SqlBinding.BindAttribute(dataRow, "Gender", this.gender);
			SqlBinding.BindAttribute(dataRow, "AggregateRole", this.role);
			behaviourIncident.Populate(dataRow, dataRow.Table.Columns);
			this.studentFullName.Value = base.ChosenFullName;
			status = EntityStatusEnum.Unchanged;
			this.ClearChangeFlags();
			this.surname.Required = false;
			this.surname.MinLength = 0;
		}

		#endregion

		#region Private
		/// <summary>
		/// Sets the visibility, captions and read-only flags used for display, and sets the
		/// non-attendance reason limits to 0 to 100 characters. It is called from the default
		/// constructor and again from Assign.
		/// </summary>
		private void setUpAttributes()
		{
			this.personID.Visible = false;
			this.PersonIDAttribute.Description = "PersonID";
			this.detentionLinkID.Visible = false;
			this.DetentionLinkIDAttribute.Description = "DetentionLinkID";
			
			this.behaviourID.Visible = false;
			this.BehaviourIDAttribute.Description = "BehaviourID";
			this.StaffCommentsAttribute.Visible = false;
			this.StaffCommentsAttribute.Description = "Comments";

			this.reasonForNonAttendance.Visible = false;
			this.reasonForNonAttendance.Description = "Reason for Non Attendance";
			this.reasonForNonAttendance.ReadOnly = true;

			this.AttendNextSessionAttribute.Visible = false;
			this.AttendNextSessionAttribute.Description ="Attended Next Session";
			this.AttendNextSessionAttribute.ReadOnly = true;
			
			this.IncidentDescriptionAttribute.Visible = false;
			this.IncidentDescriptionAttribute.Description = "Incident Description";
			
			this.reasonForNonAttendance.Visible = false;
			this.reasonForNonAttendance.MinLength = 0;
			this.reasonForNonAttendance.MaxLength = 100;
			this.StudentFullNameAttribute.Description = "Full Name";
			this.StudentFullNameAttribute.ReadOnly = true;
			this.m_DisplayIncidentDate.Description = "Incident Date";
			this.m_DisplayIncidentDate.ReadOnly = true;
			this.StaffNameAttribute.Description = "Staff Name";
			this.StaffNameAttribute.ReadOnly = true;
			this.reasonForDetention.Description = "Reason for Detention";
			this.reasonForDetention.Required = true;
			this.attendedFlag.Description = "Attended";
			// The incident can be replaced with null through its setter, so it is checked before
			// use.
			if(this.behaviourIncident != null)
			{
				this.behaviourIncident.EventDateAttribute.Description = "Event Date";
				this.behaviourIncident.CommentAttribute.Description = "Comments";
			}
		}
		#endregion Private

		#region IValidateable Members

		/// <summary>
		/// Also resets the status, so a cleared entity no longer counts as changed in Changed.
		/// </summary>
		public override void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
			this.Status = EntityStatusEnum.Unchanged;
		}

		/// <summary>
		/// Errors are rebuilt on each call. The list is cleared, the generic checks add their
		/// errors, and then the incident date check may add one. The result is true only when the
		/// list is empty.
		/// </summary>
		public override bool Valid()
		{
			this.ValidationErrors.Clear();
			AbstractAttribute.Valid(this, this.ValidationErrors);
			this.checkIncidentDate();
			bool ok = this.ValidationErrors.Count == 0;
			return ok;
		}

		/// <summary>
		/// MinValue and the cache's DBMinDate are treated as no date and skipped. Today is taken at
		/// midnight, so any value after the start of today is reported: a date one day ahead fails,
		/// while today at midnight passes.
		/// </summary>
		private bool checkIncidentDate()
		{
			bool ok = true;
			DateTime today = System.DateTime.Today;
			if ((this.IncidentDateAttribute.Value != DateTime.MinValue) && (this.IncidentDateAttribute.Value != SYMETRO.Entities.Cache.DBMinDate) && (this.IncidentDateAttribute.Value > today))
			{
				this.ValidationErrors.Add(new ValidationError(INCIDENT_DATE, "Behaviour", this));
				ok = false;
			}
			return ok;
		}
		/// <summary>
		/// True when any attribute reports a change or the status is not Unchanged, so a Delete
		/// alone counts as a change.
		/// </summary>
		public override bool Changed()
		{
			bool returnValue = false;
			returnValue = (AbstractAttribute.Changed(this)
					|| status != EntityStatusEnum.Unchanged);

			return (returnValue);
		}

		/// <summary>
		/// Reverts the attribute values and drops any New, Updated or Deleted marking.
		/// </summary>
		public override void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
			status = EntityStatusEnum.Unchanged;
		}
		#endregion

		/// <summary>
		/// Only marks the row. The save XML then sends it as deleted.
		/// </summary>
		public void Delete()
		{
			this.status = EntityStatusEnum.Deleted;
		}

		#region IGetAttributes Members

		/// <summary>
		/// Returns the display attribute set. DisplayIncidentDateAttribute is evaluated here, so
		/// each call reformats the incident date. The detention ID, location and detention date are
		/// not included.
		/// </summary>
		public AbstractAttribute[] Attributes()
		{
			return new AbstractAttribute[] 
				{
					this.PersonIDAttribute
				, this.DetentionLinkIDAttribute
				, this.BehaviourIDAttribute
				, this.StaffCommentsAttribute
				, this.ReasonForNonAttendanceAttribute
				, this.AttendNextSessionAttribute
				, this.IncidentDescriptionAttribute
				, this.StudentFullNameAttribute
				, this.DisplayIncidentDateAttribute
				, this.StaffNameAttribute
				, this.ReasonForDetentionAttribute
				, this.AttendedFlagAttribute
				}
		;
		}

		#endregion
	}
}
