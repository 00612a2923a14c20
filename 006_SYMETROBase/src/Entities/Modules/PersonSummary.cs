using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The names, title, gender and role of a person, identified by the person ID.
	/// </summary>
	public class PersonSummary
	{
		protected IntegerAttribute personID = new IntegerAttribute(InformationDomainEnum.Person);
		protected StringAttribute surname = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute forename = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute middleName = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute chosenName = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute legalSurname = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute title = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute gender = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute role = new StringAttribute(InformationDomainEnum.Person);

		public PersonSummary()
		{
			setInformationDomain();
		}

		public PersonSummary(DataRow dataRow) : this()
		{
			Populate(dataRow);
		}

		public PersonSummary(PersonSummary personSummary) : this()
		{
			Assign(personSummary);
		}

		#region Properties

		/// <summary>
		/// The person ID, as PersonID.
		/// </summary>
		public int ID
		{
			get { return personID.Value; }
			set { personID.Value = value; }
		}

		public int PersonID
		{
			get { return personID.Value; }
		}

		public string Surname
		{
			get { return surname.Value; }
			set { surname.Value = value; }
		}

		public string Forename
		{
			get { return forename.Value; }
		}

		/// <summary>
		/// The chosen forename (the forename when there is none) and the surname, e.g. "Jo Smith".
		/// </summary>
		public string ChosenFullName
		{
			get { return (chosenForename() + " " + surname.Value).Trim(); }
		}

		/// <summary>
		/// The initial of the chosen forename and the surname, e.g. "J Smith".
		/// </summary>
		public string ChosenAbbreviatedName
		{
			get
			{
				string name = chosenForename();
				return ((name.Length > 0 ? name.Substring(0, 1) : string.Empty) + " " + surname.Value).Trim();
			}
		}

		public IntegerAttribute PersonIDAttribute
		{
			get { return personID; }
		}

		public StringAttribute SurnameAttribute
		{
			get { return surname; }
		}

		public StringAttribute ForenameAttribute
		{
			get { return forename; }
		}

		public StringAttribute MiddleNameAttribute
		{
			get { return middleName; }
		}

		public StringAttribute ChosenNameAttribute
		{
			get { return chosenName; }
		}

		public StringAttribute LegalSurnameAttribute
		{
			get { return legalSurname; }
		}

		public StringAttribute TitleAttribute
		{
			get { return title; }
		}

		public StringAttribute GenderAttribute
		{
			get { return gender; }
		}

		public StringAttribute RoleAttribute
		{
			get { return role; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Fills the attributes from the row (see doPopulate); the loaded values are the
		/// unchanged state.
		/// </summary>
		public void Populate(DataRow dataRow)
		{
			doPopulate(dataRow);
			AbstractAttribute.ClearChangeFlags(this);
		}

		/// <summary>
		/// Copies the person fields of data, each with its null state.
		/// </summary>
		public void Assign(PersonSummary data)
		{
			personID.Assign(data.personID);
			surname.Assign(data.surname);
			forename.Assign(data.forename);
			middleName.Assign(data.middleName);
			chosenName.Assign(data.chosenName);
			legalSurname.Assign(data.legalSurname);
			title.Assign(data.title);
			gender.Assign(data.gender);
			role.Assign(data.role);
		}

		public virtual bool Changed()
		{
			return AbstractAttribute.Changed(this);
		}

		public virtual void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public virtual void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}

		public virtual bool Valid()
		{
			return AbstractAttribute.Valid(this, new ValidationErrors());
		}

		/// <summary>
		/// Binds the columns ID, Surname, Forename, MiddleName, ChosenForename, LegalSurname,
		/// TitleID, Gender and AggregateRole.
		/// </summary>
		protected virtual void doPopulate(DataRow basicRow)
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
		}

		/// <summary>
		/// Lets a subclass move the person fields, which start in the Person domain, to its own
		/// information domain. Called by the constructor.
		/// </summary>
		protected virtual void setInformationDomain()
		{
		}

		private string chosenForename()
		{
			return string.IsNullOrEmpty(chosenName.Value) ? forename.Value ?? string.Empty : chosenName.Value;
		}

		#endregion
	}
}
