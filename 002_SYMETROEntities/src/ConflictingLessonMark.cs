/*
 * Represents lesson marks that clash for one pupil, laid out so a user can choose in a grid which
 * to keep. ConflictingLessonMark adds a period name and a "Retain" flag, which starts true, to a
 * lesson mark. It makes its own display attributes and its attendee's read-only, and it exposes
 * the ordered columns a grid shows. ConflictingLessonMarks loads marks from a table, pairs each
 * row with an attendee by PersonID, and sorts the marks by pupil name, pupil ID and date. It rolls
 * change tracking, undo and validation up from the marks, and ChangedMarksCollections picks out
 * the marks the user altered.
 */
using System;
using System.Collections;
using System.Xml;
using System.Data;
using Enum = System.Enum;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A lesson mark that conflicts with another mark for the same attendee.
	/// </summary>
	public class ConflictingLessonMark : ATWLessonMark, EntityDataSetMapper.IGetAttributes, IGridCellAttributes, IGridAttributes
	{
		/// <summary>
		/// Captions that setAttributes, createAttributes and the attribute lists write into the
		/// Description of each attribute.
		/// </summary>
		public const string CONST_COMMENTS = "Comments";
		public const string CONST_STAT_COMMENTS = "StatComments";
		public const string CONST_MINUTES_LATE = "MinutesLate";
		public const string CONST_DATE = "Date";
		public const string CONST_PERIOD = "Period";
		public const string CONST_CLASS = "Class";
		public const string CONST_TEACHER = "Teacher";
		public const string CONST_MARK = "Mark";
		public const string CONST_MARK_ID = "MarkID";

		/// <summary>
		/// Builds a mark with only the period name and Retain flag created and no attendee set, so
		/// both attribute lists throw until Attendee is assigned.
		/// </summary>
		public ConflictingLessonMark( InformationDomainEnum informationDomain ) : base( informationDomain )
		{
			createAttributes( informationDomain );
		}

		public ConflictingLessonMark( DataRow row, ATWAttendee attendee, InformationDomainEnum informationDomain )
			: base( informationDomain )
		{
			if (row == null)
			{
				throw new ArgumentNullException( "row" );
			}

			// The order matters. createAttributes must run before setAttributes, which reads
			// PeriodNameAttribute, and attendee must be set before setAttributes dereferences it,
			// so a null attendee fails here.
			createAttributes( informationDomain );

			this.attendee = attendee;

			setAttributes( true );

			// Populating and then clearing the change flags makes the loaded values the baseline,
			// so they are not treated as user edits.
			Populate( row );

			ClearChangeFlags();
		}

		/// <summary>
		/// Always sets the captions, then sets ReadOnly to value on the mark's attributes and on
		/// seven of the attendee's attributes. The constructor passes true, locking these columns;
		/// the Retain flag is not touched here and stays editable.
		/// </summary>
		private void setAttributes( bool value )
		{
			this.attendee.DisplayNameAttribute.ReadOnly = value;
			this.attendee.CurrentRegistrationGroupAttribute.ReadOnly = value;
			this.attendee.CurrentYearGroupAttribute.ReadOnly = value;
			this.attendee.DateOFBirthAttribute.ReadOnly = value;
			this.attendee.GenderAttribute.ReadOnly = value;
            this.attendee.AdmissionNumberAttribute.ReadOnly = value;
            this.attendee.HouseAttribute.ReadOnly = value;

			this.EventStartAttribute.Description = CONST_DATE;
			this.PeriodAttribute.Description = CONST_PERIOD;
			this.BaseGroupNameAttribute.Description = CONST_CLASS;
			this.TeacherNameAttribute.Description = CONST_TEACHER;
			this.MarkAttribute.Description = CONST_MARK;
			this.MarkIDAttribute.Description = CONST_MARK_ID;
			this.CommentsAttribute.Description = CONST_COMMENTS;
			this.StatCommentsAttribute.Description = CONST_STAT_COMMENTS;
			this.MinutesLateAttribute.Description = CONST_MINUTES_LATE;

			this.EventStartAttribute.ReadOnly = value;
			this.PeriodAttribute.ReadOnly = value;
			this.BaseGroupNameAttribute.ReadOnly = value;
			this.TeacherNameAttribute.ReadOnly = value;
			this.MarkAttribute.ReadOnly = value;
			this.MarkIDAttribute.ReadOnly = value;
			this.CommentsAttribute.ReadOnly = value;
			this.StatCommentsAttribute.ReadOnly = value;
			this.MinutesLateAttribute.ReadOnly = value;
			this.PeriodNameAttribute.ReadOnly = value;
		}

		protected override void Populate( DataRow row )
		{
			if (row == null)
			{
				throw new ArgumentNullException( "row" );
			}
			
			// The base mark is bound first, then the PeriodName column is bound into the attribute
			// this class adds.
			base.Populate( row );

			SqlBinding.BindAttribute( row, "PeriodName", periodName );
		}

		private void createAttributes( InformationDomainEnum informationDomain )
		{
			this.periodName = new StringAttribute( informationDomain );
			this.PeriodNameAttribute.Description = CONST_PERIOD;

			// The Retain flag starts true, so each mark begins marked to be retained until the
			// user clears it.
			this.selected = new BoolAttribute( informationDomain, false );
			this.selected.Value = true;
			this.SelectedAttribute.Description = "Retain";
		}

		/// <summary>
		/// Writes only the mark's ID, as a LessonMarkID attribute on a row element; no other value
		/// is serialised.
		/// </summary>
		public override XmlElement ToXml( SYMETROXmlDocument doc )
		{
			XmlElement markElement = doc.CreateElement( "row" );

			markElement.Attributes.Append( CreateAttribute( doc, "LessonMarkID", XmlConvert.ToString( MarkID ) ) );
			return markElement;
		}

		private BoolAttribute selected;

		public BoolAttribute SelectedAttribute
		{
			get
			{
				return selected;
			}
		}

		private StringAttribute periodName;

		public StringAttribute PeriodNameAttribute
		{
			get
			{
				return periodName;
			}
		}

		public bool Selected
		{
			get
			{
				return this.selected.Value;
			}
		}

		public string PeriodName
		{
			get
			{
				return this.periodName.Value;
			}
		}

		private ATWAttendee attendee = null;

		public ATWAttendee Attendee
		{
			get
			{
				return attendee;
			}

			set
			{
				attendee = value;
			}
		}

		/// <summary>
		/// Returns true when AbstractAttribute.Changed reports a change on this mark or the Retain
		/// flag has changed; the flag is checked on its own alongside.
		/// </summary>
		public bool Changed()
		{
			bool processed = AbstractAttribute.Changed( this );
			processed = processed || SelectedAttribute.Changed();

			return processed;
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges( this );
			this.SelectedAttribute.UndoChanges();
		}

		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags( this );
			this.SelectedAttribute.ClearChangeFlag();
		}

		private ValidationErrors errors = new ValidationErrors();

		/// <summary>
		/// Only the Retain flag is validated. errors is cleared first so failures from earlier
		/// calls do not carry over.
		/// </summary>
		public bool Valid()
		{
			errors.Clear();
			AbstractAttribute.Valid( SelectedAttribute, errors );
			return errors.Count == 0;
		}

		public ValidationErrors Errors
		{
			get
			{
				return errors;
			}
		}

		#region IGetAttributes Members

		/// <summary>
		/// Builds the column list. Its length follows the global UDF setup in AttendanceCache
		/// rather than this attendee: 28 entries when any UDFs exist, otherwise 27. DOB and the
		/// mark date are placed in new read-only DateAttribute objects holding the current values,
		/// so edits to them do not reach the attendee or the mark.
		/// </summary>
		AbstractAttribute[] EntityDataSetMapper.IGetAttributes.Attributes()
		{
			if (attendee == null)
			{
				throw new ArgumentNullException( "attendee is null" );
			}

			DateAttribute attendeeDOB = new DateAttribute( InformationDomainEnum.ATWAdmin );
			attendeeDOB.Value = attendee.DateOFBirth;
			attendeeDOB.Description = "DOB";
			attendeeDOB.ReadOnly = true;

			DateAttribute markDate = new DateAttribute( InformationDomainEnum.ATWAdmin );
			markDate.Value = EventStartAttribute.Value;
			markDate.Description = CONST_DATE;
			markDate.ReadOnly = true;

			AbstractAttribute[] concreteList;

			if( AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
			{
				concreteList = new AbstractAttribute[28];
			}
			else
                {
				concreteList = new AbstractAttribute[27];
			}
		
			int udfPointer = 0;

			// This hides the attendee's own student ID attribute object, not a copy, so the change
			// stays in effect after this call.
			attendee.StudentIDAttribute.Visible = false;
			concreteList[ 0 ] = attendee.StudentIDAttribute;
			concreteList[ 1 ] = attendee.DisplayNameAttribute;
            concreteList[2] = attendee.HouseAttribute;
            concreteList[ 3 ] = attendee.CurrentRegistrationGroupAttribute;

   
                // udfPointer is the index just before the fixed tail. With UDFs it is 4, slot 4
                // holds one UDF attribute, and the tail ends at 4 + 23 = 27, filling all 28
                // entries. Without UDFs it is 3, and the tail ends at index 26 in the 27-entry
                // array.
                udfPointer = 3;
            if (AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
              {
              udfPointer = 4;
                // The first visible UDF kind is used, checked in the order text, date, number; if
                // none is visible, the number attribute is still placed in the slot.
                if (attendee.UDFAttribute.Visible)
                {
                    concreteList[4] = attendee.UDFAttribute;
                }
                else if (attendee.uDFDateAttribute.Visible)
                {
                    concreteList[4] = attendee.uDFDateAttribute;
                }
                else
                {
                    concreteList[4] = attendee.uDFNumberAttribute;
                 }
               
			}
			
			// From here the column order is fixed, and its last index must fit the array sizes
			// above, so adding a column means raising both sizes.
			concreteList[ udfPointer + 1 ] = attendeeDOB;
			concreteList[ udfPointer + 2 ] = attendee.GenderAttribute;
			concreteList[ udfPointer + 3 ] = attendee.CurrentYearGroupAttribute;
		    concreteList[ udfPointer + 4 ] = attendee.AdmissionNumberAttribute;
            concreteList[ udfPointer + 5 ] = attendee.SENAttribute;
            concreteList[ udfPointer + 6 ] = attendee.BehaviourAttribute;
            concreteList[ udfPointer + 7 ] = attendee.GiftedTalentedAttribute;
            concreteList[ udfPointer + 8 ] = attendee.AchievementAttribute;
            concreteList[ udfPointer + 9 ] = attendee.QuickNoteIndicatorAttribute;
            concreteList[ udfPointer + 10 ] = attendee.QuickNoteAttribute;
            concreteList[ udfPointer + 11 ] = attendee.BoarderAttribute;
            concreteList[ udfPointer + 12 ] = attendee.MedicalConditionIndicatorAttribute;
            concreteList[ udfPointer + 13 ] = attendee.InterventionsAttribute;
			concreteList[ udfPointer + 14 ] = markDate;
			concreteList[ udfPointer + 15 ] = BaseGroupNameAttribute;
			concreteList[ udfPointer + 16 ] = this.PeriodNameAttribute;
			concreteList[ udfPointer + 17 ] = this.TeacherNameAttribute;
			concreteList[ udfPointer + 18 ] = MarkAttribute;
			concreteList[ udfPointer + 19 ] = this.SelectedAttribute;
			concreteList[ udfPointer + 20 ] = this.MarkIDAttribute;
			concreteList[ udfPointer + 21 ] = this.CommentsAttribute;
			concreteList[ udfPointer + 22 ] = this.StatCommentsAttribute;
			concreteList[ udfPointer + 23 ] = this.MinutesLateAttribute;

			return concreteList;
		}

		#endregion
		#region IGridCellAttributes Members

		/// <summary>
		/// Grid rows are identified by the lesson mark ID.
		/// </summary>
		public IntegerAttribute RowIDAttribute
		{
			get { return MarkIDAttribute; }
		}

		/// <summary>
		/// Reports every row as editable; each attribute carries its own read-only flag.
		/// </summary>
		public bool isReadOnly
		{
			get { return false; }
		}

		public StringAttribute AttendanceMark
		{
			get
			{
				return this.MarkAttribute;
			}
			// The setter discards assignments; callers change the mark through the attribute
			// object that the getter returns.
			set {}
		}

		#endregion

		#region IGridAttributes Members

		/// <summary>
		/// Unlike the IGetAttributes list, this chooses the UDF column from the attendee's
		/// visibility flags, checked text, then date, then number. It leaves the column out
		/// entirely when none is visible, giving 27 columns instead of 28. It lists the attendee's
		/// own DateOFBirthAttribute.
		/// </summary>
		public AbstractAttribute[] Attributes
		{
			get
			{
				if (attendee == null)
				{
					throw new ArgumentNullException( "attendee is null" );
				}

				DateAttribute attendeeDOB = new DateAttribute( InformationDomainEnum.ATWAdmin );
				attendeeDOB.Value = attendee.DateOFBirth;
				attendeeDOB.Description = "DOB";
				attendeeDOB.ReadOnly = true;

				DateAttribute markDate = new DateAttribute( InformationDomainEnum.ATWAdmin );
				markDate.Value = EventStartAttribute.Value;
				markDate.Description = CONST_DATE;
				markDate.ReadOnly = true;

				// These captions are set again on every read, overriding any Description assigned
				// elsewhere to these attributes.
				this.BaseGroupNameAttribute.Description = CONST_CLASS;
				this.PeriodAttribute.Description = CONST_PERIOD;

				if (attendee.UDFAttribute.Visible)
				{				
					return new AbstractAttribute[]
						{
							attendee.StudentIDAttribute,
							attendee.DisplayNameAttribute,
                            attendee.HouseAttribute,
							attendee.CurrentRegistrationGroupAttribute,
							attendee.UDFAttribute,
							attendee.DateOFBirthAttribute,
							attendee.GenderAttribute,
							attendee.CurrentYearGroupAttribute,
							attendee.AdmissionNumberAttribute,
                            attendee.SENAttribute,
                            attendee.BehaviourAttribute,
                            attendee.GiftedTalentedAttribute,
                            attendee.AchievementAttribute,
                            attendee.QuickNoteIndicatorAttribute,
                            attendee.QuickNoteAttribute,
                            attendee.BoarderAttribute,
                            attendee.MedicalConditionIndicatorAttribute,
                            attendee.InterventionsAttribute,
							markDate,
							BaseGroupNameAttribute,
							PeriodNameAttribute,
							this.TeacherNameAttribute,
							this.MarkAttribute,
							this.SelectedAttribute,
							this.MarkIDAttribute,
							this.CommentsAttribute,
							this.StatCommentsAttribute,
							this.MinutesLateAttribute
						};
				}
				if (attendee.uDFDateAttribute.Visible)
				{
					return new AbstractAttribute[]
						{
							attendee.StudentIDAttribute,
							attendee.DisplayNameAttribute,
                            attendee.HouseAttribute,
							attendee.CurrentRegistrationGroupAttribute,
							attendee.uDFDateAttribute,
							attendee.DateOFBirthAttribute,
							attendee.GenderAttribute,
							attendee.CurrentYearGroupAttribute,
                            attendee.AdmissionNumberAttribute,
                            attendee.SENAttribute,
                            attendee.BehaviourAttribute,
                            attendee.GiftedTalentedAttribute,
                            attendee.AchievementAttribute,
                            attendee.QuickNoteIndicatorAttribute,
                            attendee.QuickNoteAttribute,
                            attendee.BoarderAttribute,
                            attendee.MedicalConditionIndicatorAttribute,
                            attendee.InterventionsAttribute,
							markDate,
							BaseGroupNameAttribute,
							this.PeriodNameAttribute,
							this.TeacherNameAttribute,
							this.MarkAttribute,
							this.SelectedAttribute,
							this.MarkIDAttribute,
							this.CommentsAttribute,
							this.StatCommentsAttribute,
							this.MinutesLateAttribute
						};
				}
				if (attendee.uDFNumberAttribute.Visible)
				{
					return new AbstractAttribute[]
						{
							attendee.StudentIDAttribute,
							attendee.DisplayNameAttribute,
                            attendee.HouseAttribute,
							attendee.CurrentRegistrationGroupAttribute,
							attendee.uDFNumberAttribute,
							attendee.DateOFBirthAttribute,
							attendee.GenderAttribute,
							attendee.CurrentYearGroupAttribute,
                            attendee.AdmissionNumberAttribute,
                            attendee.SENAttribute,
                            attendee.BehaviourAttribute,
                            attendee.GiftedTalentedAttribute,
                            attendee.AchievementAttribute,
                            attendee.QuickNoteIndicatorAttribute,
                            attendee.QuickNoteAttribute,
                            attendee.BoarderAttribute,
                            attendee.MedicalConditionIndicatorAttribute,
                            attendee.InterventionsAttribute,
							markDate,
							BaseGroupNameAttribute,
							this.PeriodNameAttribute,
							this.TeacherNameAttribute,
							this.MarkAttribute,
							this.SelectedAttribute,
							this.MarkIDAttribute,
							this.CommentsAttribute,
							this.StatCommentsAttribute,
							this.MinutesLateAttribute
						};
				}
				return new AbstractAttribute[]
					{
						attendee.StudentIDAttribute,
						attendee.DisplayNameAttribute,
                        attendee.HouseAttribute,
						attendee.CurrentRegistrationGroupAttribute,
						attendee.DateOFBirthAttribute,
						attendee.GenderAttribute,
						attendee.CurrentYearGroupAttribute,
                        attendee.AdmissionNumberAttribute,
                        attendee.SENAttribute,
                        attendee.BehaviourAttribute,
                        attendee.GiftedTalentedAttribute,
                        attendee.AchievementAttribute,
                        attendee.QuickNoteIndicatorAttribute,
                        attendee.QuickNoteAttribute,
                        attendee.BoarderAttribute,
                        attendee.MedicalConditionIndicatorAttribute,
                        attendee.InterventionsAttribute,
						markDate,
						BaseGroupNameAttribute,
						this.PeriodNameAttribute,
						this.TeacherNameAttribute,
						this.MarkAttribute,
						this.SelectedAttribute,
						this.MarkIDAttribute,
						this.CommentsAttribute,
						this.StatCommentsAttribute,
						this.MinutesLateAttribute
					};
			}
		}

        /// <summary>
        /// Returns the same attribute as RowIDAttribute.
        /// </summary>
        public IntegerAttribute IDAttribute { get { return MarkIDAttribute; } }
		#endregion
	}

    /// <summary>
    /// Orders conflicting marks by attendee display name, then attendee ID, then the date part of
    /// EventStart, so each pupil's clashes sit together in date order. An argument that is not a
    /// ConflictingLessonMark, including null, raises ArgumentException.
    /// </summary>
    internal class ConflictingLessonMarksInstanceComparer : IComparer
    {
        public ConflictingLessonMarksInstanceComparer()
        {
        }

        public int Compare(object x, object y)
        {
            var a = x as ConflictingLessonMark;
            if (a == null)
            {
                throw new ArgumentException("x does not inherit from ConflictingLessonMark");
            }

            var b = y as ConflictingLessonMark;
            if (b == null)
            {
                throw new ArgumentException("y does not inherit from ConflictingLessonMark");
            }

            // string.CompareTo compares names using the current culture.
            var result = a.Attendee.DisplayName.CompareTo(b.Attendee.DisplayName);
            if (result == 0)
            {
                result = a.Attendee.ID.CompareTo(b.Attendee.ID);
            }

            if (result == 0)
            {
                // Only the calendar date is compared, so two marks on the same day compare equal.
                // Their relative order after ArrayList.Sort, which is not stable, is not
                // guaranteed.
                result = a.EventStart.Date.CompareTo(b.EventStart.Date);
            }

            return result;
        }
    }

    /// <summary>
    /// Collection of conflicting lesson marks.
    /// </summary>
    public class ConflictingLessonMarks : ListAttribute
	{
		private InformationDomainEnum informationDomain;
		public ConflictingLessonMarks( InformationDomainEnum informationDomain = default(InformationDomainEnum) ) : base( informationDomain )
		{
			this.informationDomain = informationDomain;
		}

		private ValidationErrors errors = new ValidationErrors();

		public ValidationErrors Errors
		{
			get
			{
				return errors;
			}
		}

		/// <summary>
		/// Each row must carry a PersonID that unboxes to Int32, or the cast throws. Marks use the
		/// domain passed here, not the one given to the constructor. The list's own change flag is
		/// cleared after loading so that loading does not count as a change, and the list is sorted
		/// last.
		/// </summary>
		public void Populate(
			DataTable data,
			InformationDomainEnum informationDomain,
			MarkChangedCallBack markChanged,
			RegisterView registerView,
			bool manuallyAdded,
		    ATWAttendees attendees)
		{
			if( data == null )
			{
				throw( new ArgumentNullException( "data" ));
			}


			foreach( DataRow row in data.Rows )
			{
                var attendee = attendees.Attendee((Int32)row["PersonID"]);
				var mark = new ConflictingLessonMark(row, attendee, informationDomain );
                Add(mark);
            }
            ClearChangeFlag();

			Sort();
		}    

		public void Add( ConflictingLessonMark mark )
		{
			if( mark == null )
			{
				throw new ArgumentNullException( "mark" );
			}

			Value.Add( mark );
		}

		public int Count
		{
			get{ return base.Value.Count; }
		}
		
		public ConflictingLessonMark this[ int index ]
		{
			get{ return (ConflictingLessonMark) this.Value[ index ]; }
		}

		protected override IList createEmptyList()
		{
            return new ArrayList();
		}

		/// <summary>
		/// The cast relies on Value being the ArrayList that createEmptyList supplies.
		/// </summary>
		public void Sort()
		{
			((ArrayList)Value).Sort( new ConflictingLessonMarksInstanceComparer() );
		}

		/// <summary>
		/// The cheapest check comes first: a change at list level returns at once; otherwise the
		/// loop stops at the first mark that reports a change.
		/// </summary>
		public bool Changed()
		{
			bool processed = isChanged();

			if( processed )
			{
				return processed;
			}

			foreach( ConflictingLessonMark instance in this.Value )
			{
				processed |= instance.Changed();

				if( processed )
				{
					break;
				}
			}

			return processed;
		}

		/// <summary>
		/// The list is reverted before the loop, so the marks undone are the ones still in the list
		/// after its own undo.
		/// </summary>
		public void UndoChanges()
		{
			base.UndoChanges();

			foreach( ConflictingLessonMark instance in this.Value )
			{
				instance.UndoChanges();
			}
		}

		public void ClearChangeFlags()
		{
			base.ClearChangeFlag();

			foreach( ConflictingLessonMark instance in this.Value )
			{
				instance.ClearChangeFlags();
			}
		}

		/// <summary>
		/// When the base check passes, errors is rebuilt from each mark's errors, and the result
		/// depends on the total error count. When it fails, a generic error is added and the marks
		/// are not checked. The first message becomes ValidationFailureDescription.
		/// </summary>
		public bool Valid()
		{
			bool pass = base.Valid();

			if( pass )
			{
				errors.Clear();
				foreach( ConflictingLessonMark instance in this.Value )
				{
					if( instance != null )
					{
						pass = instance.Valid();
						errors += instance.Errors;
					}
				}
			}
			else
			{
				errors.Add( new ValidationError( "Validation error encountered in Conflicting Lesson Marks", "", null )	);
			}

			if( errors.Count > 0 )
			{
				ValidationFailureDescription = errors[ 0 ].Message;
			}

			return( errors.Count == 0 );
		}

		/// <summary>
		/// Returns a new list in the ATWAdmin domain that holds the same mark objects, not copies,
		/// for each mark whose Changed() is true; if nothing changed, the list is empty.
		/// </summary>
		public ConflictingLessonMarks ChangedMarksCollections()
		{
			ConflictingLessonMarks list = new ConflictingLessonMarks( InformationDomainEnum.ATWAdmin );

			foreach(ConflictingLessonMark mark in this.Value)
			{
				if( mark.Changed() )
				{
					list.Add( mark );
				}
			}

			return list;
		}

	}
}
