namespace SYMETRO.Entities
{
    using System.Data;

    /// <summary>
    /// This Entity contains the details of an academic year.
    /// </summary>
    public class AcademicYear : IIDCodeDescriptionEntity
    {
        [DataDictionary("")]
        private IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.Unknown);

        [DataDictionary("")]
        private StringAttribute code = new StringAttribute(0, 100, InformationDomainEnum.Unknown);

        [DataDictionary("")]
        private StringAttribute description = new StringAttribute(0, 200, InformationDomainEnum.Unknown);

        private BoolAttribute current = new BoolAttribute(InformationDomainEnum.Unknown);

        #region constructors
        /// <summary>
        /// Leaves every attribute unset until one of the Populate methods runs.
        /// </summary>
        public AcademicYear()
        {
        }

        private AcademicYear(int iD, string code, string description, bool current)
        {
            this.Populate(description, iD, current);
        }

        /// <summary>
        /// Code is always the ID as text, so id 42 gives Code "42". This matches the row Populate,
        /// which binds both from the same column.
        /// </summary>
        public void Populate(string des, int id, bool current)
        {
            this.IDAttribute.Value = id;
            this.CodeAttribute.Value = id.ToString();
            this.DescriptionAttribute.Value = des;
            this.CurrentAttribute.Value = current;
        }

        public AcademicYear(DataRow dataRow)
        {
            this.Populate(dataRow);
        }

        public void Populate(DataRow dataRow)
        {
            // ID and Code both come from event_instance_id, so Code holds the ID as text rather
            // than a separate code value.
            SqlBinding.BindAttribute(dataRow, "event_instance_id", iD);
            SqlBinding.BindAttribute(dataRow, "description", description);
            SqlBinding.BindAttribute(dataRow, "event_instance_id", code);
            SqlBinding.BindAttribute(dataRow, "current", current);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the ID of the entity.
        /// </summary>
        public int ID
        {
            get { return this.iD.Value; }
            set { this.iD.Value = value; }
        }

        /// <summary>
        /// Returns the Code of the entity.
        /// </summary>
        public string Code
        {
            get { return this.code.Value; }
            set { this.code.Value = value; }
        }

        /// <summary>
        /// Returns the Description of the entity.
        /// </summary>
        public string Description
        {
            get { return this.description.Value; }
            set { this.description.Value = value; }
        }

        /// <summary>
        /// Returns the current boolean of the entity.
        /// </summary>
        public bool Current
        {
            get { return this.current.Value; }
            set { this.current.Value = value; }
        }

        /// <summary>
        /// Returns the IDAttribute of the entity.
        /// </summary>
        public IntegerAttribute IDAttribute
        {
            get { return this.iD; }
        }

        /// <summary>
        /// Returns the CodeAttribute of the entity.
        /// </summary>
        public StringAttribute CodeAttribute
        {
            get { return this.code; }
        }

        /// <summary>
        /// Returns the DescriptionAttribute of the entity.
        /// </summary>
        public StringAttribute DescriptionAttribute
        {
            get { return this.description; }
        }

        /// <summary>
        /// Returns the CurrentAttribute of the entity.
        /// </summary>
        public BoolAttribute CurrentAttribute
        {
            get { return this.current; }
        }
        #endregion

        /// <summary>
        /// Wherever the object is shown as text, the description appears.
        /// </summary>
        public override string ToString()
        {
            return this.description.Value;
        }
    }
}
