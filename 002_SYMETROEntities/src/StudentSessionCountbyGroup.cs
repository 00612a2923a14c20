/*
 * Holds one person's session count and session codes for a base group, either filled in by code or
 * read from a data row. Each value lives in an attribute object created by createAttributes. The
 * plain int and string properties read and write through those same objects, so the Attribute
 * properties and the value properties always agree.
 */
using System;
using System.Data;


namespace SYMETRO.Entities
{
    public class StudentSessionCountbyGroup
    {

        private IntegerAttribute m_GroupId;
        private IntegerAttribute m_PersonId;
        private IntegerAttribute m_SessionCount;
        private StringAttribute m_SessionCodes;

        #region properties

        /// <summary>
        /// Group Id
        /// </summary>
        public int GroupId
        {
            get { return m_GroupId.Value; }
            set { m_GroupId.Value = value; }
        }

        /// <summary>
        /// Person Id
        /// </summary>
        public int PersonId
        {
            get { return m_PersonId.Value; }
            set { m_PersonId.Value = value; }
        }

        ///<summary>
        /// Session Count
        /// </summary>
        public int SessionCount
        {
            get { return m_SessionCount.Value; }
            set { m_SessionCount.Value = value; }
        }
        ///<summary>
        /// Session Codes
        /// </summary>
        public string SessionCodes
        {
            get { return m_SessionCodes.Value; }
            set { m_SessionCodes.Value = value; }
        }
        ///<summary>
        /// Group Id Attribute
        /// </summary>
        public IntegerAttribute GroupIdAttribute { get { return m_GroupId; } }
        ///<summary>
        /// Person Id Attribute
        /// </summary>
        public IntegerAttribute PersonIdAttribute { get { return m_PersonId; } }
        ///<summary>
        /// Session Count Attribute
        /// </summary>
        public IntegerAttribute SessionCountAttribute { get { return m_SessionCount; } }
        ///<summary>
        /// Session Codes Attribute
        /// </summary>
        public StringAttribute SessionCodesAttribute { get { return m_SessionCodes; } }
        #endregion

        /// <summary>
        /// The default domain is the enum's zero value.
        /// </summary>
        public StudentSessionCountbyGroup(InformationDomainEnum informationDomain = default(InformationDomainEnum))
        {
            createAttributes(informationDomain);
        }

        public StudentSessionCountbyGroup(DataRow row, InformationDomainEnum informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            // The attributes must exist before binding, since BindAttribute writes into these
            // objects. The row is read from the person_id, base_group_id, session_count and
            // session_codes columns.
            createAttributes(informationDomain);

            SqlBinding.BindAttribute(row, "person_id", m_PersonId);
            SqlBinding.BindAttribute(row, "base_group_id", m_GroupId);
            SqlBinding.BindAttribute(row, "session_count", m_SessionCount);
            SqlBinding.BindAttribute(row, "session_codes", m_SessionCodes);
        }

        private void createAttributes(InformationDomainEnum informationDomain)
        {
            // Person and group IDs are built with bounds 0 and int.MaxValue, while the session
            // count spans the full int range.
            m_PersonId = new IntegerAttribute(0, int.MaxValue, informationDomain);
            m_GroupId = new IntegerAttribute(0, int.MaxValue, informationDomain);
            m_SessionCount = new IntegerAttribute(int.MinValue, int.MaxValue, informationDomain);
            m_SessionCodes = new StringAttribute(informationDomain);
        }
    }
}
