using System;
using System.Collections.Generic;
using System.Collections;

namespace SYMETRO.Entities {
  /// <summary>
  /// Orders pupils by a caller-supplied sequence of keys, and always falls back to the name.
  /// </summary>
  public class PersistentAbsenceComparer : IComparer<PersistentAbsence> {

    public enum OrderStudents {
      Year,
      Gender,
      DOB,
      Name,
      YearGroup = Year
    };

    ArrayList arr;

    /// <summary>
    /// orderFields must contain OrderStudents values. The list is kept by reference, not copied.
    /// </summary>
    public PersistentAbsenceComparer(ArrayList orderFields) {
      arr = orderFields;
    }

    #region IComparer<PersistentAbsence> Members

    /// <summary>
    /// Two object instances are compared to determine their positions.
    /// </summary>
    /// <param name="x">An instance of PersistentAbsence</param>
    /// <param name="y">An instance of PersistentAbsence</param>
    /// <returns>Less than 0 - x should precede y, 0 - x and y are equal and greater than 0 - x should follow y</returns>
    public int Compare(PersistentAbsence x, PersistentAbsence y) {

      PersistentAbsence student1 = x as PersistentAbsence;
      PersistentAbsence student2 = y as PersistentAbsence;

      // Null arguments throw rather than sorting first or last.
      if (student1 == null) {
        throw new ArgumentException("x does not inherit from PersistentAbsence.", "x");
      }

      if (student2 == null) {
        throw new ArgumentException("Y is does not inherit from PersistentAbsence.", "y");
      }

      int result = 0;
      // Keys apply in list order. A later key is only consulted while all earlier keys tie. For
      // example, with [Year, DOB], pupils in the same year are ordered by birth date, then by
      // name.
      foreach (OrderStudents orderStudent in arr) {
        if (result == 0) {
          switch (orderStudent) {
            case OrderStudents.Year:
              // Year groups are compared as strings, so "10" sorts before "9".
              result = student1.CurrentYearGroup.CompareTo(student2.CurrentYearGroup);
              break;

            case OrderStudents.Gender:
              result = student1.Gender.CompareTo(student2.Gender);
              break;

            case OrderStudents.DOB:
              result = student1.DateOfBirth.CompareTo(student2.DateOfBirth);
              break;

            default:
              break;
          }
        }
      }

      if (result == 0) {
        result = student1.Name.CompareTo(student2.Name);
      }

      return result;
    }

    #endregion
  }
}
