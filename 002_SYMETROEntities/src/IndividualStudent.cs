/*
 * Student entity for the individual-student browser, built from a data row through ATWAttendee,
 * adding two name formats and the row of text shown in the browser list.
 */
using System;
using System.Data;
using System.Text;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents an Individual Student object.
	/// </summary>
	public class IndividualStudent : ATWAttendee, IATWBrowserGroup
	{
		#region Constructor
		/// <summary>
		/// Represents an Individual Student object.
		/// </summary>
		public IndividualStudent(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException ("row");
			}
		}

    /// <summary>
		/// Represents an Individual Student object.
		/// </summary>
		public IndividualStudent(InformationDomainEnum informationDomain) : base (informationDomain)
		{}
		#endregion

		#region Attributes
		/// <summary>
		/// Returns the pupil's full name.
		/// </summary>
		public string FullName
		{
			// Uses the forename, falling back to the legal forename, then appends the surname:
			// Forename "Sam" and Surname "Lee" give "Sam Lee"; with neither forename only "Lee" is
			// returned.
			get
			{
				StringBuilder compositeName = new StringBuilder();

				if(this.Forename != null && this.Forename.Length > 0)
				{
					compositeName.Append (this.Forename);
					compositeName.Append (" ");
				}
				else if(this.LegalForename != null && this.LegalForename.Length > 0)
				{
					compositeName.Append (this.LegalForename);
					compositeName.Append (" ");
				}
          
				compositeName.Append (this.Surname);

				return compositeName.ToString();
			} // get()
		} // FullName

		public string ChosenListName
		{
			get
			{
				// Surname first, then a comma, then a space and a forename only if one exists:
				// "Lee, Sam", or "Lee," when neither forename is set.
				StringBuilder compositeName = new StringBuilder();

				compositeName.Append (this.Surname);
				compositeName.Append (",");
            
				if(this.Forename != null && this.Forename.Length > 0)
				{
					compositeName.Append(" ");
					compositeName.Append (this.Forename);
				}
				else if(this.LegalForename != null && this.LegalForename.Length > 0)
				{
					compositeName.Append(" ");
					compositeName.Append (this.LegalForename);
				}

				return compositeName.ToString();
			} // get()
		} // ChosenListName
		#endregion

		/// <summary>
		/// The cells follow the column order that IndividualStudents.BuildListViewColumns declares:
		/// name, year group, registration group, house, gender and admission number.
		/// </summary>
		public string[] BuildListViewItem()
		{
			string[] item = 
				{
					ChosenListName,
					CurrentYearGroup,
					CurrentRegistrationGroup,
					House,
					Gender,
					AdmissionNumber
				};
			return item;     
		}
	}
}
