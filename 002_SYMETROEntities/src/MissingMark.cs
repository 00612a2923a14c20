/*
 * Wraps one attendance mark that has not been filled in, together with the pupil it belongs to, so
 * a grid can show and edit it as a row. Assigning Mark is the key step: it unlocks the mark,
 * commits that state, relabels its group and teacher attributes and builds the row's event text
 * from the mark's start date plus the session type or the period name. For lesson marks,
 * PeriodNameAttribute therefore has to be bound before Mark is assigned. Most grid-facing members
 * hand back the mark's own attribute objects, so edits made through them land on the wrapped mark,
 * and change tracking, undo and validation are forwarded to it too. Attributes and
 * CanChangeVisibilityAttributes build the column lists from the attendee and the mark.
 */
using System;
using System.Resources;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Represents a missing attendance mark, contains a ATWAttendee and a MarkBase object
    /// </summary>
    public class MissingMark : IGridCellAttributes, IGridAttributes
    {
        #region Declarations

        private const string PREFIX_PERIOD = " p";

        /// <summary>
        /// Hidden row number; MissingMarks writes the list index at which the item was added into
        /// it.
        /// </summary>
        private IntegerAttribute rowID;
        private ATWAttendee atwAttendee;
        private MarkBase mark;
        /// <summary>
        /// Text shown in the Date column; only the Mark setter writes it.
        /// </summary>
        private StringAttribute missingMarkEvent;
        /// <summary>
        /// Supplied from outside; ColumnIDAttribute calls it on every read.
        /// </summary>
        private GetColumnAttributeDelegate getColumnAttribute;
        /// <summary>
        /// Must be bound before Mark is assigned, since the event text copies this value at that
        /// moment and is not refreshed afterwards.
        /// </summary>
        private StringAttribute periodNameAttribute;

        #endregion
        /// <summary>
        /// Get the period name
        /// </summary>
        public StringAttribute PeriodNameAttribute
        {
            get { return this.periodNameAttribute; }
        }

        #region Constructors
        /// <summary>
        /// Construct a MissingMark object
        /// </summary>
        public MissingMark()
        {
        }

        /// <summary>
        /// Construct a MissingMark object
        /// </summary>
        /// <param name="informationDomain"></param>
        public MissingMark(InformationDomainEnum informationDomain)
        {
            // The row ID is kept on the row but hidden, so it is not shown as a column.
            this.rowID = new IntegerAttribute(0, informationDomain);
            this.rowID.Description = "ID";
            this.rowID.Visible = false;
            this.missingMarkEvent = new StringAttribute(informationDomain);
            this.periodNameAttribute = new StringAttribute(informationDomain);
            // Labelled Date although the text also carries the session type or period name.
            this.missingMarkEvent.Description = "Date";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get/Set the ATWAttendee object
        /// </summary>
        public ATWAttendee Attendee
        {
            get { return this.atwAttendee; }
            set { this.atwAttendee = value; }
        }
        /// <summary>
        /// Get/Set the Mark object
        /// </summary>
        public MarkBase Mark
        {
            get { return this.mark; }
            set
            {
                // The field is stored before the calls below, so a null value is already held when
                // they throw.
                this.mark = value;
                // Marks listed as missing are always editable, whatever the mark's own read-only
                // state was, and that is not a change of the user's; a null value throws here.
                mark.ReadOnlyAttribute.Value = false;
                mark.CommitChanges();
                // Relabels the mark's own group and teacher attributes, which GroupAttribute,
                // TeacherNameAttribute and Attributes hand out.
                mark.BaseGroupNameAttribute.Description = "Group";
                mark.TeacherNameAttribute.Description = "Teacher";
                if (mark is ATWSessionMark)
                {
                    // Session marks give dd/MM/yyyy, a space, then the session type; the '/'
                    // becomes the current culture's date separator. This line throws on an object
                    // built with the parameterless constructor, whose event attribute is null.
                    this.missingMarkEvent.Value = mark.EventStart.ToString("dd/MM/yyyy") + " " + ((ATWSessionMark)mark).SessionType;
                }
                else if (mark is ATWLessonMark)
                {
                    // Lesson marks append the period name as it stands now; for any other mark
                    // type the event text keeps its earlier value.
                    this.missingMarkEvent.Value = mark.EventStart.ToString("dd/MM/yyyy") + " " + this.PeriodNameAttribute.Value;
                }
            }
        }
        /// <summary>
        /// Gets the missing mark text for this item
        /// </summary>
        public string MissingMarkEvent
        {
            get
            {
                return this.missingMarkEvent.Value;
            }
        }

        /// <summary>
        /// Gets / Sets the row ID of this item
        /// </summary>
        public int ID
        {
            // Not kept in step with the list position: MissingMarks sets it on insertion and Sort
            // does not renumber it.
            get
            {
                return this.rowID.Value;
            }
            set
            {
                this.rowID.Value = value;
            }
        }

        #endregion

        #region IGridCellAttributes members.

        /// <summary>
        /// Gets the IntegerAttribute for the student ID
        /// </summary>
		public IntegerAttribute StudentIDAttribute
		{
			// Reads through the mark, so this and the other mark-backed members throw until Mark
			// is set.
			get { return this.mark.PersonIDAttribute; }
		}

        /// <summary>
        /// Gets the StringAttribute for the missing mark
        /// </summary>
		public StringAttribute MissingMarkEventAttribute
		{
			get { return this.missingMarkEvent; }
		}

        /// <summary>
        /// Gets the StringAttribute for the group name
        /// </summary>
		public StringAttribute GroupAttribute
		{
			get { return this.mark.BaseGroupNameAttribute; }
		}

        /// <summary>
        /// Gets the StringAttribute for the teacher
        /// </summary>
		public StringAttribute TeacherNameAttribute
		{
			get { return this.mark.TeacherNameAttribute; }
		}

        /// <summary>
        /// Reports the mark's own change state, so edits made through the attribute properties
        /// below count here.
        /// </summary>
        public bool Changed
        {
            get { return Mark.Changed; }
        }

        public void UndoChanges()
        {
            Mark.UndoChanges();
        }

        /// <summary>
        /// Commits rather than discards: current values become the new baseline, and a later
        /// UndoChanges returns to them.
        /// </summary>
        public void ClearChanges()
        {
            this.Mark.CommitChanges();
        }

        /// <summary>
        /// Only the two known mark types are checked; any other type, or no mark at all, reports
        /// invalid.
        /// </summary>
        public bool Valid()
        {
            bool valid = false;
            if(Mark is ATWSessionMark)
            {
                valid = ((ATWSessionMark)mark).Valid();
            }
            else if(Mark is ATWLessonMark)
            {
                valid = ((ATWLessonMark)mark).Valid();
            }
            return valid;
        }

        public IntegerAttribute RowIDAttribute
        {
            get { return this.rowID; }
        }

        /// <summary>
        /// Calls the delegate on every read, so the result follows whatever column it currently
        /// points to; null when no delegate is set.
        /// </summary>
        public IntegerAttribute ColumnIDAttribute
        {
            get 
            {
                if (getColumnAttribute == null) 
                {
                    return null;
                }
                else
                {
                    return getColumnAttribute();
                }
            }
        }

        public GetColumnAttributeDelegate GetColumnAttribute
        {
            get { return this.getColumnAttribute; }
            set { this.getColumnAttribute = value; }
        }

        /// <summary>
        /// Always false, in line with the unlock done in the Mark setter.
        /// </summary>
        public bool isReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// These three checks forward to the mark, so its rules for values, statistical comments
        /// and external codes apply unchanged.
        /// </summary>
        public bool IsValidValue(string value)
        {
            return mark.IsValidValue(value);
        }

        public bool IsStatCommentRequired(string value)
        {
            return mark.IsStatCommentRequired(value);
        }

        public bool lengthofValidExternalCode(string value, bool checkCount)
        {
            return mark.lengthofValidExternalCode(value, checkCount);
        }

        /// <summary>
        /// This and the five attribute properties below return the mark's own attribute;
        /// assignments are ignored, so a value is changed by writing to the returned attribute,
        /// which then shows in Changed.
        /// </summary>
        public StringAttribute AttendanceMark
        {
            get
            {
                return mark.MarkAttribute;
            }
            set
            {
            }
        }

        public IntegerAttribute MinutesLate
        {
            get
            {
                return mark.MinutesLateAttribute;
            }
            set
            {
            }
        }

        public StringAttribute Comments
        {
            get
            {
                return mark.CommentsAttribute;
            }
            set
            {
            }
        }

        public StringAttribute StatComments
        {
            get
            {
                return mark.StatCommentsAttribute;
            }
            set
            {
            }
        }

        public StringAttribute SubCode
        {
            get
            {
                return mark.SubCodeAttribute;
            }
            set
            {
            }
        }

        public StringAttribute SubCodeDesc
        {
            get
            {
                return mark.SubCodeDescAttribute;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always false; a row of this type is never treated as blank.
        /// </summary>
        public bool Blank
        {
            get { return false; }
        }

        public StringAttribute ExceptionalCircumstanceDescription
        {
            get
            {
                return mark.ExceptionalCircumstanceDescription;
            }
            set
            {
            }
        }

        /// <summary>
        /// Builds a new array on each read: attendee details first, then the event text, group and
        /// teacher. Needs both Attendee and Mark, though only a missing attendee is checked.
        /// </summary>
        public AbstractAttribute[] Attributes
        {
            get
            {
				if (this.atwAttendee == null) {
					throw new ArgumentNullException("atwAttendee is null");
				}
                AbstractAttribute[] attributes = new AbstractAttribute[]
                {
                    this.atwAttendee.DisplayNameAttribute,
                    this.atwAttendee.HouseAttribute,
                    this.atwAttendee.CurrentRegistrationGroupAttribute,
                    this.atwAttendee.UDFAttribute,
                    this.atwAttendee.uDFDateAttribute,
                    this.atwAttendee.uDFNumberAttribute,
                    this.atwAttendee.DateOFBirthAttribute,
                    this.atwAttendee.GenderAttribute,
                    this.atwAttendee.PronounAttribute,
                    this.atwAttendee.CurrentYearGroupAttribute,
                    this.atwAttendee.AdmissionNumberAttribute, 
                    this.atwAttendee.SENAttribute,
                    this.atwAttendee.BehaviourAttribute,
                    this.atwAttendee.GiftedTalentedAttribute,
                    this.atwAttendee.AchievementAttribute,
                    this.atwAttendee.QuickNoteIndicatorAttribute,
                    this.atwAttendee.BoarderAttribute,
                    this.atwAttendee.MedicalConditionIndicatorAttribute,
                    this.atwAttendee.InterventionsAttribute,
                    this.missingMarkEvent,
                    this.mark.BaseGroupNameAttribute,
                    this.mark.TeacherNameAttribute
                };
                return attributes;

            }
        }

		/// <summary>
		/// The attendee columns a user may show or hide; display name, house, registration group,
		/// the UDF fields, event, group and teacher are left out. Attendee is not checked here, so
		/// it must be set before reading.
		/// </summary>
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				AbstractAttribute[] attributes = new AbstractAttribute[]
					{
                        this.atwAttendee.AdmissionNumberAttribute,
						this.atwAttendee.CurrentYearGroupAttribute,
						this.atwAttendee.GenderAttribute,
						this.atwAttendee.PronounAttribute,
						this.atwAttendee.DateOFBirthAttribute,
						this.atwAttendee.SENAttribute,
						this.atwAttendee.BehaviourAttribute,
						this.atwAttendee.GiftedTalentedAttribute,
						this.atwAttendee.AchievementAttribute,
						this.atwAttendee.QuickNoteIndicatorAttribute,
						this.atwAttendee.BoarderAttribute,
						this.atwAttendee.MedicalConditionIndicatorAttribute,
						this.atwAttendee.InterventionsAttribute,
					};
				return attributes;

			}
		}

        /// <summary>
        /// Same object as RowIDAttribute.
        /// </summary>
        public IntegerAttribute IDAttribute
        {
            get { return this.rowID; }
        }

        #endregion


    }
}
