/*
 * Holds a student as shown on a detention or behaviour record. It extends the person summary with
 * registration group, year, house, admission number, photo, date of birth, a derived age and the
 * incident behind the detention. Instances are filled from a DataRow through doPopulate, copied
 * from a Student or another summary through the Assign overloads, or built from a plain
 * PersonSummary. Age is a display string derived from the date of birth, so each path that sets
 * the date of birth recomputes it afterwards, and a validation hook on the date attribute
 * refreshes it on later edits. DetentionStudentSummarys gathers these summaries and merges lists,
 * skipping students whose ID is already present.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary Description for DetentionStudentSummary.
	/// </summary>
	public class DetentionStudentSummary : PersonSummary
	{
		
		/// <summary>
		/// Initialises the Entity.
		/// </summary>
		public DetentionStudentSummary() 
		 {			
			// Hooks age recalculation into date-of-birth validation, so later edits to the date
			// refresh the age string.
			dateOfBirth.ValidationDelegate += recalculateAge;		
		}
		public DetentionStudentSummary(DataRow dataRow) : this()
		{
			base.Populate(dataRow);
			dateOfBirth.ValidationDelegate += recalculateAge;
		}
		
		public DetentionStudentSummary(Student student): this()
		{
			Assign(student);
			dateOfBirth.ValidationDelegate += recalculateAge;
		}
		
		public DetentionStudentSummary(DetentionStudentSummary studentSummary): this()
		{
			Assign(studentSummary);
			this.reasonForDetention.Value = studentSummary.reasonForDetention.Value;
		}

		/// <summary>
		/// Goes to the base copy constructor instead of this(), so the age hook is subscribed here
		/// directly.
		/// </summary>
		public DetentionStudentSummary(PersonSummary personSummary) : base(personSummary)
		{
			dateOfBirth.ValidationDelegate += recalculateAge;
		}

		#region Public Methods

        /// <summary>
        /// Maps the row's columns by name onto the inherited person attributes and this class's
        /// student and incident attributes. It then lets the nested BehaviourIncidentSummary read
        /// the same row with the table's column set. Age is computed last because it depends on the
        /// date of birth bound above.
        /// </summary>
        protected override void doPopulate(DataRow basicRow)
        {
            SqlBinding.BindAttribute(basicRow, "ID", personID);
            SqlBinding.BindAttribute(basicRow, "Surname", surname);
            SqlBinding.BindAttribute(basicRow, "Forename", forename);
            SqlBinding.BindAttribute(basicRow, "MiddleName", middleName);
            SqlBinding.BindAttribute(basicRow, "ChosenForename", chosenName);
            SqlBinding.BindAttribute(basicRow, "LegalSurname", legalSurname);
            SqlBinding.BindAttribute(basicRow, "TitleID", title);
            SqlBinding.BindAttribute(basicRow, "Gender", gender);
            SqlBinding.BindAttribute(basicRow, "AggregateRole", role);
			SqlBinding.BindAttribute(basicRow, "RegGroup", regGroup);
			SqlBinding.BindAttribute(basicRow, "Year", yearGroup);
			SqlBinding.BindAttribute(basicRow, "House", house);
			SqlBinding.BindAttribute(basicRow, "Latest_AdNo", admissionNumber);
			// The behaviour type ID column feeds the reason for detention, an entity attribute
			// whose reference is built over StudentCache.GetNegBehaviourTypes.
			SqlBinding.BindAttribute(basicRow, "behaviour_type_id", reasonForDetention);
			SqlBinding.BindAttribute(basicRow, "Photo", photo);
			SqlBinding.BindAttribute(basicRow, "behaviour_id", behaviourID);
			SqlBinding.BindAttribute(basicRow, "DOB", dateOfBirth);
			SqlBinding.BindAttribute(basicRow, "religion", religion);
			SqlBinding.BindAttribute(basicRow, "event_date", incidentDate);
			SqlBinding.BindAttribute(basicRow, "comments", incidentDescription);
			SqlBinding.BindAttribute(basicRow, "has_detention", isDetention);
			behaviourIncident.Populate(basicRow, basicRow.Table.Columns);

			age.Value = CalcAge();
        }


		/// <summary>
		/// Copies the person fields through the base Assign, then the student-specific ones.
		/// Registration group, year and house arrive as text via ToString, while admission number,
		/// photo and date of birth are copied as values. Each IsNull is set after its Value, so the
		/// source's null flag is what remains whatever the Value setter did. Age is recomputed at
		/// the end from the freshly copied date of birth.
		/// </summary>
		public virtual void Assign(Student student)
		{
			base.Assign((PersonSummary)student);
			regGroup.Value = student.RegGroupAttribute.ToString();
			regGroup.IsNull = student.RegGroupAttribute.IsNull;
			yearGroup.Value = student.YearGroupAttribute.ToString();
			yearGroup.IsNull = student.YearGroupAttribute.IsNull;
			house.Value = student.HouseAttribute.ToString();
			house.IsNull = student.HouseAttribute.IsNull;
			admissionNumber.Value = student.AdmissionNumberAttribute.Value;
			admissionNumber.IsNull = student.AdmissionNumberAttribute.IsNull;
			this.photo.Value = student.PhotoAttribute.Value;
			this.photo.IsNull = student.PhotoAttribute.IsNull;
			// Reading through a Person reference uses Person's DateOfBirthAttribute even if
			// Student hides it with a new member of its own.
			dateOfBirth.Value = ((Person)student).DateOfBirthAttribute.Value;
			dateOfBirth.IsNull = ((Person)student).DateOfBirthAttribute.IsNull;
			age.Value = CalcAge();
			
		}

		/// <summary>
		/// Same copy as the Student overload plus the reason for detention. Behaviour ID, religion,
		/// incident date and description, the detention flag and the nested incident are not
		/// copied.
		/// </summary>
		public virtual  void Assign(DetentionStudentSummary student)
		{
			base.Assign((PersonSummary)student);
			regGroup.Value = student.RegGroupAttribute.ToString();
			regGroup.IsNull = student.RegGroupAttribute.IsNull;
			yearGroup.Value = student.YearGroupAttribute.ToString();
			yearGroup.IsNull = student.YearGroupAttribute.IsNull;
			house.Value = student.HouseAttribute.ToString();
			house.IsNull = student.HouseAttribute.IsNull;
			admissionNumber.Value = student.AdmissionNumberAttribute.Value;
			admissionNumber.IsNull = student.AdmissionNumberAttribute.IsNull;
			this.photo.Value = student.PhotoAttribute.Value;
			this.photo.IsNull = student.PhotoAttribute.IsNull;
			this.reasonForDetention.Value = student.ReasonForDetentionAttribute.Value;
			this.reasonForDetention.IsNull = student.ReasonForDetentionAttribute.IsNull;
			dateOfBirth.Value = student.DateOfBirthAttribute.Value;
			dateOfBirth.IsNull = student.DateOfBirthAttribute.IsNull;
			age.Value = CalcAge();
		}


		#endregion

		#region Protected Members
        /// <summary>
        /// Moves the inherited person attributes into the StudentBehaviour domain; the attributes
        /// declared in this class already receive that domain through their constructors.
        /// </summary>
        protected override void setInformationDomain()
		{
			personID.InformationDomain = InformationDomainEnum.StudentBehaviour;
			surname.InformationDomain = InformationDomainEnum.StudentBehaviour;
			forename.InformationDomain = InformationDomainEnum.StudentBehaviour;
			middleName.InformationDomain = InformationDomainEnum.StudentBehaviour;
			chosenName.InformationDomain = InformationDomainEnum.StudentBehaviour;
			legalSurname.InformationDomain = InformationDomainEnum.StudentBehaviour;
			title.InformationDomain = InformationDomainEnum.StudentBehaviour;
			gender.InformationDomain = InformationDomainEnum.StudentBehaviour;
			role.InformationDomain = InformationDomainEnum.StudentBehaviour;
		}
		protected StringAttribute regGroup = new StringAttribute(0, 10, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute yearGroup = new StringAttribute(0, 10, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute house = new StringAttribute(0, 10, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute admissionNumber = new StringAttribute(0, 6, InformationDomainEnum.StudentBehaviour);
		protected ObjectAttribute photo = new ObjectAttribute(InformationDomainEnum.StudentBehaviour);

		/// <summary>
		/// Private field, but ReasonForDetentionAttribute has a setter, so callers can swap the
		/// whole attribute object and not just its value.
		/// </summary>
		private EntityAttribute reasonForDetention = new EntityAttribute(InformationDomainEnum.StudentBehaviour, new AbstractCollectionReference(StudentCache.GetNegBehaviourTypes));
		private IntegerAttribute behaviourID = new IntegerAttribute(0, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute age = new StringAttribute(true, InformationDomainEnum.StudentBehaviour);
		/// <summary>
		/// Constructed with Cache.DBMinDate and DateTime.Today, where Today is read once, when the
		/// instance is created.
		/// </summary>
		protected DateAttribute dateOfBirth = new DateAttribute(Cache.DBMinDate, System.DateTime.Today, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute religion = new StringAttribute(true, InformationDomainEnum.StudentBehaviour);
		private DateAttribute incidentDate = new DateAttribute(InformationDomainEnum.StudentBehaviour);
		private StringAttribute incidentDescription = new StringAttribute(InformationDomainEnum.StudentBehaviour);
		private BehaviourIncidentSummary behaviourIncident = new BehaviourIncidentSummary();
		protected BoolAttribute isDetention = new BoolAttribute(InformationDomainEnum.StudentBehaviour);
		
		public StringAttribute RegGroupAttribute { get { return this.regGroup; } }
		public StringAttribute YearGroupAttribute { get { return this.yearGroup; } }
		public StringAttribute HouseAttribute { get { return this.house; } }
		public StringAttribute AdmissionNumberAttribute { get { return this.admissionNumber; } }
		public ObjectAttribute PhotoAttribute { get { return this.photo; } }

		public EntityAttribute ReasonForDetentionAttribute { get { return this.reasonForDetention; } set { this.reasonForDetention = value; } }
        public IntegerAttribute BehaviourIDAttribute { get { return this.behaviourID; } }
		public BoolAttribute IsDetentionAttribute { get { return this.isDetention; } }
		public DateAttribute DateOfBirthAttribute { get { return this.dateOfBirth; } }
		public StringAttribute AgeAttribute { get { return this.age; } }
		public StringAttribute ReligionAttribute { get { return this.religion; } }
		public DateAttribute IncidentDateAttribute { get { return this.incidentDate; } }
		public StringAttribute IncidentDescriptionAttribute { get { return this.incidentDescription; } }
        public BehaviourIncidentSummary BehaviourIncident { get { return this.behaviourIncident; } }
		
		public string RegGroup { get { return regGroup.Value; } set { regGroup.Value = value; } }
		public string YearGroup { get { return yearGroup.Value; } set { yearGroup.Value = value; } }
		public string House { get { return house.Value; } set { house.Value = value; } }
		public string AdmissionNumber { get { return admissionNumber.Value; } set { admissionNumber.Value = value; } }
		/// <summary>
		/// The as-cast yields null when the stored object is not an Image.
		/// </summary>
		public System.Drawing.Image Photo { get { return (photo.Value as System.Drawing.Image); } set { photo.Value = value; } }

		/// <summary>
		/// Yields null when the stored value is not a NegBehaviourType.
		/// </summary>
		public NegBehaviourType ReasonForDetention { get { return (this.reasonForDetention.Value as NegBehaviourType); } set { this.reasonForDetention.Value = value; } }
        public int BehaviourID { get { return this.behaviourID.Value; } set { this.behaviourID.Value = value; } }
		public bool IsDetention { get { return isDetention.Value; } set { isDetention.Value = value; } }
		/// <summary>
		/// Setting the date of birth refreshes Age at once, measured against the current time.
		/// </summary>
		public System.DateTime DateOfBirth { get { return dateOfBirth.Value; } set { DateOfBirthAttribute.Value = value; AgeAttribute.Value = CalcAge();} }
		public string Age { get { return AgeAttribute.Value; } }
		public string Religion { get { return religion.Value; } }
		public System.DateTime IncidentDate { get { return incidentDate.Value; } }
		public string IncidentDescription { get { return incidentDescription.Value; } }

		/// <summary>
		/// Age as of the current moment; the overload below holds the rules.
		/// </summary>
		protected string CalcAge()
		{
			return CalcAge(System.DateTime.Now);
		}

		/// <summary>
		/// Builds a label such as "13 years, 6 months" from the whole years and months between the
		/// date of birth and effectiveDate, with words from Cache.UserInterfaceLabel. It returns an
		/// empty string when the date of birth is null, equals DateTime.MinValue, or is not earlier
		/// than effectiveDate.
		/// </summary>
		protected string CalcAge(System.DateTime effectiveDate)
		{
			string age = "";
			DateTime today = effectiveDate;
			if (this.dateOfBirth.IsNull == false
				&& this.dateOfBirth.Value != DateTime.MinValue
				&& today > this.dateOfBirth.Value)
			{
				//Calc Age
				int iYears = today.Year - this.dateOfBirth.Value.Year;
				int iMonths = today.Month - this.dateOfBirth.Value.Month;
				int iDays = today.Day - this.dateOfBirth.Value.Day;
				// A day of the month not yet reached borrows one month; the day count itself is
				// never shown. Example: birth 20 Aug 2010, date 10 Mar 2024 gives 14 years, -5
				// months, -10 days, so months become -6.
				if (iDays < 0)
				{
					iMonths -= 1;
				}
				// A negative month count borrows a year: the example becomes 13 years and 6
				// months, shown as "13 years, 6 months".
				if (iMonths < 0)
				{
					iYears -= 1;
					iMonths += 12;
				}

				//Format with labels
				if (iYears >= 0)
				{
					// Zero years adds no text, so a child of 0 years and 4 months shows only the
					// month part.
					if (iYears != 0)
					{
						if (iYears == 1)
						{
							age = "1 " + Cache.UserInterfaceLabel("year");
						}
						else
						{
							age = iYears.ToString() + " " + Cache.UserInterfaceLabel("years");
						}
					}
					// The comma goes in only when both a year part and a month part will appear.
					if(age.Length > 0 && iMonths > 0)
					{
						age = age + ", ";
					}
					// When both counts are zero the result stays empty, e.g. birth 20 Dec 2023 on
					// 10 Jan 2024: 1 year, -11 months, -10 days becomes 0 years, 0 months.
					if (iMonths != 0)
					{
						if (iMonths == 1)
						{
							age = age + "1 " + Cache.UserInterfaceLabel("month");
						}
						else
						{
							age = age + iMonths.ToString() + Cache.UserInterfaceLabel(" months");
						}
					}
				}
			}
			return age;
		}

		/// <summary>
		/// Validation callback for dateOfBirth. It refreshes age only for dates on or after 1
		/// January 1900 and returns true on every path, so it never fails validation.
		/// </summary>
		private bool recalculateAge()
		{
			DateTime minDate = new DateTime(1900, 1, 1);

			if (dateOfBirth.Value >= minDate)			// only recalc if dateOfBirth is valid
				age.Value = CalcAge();
			return true;
		}

		/// <summary>
		/// Sets age relative to a supplied date instead of now, for callers that show age as of
		/// another moment.
		/// </summary>
		protected void assignAgeBasedOnEffectiveDate (System.DateTime effectiveDate)
		{
			age.Value = CalcAge(effectiveDate);
		}
		#endregion

	}

	/// <summary>
	/// ArrayList of detention student summaries with a typed Add and an ID-based merge.
	/// </summary>
	public class DetentionStudentSummarys : System.Collections.ArrayList
	{

		public DetentionStudentSummarys() : base()
		{
		}

		#region Public Methods
		/// <summary>
		/// Adds without any duplicate check; Append is the merge that checks IDs.
		/// </summary>
		public void Add(DetentionStudentSummary aStudent)
		{

			base.Add(aStudent);
		}

		/// <summary>
		/// Adds each incoming summary whose ID is not yet present. Because each added item is then
		/// part of this list, repeats inside the incoming list are dropped too. Each check scans
		/// the whole list, so merging n items into m costs about n×m comparisons.
		/// </summary>
		public void Append(DetentionStudentSummarys studentsummarys)
		{
			foreach(DetentionStudentSummary stud in studentsummarys)
			{
				// With a DetentionStudentSummary argument, overload resolution picks the typed
				// Contains below over ArrayList.Contains(object), so matching is by ID and not by
				// Equals.
				if (!this.Contains(stud))
				{
					base.Add(stud);
				}
			}
		}

		/// <summary>
		/// Compares the IDs inherited from the person summary; an empty list returns false without
		/// reading stud.
		/// </summary>
		public bool Contains(DetentionStudentSummary stud)
		{
			foreach(DetentionStudentSummary s in this)
			{
				if (s.ID == stud.ID)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

	}
}
