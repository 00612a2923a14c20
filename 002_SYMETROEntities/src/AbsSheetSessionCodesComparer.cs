namespace SYMETRO.Entities
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Implementing comparer for Session Codes
    /// </summary>
    public class AbsSheetSessionCodesComparer : IComparer<SessionCode>
    {
        private string sequence;

        /// <summary>
        /// Create a new instance of <b>AbsSheetSessionCodesComparer</b> which will
        /// use the sequence of codes to compare two session codes
        /// </summary>
        /// <param name="sequence">The sort order for the AbsenceCodes</param>
        public AbsSheetSessionCodesComparer(string sequence)
        {
            this.sequence = sequence;
        }

        /// <summary>
        /// Compare 2 Session Codes.  Uses sort order as passed in during our construction 
        /// </summary>
        /// <param name="codeX">First SessionCode</param>
        /// <param name="codeY">Second SessionCode</param>
        /// <returns>-1, 0, or 1</returns>
        public int Compare(SessionCode codeX, SessionCode codeY)
        {
            if (codeX == null)
            {
                throw new  ArgumentNullException("codeX");
            }

            if (codeY == null)
            {
                throw new  ArgumentNullException("codeY");
            }

            // A code's position in the sequence string decides the order. A code that is not found
            // gives -1 and sorts first. With sequence "ABC", "A" (0) comes before "C" (2), and "Z"
            // (-1) comes before both. A null Code makes IndexOf throw ArgumentNullException.
            int xIndex = this.sequence.IndexOf(codeX.Code);
            int yIndex = this.sequence.IndexOf(codeY.Code);
            return xIndex.CompareTo(yIndex);
        }
    }
}
