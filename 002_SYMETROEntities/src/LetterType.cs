using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for LetterType.
	/// </summary>
    public class LetterType : ExtendedDataLookup
    {
        /// <summary>
        /// All reading of the row is left to ExtendedDataLookup.
        /// </summary>
        public LetterType(DataRow row) : base(row) { }
        public LetterType() : base() { }
    }
}
