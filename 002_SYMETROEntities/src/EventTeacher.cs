/*
 * Reads a teacher's person ID and name parts from one row and formats them into a short display
 * name.
 */
using System;
using System.Data;
using System.Text;

namespace SYMETRO.Entities
{
	public class EventTeacher
	{
		IntegerAttribute        personID;
		StringAttribute         surname;
		StringAttribute         forename;
		StringAttribute         title;

		public EventTeacher(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");		

			personID               = new IntegerAttribute(1, informationDomain);
			surname                = new StringAttribute(1, 60, informationDomain);
			forename               = new StringAttribute(1, 60, informationDomain);
			title                  = new StringAttribute(1, 10, informationDomain);

			SqlBinding.BindAttribute(row, "person_id", personID);
			SqlBinding.BindAttribute(row, "surname", surname);
			SqlBinding.BindAttribute(row, "forename", forename);
			SqlBinding.BindAttribute(row, "title", title);
		}

		public IntegerAttribute PersonIDAttribute
		{
			get{return personID;}
		}

		public StringAttribute SurnameAttribute
		{
			get{return surname;}
		}

		public StringAttribute ForenameAttribute
		{
			get{return forename;}
		}

		public StringAttribute TitleAttribute
		{
			get{return title;}
		}

		public int PersonID
		{
			get{return personID.Value;}	
		}

		public string Surname
		{
			get{return surname.Value;}	
		}

		public string Forename
		{
			get{return forename.Value;}	
		}

		public string Title
		{
			get{return title.Value;}	
		}

		/// <summary>
		/// Builds the name from whichever parts are non-empty, adding a space only between parts.
		/// Title "Dr", forename "Alex" and surname "Grey" give "Dr. A Grey". With no title the
		/// result is "A Grey", and with all parts empty it is an empty string.
		/// </summary>
		public string DisplayName
		{
			get
			{
				StringBuilder result = new StringBuilder();

				if (Title != null && Title != string.Empty)
					result.AppendFormat("{0}.", Title);

				if (Forename != null && Forename != string.Empty)
				{
					if (result.Length > 0)
						result.Append(' ');
					// Only the forename's first character is kept, so a full forename never
					// appears.
					result.Append(Forename[0]);
				}

				if (Surname != null && Surname != string.Empty)
				{
					if (result.Length > 0)
						result.Append(' ');
					result.Append(Surname);
				}

				return result.ToString();
			}
		}
	}
}
