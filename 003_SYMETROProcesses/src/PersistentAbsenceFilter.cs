/*
 * Supplies a predicate over PersistentAbsenceForStudent records that keeps only those whose TermId
 * equals the term given at construction, and rejects null.
 */
using SYMETRO.Entities;


namespace SYMETRO.Processes
{
    public class PersistentAbsenceFilter
    {
        private int termId;
        public PersistentAbsenceFilter(int termId)
        {
            this.termId = termId;
        }

        public bool FilterStudentsByTermId(PersistentAbsenceForStudent student)
        {
            if (student == null) { return false; }
            return student.TermId == termId;
        }
    }
}
