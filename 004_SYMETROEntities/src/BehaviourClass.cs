/*
 * Lookup entity for a class, read from the class_id, code and description columns of a row; the
 * parameterless constructor leaves all three attributes unbound. ToString returns the description,
 * so list controls show it.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for BehaviourClass.
	/// </summary>
	public class BehaviourClass : IIDCodeDescriptionEntity
	{
        private IntegerAttribute m_Class_Id = new IntegerAttribute(InformationDomainEnum.read);
        private StringAttribute m_Code = new StringAttribute(true, InformationDomainEnum.read);
        private StringAttribute m_Description = new StringAttribute(true, InformationDomainEnum.read);

        #region Construction

        public BehaviourClass()
		{

		}

        public BehaviourClass(DataRow row)
		{
			populate(row);
		}
        /// <summary>
        /// Binds by fixed column names. The method is private, so only the row constructor calls
        /// it.
        /// </summary>
        private void populate(DataRow dataRow)
        {
            SqlBinding.BindAttribute(dataRow, "class_id", this.m_Class_Id);
            SqlBinding.BindAttribute(dataRow, "code", this.m_Code);
            SqlBinding.BindAttribute(dataRow, "description", this.m_Description);
        }

        public StringAttribute CodeAttribute
        {
            get { return m_Code; }
            // The attribute setters replace the whole attribute object, so Code, ID and
            // Description then read from the new one.
            set { m_Code = value; }
        }

        /// <summary>
        /// Description attribute
        /// </summary>
        public StringAttribute DescriptionAttribute
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        public IntegerAttribute IDAttribute
        {
            get { return m_Class_Id; }
            set { m_Class_Id = value; }
        }

        /// <summary>
        /// Class code value.
        /// </summary>
        public string Code
        {
            get { return m_Code.Value; }
        }

        /// <summary>
        /// Class Id value.
        /// </summary>
        public int ID
        {
            get { return m_Class_Id.Value; }
        }

        /// <summary>
        /// Class description value.
        /// </summary>
        public string Description
        {
            get { return m_Description.Value; }
            // Assignments are discarded. The description changes only through
            // DescriptionAttribute.
            set { }
        }
        #endregion Construction

     
        #region Methods

        /// <summary>
        /// Lets list and combo controls display the description.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
        #endregion Methods

	}
}
