using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for AchievementClass.
    /// </summary>
    public class AchievementClass : IIDCodeDescriptionEntity
    {
        #region Attributes

        private IntegerAttribute m_Class_Id =
            new IntegerAttribute(InformationDomainEnum.AbstractCollection);

        private StringAttribute m_Code =
            new StringAttribute(true, InformationDomainEnum.AbstractCollection);

        private StringAttribute m_Description =
            new StringAttribute(true, InformationDomainEnum.AbstractCollection);

        public StringAttribute CodeAttribute
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }

        public StringAttribute DescriptionAttribute
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        public IntegerAttribute IDAttribute
        {
            get
            {
                return m_Class_Id;
            }
            set
            {
                m_Class_Id = value;
            }
        }

        #endregion

        /// <summary>
        /// Creates an empty entry. No attributes are bound.
        /// </summary>
        public AchievementClass()
        {
        }

        /// <summary>
        /// Creates a new AchievementClass, populated from the data row.
        /// </summary>
        /// <param name="row">The datarow providing the class data.</param>
        public AchievementClass(DataRow row)
        {
            populate(row);
        }


        #region Private Methods


        /// <summary>
        /// Populates the class data from the row in the database.
        /// </summary>
        /// <param name="dataRow">The datarow that has the attribute binding.</param>
        private void populate(DataRow dataRow)
        {
            SqlBinding.BindAttribute(dataRow, "class_id", m_Class_Id);
            SqlBinding.BindAttribute(dataRow, "code", m_Code);
            SqlBinding.BindAttribute(dataRow, "description", m_Description);
        }

        #endregion

        #region Public Properties

        public string Code
        {
            get
            {
                return m_Code.Value;
            }
        }

        /// <summary>
        /// The setter does nothing, so assigning a description has no effect.
        /// </summary>
        public string Description
        {
            get
            {
                return m_Description.Value;
            }
            set
            {

            }
        }

        public int ID
        {
            get
            {
                return m_Class_Id.Value;
            }
        }

        #endregion

        /// <summary>
        /// Overrides ToString, returns the description field, useful for combo boxes.
        /// </summary>
        /// <returns>string representation of the Achievement class.</returns>
        public override string ToString()
        {
            return Description;
        }
    }
}
