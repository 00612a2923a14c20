/*
 * Groups a run of attendance marks for one person into a single grid row with one editable summary
 * mark. AddMark collects each underlying session or lesson mark, takes the person id from it, and
 * extends the from and to dates and labels. When the summary mark is edited, MarkChanged copies
 * the new code, minutes late and comments onto every collected mark, mapping a lesson code to its
 * registration code for session marks where needed. Changed and UndoChanges work through the
 * summary mark, and the grid members expose attendee details plus the from and to labels.
 */
namespace SYMETRO.Entities
{
	using System;

	// This is needed because base UnExplainedAbesenceInstance will hold all the marks.
	public class UnexplainedAbsenceInstance : IGridCellAttributes, IGridAttributes
	{
		private InformationDomainEnum _informationDomain;
		private IntegerAttribute _personID;
		private UnexplainedAbsenceMark _mark;
		private Marks _marks;
		private DateTimeAttribute _fromDate;
		private DateTimeAttribute _toDate;
		private StringAttribute _fromEvent;
		private StringAttribute _toEvent;
		private StringAttribute _fromPeriod;
		private StringAttribute _toPeriod;
		private IntegerAttribute _Id;
		/// <summary>
		/// ColumnIDAttribute invokes this callback; while it is unset, ColumnIDAttribute returns
		/// null.
		/// </summary>
		public GetColumnAttributeDelegate GetColumnAttribute;
		private ATWAttendee _attendee;

		/// <summary>
		/// The summary mark starts as N and its change flag is then cleared, so that initial value
		/// is not counted as a change. Wiring MarkChangedDelegate here is what links later edits to
		/// MarkChanged.
		/// </summary>
		public UnexplainedAbsenceInstance(InformationDomainEnum informationDomain = default(InformationDomainEnum), PeriodEventType _typeOfMark = PeriodEventType.Session)
		{
			_marks = new Marks();

			_informationDomain = informationDomain;
			_personID = new IntegerAttribute(informationDomain);
			_mark = new UnexplainedAbsenceMark(informationDomain, _typeOfMark);
			_mark.Mark = "N";
			_mark.ClearChangeFlag();
			_mark.MarkChangedDelegate = new MarkChangedCallBack(MarkChanged);
			_fromDate = new DateTimeAttribute(informationDomain);
			_toDate = new DateTimeAttribute(informationDomain);
			_fromEvent = new StringAttribute(informationDomain);
			_toEvent = new StringAttribute(informationDomain);
			_Id = new IntegerAttribute(0,informationDomain);
			_Id.Description = "Description";
			_Id.Visible = false;
			// The From and To labels start as empty strings and carry the grid column headings.
			_fromPeriod = new StringAttribute("",informationDomain);
			_fromPeriod.Description = "From";
			_toPeriod = new StringAttribute("",informationDomain);
			_toPeriod.Description = "To";

		}

		public void AddMark(MarkBase mark)
		{
			AddMark(mark, "");
		}

		/// <summary>
		/// A null mark throws before anything changes. Each call overwrites the person id, so the
		/// last mark added decides PersonID.
		/// </summary>
		public void AddMark(MarkBase mark, string periodName)
		{
			if (mark == null)
			{
				throw new ArgumentNullException("mark is null");
			}

			_marks.Add(mark);
			_personID.Value = mark.PersonID;

			// Update from/to info
			if (mark is ATWSessionMark)
			{
				ATWSessionMark sessionMark = (ATWSessionMark) mark;
				// Count is 1 only for the first mark, so the from label and date are set by the
				// first mark while every later mark moves the to label and date. For example,
				// session marks added for day 1, day 1 and day 2 leave the from label on the first
				// mark and the to label on day 2.
				if (_marks.Count == 1)
				{
					_fromPeriod.Value = sessionMark.EventStart.ToString("dd/MM/yyyy")
						+ " " + sessionMark.SessionType;
					_fromDate.Value = sessionMark.EventStart;
				}
				_toPeriod.Value = sessionMark.EventStart.ToString("dd/MM/yyyy") + " " + sessionMark.SessionType;
				_toDate.Value = sessionMark.EventStart;
				// FromPeriod reads _fromDate and _fromEvent rather than _fromPeriod, so what gets
				// parsed is the short from-date string followed by the from-event text.
				_mark.EventStartAttribute.Value = DateTime.Parse(FromPeriod);
				// Clearing the flag keeps this bookkeeping update from counting as an edit.
				_mark.EventStartAttribute.ClearChangeFlag();
			}
			else if (mark is ATWLessonMark)
			{
				ATWLessonMark lessonMark = (ATWLessonMark) mark;
				if (_marks.Count == 1)
				{
					// A non-empty periodName labels the lesson; otherwise the label is p plus the
					// period number, so period 3 gives p3. A null periodName throws here, which
					// the one-argument overload avoids by passing an empty string.
					if (periodName.Length > 0)
					{
						_fromPeriod.Value = lessonMark.EventStart.ToString("dd/MM/yyyy") + " " + periodName;
					}
					else
					{
						_fromPeriod.Value = lessonMark.EventStart.ToString("dd/MM/yyyy") + " p" + lessonMark.Period.ToString();
					}
					_fromDate.Value = lessonMark.EventStart;
				}
				// Lessons take the to label and date from EventEnd, whereas sessions use
				// EventStart.
				if (periodName.Length > 0)
				{
					_toPeriod.Value = lessonMark.EventEnd.ToString("dd/MM/yyyy") + " " + periodName;
				}
				else
				{
					_toPeriod.Value = lessonMark.EventEnd.ToString("dd/MM/yyyy") + " p" + lessonMark.Period.ToString();
				}
				_toDate.Value = lessonMark.EventEnd;
				// Only for lessons does the summary mark adopt the added mark's code; its flag is
				// then cleared so that the copy does not count as an edit.
				_mark.Mark = mark.Mark;
				_mark.EventStartAttribute.Value = DateTime.Parse(FromPeriod.ToString());
				_mark.ClearChangeFlag();
			}
		}

		public Marks UnExplainedAbsenceMarks
		{
			get { return _marks; }
		}

		public int PersonID
		{
			get { return _personID.Value; }
			set { _personID.Value = value; }
		}

		public IntegerAttribute PersonIDAttribute
		{
			get { return _personID; }
		}

		public DateTimeAttribute FromDateAttribute
		{
			get { return _fromDate; }
		}

		public DateTimeAttribute ToDateAttribute
		{
			get { return _toDate; }
		}

		public StringAttribute FromEventAttribute
		{
			get { return _fromEvent; }
		}

		public StringAttribute ToEventAttribute
		{
			get { return _toEvent; }
		}

		public string FromPeriod
		{
			// The getter and setter use different fields: reading returns the short from date plus
			// the from-event text, while writing sets the from-period label shown in the grid.
			get { return _fromDate.Value.ToShortDateString() + " " + _fromEvent.Value; }
			set { _fromPeriod.Value = value; }
		}

		public StringAttribute FromPeriodAttribute
		{
			get	{	return _fromPeriod;		}
		}

		public string ToPeriod
		{
			get { return _toDate.Value.ToShortDateString() + " " + _toEvent.Value; }
			set { _toPeriod.Value = value; }
		}

		public StringAttribute ToPeriodAttribute
		{
			get	{	return _toPeriod;		}
		}

		public int ID
		{
			get {return _Id.Value;}
			set {_Id.Value = value;}
		}

		public ATWAttendee Attendee
		{
			get		{	return _attendee;		}
			set		{	_attendee = value;		}
		}

		protected virtual void MarkChanged(MarkBase mark)
		{
			// newMark starts as the edited code. It is replaced by the lesson code's
			// RegistrationCode only when session codes are loaded and lack the code and lesson
			// codes are loaded and contain it. When session codes are not loaded, the code is kept
			// as entered.
			string newMark = mark.Mark;
			// If this is a lesson mark, then we have to get the tcode !!
			SessionCodes codes = AttendanceCache.Instance.SessionCodes;
			LessonCodes lessonCodes = AttendanceCache.Instance.LessonCodes;
			if (codes != null && codes.ExistsCode(mark.Mark) == false)
			{
				if (lessonCodes != null && lessonCodes.ExistsCode(mark.Mark) == true)
				{
					newMark = ((LessonCode) lessonCodes.ItemByCode(mark.Mark)).RegistrationCode;
				}
			}

			// go through all the marks in _marks and set them to this mark
			foreach (MarkBase linkedMark in _marks)
			{
				// Session marks receive the possibly mapped code and other marks the code as
				// entered; minutes late and both comment fields are copied to every mark.
				if (linkedMark is ATWSessionMark)
				{
					linkedMark.Mark = newMark;	// Assume this is a session code
				}
				else
				{
					linkedMark.Mark = mark.Mark;
				}
				linkedMark.MinutesLate = mark.MinutesLate;
				linkedMark.Comments  = mark.Comments;
				linkedMark.StatComments = mark.StatComments;
			}
		}

		public bool Changed
		{
			// Only the summary mark's flag is read, so edits made directly on the collected marks
			// do not show up here.
			get{ return this._mark.Changed;}
		}

		public void UndoChanges()
		{
			this._mark.UndoChanges();

			// go through all the marks in _marks and undo changes
			foreach (MarkBase linkedMark in _marks)
			{
				{
					// Every collected mark is undone, whatever its own change state.
					linkedMark.UndoChanges();
				}
			}
		}

		public IntegerAttribute RowIDAttribute
		{	get {return this._Id;}	}

		
		public IntegerAttribute ColumnIDAttribute
		{
			get	
			{	
				if (GetColumnAttribute != null )
				{	return GetColumnAttribute();	}
				return null;
			}	
		}


		public bool isReadOnly
		{	get {return false;}	}


		public bool IsValidValue(string value)
		{										
			return _mark.IsValidValue(value);
		}

		public bool IsStatCommentRequired(string value)
		{										
			return _mark.IsStatCommentRequired(value);
		}
		
		public bool lengthofValidExternalCode(string value, bool checkCount)
		{		
			return _mark.lengthofValidExternalCode(value, checkCount);
		}

		public StringAttribute AttendanceMark
		{
			get
			{
				// This and the other cell properties below return the summary mark's attributes;
				// their setters are empty, so assigned values are discarded.
				return _mark.MarkAttribute;
			}
			set
			{
			}
		}

		public MarkBase Mark
		{
			get { return _mark; }
			// The setter casts, so assigning a MarkBase that is not an UnexplainedAbsenceMark
			// throws InvalidCastException; null passes the cast.
			set { _mark = (UnexplainedAbsenceMark)value; }
		}

		public IntegerAttribute MinutesLate
		{
			get
			{
				return _mark.MinutesLateAttribute;
			}
			set
			{
			}
		}

		public StringAttribute Comments
		{
			get
			{
				return _mark.CommentsAttribute;
			}
			set
			{
			}
		}	
                

		public StringAttribute StatComments
		{
			get
			{
				return _mark.StatCommentsAttribute;
			}
			set
			{
			}
		}
	
		public StringAttribute SubCode
		{
			get
			{
				return _mark.SubCodeAttribute;
			}
			set
			{
			}
		}

		public StringAttribute SubCodeDesc
		{
			get
			{
				return _mark.SubCodeDescAttribute;
			}
			set
			{
			}
		}	

		public bool Blank
		{
			get{ return false;}
		}

		public StringAttribute ExceptionalCircumstanceDescription
		{
			get
			{
				return this._mark.ExceptionalCircumstanceDescription;
			}
			set
			{
			}
		}

		#region IGridAttributes
		public AbstractAttribute[] Attributes
		{
			get
			{
				// The attendee must be set before the grid asks for columns. The attendee columns
				// come first, followed by the From and To labels.
				if (_attendee == null)
					throw new ArgumentNullException("_attendee is null");
				return new AbstractAttribute[] 
				{
					_attendee.DisplayNameAttribute, _attendee.HouseAttribute, _attendee.CurrentRegistrationGroupAttribute, 
					_attendee.UDFAttribute, _attendee.uDFDateAttribute, _attendee.uDFNumberAttribute, 
					_attendee.DateOFBirthAttribute, _attendee.GenderAttribute, _attendee.PronounAttribute, 
					_attendee.CurrentYearGroupAttribute, _attendee.AdmissionNumberAttribute, _attendee.SENAttribute,
					_attendee.BehaviourAttribute, _attendee.GiftedTalentedAttribute, _attendee.AchievementAttribute,
					_attendee.QuickNoteIndicatorAttribute, _attendee.BoarderAttribute, _attendee.MedicalConditionIndicatorAttribute,
					_attendee.PupilPremiumIndicatorAttribute, _attendee.InterventionsAttribute, 
					FromPeriodAttribute, ToPeriodAttribute
				};
			}
		}
		
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				// For locale ENG outside independent schools, the list includes the pupil premium
				// indicator; otherwise it is the same list without it. Both branches read
				// _attendee without a null check, and the single & evaluates both operands.
				if (SystemConfigurationCache.LocaleCode == "ENG" & !SystemConfigurationCache.IsIndependentSchool)
					return new AbstractAttribute[] 
					{
						_attendee.AdmissionNumberAttribute, _attendee.CurrentYearGroupAttribute,
						_attendee.GenderAttribute, _attendee.PronounAttribute, _attendee.DateOFBirthAttribute, 
						_attendee.SENAttribute, _attendee.BehaviourAttribute, _attendee.GiftedTalentedAttribute, 
						_attendee.AchievementAttribute, _attendee.QuickNoteIndicatorAttribute, 
						_attendee.BoarderAttribute, _attendee.MedicalConditionIndicatorAttribute, _attendee.PupilPremiumIndicatorAttribute,
						_attendee.InterventionsAttribute	 
					};
				else
					return new AbstractAttribute[] 
					{
						_attendee.AdmissionNumberAttribute, _attendee.CurrentYearGroupAttribute,
						_attendee.GenderAttribute, _attendee.PronounAttribute, _attendee.DateOFBirthAttribute, 
						_attendee.SENAttribute, _attendee.BehaviourAttribute, _attendee.GiftedTalentedAttribute, 
						_attendee.AchievementAttribute, _attendee.QuickNoteIndicatorAttribute, 
						_attendee.BoarderAttribute, _attendee.MedicalConditionIndicatorAttribute, 
						_attendee.InterventionsAttribute	 
					};
			}
		}
		public IntegerAttribute IDAttribute
		{	
			// The same hidden id attribute also serves as RowIDAttribute for grid cells.
			get {return _Id;}	
		}
		#endregion
	}
}
