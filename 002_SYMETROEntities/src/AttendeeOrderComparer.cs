#region Using Statements
using System;
using System.Collections;
#endregion

namespace SYMETRO.Entities
{
	/// <summary>
	/// Custom Comparer Class
	/// </summary>
	public class AttendeeOrderComparer : IComparer  
	{
		#region Public enums
		/// <summary>
		/// Allowed Enumeration fields by which we can order our students.
		/// </summary>
		public enum OrderStudents
		{
			Year,
			Gender,
			DOB,
			Name,
			LegalSurname,
			LegalForename,
			Forename,
			Surname,
			YearGroup = Year,
			DateOfBirth = DOB,
			PreferredSurname = Surname,
			PreferredForename = Forename,
			Age = DOB,
			ORDER_BY_YEAR_GROUP = Year,
			ORDER_BY_GENDER = Gender,
			ORDER_BY_DATE_OF_BIRTH = DOB,
			ORDER_BY_PREFERRED_SURNAME = Surname,
			ORDER_BY_SURNAME = LegalSurname,
			ORDER_BY_PREFERRED_FORENAME = Forename,
			ORDER_BY_FORENAME = LegalForename,

			
		}
		#endregion

		#region Private fields
		/// <summary>
		/// This is the Array list in which we would be populating our Desired order Fields.
		/// For eg - If we want to order the Student by Surname and then DOB then we will add these items
		/// in the Array list .
		/// </summary>
		private ArrayList arr;
		#endregion

		#region Constructors
		/// <summary>
		/// Public Constructor which takes the Array list containing the fields by which order is required
		/// </summary>
		/// <param name="orderFields">The Arraylist which is required to be set so that custom comparer knows what order</param>
		public AttendeeOrderComparer( ArrayList orderFields ) 
		{
			// The list is held by reference, not copied, so later changes the caller makes to it
			// change the sort order.
			arr = orderFields;	
		}
		#endregion

		#region Custom Comparer Method
		/// <summary>
		/// This is the Compare Method which gets called when sorting is initiated.
		/// Depending upon the stored OrderField attribute this function will sorts the collection acordingly
		/// at any time.
		/// </summary>
		/// <param name="x">The Object 1 to Compare </param>
		/// <param name="y">The Object 2 to Compare </param>
		/// <returns>The result of the comparison</returns>
		public int Compare( Object x, Object y ) 
		{
			// Convert them to ATWAttendee objects
			ATWAttendee s = x as ATWAttendee;
			// An argument that is null or not an ATWAttendee makes Compare throw
			// ArgumentException, so the list being sorted must hold only attendees.
			ATWAttendee t = y as ATWAttendee;

			// if s is null
			if ( s == null)
			{
				// Then throw an exception
				throw new ArgumentException("x does not inherit from ATWAttendee.", "x");
			}

			// if t is null
			if (t == null)
			{
				// Throw an exception
				throw new ArgumentException("Y is does not inherit from ATWAttendee.", "y");
			}

			// assume that x and y are equal
			int bEqual = 0;
			
			// Now for each Order Attribute Field the required check has been done.
			// While this is doing this if either x or y different for any of the Order Attribute Fields then they are considered
			// as not equal and the appropriate values are returned.
			foreach(OrderStudents os in arr)
			{
				// Once a field differs, the later fields are skipped, so list order sets priority.
				// For example, [Surname, DOB] sorts by surname and uses date of birth only among
				// equal surnames.
				if(bEqual == 0)
				{
					/*If & Switch starts here*/
					// Case Year Condition
					if(os == OrderStudents.Year)
					{
						bEqual = s.CurrentYearGroup.CompareTo(t.CurrentYearGroup);
					}/* if ends here*/
					else if (os == OrderStudents.Gender)
					{
						bEqual = s.Gender.CompareTo(t.Gender);
					}
					//Case DOB Condition
					else if (os == OrderStudents.DOB)
					{
						bEqual = s.DateOFBirth.CompareTo(t.DateOFBirth);
					}/* else if ends here*/
					//Case Surname Condition
					else if(os == OrderStudents.Surname)
					{
						bEqual = s.Surname.CompareTo(t.Surname);
					}/* else if ends here*/
					//Case Legal Surname Condition
					else if(os == OrderStudents.LegalSurname)
					{
						bEqual = s.LegalSurname.CompareTo(t.LegalSurname);
					}/* else if ends here*/
					//Case Forename Condition
					else if(os == OrderStudents.Forename)
					{
						bEqual = s.Forename.CompareTo(t.Forename);
					}/* else if ends here*/
					//Case Legal Forename Condition
					else if(os == OrderStudents.LegalForename)
					{
						bEqual = s.LegalForename.CompareTo(t.LegalForename);
					}/* else if ends here*/
				}/*If & Switch ends here*/
			}/* foreach ends here*/

			// if there are no difference with respect to the Order field attributes for the
			// two objects x and y then sort on the result of DisplayName attribute
			if(bEqual == 0)
			{
				// DisplayName breaks the tie when every listed field is equal, including when the
				// list is empty.
				bEqual = s.DisplayName.CompareTo(t.DisplayName);	
			}/* if ends here*/

			// A negative result puts x before y, zero means equal, and a positive result puts x
			// after y.
			return bEqual;
		}/* Compare ends here*/
		#endregion
	}

}
