/*
 * Holds one attendee's session where the stored attendance mark clashes with an incoming mark, and
 * exposes both marks and two keep-this-mark choices as attributes for a grid. The row constructor
 * links the attendee, locks the display columns and sets their captions, and binds the row. It
 * then rewrites both marks into display codes through the attendance cache and clears the change
 * flags. Changed, UndoChanges, ClearChangeFlags and Valid each add the two choice flags to the
 * entity-wide AbstractAttribute helpers, and ConflictingSessionMarks calls them for a whole list.
 */
using System.Data;

namespace SYMETRO.Entities {
  using SYMETRO.Entities;

  public class ConflictingSessionMark : ATWSessionMark, EntityDataSetMapper.IGetAttributes, IGridCellAttributes, IGridAttributes {
    private IntegerAttribute m_ConflictingMarkId;
    private IntegerAttribute m_SessionNumber;
    private StringAttribute m_ExistingMark;
    private StringAttribute m_NewMark;
    private BoolAttribute m_SelectedExistingMark;
    private BoolAttribute m_SelectedNewMark;
    private ATWAttendee m_Attendee;
    /// <summary>
    /// Refilled by every Valid call; ConflictingSessionMarks appends these errors to its own list.
    /// </summary>
    private ValidationErrors m_Errors = new ValidationErrors();

    /// <summary>
    /// Column captions set in setAttributes and in the attribute lists; CONST_DATE also labels the
    /// read-only event-start copy.
    /// </summary>
    public const string CONST_NAME = "Name";
    public const string CONST_DATE = "Date";
    public const string CONST_EXISTING_MARK = "Existing Mark";
    public const string CONST_NEW_MARK = "New Mark";
    public const string CONST_RETAIN_EXISTING_MARK = "Retain Existing Mark";
    public const string CONST_RETAIN_NEW_MARK = "Retain New Mark";
    public const string CONST_SESSION = "Session";

    /// <summary>
    /// Only creates the attributes: no attendee is linked, no row is bound and no captions are set.
    /// </summary>
    public ConflictingSessionMark(InformationDomainEnum informationDomain)
      : base(informationDomain) {
      createAttributes(informationDomain);
    }

    /// <summary>
    /// The order matters. Attributes must exist before setAttributes writes the choice flags, and
    /// Attendee must be set before setAttributes reads its attributes. Populate must run before
    /// configureAttributes rewrites the bound marks, and ClearChangeFlags comes last so that
    /// neither the load nor the rewrite shows up in Changed.
    /// </summary>
    public ConflictingSessionMark(DataRow row, ATWAttendee attendee, InformationDomainEnum informationDomain)
      : base(informationDomain) {
      createAttributes(informationDomain);
      Attendee = attendee;
      setAttributes(true);
      Populate(row);
      configureAttributes();
      ClearChangeFlags();
    }
    public bool SelectedExistingMark { get { return m_SelectedExistingMark.Value; } }

    public bool SelectedNewMark { get { return m_SelectedNewMark.Value; } }

    public int ConflictingMarkId { get { return m_ConflictingMarkId.Value; } }

    public string ExistingMark { get { return m_ExistingMark.Value; } }

    public int SessionNumber { get { return m_SessionNumber.Value; } }

    public string NewMark { get { return m_NewMark.Value; } }

    public ATWAttendee Attendee { get { return m_Attendee; } set { m_Attendee = value; } }

    public ValidationErrors Errors { get { return m_Errors; } }

    public BoolAttribute SelectedExistingMarkAttribute { get { return m_SelectedExistingMark; } }

    public BoolAttribute SelectedNewMarkAttribute { get { return m_SelectedNewMark; } }

    public IntegerAttribute ConflictingMarkIdAttribute { get { return m_ConflictingMarkId; } }

    public IntegerAttribute SessionNumberAttribute { get { return m_SessionNumber; } }

    public StringAttribute ExistingMarkAttribute { get { return m_ExistingMark; } }

    public StringAttribute NewMarkAttribute { get { return m_NewMark; } }

    /// <summary>
    /// Locks the attendee and session columns and both mark columns, resets both keep choices to
    /// false and sets each column's caption; ReadOnly is not set on the two choice flags here.
    /// </summary>
    private void setAttributes(bool value) {
      Attendee.DisplayNameAttribute.ReadOnly = value;
      Attendee.DisplayNameAttribute.ReadOnly = value;
      Attendee.CurrentRegistrationGroupAttribute.ReadOnly = value;
      Attendee.CurrentYearGroupAttribute.ReadOnly = value;
      Attendee.DateOFBirthAttribute.ReadOnly = value;
      Attendee.GenderAttribute.ReadOnly = value;
      Attendee.AdmissionNumberAttribute.ReadOnly = value;
      Attendee.HouseAttribute.ReadOnly = value;
      EventStartAttribute.ReadOnly = value;
      SessionTypeAttribute.ReadOnly = value;
      ExistingMarkAttribute.ReadOnly = value;
      NewMarkAttribute.ReadOnly = value;
      m_SelectedExistingMark.Value = false;
      m_SelectedNewMark.Value = false;
      Attendee.DisplayNameAttribute.Description = CONST_NAME;
      EventStartAttribute.Description = CONST_DATE;
      ExistingMarkAttribute.Description = CONST_EXISTING_MARK;
      NewMarkAttribute.Description = CONST_NEW_MARK;
      SessionTypeAttribute.Description = CONST_SESSION;
      SelectedNewMarkAttribute.Description = CONST_RETAIN_NEW_MARK;
      SelectedExistingMarkAttribute.Description = CONST_RETAIN_EXISTING_MARK;
    }

    /// <summary>
    /// Maps specifically required dataview attendance marks to marks external to SYMETRO .NET e.g. A for Absent
    /// </summary>
    private void configureAttributes() {
      // Null, unset or empty marks become "-". Any other mark goes through GetMarkCode, so a mark
      // that has an external code is replaced by it and any other keeps its text.
      if (ExistingMarkAttribute.IsNull ||
        ExistingMarkAttribute.Value == null ||
        ExistingMarkAttribute.Value == string.Empty) {
        ExistingMarkAttribute.Value = "-";
      }
      else {
        ExistingMarkAttribute.Value = GetMarkCode(ExistingMarkAttribute.Value);
      }
      if (NewMarkAttribute.IsNull ||
        NewMarkAttribute.Value == null ||
        NewMarkAttribute.Value == string.Empty) {
        NewMarkAttribute.Value = "-";
      }
      else {
        NewMarkAttribute.Value = GetMarkCode(NewMarkAttribute.Value);
      }
    }

    /// <summary>
    /// Both choice flags start as false, and setAttributes sets them to false again; the id,
    /// session and mark attributes get their values later from Populate.
    /// </summary>
    private void createAttributes(InformationDomainEnum informationDomain) {
      m_SelectedExistingMark = new BoolAttribute(informationDomain, false);
      m_SelectedNewMark = new BoolAttribute(informationDomain, false);
      m_ConflictingMarkId = new IntegerAttribute(1, informationDomain);
      m_SessionNumber = new IntegerAttribute(1, informationDomain);
      m_ExistingMark = new StringAttribute( 1, 500, informationDomain);
      m_NewMark = new StringAttribute(1, 500, informationDomain);
    }

    /// <summary>
    /// Converts a ConflictingSessionMark to an XML element.
    /// </summary>
    /// <param name="doc">The XML document in which the element is created.</param>
    /// <returns>An Xml element representing the ConflictingSessionMark instance.</returns>
    public override System.Xml.XmlElement ToXml(SYMETROXmlDocument doc) {
      // Starts from the element the base class builds and appends the conflict id and the
      // keep-existing choice; XmlConvert writes the bool as "true" or "false".
      System.Xml.XmlElement displayMarkXml = base.ToXml(doc);
      displayMarkXml.Attributes.Append(CreateAttribute(doc, "ConflictingMarkID", System.Xml.XmlConvert.ToString(ConflictingMarkId)));
      displayMarkXml.Attributes.Append(CreateAttribute(doc, "RetainExistingMark", System.Xml.XmlConvert.ToString(SelectedExistingMark)));
      return displayMarkXml;
    }

    /// <summary>
    /// Looks the mark up among all cached session codes and returns the match's external code as
    /// text; with no match the input comes back unchanged.
    /// </summary>
    public string GetMarkCode(string mark) {
      SessionCode sessionCode;
      SessionCodes codes = AttendanceCache.Instance.AllSessionCodes;
      sessionCode = codes.GetExternalCodeByCode(mark);
      if (sessionCode != null) {
        return sessionCode.ExternalCode.ToString();
      }
      return mark;
    }

    /// <summary>
    /// Binds the base columns first, then the four conflict columns by name; the target attributes
    /// must already exist, which the constructor ensures by calling createAttributes first.
    /// </summary>
    protected override void Populate(DataRow row) {
      base.Populate(row);
      SqlBinding.BindAttribute(row, "ConflictingMarkId", ConflictingMarkIdAttribute);
      SqlBinding.BindAttribute(row, "SessionNumber", SessionNumberAttribute);
      SqlBinding.BindAttribute(row, "ExistingMark", ExistingMarkAttribute);
      SqlBinding.BindAttribute(row, "NewMark", NewMarkAttribute);
    }
    /// <summary>
    /// Short-circuits: once an earlier check reports a change, the choice flags are not queried.
    /// </summary>
    public bool Changed() {
      bool changed = AbstractAttribute.Changed(this);
      changed = changed || SelectedExistingMarkAttribute.Changed();
      changed = changed || SelectedNewMarkAttribute.Changed();
      return changed;

    }
    public void UndoChanges() {
      AbstractAttribute.UndoChanges(this);
      SelectedExistingMarkAttribute.UndoChanges();
      SelectedNewMarkAttribute.UndoChanges();
    }
    /// <summary>
    /// Makes the current values the baseline for Changed, including both keep choices.
    /// </summary>
    public void ClearChangeFlags() {
      AbstractAttribute.ClearChangeFlags(this);
      SelectedExistingMarkAttribute.ClearChangeFlag();
      SelectedNewMarkAttribute.ClearChangeFlag();
    }

    /// <summary>
    /// Clears earlier errors first, so Errors reflects only this run. Only the two keep choices are
    /// validated, and the result is true exactly when no error was recorded.
    /// </summary>
    public bool Valid() {
      m_Errors.Clear();
      AbstractAttribute.Valid(SelectedExistingMarkAttribute, m_Errors);
      AbstractAttribute.Valid(SelectedNewMarkAttribute, m_Errors);
      return m_Errors.Count == 0;
    }

    #region implementation
    /// <summary>
    /// Builds fresh read-only copies of date of birth and event start on each call, so editing
    /// those cells cannot reach the attendee or the session. It also renames the attendee's own
    /// registration group attribute to "Reg Group", which every other user of that attribute will
    /// see.
    /// </summary>
    AbstractAttribute[] EntityDataSetMapper.IGetAttributes.Attributes() {
      DateAttribute dob = new DateAttribute(InformationDomainEnum.Attendance);
      dob.Value = Attendee.DateOFBirth;
      dob.Description = "DOB";
      dob.ReadOnly = true;
      DateAttribute eventStart = new DateAttribute(InformationDomainEnum.Attendance);
      eventStart.Value = this.EventStartAttribute.Value;
      eventStart.Description = CONST_DATE;
      eventStart.ReadOnly = true;
      this.Attendee.CurrentRegistrationGroupAttribute.Description = "Reg Group";
      return new AbstractAttribute[] {
				Attendee.DisplayNameAttribute, 
				Attendee.HouseAttribute, 
				Attendee.CurrentRegistrationGroupAttribute, 
				dob,
				Attendee.GenderAttribute,
				Attendee.CurrentYearGroupAttribute, 
				Attendee.AdmissionNumberAttribute, 
				Attendee.SENAttribute, 
				Attendee.BehaviourAttribute, 
				Attendee.GiftedTalentedAttribute, 
				Attendee.AchievementAttribute, 
				Attendee.QuickNoteIndicatorAttribute, 
				Attendee.QuickNoteAttribute, 
				Attendee.BoarderAttribute, 
				eventStart, 
				SessionTypeAttribute, 
				ExistingMarkAttribute, 
				NewMarkAttribute,
				SelectedExistingMarkAttribute, 
				SelectedNewMarkAttribute
			};
    }

    /// <summary>
    /// Same attributes in the same order as the IGetAttributes version, but the registration group
    /// caption is not changed and the event start entry is the session's own EventStartAttribute.
    /// </summary>
    public AbstractAttribute[] Attributes {
      get {
        DateAttribute dob = new DateAttribute(InformationDomainEnum.Attendance);
        dob.Value = Attendee.DateOFBirth;
        dob.Description = "DOB";
        dob.ReadOnly = true;
        DateAttribute eventStart = new DateAttribute(InformationDomainEnum.Attendance);
        eventStart.Value = this.EventStartAttribute.Value;
        eventStart.Description = CONST_DATE;
        eventStart.ReadOnly = true;
        return new AbstractAttribute[] {
				Attendee.DisplayNameAttribute, 
				Attendee.HouseAttribute, 
				Attendee.CurrentRegistrationGroupAttribute, 
				dob,
				Attendee.GenderAttribute,
				Attendee.CurrentYearGroupAttribute, 
				Attendee.AdmissionNumberAttribute, 
				Attendee.SENAttribute, 
				Attendee.BehaviourAttribute, 
				Attendee.GiftedTalentedAttribute, 
				Attendee.AchievementAttribute, 
				Attendee.QuickNoteIndicatorAttribute, 
				Attendee.QuickNoteAttribute, 
				Attendee.BoarderAttribute, 
				EventStartAttribute,
				SessionTypeAttribute,
				ExistingMarkAttribute,
				NewMarkAttribute,
				SelectedExistingMarkAttribute,
				SelectedNewMarkAttribute
			};
      }
    }
    #endregion
  }
}
