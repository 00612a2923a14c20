/*
 * Holds one parent or contact entry for an attendee, loaded from a data row into attribute objects
 * that carry the information domain. A collection beside it fills itself from a table. The
 * constructor creates every attribute before binding columns. A null row is skipped, so the object
 * keeps its unbound attributes instead of throwing. The plain properties read and write through
 * the attributes' Value, and the Attribute properties hand out the attribute objects themselves.
 * ParentId has no column bound from the row, so it can only be set through its property.
 */
using System;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System.Collections;
	using System.Data;
    using SYMETRO.Entities;
	#endregion

	/// <summary>
	/// Summary description for AttendeeParentalInformation.
	/// </summary>
	public class AttendeeParentalInformation
	{
		#region Private Attributes

		/// <summary>
		/// Each field is an attribute object rather than a raw value, so the same instance backs
		/// both the plain property and its matching Attribute property.
		/// </summary>
		private IntegerAttribute m_PersonId;
		private IntegerAttribute m_ParentId;
		private StringAttribute m_Surname;
		private StringAttribute m_Forename;
		private StringAttribute m_LegalSurname;
		private StringAttribute m_ChosenForename;
		private StringAttribute m_DisplayName;
		private StringAttribute m_Title;
		private StringAttribute m_TelephoneNumber;
		private StringAttribute m_RelationCode;
		private StringAttribute m_RelationDescription;

		#endregion

		#region Construtor and destructor 
		
		public AttendeeParentalInformation(DataRow row, InformationDomainEnum informationDomain)
		{
			// Attributes must exist before populate runs, because binding writes into them;
			// reversing these calls would pass null fields to the binder.
			createAttributes(informationDomain);
			populate(row);
		}

		private void createAttributes(InformationDomainEnum informationDomain)
		{
			// Each attribute is created with two numbers and the domain, except the display name
			// below, which takes only the domain.
			m_PersonId = new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_ParentId = new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_Surname = new StringAttribute(0, 60, informationDomain);
			m_Forename = new StringAttribute(0, 60, informationDomain);
			m_LegalSurname = new StringAttribute(0, 60, informationDomain);
			m_ChosenForename = new StringAttribute(0, 60, informationDomain);
			m_Title = new StringAttribute(0, 100, informationDomain);
			m_TelephoneNumber = new StringAttribute(0, 20, informationDomain);
			m_RelationCode = new StringAttribute(0, 10, informationDomain);
			m_RelationDescription = new StringAttribute(0, 100, informationDomain);
			m_DisplayName = new StringAttribute(informationDomain);
			
		}

		private void populate(DataRow row)
		{
			// A null row is ignored, so the entry keeps the attributes just created with no bound
			// values.
			if (row != null)
			{
				SqlBinding.BindAttribute(row, "person_id", m_PersonId);
				SqlBinding.BindAttribute(row, "surname", m_Surname);
				SqlBinding.BindAttribute(row, "forename", m_Forename);
				SqlBinding.BindAttribute(row, "legal_surname", m_LegalSurname);
				SqlBinding.BindAttribute(row, "chosen_forename", m_ChosenForename);
				SqlBinding.BindAttribute(row, "title", m_Title);
				SqlBinding.BindAttribute(row, "telephone_number", m_TelephoneNumber);
				SqlBinding.BindAttribute(row, "relationship_code", m_RelationCode);
				SqlBinding.BindAttribute(row, "relationship_description", m_RelationDescription);
				// DisplayName comes from its own column and is not built from the name fields.
				SqlBinding.BindAttribute(row, "display_name", m_DisplayName);
			}
		}

		#endregion

		#region Public Properties

		public int PersonId
		{
			get{return m_PersonId.Value;}
			set{m_PersonId.Value = value;}
		}

		/// <summary>
		/// No column feeds ParentId during populate, so its value comes only from this setter.
		/// </summary>
		public int ParentId
		{
			get{return m_ParentId.Value;}
			set{m_ParentId.Value = value;}
		}

		public string Surname
		{
			get{return m_Surname.Value;}
			set{m_Surname.Value = value;}
		}

		public string Forename
		{
			get{return m_Forename.Value;}
			set{m_Forename.Value = value;}
		}

		public string LegalSurname
		{
			get{return m_LegalSurname.Value;}
			set{m_LegalSurname.Value = value;}
		}

		public string ChosenForename
		{
			get{return m_ChosenForename.Value;}
			set{m_ChosenForename.Value = value;}
		}

		public string DisplayName
		{
			get {return m_DisplayName.Value;}
			set {m_DisplayName.Value = value;}
		}

		public string Title
		{
			get{return m_Title.Value;}
			set{m_Title.Value = value;}
		}

		public string TelephoneNumber
		{
			get{return m_TelephoneNumber.Value;}
			set{m_TelephoneNumber.Value = value;}
		}

		public string RelationCode
		{
			get{return m_RelationCode.Value;}
			set{m_RelationCode.Value = value;}
		}

		public string RelationDescription
		{
			get{return m_RelationDescription.Value;}
			set{m_RelationDescription.Value = value;}
		}

		#endregion

		#region Public 'Attribute' Properties

		/// <summary>
		/// Handing out the attribute object lets callers reach the same instance the plain property
		/// reads, not a separate copy of its value.
		/// </summary>
		public IntegerAttribute PersonIdAttribute
		{
			get{return m_PersonId;}
		}

		public IntegerAttribute ParentIdAttribute
		{
			get{return m_ParentId;}
		}
		
		public StringAttribute SurnameAttribute
		{
			get{return m_Surname;}
		}
		


		public StringAttribute ForenameAttribute
		{
			get{return m_Forename;}
		}
		public StringAttribute LegalSurnameAttribute
		{
			get{return m_LegalSurname;}
		}

		public StringAttribute ChosenForenameAttribute
		{
			get{return m_ChosenForename;}
		}

		public StringAttribute TitleAttribute
		{
			get{return m_Title;}
		}

		public StringAttribute TelephoneNumberAttribute
		{
			get{return m_TelephoneNumber;}
		}

		public StringAttribute RelationCodeAttribute
		{
			get{return m_RelationCode;}
		}

		public StringAttribute RelationDescriptionAttribute
		{
			get{return m_RelationDescription;}
		}

		public StringAttribute DisplayNameAttribute
		{
			get {return m_DisplayName;}
		}

		#endregion
	}

	#region AttendeeParentalInformationCollection
	/// <summary>
	/// Summary description for AttendeeParentalInformationCollection.
	/// </summary>
	public class AttendeeParentalInformationCollection : CollectionBase
	{
		#region Constructor / destructor

		public AttendeeParentalInformationCollection() : base(){}
		#endregion

		#region Public methods

		/// <summary>
		/// A null table is silently ignored here, unlike the other collections, which throw; rows
		/// are appended to existing entries.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data != null)
			{
				foreach (DataRow row in data.Rows)
				{
					AttendeeParentalInformation attPI = new AttendeeParentalInformation(row, informationDomain);
					InnerList.Add(attPI);
				}
			}
		}

		/// <summary>
		/// Casts the stored object back on read, and an index out of range throws as ArrayList
		/// does.
		/// </summary>
		public AttendeeParentalInformation this[int index] 
		{
			get {return (AttendeeParentalInformation)InnerList[index];}
		}
		#endregion
	}
	#endregion
}
