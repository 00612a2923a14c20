/*
 * Holds a student's name and registration group details read from one data row. The constructor
 * creates each attribute and binds it from a named column. The properties expose the attributes
 * and their values, and ChosenFullName assembles a display name using the attendance setup flags
 * for preferred forename and surname.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Text;

	/// <summary>
	/// This class will provide the main details of a student within attendance.
	/// </summary>
	public class StudentDetail
	{
		#region Fields
		InformationDomainEnum informationDomain;
		IntegerAttribute personID;
		StringAttribute title;
		StringAttribute chosenName;	
		StringAttribute forename;
		StringAttribute midname;
		StringAttribute surname;
		StringAttribute legalSurname;
		StringAttribute regGroupDesc;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Column names are the keys for binding; chosen_forename feeds ChosenName and
		/// legal_surname feeds LegalSurname.
		/// </summary>
		public StudentDetail(DataRow row, InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
			this.personID = new IntegerAttribute(0, informationDomain);
			this.title = new StringAttribute(0, 10, informationDomain);
			this.forename = new StringAttribute(0, 60, informationDomain);
			this.chosenName = new StringAttribute(0, 60, informationDomain);
			this.midname = new StringAttribute(0, 60, informationDomain);
			this.surname = new StringAttribute(0, 60, informationDomain);
			this.legalSurname = new StringAttribute(0, 60, informationDomain);
			this.regGroupDesc = new StringAttribute(0, 32, informationDomain);

			SqlBinding.BindAttribute(row, "person_id", personID);
			SqlBinding.BindAttribute(row, "title", title);
			SqlBinding.BindAttribute(row, "chosen_forename", chosenName);
			SqlBinding.BindAttribute(row, "forename", forename);
			SqlBinding.BindAttribute(row, "midname", midname);
			SqlBinding.BindAttribute(row, "surname", surname);
			SqlBinding.BindAttribute(row, "legal_surname", legalSurname);
			SqlBinding.BindAttribute(row, "reg_group_desc", regGroupDesc);
		}
		#endregion Constructors

		#region Attribute Properties
		public IntegerAttribute PersonIDAttribute
		{
			get {return this.personID;}
		}

		public StringAttribute TitleAttribute
		{
			get {return this.title;}
		}

		public StringAttribute ChosenNameAttribute
		{
			get {return this.chosenName;}
		}

		public StringAttribute ForenameAttribute
		{
			get {return this.forename;}
		}

		public StringAttribute MidnameAttribute
		{
			get {return this.midname;}
		}

		public StringAttribute SurnameAttribute
		{
			get {return this.surname;}
		}

		public StringAttribute LegalSurnameAttribute
		{
			get {return this.legalSurname;}
		}

		public StringAttribute RegGroupDescAttribute
		{
			get {return this.regGroupDesc;}
		}
		#endregion Attribute Properties

		#region Value Properties
		public int PersonID
		{
			get {return this.personID.Value;}
		}
		public string Title
		{
			get {return this.title.Value;}
		}

		public string ChosenName
		{
			get {return this.chosenName.Value;}
		}

		public string Forename
		{
			get {return this.forename.Value;}
		}

		public string Midname
		{
			get {return this.midname.Value;}
		}

		public string Surname
		{
			get {return this.surname.Value;}
		}

		public string LegalSurname
		{
			get {return this.legalSurname.Value;}
		}

		public string RegGroupDesc
		{
			get {return this.regGroupDesc.Value;}
		}

		/// <summary>
		/// Builds the title, a forename and a surname separated by spaces. A non-null title is
		/// always written with a trailing space, even when it is empty. Example: title "Dr", chosen
		/// name "X", forename "Y", surname "Z", legal surname "W", preferred forename on and
		/// preferred surname off gives "Dr X W".
		/// </summary>
		public string ChosenFullName
		{
			get 
			{
				StringBuilder sb = new StringBuilder();
				if(this.Title!=null) 
				{
					sb.Append(this.Title);
					sb.Append(" ");
				}
				// The chosen name is used only when it is non-empty and the setup shows preferred
				// forenames; otherwise a non-empty forename is used.
				if(this.ChosenName!=null && this.ChosenName.Length>0 && AttendanceCache.Instance.AtwSetup.ShowPreferredForeName==true) 
				{
					sb.Append(this.ChosenName);
					sb.Append(" ");
				}
				else if(this.Forename!=null && this.Forename.Length>0)
				{
					sb.Append(this.Forename);
					sb.Append(" ");
				}
				// The surname is used when it is non-empty and the setup shows preferred surnames,
				// otherwise a non-empty legal surname. With neither, the result ends with the
				// trailing space of the forename part.
				if (this.Surname!=null  && this.Surname.Length>0  && AttendanceCache.Instance.AtwSetup.ShowPreferredSurname==true)
				{
					sb.Append(this.Surname);
				}
				else if(this.LegalSurname!=null && this.LegalSurname.Length>0)
				{
					sb.Append(this.LegalSurname);
				}
				return sb.ToString();
			}
		}
		#endregion Value Properties
	}
}
