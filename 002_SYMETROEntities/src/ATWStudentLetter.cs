/*
 * Represents one attendance letter recorded against a student, loaded from a database row into
 * typed attribute objects that carry their own validation rules. The constructor creates every
 * attribute and then binds the row into them, so the name fields are filled before the stored
 * display name is worked out from them. Callers read or write either the attribute objects or
 * their plain values, call Valid to collect validation errors, and use the document-linking
 * members to create documents tied to both the student's person record and this letter.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class ATWStudentLetter : IDocumentLinkedEntity 
	{
        private IntegerAttribute studentLetterId;
        private IntegerAttribute personId;
        private IntegerAttribute baseGroupId;
        /// <summary>
        /// surname and forename hold the preferred names, bound from the chosen_surname and
        /// chosen_forename columns; the legal names come from the plain surname and forename
        /// columns.
        /// </summary>
        private StringAttribute surname;
        private StringAttribute forename;
        private StringAttribute legalSurname;
        private StringAttribute legalForename;
        /// <summary>
        /// Holds the display name computed once during Populate; the DisplayName property
        /// recomputes on every read, so the two can differ if the setup flags change after loading.
        /// </summary>
        private StringAttribute displayName;
        private StringAttribute regGroup;
        private StringAttribute letterName;
        private StringAttribute notes;
        private DateTimeAttribute dateCreated;
        /// <summary>
        /// Not read from the row in Populate, so it keeps the value the attribute was constructed
        /// with until it is set through AttachLetter.
        /// </summary>
        private BoolAttribute attachLetter;

	    public ValidationErrors Errors
		{
			get { return errors; }
		}

		private AttributesCollection attributes = new AttributesCollection();
		/// <summary>
		/// Filled by Valid and exposed through Errors; the same instance is kept for the object's
		/// lifetime.
		/// </summary>
		private ValidationErrors errors = new ValidationErrors();

        /// <summary>
        /// Starts empty and is only handed out by the Documents property; nothing in this class
        /// adds to it.
        /// </summary>
        private Documents documents = new Documents();

		public ATWStudentLetter(DataRow row, InformationDomainEnum infoDomain)
		{
			
			// Attributes must exist before Populate, because binding writes into these attribute
			// objects; swapping the two calls would bind into null fields.
			createAttributes(infoDomain);		
			Populate(row);
		}

		/// <summary>
		/// Function to create the attributes for the class
		/// </summary>
		private void createAttributes(InformationDomainEnum infoDomain)
		{
			studentLetterId = new IntegerAttribute(infoDomain);
			personId = new IntegerAttribute(infoDomain);
            baseGroupId = new IntegerAttribute(infoDomain);
            surname = new StringAttribute(1, 60, infoDomain);
            forename = new StringAttribute(0, 60, infoDomain);
            legalSurname = new StringAttribute(1, 60, infoDomain);
            legalForename = new StringAttribute(1, 60, infoDomain);
		    displayName = new StringAttribute(0, 255, infoDomain);
            regGroup = new StringAttribute(infoDomain);
			letterName = new StringAttribute(0, 200, infoDomain);
			notes = new StringAttribute(infoDomain);
            dateCreated = new DateTimeAttribute(infoDomain);
			attachLetter = new BoolAttribute(infoDomain);
		}


		#region Populate Method

		/// <summary>
		/// Populates this instance with data from the DataRow.
		/// </summary>
		/// <param name="row">Data row.</param>
		private void Populate(DataRow row)
		{
			// A null row throws ArgumentNullException before any binding is done.
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
            // Bind the Data Row
            SqlBinding.BindAttribute(row, "studentLetterId", studentLetterId);
            SqlBinding.BindAttribute(row, "PersonID", personId);
            SqlBinding.BindAttribute(row, "baseGroupID", baseGroupId);
            SqlBinding.BindAttribute(row, "chosen_surname", surname);
            SqlBinding.BindAttribute(row, "chosen_forename", forename);
            SqlBinding.BindAttribute(row, "forename", legalForename);
            SqlBinding.BindAttribute(row, "surname", legalSurname);
		    SqlBinding.BindAttribute(row, "reg", regGroup);
            SqlBinding.BindAttribute(row, "letterName", letterName);
            SqlBinding.BindAttribute(row, "notes", notes);
            SqlBinding.BindAttribute(row, "dateCreated", dateCreated);
            
            // Runs last because DisplayName reads the bound surname and forename attributes; the
            // stored value is a snapshot taken with the setup flags current at load time.
            displayName.Value = this.DisplayName;
           
		}
		#endregion

		#region Attribute Accessor Methods

		public IntegerAttribute StudentLetterIdAttribute
		{
			get { return studentLetterId; }
            set { studentLetterId = value; }
		}

		public IntegerAttribute PersonIdAttribute
		{
			get { return personId; }
            set { personId = value; }
		}

		public IntegerAttribute BaseGroupAttribute
		{
			get { return baseGroupId; }
            set { baseGroupId = value; }
		}

		public StringAttribute LetterNameAttribute
		{
			get { return letterName; }
			set { letterName = value; }
		}

		public StringAttribute NotesAttribute
		{
			get { return notes; }
			set { notes = value; }
		}

        public StringAttribute SurnameAttribute
        {
            get { return surname; }
        }

        public StringAttribute ForenameAttribute
        {
            get { return forename; }
        }

        public StringAttribute LegalSurnameAttribute
        {
            get { return legalSurname; }
        }

        public StringAttribute LegalForenameAttribute
        {
            get { return legalForename; }
        }

        public StringAttribute DisplayNameAttribute
        {
            get { return this.displayName; }
        }

        public StringAttribute RegGroupAttribute
        {
            get { return regGroup; }
        }

        public DateTimeAttribute DateCreatedAttribute
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }

		public BoolAttribute AttachLetterAttribute
		{
			get { return attachLetter; }
			set { attachLetter = value; }
		}



		#endregion

		#region Attribute Value Accessors
		
		public int StudentLetterId
		{
			get { return studentLetterId.Value; }
			set 
			{
				studentLetterId.Value = value;
			}
		}

		public int PersonId
		{
			get { return personId.Value; }
			set 
			{
				personId.Value = value;
			}
		}

		public int BaseGroupId
		{
			get { return baseGroupId.Value; }
			set 
			{
				baseGroupId.Value = value;
			}
		}

		public string LetterName
		{
			get { return letterName.Value; }
			set 
			{
				letterName.Value = value;
			}
		}

		public string Notes
		{
			get { return notes.Value; }
			set 
			{
				notes.Value = value;
			}
		}

        public string Surname
        {
            get { return surname.Value; }
        }

        public string Forename
        {
            get { return forename.Value; }
        }

        public string LegalSurname
        {
            get { return legalSurname.Value; }
        }

        public string LegalForename
        {
            get { return legalForename.Value; }
        }

        /// <summary>
        /// Builds "Surname, Forename" from the preferred names when the cached setup flags allow
        /// it, falling back part by part to the legal name when the preferred part is switched off,
        /// null or empty. Example: ShowPreferredSurname on with surname "Smyth",
        /// ShowPreferredForeName off and legal forename "Jon" gives "Smyth, Jon"; with a null legal
        /// forename the result is just "Smyth", and with both parts empty it is the empty string.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string name = "";
                string s = AttendanceCache.Instance.AtwSetup.ShowPreferredSurname
                               ? this.Surname
                               : string.Empty;
                string f = AttendanceCache.Instance.AtwSetup.ShowPreferredForeName
                               ? this.Forename
                               : string.Empty;
                
                if (s == null || s == string.Empty)
                {
                    s = this.LegalSurname;
                }
                if (f == null || f == string.Empty)
                {
                    f = this.LegalForename;
                }

                // The legal names may themselves be null, so both parts are turned into empty
                // strings before the format is chosen.
                if (s == null)
                {
                    s = string.Empty;
                }
                if (f == null)
                {
                    f = string.Empty;
                }

                // The comma is added only when both parts are non-empty, so a missing part never
                // leaves a stray separator.
                if (s == string.Empty)
                {
                    name = f;
                }
                else if(f == string.Empty)
                {
                    name = s;
                }
                else
                {
                    name = String.Format("{0}, {1}", s, f);
                }
                return name;
            }
        }

		public string RegGroup
		{
			get { return regGroup.Value; }
            
		}

        public DateTime DateCreated
        {
            get { return dateCreated.Value; }
            set
            {
                dateCreated.Value = value;
            }
        }

		public bool AttachLetter
		{
			get { return attachLetter.Value; }
			set 
			{
				attachLetter.Value = value;
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Passes this object and the errors collection to AbstractAttribute.Valid; the result is
		/// true only when errors is empty afterwards.
		/// </summary>
		public bool Valid()
		{
			bool dataItemValid = AbstractAttribute.Valid(this, errors);

			return (errors.Count == 0);
		}
		#endregion


        /// <summary>
        /// Explicit interface member, so the document framework sees StudentLetterId as this
        /// entity's ID.
        /// </summary>
        int IDocumentLinkedEntity.ID
        {
            get { return this.StudentLetterId; }
        }

        public DocumentLinkedEntityType EntityType
        {
            // Looked up from the document-management cache by code on every read rather than
            // stored.
            get { return DocManagementCache.DocumentLinkedEntityTypes.GetEntityType("ATTLETTER"); }
        }

        public Documents Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// Links the new document to two entities, the student's person record by PersonId and this
        /// letter, marks it as new data and gives it the ATTENDANCE document type; the as cast
        /// leaves DocumentType null if the cached item is not a DocumentType.
        /// </summary>
        public Document CreateNewDocument()
        {
            DocumentLinkedEntity studentEntity = new DocumentLinkedEntity(this.PersonId, "PERSON");
            DocumentLinkedEntitys documentEntities = new DocumentLinkedEntitys(studentEntity, this);
            Document document = new Document(documentEntities, InformationDomainEnum.NewData);

            document.DocumentType = DocManagementCache.DocumentTypes.ItemByCode("ATTENDANCE") as DocumentType;

            return document;
        }

        /// <summary>
        /// Same as the parameterless overload except that the person link uses the supplied
        /// studentId instead of this letter's PersonId.
        /// </summary>
        public Document CreateNewDocument(int studentId)
        {
           
            DocumentLinkedEntity studentEntity = new DocumentLinkedEntity(studentId, "PERSON");
            DocumentLinkedEntitys documentEntities = new DocumentLinkedEntitys(studentEntity, this);
            Document document = new Document(documentEntities, InformationDomainEnum.NewData);

            document.DocumentType = DocManagementCache.DocumentTypes.ItemByCode("ATTENDANCE") as DocumentType;

            return document;
        }
    }
}
