/*
 * Holds one pupil's data as typed attribute objects that a grid can show, hide, sort and list. The
 * DataRow constructor first creates every attribute. It then binds row columns into them by name
 * and picks one of three UDF attributes from the cached user setup's selected type. Last, it
 * derives display text from the raw values: counts become text and flags become dot markers. Name
 * strings are worked out on demand from preferred and legal names under AttendanceCache settings,
 * so DisplayName, FullName and ChosenListName follow those settings when read. GetComparisonType
 * turns a column caption back into a ComparisonType, which CompareTo then uses to compare two
 * attendees on that one attribute.
 */
using System;
using System.Data;
using System.Text;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents an attendee in the ATW application.
	/// </summary>
	public class ATWAttendee : IIDEntity, IIDCodeDescriptionEntity, IGridAttributes, IATWBrowserGroup
	{
        #region Enums
        /// <summary>
        /// Sort keys produced by GetComparisonType from a column caption and consumed by CompareTo.
        /// None is returned when no caption matches, and CompareTo rejects it with an
        /// ArgumentException.
        /// </summary>
        public enum ComparisonType
        {
            None, StudentID, DateOfBirth, Gender, Pronoun, CurrentYearGroup, AdmissionNumber, CurrentRegistrationGroup, Surname,
            Forename, House, DisplayName, SEN, Behaviour, GiftedTalented, Achievement, QuickNoteIndicator, Boarder, medicalConditionIndicator, 
            pupilPremiumIndicator, Interventions, UDF
        }
        #endregion

        #region Data Members
        /// <summary>
        /// Bound from the PersonID column and read back through ID, Code and the explicit
        /// IGridAttributes.IDAttribute.
        /// </summary>
        private IntegerAttribute studentID;
		private DateTimeAttribute dateOfBirth;
		private StringAttribute gender;
		private StringAttribute pronoun;
		private StringAttribute currentYearGroup;
		private StringAttribute admissionNumber;
		private StringAttribute currentRegistrationGroup;
		/// <summary>
		/// Bound from the Surname column and used as the preferred surname; legalSurname is the
		/// fallback in every name builder below.
		/// </summary>
		private StringAttribute surname;
        /// <summary>
        /// Only bound when the row has a midname column; DisplayName may add it when both surname
        /// and forename are present.
        /// </summary>
        private StringAttribute middlename;
		/// <summary>
		/// Holds the chosen forename: the constructor binds ChosenForename here and the Forename
		/// column into legalForename.
		/// </summary>
		private StringAttribute forename;
		private StringAttribute legalSurname;
		private StringAttribute legalForename;
        private StringAttribute house;
        /// <summary>
        /// A copy of DisplayName taken once in the DataRow constructor, used as the grid column and
        /// the DisplayName sort key; the DisplayName getter never reads it.
        /// </summary>
        private StringAttribute displayName;
        private StringAttribute SEN;
        /// <summary>
        /// Display text for the behaviour column, filled from behaviourCount only when that count
        /// is above zero.
        /// </summary>
        private StringAttribute behaviour;
        private StringAttribute giftedTalented;
        private StringAttribute achievement;
		private StringAttribute quickNote;
        private BoolAttribute medicalCondition;
        private BoolAttribute hasPupilPremium;
        private StringAttribute interventions;

		/// <summary>
		/// Backing attribute for UDF value
		/// </summary>
		private StringAttribute uDFColumnValue;
		/// <summary>
		/// Date UDF value, bound and shown only when the selected UDF type is exactly DATE.
		/// </summary>
		private DateAttribute uDFDate;
		/// <summary>
		/// Numeric UDF value, bound and shown when the selected type is found inside the
		/// INTEGER,DOUBLE,DOUBLE2 list.
		/// </summary>
		private DoubleAttribute uDFNumber;

        /// <summary>
        /// Bound from the Detention column and exposed only through HasDetention; it is not one of
        /// the grid attributes.
        /// </summary>
        private BoolAttribute m_hasDetention;
        /// <summary>
        /// Raw flag from the GiftedTalented column; the visible column is giftedTalented, which
        /// gets a dot when this is true.
        /// </summary>
        private BoolAttribute hasGiftedTalented;
		private StringAttribute quickNoteIndicator;
		/// <summary>
		/// Raw count from BehaviourCount; the grid shows the behaviour text attribute instead.
		/// </summary>
		private IntegerAttribute behaviourCount;
		private IntegerAttribute achievementCount;
		private StringAttribute boarder;
        private StringAttribute medicalConditionIndicator;
        private StringAttribute pupilPremiumIndicator;
        /// <summary>
        /// Raw count from InterventionsCount, created in the Interventions domain whatever domain
        /// the constructor is given.
        /// </summary>
        private IntegerAttribute interventionsCount;
        private StringAttribute interventionsText;
        /// <summary>
        /// Five attendance values bound from their own columns and hidden in CreateAtrributes; none
        /// of them is in Attributes or CanChangeVisibilityAttributes.
        /// </summary>
        private IntegerAttribute NoOfUnauthAbs;
        private DateAttribute DateFromWB;
        private DateAttribute DateToWB;
        private IntegerAttribute AM;
        private IntegerAttribute PM;

		#endregion
		#region Public methods
        /// <summary>
        /// Makes the one UDF attribute that matches the cached selected type visible, using the
        /// same type test as the constructor's binding and CreateAtrributes' captions, so value,
        /// caption and visible column refer to the same attribute.
        /// </summary>
        public void ShowUdfColumn()
        {
            // With no UDFs in the cached user setup nothing is changed, so all three UDF
            // attributes stay hidden as CreateAtrributes left them.
            if (AttendanceCache.Instance.AtwUserSetup.UDFs != null && AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
            {
                // Exact, case-sensitive match on DATE picks the date attribute.
                if (AttendanceCache.Instance.AtwUserSetup.SelectedUDFType == "DATE")
                {
                    uDFDateAttribute.Visible = true;
                }
                else if ("INTEGER,DOUBLE,DOUBLE2".Contains(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType))
                {
                    // The test asks whether the selected type is a substring of
                    // INTEGER,DOUBLE,DOUBLE2, so INTEGER, DOUBLE and DOUBLE2 all land here and
                    // show the numeric attribute.
                    uDFNumberAttribute.Visible = true;
                }
                else
                {
                    // Every other selected type is shown through the text UDF attribute.
                    UDFAttribute.Visible = true;
                }
            }
        }
        #endregion
		#region Constructors
	
		/// <summary>
		/// Constructor for the ATWAttendee class.
		/// </summary>
		/// <param name="row">The row to build the object from.</param>
		/// <param name="informationDomain">The information domain that the created attribute's value 
		/// should be associated with.</param>
		public ATWAttendee(DataRow row, InformationDomainEnum informationDomain)
		{  
			// The check runs before any attribute exists, so a null row leaves no half-built
			// object behind.
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			// Attributes must exist before binding, because each BindAttribute call writes into
			// the attribute object passed to it.
			CreateAtrributes(informationDomain);
            // Most columns are bound without checking that they exist; only midname and
            // UDFColumnValue are tested for first.
            SqlBinding.BindAttribute(row, "PersonID", studentID);
            SqlBinding.BindAttribute(row, "Surname", surname);
            // The Forename column feeds the legal forename and ChosenForename (two lines below)
            // feeds the preferred forename, while Surname and LegalSurname feed the preferred and
            // legal surnames.
            SqlBinding.BindAttribute(row, "Forename", legalForename);
            SqlBinding.BindAttribute(row, "LegalSurname", legalSurname);
            SqlBinding.BindAttribute(row, "ChosenForename", forename);
            SqlBinding.BindAttribute(row, "AdNo", admissionNumber);
            SqlBinding.BindAttribute(row, "RegGroup", currentRegistrationGroup);
            SqlBinding.BindAttribute(row, "YearGroup", currentYearGroup);
            SqlBinding.BindAttribute(row, "DOB", dateOfBirth);
            SqlBinding.BindAttribute(row, "Gender", gender);
            SqlBinding.BindAttribute(row, "Pronoun", pronoun);
            SqlBinding.BindAttribute(row, "SEN", SEN);
            SqlBinding.BindAttribute(row, "Detention", m_hasDetention);
            SqlBinding.BindAttribute(row, "GiftedTalented", hasGiftedTalented);
            SqlBinding.BindAttribute(row, "House", house);
            SqlBinding.BindAttribute(row, "BehaviourCount", behaviourCount);
            SqlBinding.BindAttribute(row, "AchievementCount", achievementCount);
            SqlBinding.BindAttribute(row, "QuickNote", quickNote);
            SqlBinding.BindAttribute(row, "Boarder", boarder);
            SqlBinding.BindAttribute(row, "MedicalCondition", medicalCondition);
            SqlBinding.BindAttribute(row, "PupilPremium", hasPupilPremium);
            SqlBinding.BindAttribute(row, "InterventionsCount", interventionsCount);
            SqlBinding.BindAttribute(row, "Interventions", interventionsText);
            // midname is optional in the result set; without it middlename keeps its freshly
            // created value.
            if (row.Table.Columns.Contains("midname"))
            {
                SqlBinding.BindAttribute(row, "midname", middlename);
            }
            // UDF binding needs both a selected type in the cached user setup and a UDFColumnValue
            // column; the same three-way type test then sends the value into the date, numeric or
            // text attribute.
            if (!string.IsNullOrEmpty(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType) && row.Table.Columns.Contains("UDFColumnValue"))
            {
                if (AttendanceCache.Instance.AtwUserSetup.SelectedUDFType == "DATE")
                {
                    SqlBinding.BindAttribute(row, "UDFColumnValue", uDFDate);
                }
                else
                {
                    if ("INTEGER,DOUBLE,DOUBLE2".Contains(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType))
                    {
                        SqlBinding.BindAttribute(row, "UDFColumnValue", uDFNumber);
                    }
                    else
                    {
                        SqlBinding.BindAttribute(row, "UDFColumnValue", uDFColumnValue);
                    }
                }
            }

            // Visibility depends only on the cached setup, so the chosen UDF column is shown even
            // when the row had no UDFColumnValue column to bind.
            ShowUdfColumn();

            // These attendance columns are bound after the UDF step. Their attributes were hidden
            // in CreateAtrributes and nothing here changes that.
            SqlBinding.BindAttribute(row, "No_of_Unauthorised_Absences", NoOfUnauthAbs);
            SqlBinding.BindAttribute(row, "Date_from_wb", DateFromWB);
            SqlBinding.BindAttribute(row, "Date_to_wb", DateToWB);
            SqlBinding.BindAttribute(row, "AM", AM);
            SqlBinding.BindAttribute(row, "PM", PM);

			// Must come after the name columns are bound, since DisplayName reads surname,
			// forename, their legal forms and middlename; later changes to those names or to the
			// cached settings do not refresh this copy.
			displayName.Value = DisplayName;
			// A count of zero or below leaves behaviour at its freshly created value, so an empty
			// cell shows rather than 0; the text comes from the count attribute's own ToString,
			// not from its Value.
			if (behaviourCount.Value > 0)
			{
				behaviour.Value = behaviourCount.ToString();
			}
			// A true gifted flag becomes a dot marker in the giftedTalented column, which sorts
			// and displays as text.
			if (hasGiftedTalented.Value)
			{
				giftedTalented.Value = "●";
			}
			// Any note value other than the empty string sets the dot marker; the note text itself
			// stays in quickNote, which is hidden.
			if (quickNote.Value != "")
			{
				quickNoteIndicator.Value = "●";
			}
			if (achievementCount.Value > 0)
			{
				achievement.Value = achievementCount.ToString();
			}
            // The medical and pupil premium markers carry two leading spaces, unlike the gifted
            // and quick note markers.
            if (medicalCondition.Value)
            {
                medicalConditionIndicator.Value = "  ●";
            }
            if (hasPupilPremium.Value)
            {
                pupilPremiumIndicator.Value = "  ●";
            }
            // Same pattern as behaviour and achievement: only a positive intervention count is
            // turned into display text.
            if (interventionsCount.Value > 0)
            {
                interventions.Value = interventionsCount.ToString();
            }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Creates the attributes with their captions and visibility but binds nothing, so every
		/// value is the attribute's initial value and displayName is not filled.
		/// </summary>
		public ATWAttendee(InformationDomainEnum informationDomain)
		{
			CreateAtrributes(informationDomain);
		}

		/// <summary>
		/// Constructor for the ATWAttendee class.
		/// </summary>
		public ATWAttendee()
		{
			// Same as the domain constructor, using ApplicationDefault as the information domain.
			CreateAtrributes(InformationDomainEnum.ApplicationDefault);
		}
		#endregion
		#region Private methods	
		/// <summary>
		/// Creates every attribute, sets its caption and hides the optional columns. Most
		/// attributes take the given domain; the pupil premium pair is always StudentProfile and
		/// the intervention count and text are always Interventions. The captions set here are also
		/// the lookup keys that GetComparisonType matches against.
		/// </summary>
		private void CreateAtrributes(InformationDomainEnum informationDomain)
		{
			studentID = new IntegerAttribute(1, informationDomain);
			dateOfBirth = new DateTimeAttribute(informationDomain);
			gender = new StringAttribute(1, 6, informationDomain);
			pronoun = new StringAttribute(1, 100, informationDomain);
			currentYearGroup = new StringAttribute(1, 12, informationDomain);
			admissionNumber = new StringAttribute(1, 6, informationDomain);
			currentRegistrationGroup = new StringAttribute(1, 12, informationDomain);
			surname  = new StringAttribute(1, 60, informationDomain);
			forename = new StringAttribute(0, 60, informationDomain);
			legalSurname  = new StringAttribute(1, 60, informationDomain);
			legalForename = new StringAttribute(1, 60, informationDomain);
			house = new StringAttribute(1, 10, informationDomain);
            displayName = new StringAttribute(0, 255, informationDomain);
            hasGiftedTalented = new BoolAttribute(informationDomain);
            SEN = new StringAttribute(informationDomain);
            behaviour = new StringAttribute(informationDomain);
            achievement = new StringAttribute(informationDomain);
			giftedTalented = new StringAttribute(informationDomain);
			behaviourCount = new IntegerAttribute(informationDomain);
			achievementCount = new IntegerAttribute(informationDomain);
            quickNote = new StringAttribute(informationDomain);
			quickNoteIndicator = new StringAttribute(informationDomain);
			boarder = new StringAttribute(informationDomain);
            m_hasDetention = new BoolAttribute(informationDomain);
            medicalCondition = new BoolAttribute(informationDomain);
            medicalConditionIndicator = new StringAttribute(informationDomain);
            // Fixed StudentProfile domain, independent of the informationDomain argument.
            hasPupilPremium = new BoolAttribute(InformationDomainEnum.StudentProfile);
            pupilPremiumIndicator = new StringAttribute(InformationDomainEnum.StudentProfile);
            interventions = new StringAttribute(informationDomain);
            // Fixed Interventions domain, independent of the informationDomain argument.
            interventionsCount = new IntegerAttribute(InformationDomainEnum.Interventions);
            interventionsText = new StringAttribute(InformationDomainEnum.Interventions);
            middlename = new StringAttribute(0, 60, informationDomain);
			// Backing attribute for UDF value
			uDFColumnValue = new StringAttribute(0, 100, informationDomain);
			uDFDate = new DateAttribute(informationDomain);
			uDFNumber = new DoubleAttribute(informationDomain);

            NoOfUnauthAbs = new IntegerAttribute(informationDomain);
            DateFromWB = new DateAttribute(informationDomain);
            DateToWB = new DateAttribute(informationDomain);
            AM = new IntegerAttribute(informationDomain);
            PM = new IntegerAttribute(informationDomain);
			
            // These captions are the strings GetComparisonType compares with, so changing one
            // changes which caption sorts by which attribute.
            studentID.Description = "Student ID";
			dateOfBirth.Description = "DOB";
			gender.Description = "Sex";
			pronoun.Description = "Pronoun(s)";
			currentYearGroup.Description = "Year";
			admissionNumber.Description = "Ad No";
			currentRegistrationGroup.Description = "Reg";
			surname.Description = "Surname";
			forename.Description = "Forename";
			house.Description = "House";
			displayName.Description = "Name"; 
            SEN.Description = "SEN";
            // The caption holds a newline, so a caller looking up the behaviour sort type must
            // pass the same text including the line break.
            behaviour.Description = "Behaviour \n today";
			giftedTalented.Description = "More Able";
            achievement.Description = "Achievement \n today"; 
			quickNote.Description = "note";
			quickNoteIndicator.Description = "Quick Note";
			boarder.Description = "Boarder";
            medicalCondition.Description = "medical";
            medicalConditionIndicator.Description = "Medical \n Condition";
            // hasPupilPremium and pupilPremiumIndicator share the caption PP; GetComparisonType
            // only checks the indicator, so PP always resolves to pupilPremiumIndicator.
            hasPupilPremium.Description = "PP";
            pupilPremiumIndicator.Description = "PP";
            interventions.Description = "Interventions";
            middlename.Description = "Middlename";
			// update UDF description from cache

			if (AttendanceCache.Instance.AtwUserSetup.UDFs != null && AttendanceCache.Instance.AtwUserSetup.UDFs.Count > 0)
			{
                // Only the attribute chosen by the selected type receives the first UDF's
                // description; the other two keep whatever description they were created with.
                if (AttendanceCache.Instance.AtwUserSetup.SelectedUDFType == "DATE")
                {
                    uDFDate.Description = AttendanceCache.Instance.AtwUserSetup.UDFs[0].Description;
                }
                else if ("INTEGER,DOUBLE,DOUBLE2".Contains(AttendanceCache.Instance.AtwUserSetup.SelectedUDFType))
                {
                    uDFNumber.Description = AttendanceCache.Instance.AtwUserSetup.UDFs[0].Description;
                }
                else
                {
                    uDFColumnValue.Description = AttendanceCache.Instance.AtwUserSetup.UDFs[0].Description;
                }
            }
			

			// Optional columns start hidden; displayName, house, currentRegistrationGroup,
			// studentID and the name attributes are not hidden here.
			dateOfBirth.Visible = false;
			gender.Visible = false;
			pronoun.Visible = false;
			currentYearGroup.Visible = false;
			admissionNumber.Visible = false;
            SEN.Visible = false;
            behaviour.Visible = false;
            giftedTalented.Visible = false;
            achievement.Visible = false;
			quickNote.Visible = false;
			quickNoteIndicator.Visible = false;
			boarder.Visible = false;
            medicalCondition.Visible = false;
            medicalConditionIndicator.Visible = false;
            hasPupilPremium.Visible = false;
            pupilPremiumIndicator.Visible = false;
            interventions.Visible = false;
			// The three UDF attributes stay hidden until ShowUdfColumn makes the matching one
			// visible.
			uDFColumnValue.Visible = false;
			uDFDate.Visible = false;
			uDFNumber.Visible = false;

            NoOfUnauthAbs.Visible = false;
            DateFromWB.Visible = false;
            DateToWB.Visible = false;
            AM.Visible = false;
            PM.Visible = false;
		}
		#endregion
		#region Accessors
		/// <summary>
		/// Attribute accessor for the StudentID property.
		/// </summary>
		public IntegerAttribute StudentIDAttribute
		{
			get
			{
				return studentID;
			}
		}

		/// <summary>
		/// Attribute accessor for the Surname property.
		/// </summary>
		public StringAttribute SurnameAttribute
		{
			get
			{
				return surname;
			}
		}

		/// <summary>
		/// Attribute accessor for the Forname property.
		/// </summary>
		public StringAttribute ForenameAttribute
		{
			get
			{
				return forename;
			}
		}

        /// <summary>
        /// Exposes the middle name attribute that is only bound when the midname column exists.
        /// </summary>
        public StringAttribute MiddlenameAttribute
        {
            get
            {
                return middlename;
            }
        }

        /// <summary>
        /// Attribute accessor for the AdmissionNumber property.
        /// </summary>
        public StringAttribute AdmissionNumberAttribute
        {
            get
            {
                return admissionNumber;
            }
        }

		/// <summary>
		/// Attribute accessor for the DateOFBirth property.
		/// </summary>
		public DateTimeAttribute DateOFBirthAttribute
		{
			get
			{
				return dateOfBirth;
			}
		}

		/// <summary>
		/// Attribute accessor for the Gender  property.
		/// </summary>
		public StringAttribute GenderAttribute
		{
			get
			{
				return gender;
			}
		}
		/// <summary>
		/// Attribute accessor for the Pronoun  property.
		/// </summary>
		public StringAttribute PronounAttribute
		{
			get
			{
				return pronoun;
			}
		}

		/// <summary>
		/// Attribute accessor for the text UDF value.
		/// </summary>
		public StringAttribute UDFAttribute
		{
			get
			{
				return uDFColumnValue;
			}
		}/// <summary>
         /// Attribute accessor for the date UDF value.
         /// </summary>
        public DateAttribute uDFDateAttribute
        {
            get
            {
                return uDFDate;
            }
        }
        /// <summary>
        /// Attribute accessor for the numeric UDF value.
        /// </summary>
        public DoubleAttribute uDFNumberAttribute
        {
            get
            {
                return uDFNumber;
            }
        }
		/// <summary>
		/// Attribute accessor for the current registration group property.
		/// </summary>
		public StringAttribute CurrentRegistrationGroupAttribute
		{
			get
			{
				return currentRegistrationGroup;
			}
		}


        /// <summary>
        /// Attribute accessor for the CurrentYearGroup property.
        /// </summary>
        public StringAttribute CurrentYearGroupAttribute
        {
            get
            {
                return currentYearGroup;
            }
        }

        /// <summary>
		/// Attribute accessor for the LegalSurname property.
		/// </summary>
        public StringAttribute LegalSurnameAttribute
        {
            get
            {
                return legalSurname;
            }
        }

        /// <summary>
        /// Attribute accessor for the LegalForename property.
        /// </summary>
        public StringAttribute LegalForenameAttribute
        {
            get
            {
                return legalForename;
            }
        }

        /// <summary>
        /// Attribute accessor for the house property.
        /// </summary>
        public StringAttribute HouseAttribute
        {
            get
            {
                return house;
            }
        }

		/// <summary>
		/// Attribute accessor for the DisplayName property.
		/// </summary>
		public StringAttribute DisplayNameAttribute
		{
			get
			{
				return displayName;
			}
		}

        /// <summary>
        /// Attribute accessor for the SENAttribute property.
        /// </summary>
        public StringAttribute SENAttribute
        {
            get
            {
                return SEN;
            }
        }
        /// <summary>
        /// Attribute accessor for the BehaviourAttribute property.
        /// </summary>
        public StringAttribute BehaviourAttribute
        {
            get
            {
                return behaviour;
            }
        }
        /// <summary>
        /// Attribute accessor for the AchievementAttribute property.
        /// </summary>
        public StringAttribute AchievementAttribute
        {
            get
            {
                return achievement;
            }
        }
		/// <summary>
		/// Attribute accessor for the QuickNoteAttribute property.
		/// </summary>
		public StringAttribute QuickNoteAttribute
		{
			get
			{
				return quickNote;
			}
		}

		/// <summary>
		/// Attribute accessor for the QuickNoteIndicatorAttribute property.
		/// </summary>
		public StringAttribute QuickNoteIndicatorAttribute
		{
			get
			{
				return quickNoteIndicator;
			}
		}

		/// <summary>
		/// Attribute accessor for the BoarderAttribute property.
		/// </summary>
		public StringAttribute BoarderAttribute
		{
			get
			{
				return boarder;
			}
		}
        /// <summary>
        /// Attribute accessor for the GiftedAndTalentedAttribute property.
        /// </summary>
        public StringAttribute GiftedTalentedAttribute
        {
            get
            {
                return giftedTalented;
            }
        }
		/// <summary>
		/// Attribute accessor for the BehaviourCountAttribute property.
		/// </summary>
		public IntegerAttribute BehaviourCountAttribute
		{
			get
			{
				return behaviourCount;
			}
		}
		/// <summary>
		/// Attribute accessor for the AchievementCountAttribute property.
		/// </summary>
		public IntegerAttribute AchievementCountAttribute
		{
			get
			{
				return achievementCount;
			}
		}
        /// <summary>
        /// Attribute accessor for the InterventionsAttribute property.
        /// </summary>
        public StringAttribute InterventionsAttribute
        {
            get
            {
                return interventions;
            }
        }
        /// <summary>
        /// Raw intervention count; the grid shows the interventions text attribute derived from it
        /// instead.
        /// </summary>
        public IntegerAttribute InterventionsCountAttribute
        {
            get
            {
                return interventionsCount;
            }
        }
        /// <summary>
        /// Returns the bound Interventions column value as a plain string rather than an attribute.
        /// </summary>
        public string InterventionsText
        {
            get
            {
                return interventionsText.Value;
            }
        }
		#endregion
		#region IIDCodeDescriptionEntity Implementation
		// Note: we do this so that getting the ID doesn't use a cast 
		// to long and an unbox. Faster this way.
		// We also need to go this way because we can't map the interface
		// ID Property to a Attribute. It wouldn't be type-safe.

		/// <summary>
		/// ID property implementation.
		/// </summary>
		public virtual int ID
		{
			// Reads the bound PersonID value directly from the integer attribute.
			get
			{
				return studentID.Value;
			}
			// The setter discards the value, so the ID only comes from binding the PersonID
			// column.
			set
			{
			}
		}

		/// <summary>
		/// Accessor for the Surname property.
		/// </summary>
		public string Surname
		{
			get
			{
				return surname.Value;
			}
			set
			{
				surname.Value = value;
			}
		}

		/// <summary>
		/// Accessor for the Forname property.
		/// </summary>
		public string Forename
		{
			// Returns the chosen forename bound from ChosenForename, not the legal one.
			get
			{
				return forename.Value;
			}
			set
			{
				forename.Value = value;
			}
		}

        public string Middlename
        {
            get
            {
                return middlename.Value;
            }
            set
            {
                middlename.Value = value;
            }
        }

        /// <summary>
        /// Read-only; the admission number only comes from the AdNo column.
        /// </summary>
        public string AdmissionNumber
        {
            get
            {
                return admissionNumber.Value;
            }
        }

		/// <summary>
		/// Accessor for the DateOFBirth property.
		/// </summary>
		public DateTime DateOFBirth
		{
			get
			{
				return dateOfBirth.Value;
			}
		}

		/// <summary>
		/// Accessor for the Gender property.
		/// </summary>
		public string Gender
		{
			get
			{
				return gender.Value;
			}
			set
			{
				gender.Value = value;
			}
		}
		
		/// <summary>
		/// Accessor for the Pronoun property.
		/// </summary>
		public string Pronoun
		{
			get
			{
				return pronoun.Value;
			}
			set
			{
				pronoun.Value = value;
			}
		}

        /// <summary>
        /// Accessor for the CurrentRegistrationGroup property.
        /// </summary>
        public string CurrentRegistrationGroup
        {
            get
            {
                return currentRegistrationGroup.Value;
            }
            set
            {
                currentRegistrationGroup.Value = value;
            }
        }

		/// <summary>
		/// Accessor for the CurrentYearGroup property.
		/// </summary>
		public string CurrentYearGroup
		{
			get
			{
				return currentYearGroup.Value;
			}
			set
			{
				currentYearGroup.Value = value;
			}
		}

		/// <summary>
		/// Accessor for the LegalSurname property.
		/// </summary>
		public string LegalSurname
		{
			get
			{
				return legalSurname.Value;
			}
			set
			{
				legalSurname.Value = value;
			}
		}

		/// <summary>
		/// Accessor for the LegalForename property.
		/// </summary>
		public string LegalForename
		{
			get
			{
				return legalForename.Value;
			}
			set
			{
				legalForename.Value = value;
			}
		}
        
		/// <summary>
		/// Accessor for the house property.
		/// </summary>
		public string House
		{
			get
			{
				return house.Value;
			}
			set
			{
				house.Value = value;
			}
		}
        /// <summary>
        /// Raw medical flag. It is hidden and is not in the grid attributes; the visible column is
        /// MedicalConditionIndicatorAttribute.
        /// </summary>
        public BoolAttribute MedicalConditionAttribute
        {
            get
            {
                return medicalCondition;
            }
        }
        public StringAttribute MedicalConditionIndicatorAttribute
        {
            get
            {
                return medicalConditionIndicator;
            }
        }

        /// <summary>
        /// Pupil premium marker column; CanChangeVisibilityAttributes only offers it for ENG locale
        /// schools that are not independent.
        /// </summary>
        public StringAttribute PupilPremiumIndicatorAttribute
        {
            get
            {
                return pupilPremiumIndicator;
            }
        }

        /// <summary>
        /// Attendance dates bound from Date_from_wb and Date_to_wb; they are hidden and are not in
        /// the grid attribute list.
        /// </summary>
        public DateAttribute DateFromWBAttribute
        {
            get
            {
                return DateFromWB;
            }
        }

        public DateAttribute DateToWBAttribute
        {
            get
            {
                return DateToWB;
            }
        }

        /// <summary>
        /// Unauthorised absence count bound from No_of_Unauthorised_Absences, hidden like the other
        /// attendance values.
        /// </summary>
        public IntegerAttribute NoOfUnauthAbsAttribute
        {
            get
            {
                return NoOfUnauthAbs;
            }
        }

        /// <summary>
        /// AM and PM values bound from columns of the same names; these and PMAttribute only expose
        /// the attributes.
        /// </summary>
        public IntegerAttribute AMAttribute
        {
            get
            {
                return AM;
            }
        }
        

        public IntegerAttribute PMAttribute
        {
            get
            {
                return PM;
            }
        }

        /// <summary>
        /// True when either the school-level or the user-level middle name setting in the cached
        /// user setup is on.
        /// </summary>
        public bool IncludeMiddleName
        {
            get 
            {
                if (AttendanceCache.Instance.AtwUserSetup.IncludeMiddleNameSchoolLevel || AttendanceCache.Instance.AtwUserSetup.IncludeMiddleName)
                {
                    return true;
                }
                return false;

            }
        }

        /// <summary>
		/// Accessor for the DisplayName property.
		/// </summary>
		public string DisplayName
		{
			// Preferred names are used when their setting is on and they are not empty; otherwise
			// the legal names are used. For example, ShowPreferredSurname on with an empty Surname
			// and LegalSurname Smith, ShowPreferredForeName off with LegalForename Ann, and
			// forename-first off, gives "Smith, Ann". With forename-first on the same data gives
			// "Ann Smith".
			get
			{
                string name;
                
                // can use preferrec forename/suremane if desired and exists, if neither, defaults to legal full name.
                string tmpSurname = AttendanceCache.Instance.AtwSetup.ShowPreferredSurname ? this.Surname : string.Empty;
                string tmpForename = AttendanceCache.Instance.AtwSetup.ShowPreferredForeName ? this.Forename : string.Empty;

                // Falls back to the legal surname when the preferred one is disabled, null or
                // empty.
                if (tmpSurname == null || tmpSurname==string.Empty)
                {
                    tmpSurname = this.LegalSurname;
                }

                if (tmpForename == null || tmpForename==string.Empty)
                {
                    tmpForename = this.LegalForename;
                }

                // The legal fallback may itself be null, so both parts are normalised to empty
                // strings before the format choice below.
                if (tmpSurname == null)
                {
                    tmpSurname = string.Empty;
                }

                if (tmpForename == null)
                {
                    tmpForename = string.Empty;
                }
                
                // When only one part is present, that part alone is the name, with no comma and no
                // middle name.
                if (tmpSurname == string.Empty)
                {
                    name = tmpForename;
                }
                else if (tmpForename == string.Empty)
                {
                    name = tmpSurname;
                }
                else if (AttendanceCache.Instance.AtwSetup.ShowForenameBeforeSurName)
                {
                    // The middle name is written from the attribute's string form, and only when
                    // both parts are present and that form is not blank. Forename-first puts the
                    // comma before the surname.
                    if (IncludeMiddleName && !String.IsNullOrWhiteSpace(Convert.ToString(middlename)))
                    {
                        name = string.Format("{0} {1}, {2}", tmpForename, middlename, tmpSurname);
                    }
                    else
                    {
                        name = string.Format("{0} {1}", tmpForename, tmpSurname);
                    }
                }
				else
                {
                    // Surname-first with a middle name gives surname, comma, forename, then the
                    // middle name.
                    if (IncludeMiddleName && !String.IsNullOrWhiteSpace(Convert.ToString(middlename)))
                    {
                        name = string.Format("{0}, {1} {2}", tmpSurname, tmpForename, middlename);
                    }
                    else
                    {
                        name = string.Format("{0}, {1}", tmpSurname, tmpForename);
                    }
                }

				return name;
			}
			// Writes the stored displayName attribute only; the getter above still recomputes from
			// the names.
			set
			{
				displayName.Value = value;
			}
		}

		/// <summary>
		/// IIDEntity implementation.
		/// </summary>
		public string Description
		{
			// Returns the computed DisplayName; the setter ignores the value.
			get
			{
				return DisplayName;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicit IIDEntity implementation, giving the same computed DisplayName.
		/// </summary>
		string IIDEntity.Description
		{
			get
			{
				return DisplayName;
			}
		}

		/// <summary>
		/// Code-only property accessor returning the ID as text.
		/// </summary>
		public string Code
		{
			get
			{
				// The ID rendered as text, for example ID 1234 gives "1234".
				return ID.ToString();
			}
		}

        /// <summary>
        /// Property accessor for the accessor for the SEN property.
        /// </summary>
        public string SENeeds
        {
            get
            {
                return SEN.Value;
            }
        }

        /// <summary>
        /// Property accessor for the Behaviour property.
        /// </summary>
        public string Behaviour
        {
            get
            {
                return behaviour.Value;
            }
        }

        /// <summary>
        /// Property accessor for the Achievement property.
        /// </summary>
        public string Achievement
        {
            get
            {
                return achievement.Value;
            }
        }

		/// <summary>
		/// Property accessor for the QuickNote property.
		/// </summary>
		public string QuickNote
		{
			get
			{
				return quickNote.Value;
			}
		}

		/// <summary>
		/// Property accessor for the QuickNoteIndicator  property.
		/// </summary>
		public string QuickNoteIndicator
		{
			get
			{
				return quickNoteIndicator.Value;
			}
		}

		/// <summary>
		/// Property accessor for the Boarder property.
		/// </summary>
		public string Boarder
		{
			get
			{
				return boarder.Value;
			}
		}
		/// <summary>
		/// Property accessor for the GiftedTalented property.
		/// </summary>
		public string GiftedTalented
		{
			get
			{
				return giftedTalented.Value;
			}
		}
		/// <summary>
		/// Property accessor for the BehaviourCount property.
		/// </summary>
		public int BehaviourCount
		{
			get
			{
				return behaviourCount.Value;
			}
		}
		/// <summary>
		/// Property accessor for the AchievementCount property.
		/// </summary>
		public int AchievementCount
		{
			get
			{
				return achievementCount.Value;
			}
		}

		#endregion
		#region IGridAttributes implementation
		public AbstractAttribute[] Attributes
		{
			get
			{
                // Builds a new array on each call in a fixed order. All three UDF attributes are
                // included and their visibility decides which one appears.
                return new AbstractAttribute[]{
                                                displayName,
			                                    house,			
			                                    currentRegistrationGroup, 
									            uDFColumnValue,
												uDFDate, 
												uDFNumber,
                                                dateOfBirth,
                                                gender,
                                                pronoun,
                                                currentYearGroup,
                                                admissionNumber,
                                                SEN,
                                                behaviour,
                                                giftedTalented,
                                                achievement,
                                                quickNoteIndicator,
                                                boarder,
                                                medicalConditionIndicator,
                                                pupilPremiumIndicator,
                                                interventions
                };
			}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
                // Pupil premium can only be shown or hidden by the user for ENG locale schools
                // that are not independent; other schools get the same list without it.
                if (SystemConfigurationCache.LocaleCode == "ENG" && !SystemConfigurationCache.IsIndependentSchool)
				{
                    return new AbstractAttribute[] 
											{
                                                DateOFBirthAttribute, 
                                                GenderAttribute, 
                                                PronounAttribute, 
                                                CurrentYearGroupAttribute,
                                                AdmissionNumberAttribute, 
                                                SENAttribute, 
                                                BehaviourAttribute, 
                                                GiftedTalentedAttribute,
                                                AchievementAttribute, 
                                                QuickNoteIndicatorAttribute,
                                                BoarderAttribute,
                                                MedicalConditionIndicatorAttribute,
                                                PupilPremiumIndicatorAttribute,
                                                InterventionsAttribute
                    };						
				}
								
                // Same thirteen attributes as above minus PupilPremiumIndicatorAttribute.
                return new AbstractAttribute[]     
											{
                                                DateOFBirthAttribute, 
                                                GenderAttribute, 
                                                PronounAttribute, 
                                                CurrentYearGroupAttribute,
                                                AdmissionNumberAttribute, 
                                                SENAttribute, 
                                                BehaviourAttribute, 
                                                GiftedTalentedAttribute,
                                                AchievementAttribute, 
                                                QuickNoteIndicatorAttribute,
                                                BoarderAttribute,
                                                MedicalConditionIndicatorAttribute,
                                                InterventionsAttribute
                    };
				
			}
		}

		/// <summary>
		/// Explicit grid implementation that hands out the studentID attribute as the row key.
		/// </summary>
		IntegerAttribute IGridAttributes.IDAttribute
		{
			get
			{
				return studentID;
			}
		}

		
		#endregion
		#region IATWBrowserGroup Implementation

		/// <summary>
		/// Forename then surname, separated by one space. Each part is the preferred name when its
		/// setting is on and the name is not empty, else the legal name when that is not empty. For
		/// example, preferred forename Al with the setting on and legal surname Jones gives "Al
		/// Jones". The space follows the forename even if no surname is appended, so a missing
		/// surname leaves "Al ".
		/// </summary>
		public string FullName
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				if (Forename != null && Forename.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredForeName)
				{
					sb.Append(Forename);
                    sb.Append(" ");
				}
				else if (this.LegalForename != null && this.LegalForename.Length > 0)
				{
                    sb.Append(this.LegalForename);
                    sb.Append(" ");
				}
				if (this.Surname != null && this.Surname.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredSurname)
				{
					sb.Append(this.Surname);
				}
				else if (this.LegalSurname != null && this.LegalSurname.Length > 0)
				{
					sb.Append(this.LegalSurname);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Surname, comma, space, forename, using the same preferred-or-legal choice as FullName.
		/// For example Jones and Al give "Jones, Al". The comma is always appended, so two empty
		/// names give ",".
		/// </summary>
		public string ChosenListName
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				if (this.Surname != null && this.Surname.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredSurname)
				{
					sb.Append(this.Surname);
				}
				else if (this.LegalSurname != null && this.LegalSurname.Length > 0)
				{
					sb.Append(this.LegalSurname);
				}
				sb.Append(",");
				if (this.Forename != null && this.Forename.Length > 0 && AttendanceCache.Instance.AtwSetup.ShowPreferredForeName)
				{
					sb.Append(" ");
					sb.Append(this.Forename);

				}
				else if (this.LegalForename != null && this.LegalForename.Length > 0)
				{
					sb.Append(" ");
					sb.Append(this.LegalForename);
				}
				return sb.ToString();
			}
		}

        /// <summary>
        /// Property accessor returns true if the student is subject to a current detention.
        /// </summary>
        public bool HasDetention
        {
            get
            {
                return m_hasDetention.Value;
            }
        }

		/// <summary>
		/// Six list columns in fixed order: list name, year, registration group, house, gender and
		/// admission number.
		/// </summary>
		public string[] BuildListViewItem()
		{
			return new string[]	{
				this.ChosenListName, this.CurrentYearGroup, this.CurrentRegistrationGroup,
				this.House, this.Gender, this.AdmissionNumber
			};
		}

        /// <summary>
        /// Tests the caption against each attribute's Description in a fixed order and returns the
        /// first match, so shared or repeated captions resolve to the earliest branch. Captions
        /// with no branch, such as those of medicalCondition, quickNote or hasPupilPremium, give
        /// None.
        /// </summary>
        public ComparisonType GetComparisonType(string description)
        {
            ComparisonType result = ComparisonType.None;

            if (description == studentID.Description)
            {
                result = ComparisonType.StudentID;
            }
            else if (description == dateOfBirth.Description)
            {
                result = ComparisonType.DateOfBirth;
            }
            else if(description == gender.Description)
            {
                result = ComparisonType.Gender;
            }
            else if(description == pronoun.Description)
            {
                result = ComparisonType.Pronoun;
            }
            else if(description == currentYearGroup.Description)
            {
                result = ComparisonType.CurrentYearGroup;
            }
            else if(description == admissionNumber.Description)
            {
                result = ComparisonType.AdmissionNumber;
            }
            else if(description == currentRegistrationGroup.Description)
            {
                result = ComparisonType.CurrentRegistrationGroup;
            }
            else if(description == surname.Description)
            {
                result = ComparisonType.Surname;
            }
            else if(description == forename.Description)
            {
                result = ComparisonType.Forename;
            }
            else if(description == house.Description)
            {
                result = ComparisonType.House;
            }
            else if(description == displayName.Description)
            {
                result = ComparisonType.DisplayName;
            }
            else if(description == SEN.Description)
            {
                result = ComparisonType.SEN;
            }
            else if(description == behaviour.Description)
            {
                result = ComparisonType.Behaviour;
            }
            else if(description == giftedTalented.Description)
            {
                result = ComparisonType.GiftedTalented;
            }
            else if(description == achievement.Description)
            {
                result = ComparisonType.Achievement;
            }
            else if(description == quickNoteIndicator.Description)
            {
                result = ComparisonType.QuickNoteIndicator;
            }
            else if(description == boarder.Description)
            {
                result = ComparisonType.Boarder;
            }
            else if(description == medicalConditionIndicator.Description)
            {
                result = ComparisonType.medicalConditionIndicator;
            }
            else if(description == pupilPremiumIndicator.Description)
            {
                result = ComparisonType.pupilPremiumIndicator;
            }
            else if (description == interventions.Description)
            {
                result = ComparisonType.Interventions;
            }
			else if (description == uDFColumnValue.Description || description == uDFDate.Description || description == uDFNumber.Description)
			{
                // The UDF test comes last, so a UDF caption equal to a fixed caption such as House
                // resolves to that fixed type instead.
                result = ComparisonType.UDF;
            }
            return result;
        }

        
        public int CompareTo(ATWAttendee that, ComparisonType comparisonType)
        {
            // Enum.IsDefined rejects integers cast to ComparisonType that match no named value,
            // before the switch runs.
            if (!Enum.IsDefined(typeof(ComparisonType), comparisonType))
            {
                throw new ArgumentException("Argument must be of type ComparisonType.", "comparisonType");
            }
            switch (comparisonType)
            {
                case ComparisonType.StudentID:
                    // Each case delegates to the attribute's own CompareTo, this attendee against
                    // that; a null that throws NullReferenceException on the property access.
                    return StudentIDAttribute.CompareTo(that.StudentIDAttribute);
                case ComparisonType.DateOfBirth:
                    return DateOFBirthAttribute.CompareTo(that.DateOFBirthAttribute);
                case ComparisonType.Gender:
                    return GenderAttribute.CompareTo(that.GenderAttribute);
                case ComparisonType.Pronoun:
                    return PronounAttribute.CompareTo(that.PronounAttribute);
                case ComparisonType.CurrentYearGroup:
                    return CurrentYearGroupAttribute.CompareTo(that.CurrentYearGroupAttribute);
                case ComparisonType.AdmissionNumber:
                    return AdmissionNumberAttribute.CompareTo(that.AdmissionNumberAttribute);
                case ComparisonType.CurrentRegistrationGroup:
                    return CurrentRegistrationGroupAttribute.CompareTo(that.CurrentRegistrationGroupAttribute);
                case ComparisonType.Surname:
                    return SurnameAttribute.CompareTo(that.SurnameAttribute);
                case ComparisonType.Forename:
                    return ForenameAttribute.CompareTo(that.ForenameAttribute);
                case ComparisonType.House:
                    return HouseAttribute.CompareTo(that.HouseAttribute);
                case ComparisonType.DisplayName:
                    return DisplayNameAttribute.CompareTo(that.DisplayNameAttribute);
                case ComparisonType.SEN:
                    return SENAttribute.CompareTo(that.SENAttribute);
                case ComparisonType.Behaviour:
                    return BehaviourAttribute.CompareTo(that.BehaviourAttribute);
                case ComparisonType.GiftedTalented:
                    return GiftedTalentedAttribute.CompareTo(that.GiftedTalentedAttribute);
                case ComparisonType.Achievement:
                    return AchievementAttribute.CompareTo(that.AchievementAttribute);
                case ComparisonType.QuickNoteIndicator:
                    return QuickNoteIndicatorAttribute.CompareTo(that.QuickNoteIndicatorAttribute);
                case ComparisonType.Boarder:
                    return BoarderAttribute.CompareTo(that.BoarderAttribute);
                case ComparisonType.medicalConditionIndicator:
                    return MedicalConditionIndicatorAttribute.CompareTo(that.MedicalConditionIndicatorAttribute);
                case ComparisonType.pupilPremiumIndicator:
                    return PupilPremiumIndicatorAttribute.CompareTo(that.PupilPremiumIndicatorAttribute);
                case ComparisonType.Interventions:
                    return InterventionsAttribute.CompareTo(that.InterventionsAttribute);
                case ComparisonType.UDF:
                    // Checks the text, date and numeric UDF attributes in that order and compares
                    // the first one whose Description is not the empty string. If all three are
                    // empty it falls back to the text attribute.
                    if (this.UDFAttribute.Description != ""){return UDFAttribute.CompareTo(that.UDFAttribute);}
                    else if (this.uDFDateAttribute.Description != ""){return uDFDateAttribute.CompareTo(that.uDFDateAttribute);}
                    else if (this.uDFNumberAttribute.Description != ""){return uDFNumberAttribute.CompareTo(that.uDFNumberAttribute);}
                    return UDFAttribute.CompareTo(that.UDFAttribute);
                case ComparisonType.None:
                    // None means GetComparisonType found no matching caption, so there is no
                    // attribute to compare.
                    throw new ArgumentException("None is not a valid comparison type", "comparisonType");
            }
            return 0;
        }
		#endregion
	}
}
