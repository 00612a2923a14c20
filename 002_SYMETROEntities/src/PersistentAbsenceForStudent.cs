using System;
using System.Data;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Function ref: UF2440 (in attendance\reports\absence_percentage_results)
    /// Holds a collection of PersistentAbsenceForStudent objects, representing students absence stats (for a term)
    /// </summary>
    public class PersistentAbsenceForStudents : System.Collections.CollectionBase
    {
        /// <summary>
        /// Every item created by Populate gets this domain.
        /// </summary>
        private InformationDomainEnum informationDomain;

        public PersistentAbsenceForStudents(InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
        }
        /// <summary>
        /// Populate the collection with rows from a table
        /// </summary>
        /// <param name="data">Expects a datatable</param>
        public void Populate(DataTable data)
        {
            if (data == null)
                throw (new ArgumentNullException("data"));
            // Appends one item per row without clearing. An empty table adds nothing.
            foreach (DataRow row in data.Rows)
            {
                InnerList.Add(new PersistentAbsenceForStudent(row, informationDomain));
            }
        }

        public new PersistentAbsenceForStudent this[int index]
        {
            get
            {
                return (PersistentAbsenceForStudent)InnerList[index];
            }
        }

        /// <summary>
        /// Returns a new list holding references to the matching items, not copies. The list is
        /// empty when no term matches.
        /// </summary>
        public List<PersistentAbsenceForStudent> GetPersistentAbsenceByTerm(int termId)
        {
            List<PersistentAbsenceForStudent> results = new List<PersistentAbsenceForStudent>();

            foreach (PersistentAbsenceForStudent absence in InnerList)
            {
                if (absence.TermId == termId)
                {
                    results.Add(absence);
                }
            }

            return results;
        }

        /// <summary>
        /// Same filter, applied to the list given instead of this collection. A null list throws
        /// when enumerated.
        /// </summary>
        public List<PersistentAbsenceForStudent> GetPersistentAbsenceByTerm(List<PersistentAbsenceForStudent> students, int termId)
        {
            List<PersistentAbsenceForStudent> results = new List<PersistentAbsenceForStudent>();

            foreach (PersistentAbsenceForStudent student in students)
            {
                if (student.TermId == termId)
                {
                    results.Add(student);
                }
            }

            return results;
        }

        /// <summary>
        /// Matches on BaseGroupId only, across every term held.
        /// </summary>
        public List<PersistentAbsenceForStudent> GetPersistentAbsenceByBaseGroup(int baseGroupId)
        {
            List<PersistentAbsenceForStudent> results = new List<PersistentAbsenceForStudent>();

            foreach (PersistentAbsenceForStudent absence in InnerList)
            {
                if (absence.BaseGroupId == baseGroupId)
                {
                    results.Add(absence);
                }
            }

            return results;
        }

        /// <summary>
        /// Get the students whose absences (with respect to possible sessions) for the terms
        /// passed in with the whitelisted students in the first parameter.
        /// Defaults to &gt;= 20% absence attendance
        /// </summary>
        /// <param name="students">
        /// A list of terms along with the student persons they relate to. As such, it is a shortlist,
        /// as it does not include main session details (still based on date), so is limited in that sense
        /// </param>
        /// <param name="absences">
        /// A list of terms along with the student person_ids
        /// </param>
        /// <param name="termID">
        /// The term id (date) we're looking for stats on
        /// </param>
        /// <returns>Formatted </returns>
        public List<PersistentAbsenceForStudent> GetAbsencesByTerms(List<PersistentAbsenceForStudent> students, List<PersistentAbsenceForStudent> absences, int termID)
        {
            // Fixed threshold of 20 percent.
            return GetAbsencesByTerms(students, absences, termID, 20);
        }

        /// <summary>
        /// Get the students whose absences (with respect to possible sessions) defined by the users absence use
        /// percentage are for the terms passed in with the whitelisted students in the first parameter.
        /// </summary>
        /// <param name="students">
        /// A list of terms along with the student persons they relate to. As such, it is a shortlist,
        /// as it does not include main session details (still based on date), so is limited in that sense
        /// </param>
        /// <param name="absences">
        /// A list of terms along with the student person_ids
        /// </param>
        /// <param name="termID">
        /// The term id (date) we're looking for stats on
        /// </param>
        /// <param name="percentage">Users mark percentage preferences</param>
        public List<PersistentAbsenceForStudent> GetAbsencesByTerms(
            List<PersistentAbsenceForStudent> students,
            List<PersistentAbsenceForStudent> absences,
            int termID,
			int percentage)
        {
            // Students with duplicate entries in the students list can appear more than once in
            // the result. Runs in students × absences steps.
            List<PersistentAbsenceForStudent> results = new List<PersistentAbsenceForStudent>();

            // for each term loop through
            foreach (PersistentAbsenceForStudent student in students)
            {
                // Reset for each student so totals never carry over between students.
                double totalAbsentsions = 0;

                //dirty hack, explained due to the way the data set is produced, we have a rolling term
                foreach (PersistentAbsenceForStudent absence in absences)
                {
                    // (double results)
                    // get total absent count for student, looping all terms (that are previous to or in the current term ) 
                    // to count all the previous terms absence count for a given student
                    if (absence.TermId <= termID && absence.PersonId == student.PersonId)
                    {
                        // Sums every matching term, so the total can exceed a single term's
                        // PossibleSessions.
                        totalAbsentsions += absence.Absences;
                    }
                }

                // is >= percentage% absenst?
                if (student.PossibleSessions > 0 && totalAbsentsions >= (int)Math.Round((student.PossibleSessions * percentage / 100)))
                {
                    // The student entry is added as it is; the summed total is not stored on it.
                    results.Add(student);
                }
            }

            return results;
        }

    }//end of class PersistentAbsenceForStudents

    public class PersistentAbsenceForStudent
    {
        protected AttributesCollection attributes;
        private IntegerAttribute baseGroupId;
        private IntegerAttribute personId;
        private IntegerAttribute termId;
        private DoubleAttribute possibleSessions;
        private DoubleAttribute absences;
        private DoubleAttribute percentageAbsences;
        private DoubleAttribute percentageAbsencesTotal;

        public AttributesCollection Attributes
        {
            get { return attributes; }
        }

        /// <summary>
        /// Only these five columns are bound. Both percentage values stay at their default until
        /// set.
        /// </summary>
        public PersistentAbsenceForStudent(DataRow row, InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);

            SqlBinding.BindAttribute(row, "base_group_id", baseGroupId);
            SqlBinding.BindAttribute(row, "person_id", personId);
            SqlBinding.BindAttribute(row, "term_id", termId);
            SqlBinding.BindAttribute(row, "possible_sessions", possibleSessions);
            SqlBinding.BindAttribute(row, "absences", absences);
        }

        public PersistentAbsenceForStudent(InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);
        }

        /// <summary>
		/// create the attributes
        /// ensures they are created correctly for each of the constructors
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
            this.baseGroupId = new IntegerAttribute(informationDomain);
            this.personId = new IntegerAttribute(informationDomain);
            this.termId = new IntegerAttribute(informationDomain);
            this.possibleSessions = new DoubleAttribute(informationDomain);
            this.absences = new DoubleAttribute(informationDomain);
            this.percentageAbsences = new DoubleAttribute(informationDomain);
            this.percentageAbsencesTotal = new DoubleAttribute(informationDomain);
        
            attributes = new AttributesCollection(this);
		}
        
        public IntegerAttribute BaseGroupIdAttribute
        {
            get
            {
                return this.baseGroupId;
            }
		}

        public IntegerAttribute PersonIdAttribute
        {
            get
            {
                return this.personId;
            }
		}
        
		public IntegerAttribute TermIdAttribute
		{
			get
			{
				return this.termId;
			}
		}
        
		public DoubleAttribute PossibleSessionsAttribute
		{
			get
			{
				return this.possibleSessions;
			}
		}
        
		public DoubleAttribute AbsencesAttribute
		{
			get
			{
				return this.absences;
			}
		}

        /// <summary>
        /// This setter replaces the attribute object itself, not its value. PercentageAbsences then
        /// reads and writes the new object.
        /// </summary>
        public DoubleAttribute PercentageAbsencesAttribute
        {
            get
            {
                return this.percentageAbsences;
            }
            set
            {
                this.percentageAbsences = value;
            }
        }

        /// <summary>
        /// Also replaces the whole attribute object, as above.
        /// </summary>
        public DoubleAttribute PercentageAbsencesTotalAttribute
        {
            get
            {
                return this.percentageAbsencesTotal;
            }
            set
            {
                this.percentageAbsencesTotal = value;
            }
        }

        public int BaseGroupId
        {
            get
            {
                return this.baseGroupId.Value;
            }
            set
            {
                this.baseGroupId.Value = value;
            }
        }

        public int PersonId
        {
            get
            {
                return this.personId.Value;
            }
            set
            {
                this.personId.Value = value;
            }
        }

        public int TermId
        {
            get
            {
                return this.termId.Value;
            }
            set
            {
                this.termId.Value = value;
            }
        }
        
        public double PossibleSessions
        {
            get
            {
                return this.possibleSessions.Value;
            }
            set
            {
                this.possibleSessions.Value = value;
            }
        }
        
        public double Absences
        {
            get
            {
                return this.absences.Value;
            }
            set
            {
                this.absences.Value = value;
            }
        }
        public double PercentageAbsences
        {
            get
            {
                return this.percentageAbsences.Value;
            }
            set
            {
                this.percentageAbsences.Value = value;
            }
        }
        public double PercentageAbsencesTotal
        {
            get
            {
                return this.percentageAbsencesTotal.Value;
            }
            set
            {
                this.percentageAbsencesTotal.Value = value;
            }
        }
        
    }//end of class PersistentAbsenceForStudent
}
