/*
 * Holds the registration organisation setting, read from the first row of a DataTable into a
 * single string attribute. It supports validation and change tracking (Changed, ClearChangeFlags,
 * UndoChanges) on that one attribute. Only the two-letter values "LL", "LR", "RL" and "RR" are
 * valid.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class ATWSetupRegistrationOrganisation : IValidateable
    {
        public ATWSetupRegistrationOrganisation(DataTable dtSetupRO, InformationDomainEnum informationDomain)
        {
            // Must be set before createAttributes, which reads it.
            m_InformationDomain = informationDomain;
            this.createAttributes();
            // Only the first row is read. An empty table makes Rows[0] throw, and a null table
            // fails before Populate is reached.
            this.Populate(dtSetupRO.Rows[0]);
        }

        private void createAttributes()
        {
            m_RegistrationOrganisation = new StringAttribute(m_InformationDomain);
        }

        private void Populate(DataRow row)
		{
			if (null == row)
			{
				throw new ArgumentNullException("row");
			}

            SqlBinding.BindAttribute(row, "RegistrationOrganisation", m_RegistrationOrganisation);
        }

        public StringAttribute RegistrationOrganisationAttribute
        {
            get
            {
                return m_RegistrationOrganisation;
            }
        }

        public string RegistrationOrganisation
        {
            get
            {
                return m_RegistrationOrganisation.Value;
            }
            set
            {
                m_RegistrationOrganisation.Value = value;
            }
        }

        public virtual void ClearChangeFlags()
        {
			m_RegistrationOrganisation.ClearChangeFlag();

        }

        public virtual void UndoChanges()
        {
			m_RegistrationOrganisation.UndoChanges();
			
        }

        /// <summary>
        /// With a single attribute, this equals that attribute's Changed result.
        /// </summary>
        public bool Changed()
        {
            bool Changed = false;

			Changed = Changed || m_RegistrationOrganisation.Changed();

            return Changed;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "ll" is invalid. A null value also falls
        /// to the default case and returns false.
        /// </summary>
        public bool Valid()
        {
            bool Valid = false;

            switch (m_RegistrationOrganisation.Value)
            {
                case "LL":
                    Valid = true;
                    break;
                case "LR":
                    Valid = true;
                    break;
                case "RL":
                    Valid = true;
                    break;
                case "RR":
                    Valid = true;
                    break;
                default:
                    Valid = false;
                    break;
            }

            return Valid;
        }

        private InformationDomainEnum m_InformationDomain;

        private StringAttribute m_RegistrationOrganisation;
    }
}
