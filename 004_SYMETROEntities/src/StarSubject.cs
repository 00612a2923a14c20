using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for StarSubject.
    /// </summary>
    public class StarSubject : IIDEntity
    {
        #region Fields
        private EntityStatusEnum status = EntityStatusEnum.Unchanged;
        private ValidationErrors errors = new ValidationErrors();

        private IntegerAttribute subjectID =
            new IntegerAttribute(InformationDomainEnum.SchoolEntity);

        private IntegerAttribute templateID =
            new IntegerAttribute(InformationDomainEnum.SchoolEntity);

        private StringAttribute subjectDescription =
            new StringAttribute(InformationDomainEnum.SchoolEntity);
        #endregion

        #region Properties
        public EntityStatusEnum Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public ValidationErrors Errors
        {
            get
            {
                return this.errors;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The status starts as Unchanged. A caller such as StarSubjects.Add sets New when one is
        /// needed.
        /// </summary>
        public StarSubject()
        {
            this.initialiseAttributes();
        }

        public StarSubject(DataRow row)
            : this()
        {
            this.Populate(row);
        }

        #endregion

        #region Methods

        private void initialiseAttributes()
        {
            this.status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// The change flags are cleared after binding, which also resets the status to Unchanged,
        /// so loaded values do not count as edits.
        /// </summary>
        public void Populate(DataRow row)
        {
            SqlBinding.BindAttribute(row, "template_id", this.templateID);
            SqlBinding.BindAttribute(row, "subject_id", this.subjectID);
			SqlBinding.BindAttribute(row, "subject_description", subjectDescription );
			
            this.ClearChangeFlags();
        }

        public IntegerAttribute TemplateIDAttribute
        {
            get
            {
                return this.templateID;
            }
        }

        public IntegerAttribute SubjectIDAttribute
        {
            get
            {
                return this.subjectID;
            }
        }

        public StringAttribute SubjectDescriptionAttribute
        {
            get
            {
                return this.subjectDescription;
            }
        }

        public int TemplateID
        {
            get
            {
                return this.templateID.Value;
            }
            set
            {
                this.templateID.Value = value;
            }
        }

        public int SubjectID
        {
            get
            {
                return this.subjectID.Value;
            }
            set
            {
                this.subjectID.Value = value;
            }
        }

        public string SubjectDescription
        {
            get
            {
                return this.subjectDescription.Value;
            }
            set
            {
                this.subjectDescription.Value = value;
            }
        }

        /// <summary>
        /// Copies the data from the given entity into this instance.
        /// Assignments should be used when the operation is going to change the data
        /// in the instance used to perform the operation.
        /// </summary>
        /// <param name="subject">The subject to copy from.</param>
        public void Clone(StarSubject subject)
        {
            if (subject != null)
            {
                this.subjectID.Value = subject.subjectID.Value;
                this.subjectDescription.Value = subject.subjectDescription.Value;
                this.templateID.Value = subject.templateID.Value;
                status = EntityStatusEnum.New;
            }
        }

        /// <summary>
        /// 'Turn off' all change flags for the entity
        /// </summary>
        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
            this.status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// Returns true if the entity has changed, from its original state.
        /// </summary>
        public bool Changed()
        {
            return AbstractAttribute.Changed(this) || (this.status !=
                               EntityStatusEnum.Unchanged);
        }

        /// <summary>
        /// Validate the entity, each attribute is checked for validity.
        /// </summary>
        /// <returns> true if all attributes are valid. </returns>
        public bool Valid()
        {
            errors.Clear();

            // Deleted subjects are not validated, so a record that is about to be removed cannot
            // block a save.
            if (this.status != EntityStatusEnum.Deleted)
            {
                AbstractAttribute.Valid(this, errors);
            }

            return (errors.Count == 0);
        }

        /// <summary>
        /// Causes all attributes to discard all changes and revert to the
        /// values of the original value (contained within the 'read only' section of
        /// the attributes). Sets the status of the entity to 'Unchanged'.
        /// </summary>
        public void UndoChanges()
        {
            AbstractAttribute.UndoChanges(this);
            this.status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// Writes the row whatever its status, unlike BuildSaveXML. The 3 slots must match
        /// GetSaveXMLColumnNames.
        /// </summary>
        public void GetXML(DatabaseXMLParameter xmlParam)
        {
            object[] paramValues = new object[3];
            paramValues[0] = subjectID;
            paramValues[1] = templateID;
            paramValues[2] = (int)status;
            xmlParam.AppendData(paramValues);
        }

        /// <summary>
        /// builds the XML string used to save the details of a single subject
        /// </summary>
        /// <param name="xmlParam">The parameter the data is appended to.</param>
        public void BuildSaveXML(DatabaseXMLParameter xmlParam)
        {

            // Unchanged subjects that have no edits write nothing.
            if ((Changed()) || status != EntityStatusEnum.Unchanged)
            {

                // A subject that was edited but still reads Unchanged is promoted to Updated, so
                // the database treats it as an update.
                if (status == EntityStatusEnum.Unchanged)
                {
                    status = EntityStatusEnum.Updated;
                }

                object[] paramValues = new object[3];

                // Set the keys (non-nullable fields) in the parameter array

                paramValues[0] = subjectID;
                paramValues[1] = templateID;

                // status must be the last parameter in the parameter array
                paramValues[2] = (int)status;

                xmlParam.AppendData(paramValues);
            }

        }

        /// <summary>
        /// get the save xml column names
        /// NOTE MUST be in the same order as the columns passed to the database
        /// </summary>
        static public string[] GetSaveXMLColumnNames()
        {
            // The order must match the arrays in GetXML and BuildSaveXML, with status last.
            string[] xmlColumnNames = 
                                    { 
                "subject_id", "template_id", "status" };

            return xmlColumnNames;
        }

        /// <summary>
        /// Override ToString to return the Description.
        /// </summary>
        public override string ToString()
        {
            return this.subjectDescription.Value;
        }

        #endregion

        #region IIDEntity Members

        public int ID
        {
            get
            {
                return this.subjectID.Value;
            }
            // The setter does nothing, so assigning an id has no effect.
            set
            {
            }
        }

        public string Description
        {
            get
            {
                return this.ToString();
            }
        }

        #endregion
    }
}
