using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for BehaviourIntervention.
	/// </summary>
	public class BehaviourIntervention : IValidateable
	{
		#region Fields
		// used when creating a new entity
		private static int m_lastNewID;
		// primary key
		private IntegerAttribute m_InterventionId = new IntegerAttribute(InformationDomainEnum.BehaviourEntity);
		// attributes
		private DateAttribute    m_Date			 = new DateAttribute(Cache.DBMinDate,
																			 Cache.DBMaxDate,
																			 InformationDomainEnum.BehaviourEntity);
		private EntityAttribute  m_Time			 = new EntityAttribute(InformationDomainEnum.BehaviourEntity,
																			new AbstractCollectionReference(BehaviourCache.GetBehaviourTimes), false);
		private EntityAttribute m_InterventionType  = new EntityAttribute(InformationDomainEnum.BehaviourEntity,
																			new AbstractCollectionReference(BehaviourCache.GetInterventionTypes), false);
		private StringAttribute m_Comments		     = new StringAttribute (0, 500, InformationDomainEnum.BehaviourEntity);		
		private IntegerAttribute m_StudentID		 = new IntegerAttribute(InformationDomainEnum.BehaviourEntity);
		// person summary attribute
		private PersonSummary recorded_By = new PersonSummary();		
		// attributes
		protected DateAttribute recordedOn = new DateAttribute(InformationDomainEnum.BehaviourEntity);				

		// containers
		protected AttributesCollection attributes;
		// other entities
		public EntityStatusEnum Status = EntityStatusEnum.Unchanged;
		// validation errors
		public ValidationErrors ValidationErrors = new ValidationErrors();


		/// <summary>
		/// Each read of this property decrements the shared counter, so new entities get ids -1,
		/// -2, -3 and so on, which cannot clash with positive database keys. The counter is static
		/// and not locked, so it is shared by every instance in the process.
		/// </summary>
		private static int nextNewID
		{
			get
			{
				return --m_lastNewID;
			}
		}
		#endregion

		#region Properties
		#region Access to Attribute Collection
		public AttributesCollection Attributes
		{
			get{return attributes;}
		}
		#endregion
		#region AbstractAttribute references
       public EntityAttribute InterventionTypeAttribute 
        {
				get { return m_InterventionType;}
                set { m_InterventionType=value;}
		}
		public IntegerAttribute StudentIDAttribute 
		{
			get { return m_StudentID;}
		}

		public DateAttribute InterventionDateAttribute 
		{
			get { return m_Date;}
		}

        public EntityAttribute InterventionTimeAttribute 
        {
				get { return m_Time;}
                set { m_Time=value;}
		}

		public StringAttribute CommentsAttribute
		{
			get { return m_Comments;}
		}		

		public PersonSummary RecordedByAttribute
		{
			get { return recorded_By; }
		}

		public DateAttribute RecordedOnAttribute
		{
			get { return recordedOn;}
		}
		#endregion
		#region Values
		public Int32 InterventionID
		{
			get{return m_InterventionId.Value;}
		}

		public DateTime InterventionDate
		{
			get{return m_Date.Value;}
			set{m_Date.Value = value;}
		}

		public string Comments
		{
			get{return m_Comments.Value;}
			set{m_Comments.Value = value;}
		}
		
		public Int32 StudentID
		{
			get{return m_StudentID.Value;}
			set{m_StudentID.Value = value;}
		}

		public PersonSummary RecordedBy
		{
			get{return recorded_By;}
			set{recorded_By = value;}
		}

		public DateTime RecordedDate
		{
			get{return recordedOn.Value;}
			set{recordedOn.Value = value;}
		}
		#endregion
		#endregion

		#region Constructors
		
		/// <summary>
		/// Builds a new intervention for the given pupil, with defaults from initialiseAttributes:
		/// status New, a negative id, recorded by the current user, recorded today.
		/// </summary>
		public BehaviourIntervention( int studentID)
		{
			initialiseAttributes();
			
			m_StudentID.Value = studentID;
		}

		/// <summary>
		/// Copies another intervention. Its status comes across too, so a copy of an Updated entity
		/// stays Updated rather than New.
		/// </summary>
		public BehaviourIntervention (BehaviourIntervention intervention)
		{
			initialiseAttributes();
			
			Assign( intervention);
		}

		/// <summary>
		/// Loads a stored row. Status is reset to Unchanged and the change flags are cleared after
		/// binding, so the values just read from the database do not count as edits.
		/// </summary>
		public BehaviourIntervention (DataRow dataRow)
		{
			initialiseAttributes();

			// This overwrites the negative id that initialiseAttributes set, which happens before
			// binding.
			SqlBinding.BindAttribute( dataRow, "intervention_id", m_InterventionId );
			SqlBinding.BindAttribute( dataRow, "student_id", m_StudentID );
			SqlBinding.BindAttribute( dataRow, "intervention_date", m_Date );
			SqlBinding.BindAttribute( dataRow, "intervention_time", m_Time );
			SqlBinding.BindAttribute( dataRow, "intervention_type_id", m_InterventionType );
			SqlBinding.BindAttribute( dataRow, "comments", m_Comments );
			SqlBinding.BindAttribute( dataRow, "recorded_on", recordedOn );

			populateInterventionRecordingPersonSummary( dataRow );

			Status = EntityStatusEnum.Unchanged;
			this.ClearChangeFlags();
		}
		
		/// <summary>
		/// Replaces the default recorder (the current user) with the staff columns from the row. A
		/// row without staff details therefore leaves a fresh, empty PersonSummary.
		/// </summary>
		private void populateInterventionRecordingPersonSummary( DataRow dataRow)
		{
			recorded_By = new PersonSummary();
            SqlBinding.BindAttribute(dataRow, "staff_id", recorded_By.PersonIDAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_surname", recorded_By.SurnameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_forename", recorded_By.ForenameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_midname", recorded_By.MiddleNameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_chosen_forename", recorded_By.ChosenNameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_legal_surname", recorded_By.LegalSurnameAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_title_id", recorded_By.TitleAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_gender", recorded_By.GenderAttribute);
            SqlBinding.BindAttribute(dataRow, "staff_aggregate_role", recorded_By.RoleAttribute);
        }

        /// <summary>
        /// Runs first in every constructor. The date is required and capped at the end of the
        /// current academic year. The recorder defaults to the logged-in user and the recorded-on
        /// date to today.
        /// </summary>
        private void initialiseAttributes()
		{
			attributes = new AttributesCollection(this);
			// default the new identifier
			m_InterventionId.Value = nextNewID;
			m_Date.Required = true;		
			// The upper bound is read once, when the entity is built. If the academic year changes
			// in the cache later, entities that already exist keep the old limit.
			m_Date.MaxValue = StudentCache.CurrentAcademicYear.EndDate;
			m_Date.MinValue = Cache.DBMinDate;
			m_InterventionType.Required = true;		
			Status = EntityStatusEnum.New;
			// default the person summary attributes from the currently logged in user			
			recorded_By.Assign(BehaviourCache.CurrentUserPersonSummary);						
			// default recordedOn to system date (today's date)
			recordedOn.Value = DateTime.Today.Date;
			// add additional validation rule for recorded on
			recordedOn.ValidationDelegate += new Valid(checkInterventionRecordedDate);
		}
		#endregion
		#region Methods
		/// <summary>
		/// provide view controls with a means of indicating to an entity whether it is viewable only
		/// </summary>
		public virtual void SetReadOnly()
		{
			foreach(AbstractAttribute attrib in attributes)
			{
				attrib.ReadOnly = true;
			}
		}

		#region Assign
		/// <summary>
		/// Copies values and IsNull flags field by field. For the date, time and recorded-on fields
		/// the value is set before IsNull, so a null source stays null after the copy. The change
		/// flags are cleared at the end, so the copied values do not count as changes.
		/// </summary>
		public void Assign( BehaviourIntervention intervention)
		{
			m_StudentID.IsNull = intervention.m_StudentID.IsNull; 
			m_StudentID.Value = intervention.m_StudentID.Value;
            m_Date.Value = intervention.InterventionDate;
            m_Date.IsNull = intervention.m_Date.IsNull;
            m_Time.Assign(intervention.InterventionTimeAttribute);
            m_Time.IsNull = intervention.m_Time.IsNull;
            m_InterventionType.Assign(intervention.InterventionTypeAttribute);
            m_Comments.Value = intervention.m_Comments.Value;
            m_Comments.IsNull = intervention.m_Comments.IsNull;
            recordedOn.Value = intervention.RecordedDate;
            recordedOn.IsNull = intervention.recordedOn.IsNull;
            // This shares the source's PersonSummary instance rather than copying it, so later
            // edits to it are seen by both entities.
            recorded_By = intervention.RecordedBy;
            Status = intervention.Status;
            ClearChangeFlags();
        }
        #endregion

        private string attributeDisplayName(AbstractAttribute attribute, object owner)
		{
			// default the attribute description as the display name
			string displayName = attribute.Description;
			if ( string.Empty == displayName )
			{
				// get the attribute name from the attribute collection
				AttributesCollection attribs = new AttributesCollection( owner);
				displayName = attribs.GetName(attribute);
			}
			return displayName;
		}

		/// <summary>
		/// Extra validation for recorded-on. A null value fails, and so does any date after today.
		/// For example, if today is the 10th, a value of the 11th is rejected.
		/// </summary>
		private bool checkInterventionRecordedDate()
		{
			bool validDate = true;

			if ( !recordedOn.IsNull )
			{
				// check a future date has not been entered
				if ( recordedOn.Value > DateTime.Today )
				{
					recordedOn.ValidationFailureDescription = "Recorded on cannot be later than the System date";
					validDate = false;
				}
			}
			else
			{
				recordedOn.ValidationFailureDescription = "Recorded on is required";
				validDate = false;
			}

			return validDate;
		}

		public bool Valid()
		{
			ValidationErrors.Clear();

			// delegate the specific required validation process to the attribute class
			AbstractAttribute.Valid(this, ValidationErrors);
			
			return (ValidationErrors.Count == 0) ; 
		}

		/// <summary>
		/// Reports whether anything was edited. As a side effect it moves an Unchanged entity to
		/// Updated. New and Deleted entities keep their status.
		/// </summary>
		public bool Changed()
		{
			// determine the outcome of each attribute at run-time
			bool attributeChanged = false;

			foreach(AbstractAttribute attrib in attributes)
			{
				attributeChanged = attrib.Changed();
				if ( attributeChanged )
				{
					break;
				}
			}
			// changes if any of the new attributes have been changed
			bool isChanged = attributeChanged || 
							 Status   != EntityStatusEnum.Unchanged || 
							 m_Date.Changed() || 
							 m_Time.Changed() || 
							 m_InterventionType.Changed() || 
							 m_Comments.Changed();

			if ( isChanged 
				 && Status != EntityStatusEnum.New
				 && Status != EntityStatusEnum.Deleted
				 )
			{
				Status = EntityStatusEnum.Updated;
			}

			return isChanged;		
		}

		public void ClearChangeFlags()
		{
			foreach(AbstractAttribute attrib in attributes)
			{
				attrib.ClearChangeFlag();
			}
		}
		#region BuildInterventionSaveXML
		/// <summary>
		/// Appends one row of 9 values. The positions must match GetSaveXMLColumnNames. A Deleted
		/// entity sends only its id and status; slots 1 to 7 stay null.
		/// </summary>
		public void BuildInterventionSaveXML( DatabaseXMLParameter xmlParameter)
		{
			object[] paramValues = new object[9];
			// Set the keys (non-nullable fields) in the parameter array
			paramValues[0] = m_InterventionId;						// update for INT index

			if ( Status != EntityStatusEnum.Deleted )
			{
				paramValues[1] = m_InterventionType;				// update for SMALLINT index
				paramValues[2] = m_StudentID;						// update for INT index				
				paramValues[3] = m_Date.Value; 	
				if ( null != m_Time && null != m_Time.Value)
					paramValues[4] = m_Time.Value.ID;				// update for SMALLINT Index
				paramValues[5] = m_Comments;						// update for VARCHAR with RETURNS NULL ON NULL INPUT set
				// A PersonID of zero or less means there is no recorder, so DBNull is sent in its
				// place.
				if ( 0 < recorded_By.PersonID)
				{	// record has come from the database and has recorded by details
					paramValues[6] = recorded_By.PersonID;		    // update for INT with PEOPLE index
				}
				else
				{	
					paramValues[6] = DBNull.Value;				    // don't update this property
				}
				paramValues[7] = recordedOn;
			}
			// status must be the last parameter in the parameter array
			paramValues[8] = (int) Status;
			xmlParameter.AppendData(paramValues);
		}
		#endregion
		
		/// <summary>
		/// get the save xml column names
		/// NOTE MUST be in the same order as the columns passed to the database
		/// </summary>
		public static string[] GetSaveXMLColumnNames()
		{
			// The order and count (9) must match the array built in BuildInterventionSaveXML.
			string[] xmlColumnNames = {"intervention_id","intervention_type_id","student_id","intervention_date",
										"intervention_time","comments","recorded_by_person_id",
                                        "recorded_on","status"};

			return xmlColumnNames;
		}
		#endregion

	}
}
