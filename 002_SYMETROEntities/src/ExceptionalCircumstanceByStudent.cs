/*
 * Holds one link between an exceptional circumstance and a person, read from a DataRow through the
 * exceptional_circumstance_id and person_id columns. The constructor creates both integer
 * attributes first and binds them afterwards, because binding writes into attribute objects that
 * must already exist.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{

    /// <summary>
    /// Summary description for ExceptionalCircumstanceByStudent
    /// </summary>
    public class ExceptionalCircumstanceByStudent
    {
        protected IntegerAttribute circumstanceId;
		protected IntegerAttribute personId;

        #region Construction AND Destruction

        /// <summary>
        /// Coinstructor
        /// </summary>
        /// <param name="infoDomain"></param>
        public ExceptionalCircumstanceByStudent(DataRow row, InformationDomainEnum infoDomain)
        {
            createAttributes(infoDomain);
            // Throws ArgumentNullException for a null row. The attributes have already been
            // created by then.
            this.Populate(row);
        }

        #endregion

        #region Methods
                
        /// <summary>
        /// createAttributes
        /// </summary>
        /// <param name="infoDomain"></param>
        private void createAttributes(InformationDomainEnum infoDomain)
        {
			// No change-tracking collection is built over these attributes, so this class has no
			// Changed or UndoChanges.
			circumstanceId = new IntegerAttribute(infoDomain);
            personId = new IntegerAttribute(infoDomain);
        }

        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="row"></param>
        private void Populate(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
			SqlBinding.BindAttribute(row, "exceptional_circumstance_id", this.circumstanceId);
            SqlBinding.BindAttribute(row, "person_id", this.personId);
        }
        #endregion

        #region Properties

        /// <summary>
        /// ExceptionalCircumstanceID
        /// </summary>
        public int ExceptionalCircumstanceID
        {
            get
            {
                return circumstanceId.Value;
            }
            set
            {
                // Setters write straight into the attribute, so values bound from the row can be
                // overwritten after construction.
                circumstanceId.Value = value;
            }
        }

        /// <summary>
        /// PersonID
        /// </summary>
        public int PersonID
        {
            get
            {
                return personId.Value;
            }
            set
            {
                personId.Value = value;
            }
        }
        #endregion
     
    }
}
