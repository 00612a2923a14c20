namespace SYMETRO.Processes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using SYMETRO.Entities;
    using SYMETRO.Entities.DinnerMoney;

    /// <summary>
    /// Implements a comparer used to sort student meals taken using the predefined set of order fields.
    /// </summary>
    public class StudentMealTakenComparer : IComparer<StudentMealTaken>
    {
        private ArrayList orderFields;

        private ATWAttendees attendees;

        /// <summary>
        /// Create a new instance of <b>StudentMealTakenComparer</b> which will
        /// use the array of order fields to compare two meals taken
        /// </summary>
        /// <param name="orderFields">
        /// ArrayList or OrderStudents fiels used for sorting.
        /// </param>
        /// <param name="attendees">students the meals belong to</param>
        /// <param name="guestAttendess">guests the meals belong to</param>
        public StudentMealTakenComparer(ArrayList orderFields, ATWAttendees attendees, ATWAttendees guestAttendess)
        {
            // The list is kept by reference, so later changes to it change the sort order. Every
            // entry is cast to AttendeeOrderComparer.OrderStudents when comparing.
            this.orderFields = orderFields;
            // Students and guests go into one new collection so that a meal can be matched to its
            // person by PersonID, whichever list it came from. The caller's collections are left
            // as they are.
            this.attendees = new ATWAttendees();
            foreach (ATWAttendee student in attendees)
            {
                this.attendees.Add(student);
            }

            foreach (ATWAttendee guest in guestAttendess)
            {
                this.attendees.Add(guest);
            }
        }

        /// <summary>
        /// Compare 2 meals taken.  Uses the sort order passed in during construction,
        /// then the display name of the attendee
        /// </summary>
        /// <param name="x">first meal taken to compare</param>
        /// <param name="y">second meal taken to compare</param>
        /// <returns>1,0,-1 depending on the sort order</returns>
        public int Compare(StudentMealTaken x, StudentMealTaken y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Each meal's PersonID is looked up in the merged set, so the person must be in one of
            // the two lists given at construction.
            ATWAttendee studentX = this.attendees.Attendee(x.PersonID);
            ATWAttendee studentY = this.attendees.Attendee(y.PersonID);

            int result = 0;

            // Fields are tried in list order and the first non-zero result decides. A field with
            // no case here leaves the result at zero and is passed over.
            for (int i = 0; i < this.orderFields.Count; i++)
            {
                switch ((AttendeeOrderComparer.OrderStudents)this.orderFields[i])
                {
                    case AttendeeOrderComparer.OrderStudents.Year:
                        result = studentX.CurrentYearGroup.CompareTo(studentY.CurrentYearGroup);
                        break;
                    case AttendeeOrderComparer.OrderStudents.Gender:
                        result = studentX.Gender.CompareTo(studentY.Gender);
                        break;
                    case AttendeeOrderComparer.OrderStudents.DOB:
                        result = studentX.DateOFBirth.CompareTo(studentY.DateOFBirth);
                        break;
                    case AttendeeOrderComparer.OrderStudents.Surname:
                        result = studentX.Surname.CompareTo(studentY.Surname);
                        break;
                    case AttendeeOrderComparer.OrderStudents.LegalSurname:
                        result = studentX.LegalSurname.CompareTo(studentY.LegalSurname);
                        break;
                    case AttendeeOrderComparer.OrderStudents.Forename:
                        result = studentX.Forename.CompareTo(studentY.Forename);
                        break;
                    case AttendeeOrderComparer.OrderStudents.LegalForename:
                        result = studentX.LegalForename.CompareTo(studentY.LegalForename);
                        break;
                }

                if (result != 0)
                {
                    break;
                }
            }

            // Ties, and an empty order list, fall back to the display name.
            if (result == 0)
            {
                result = studentX.DisplayName.CompareTo(studentY.DisplayName);
            }

            return result;
        }
    }
}
