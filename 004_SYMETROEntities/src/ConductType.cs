/*
 * Represents conduct-type links and a collection of them loaded from a DataTable. Each link
 * carries an entity ID, an ID, points and a link status. Change detection combines attribute flags
 * with that status. GetSaveXMLContent writes only links where either shows a change, using the
 * three columns from GetBehaviourtypeLinkXMLColumnNames. Collection validation runs the per-link
 * checks in order and stops at the first invalid link.
 */
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class ConductType
	{
		#region Fields

        private AttributesCollection m_Attributes;
        private IntegerAttribute m_Id = new IntegerAttribute((InformationDomainEnum)0);
        private IntegerAttribute m_EntityId = new IntegerAttribute((InformationDomainEnum)0);
        private IntegerAttribute m_Points = new IntegerAttribute((InformationDomainEnum)0);
        /// <summary>
        /// The behaviour type lookups are not bound from rows; only the properties and Assign set
        /// them.
        /// </summary>
        private ExtendedDataLookup m_NegBehaviourType;
        private ExtendedDataLookup m_PosBehaviourType;
        private ConductTypeLinkStatus m_Status = ConductTypeLinkStatus.Unchanged;
        public ValidationErrors ValidationErrors = new ValidationErrors();

		#endregion
		
		#region Constructors

		public ConductType()
		{
			this.initialiseAttributes();
		}

        public ConductType(DataRow row)
		{
            this.initialiseAttributes();
            
            SqlBinding.BindAttribute(row, "entity_id", m_EntityId);
            SqlBinding.BindAttribute(row, "id", m_Id);
            SqlBinding.BindAttribute(row, "points", m_Points);
            // Cleared after binding so a loaded link reports Changed false.
            ClearChangeFlag();
		}

		public ConductType(ConductType copy)
		{
            this.initialiseAttributes();
                   
            this.m_NegBehaviourType = new ExtendedDataLookup();
            this.m_PosBehaviourType = new ExtendedDataLookup();
            
            // Assign replaces the lookups just created with copy's references, so both links end
            // up sharing the same lookup objects.
            this.Assign(copy);
		}

		#endregion

        #region Properties

        public ConductTypeLinkStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public IntegerAttribute IdAttribute
        {
            get { return m_Id; }
        }

        public IntegerAttribute EntityIdAttribute
        {
            get { return m_EntityId; }
        }

        public IntegerAttribute PointsAttribute
        {
            get { return m_Points; }
        }

        public AttributesCollection Attributes
        {
            get { return m_Attributes; }
        }

        #endregion

        #region Public Properties

        public int ID
        {
            get { return m_Id.Value; }
            set { m_Id.Value = value; }
        }

        public int EntityId
        {
            get { return m_EntityId.Value; }
            set { m_EntityId.Value = value; }
        }
                
        public int Points
        {
            get { return m_Points.Value; }
            set { m_Points.Value = value; }
        }

        public ExtendedDataLookup NegativeBehaviourtype
        {
            get { return m_NegBehaviourType; }
            set { m_NegBehaviourType = value; }
        }

        public ExtendedDataLookup PositiveBehaviourtype
        {
            get { return m_PosBehaviourType; }
            set { m_PosBehaviourType = value; }
        }

        #endregion

        #region Methods

        public void ClearChangeFlag()
		{
            AbstractAttribute.ClearChangeFlags(this);
		}

		public bool Valid()
		{
            // The same ValidationErrors object is cleared and reused, so callers' references stay
            // current. The result is true only when nothing was recorded.
            ValidationErrors.Clear();
            AbstractAttribute.Valid(this, ValidationErrors);
            return ValidationErrors.Count == 0;
		}

		public bool Changed()
		{
            // Attribute flags only; ConductTypes checks the status separately.
            return AbstractAttribute.Changed(this);
		}

        private void initialiseAttributes()
        {
            m_Attributes = new AttributesCollection(this);
        }

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}

        public void Assign(ConductType copy)
        {
            this.ID = copy.ID;
            this.EntityId = copy.EntityId;
            this.Points = copy.Points;
            this.PositiveBehaviourtype = copy.PositiveBehaviourtype;
            this.NegativeBehaviourtype = copy.NegativeBehaviourtype;
            // Status is copied too, so a copy of a new or changed link is still written on save.
            this.Status = copy.Status;
        }

        public void GenerateBehaviourTypeLinkXML
            (
            DatabaseXMLParameter xmlParameter
            )
        {
            // Three values in the order of GetBehaviourtypeLinkXMLColumnNames, with status cast to
            // int; points are not written.
            xmlParameter.AppendData
                (
                this.m_EntityId,
                this.m_Id,
                (int)this.m_Status
                );
        }

        public static string[] GetBehaviourtypeLinkXMLColumnNames()
        {
            return new string[] { "entity_id", "id", "status" };
        }

		#endregion
	} // ConductType

	public class ConductTypes : CollectionBase
	{
		#region Fields

        private ValidationErrors m_Errors = new ValidationErrors();
        private ConductTypeEnum m_ConductType;

        private ConductType m_Behaviour;
        private ConductType m_Achievement;

		#endregion

		#region Constructors

        public ConductTypes()
        {
        }
	
        public ConductTypes(ConductTypeEnum conductTypeEnum)
		{
			m_ConductType = conductTypeEnum;
		}

		public ConductTypes(ConductTypes conductTypes)
		{
			Assign(conductTypes);
		}

		public ConductTypes(DataTable table, ConductTypeEnum conductTypeEnum) : this(conductTypeEnum)
		{
			Populate(table);
			// Cleared after loading so the fresh collection and its links report no change.
			ClearChangeFlag();
		}

		#endregion
		
		#region Properties

        public ConductType BehaviourConduct
        {
            get { return m_Behaviour; }
        }

        public ConductType AchievementConduct
        {
            get { return m_Achievement; }
        }

        public bool IsBehaviour
        {
            get { return m_ConductType == ConductTypeEnum.NegativeBehaviour; }
        }

        public bool IsAchievement
        {
            get { return m_ConductType == ConductTypeEnum.PositiveBehaviour; }
        }

		#endregion

		#region Methods

		public void Populate(DataTable table)
		{
			// Appends without clearing first, so loading the same table twice duplicates the
			// links.
			foreach( DataRow row in table.Rows)
				InnerList.Add(new ConductType(row));
		}

		public void Add(ConductType item)
		{
			InnerList.Add(item);
		}

		public void Remove(ConductType item)
		{
			InnerList.Remove(item);
		}

		public void Assign(ConductTypes copyIt)
		{
			// Each link is deep-copied through the ConductType copy constructor before the flags
			// are cleared. The copied link statuses survive, because clearing flags does not reset
			// Status.
			Clear();
			foreach( ConductType conductType in copyIt.InnerList)
				Add(new ConductType(conductType));
			
			ClearChangeFlag();
		}

		public bool Valid()
		{
            m_Errors.Clear();
			// Per-link checks run only if the collection itself is valid, and stop at the first
			// invalid link. Errors from each checked link are added into m_Errors.
			bool valid = AbstractAttribute.Valid(this, m_Errors);
			
			if (valid)
			{
				foreach( ConductType conductType in InnerList)
				{
					valid = conductType.Valid();
					m_Errors += conductType.ValidationErrors;
					if (!valid) break;
				}
			}

            return valid;
		}

		public bool Changed()
		{
			bool changed = AbstractAttribute.Changed(this);

			if (!changed)
			{
				foreach( ConductType conductType in InnerList)
				{
					// A link counts as changed if an attribute changed or its status is not
					// Unchanged.
					changed = conductType.Changed() || !(conductType.Status == ConductTypeLinkStatus.Unchanged);
					if (changed) break;
				}
			}

			return changed;
		}

		public void ClearChangeFlag()
		{
			AbstractAttribute.ClearChangeFlags(this);

			foreach( ConductType conductType in InnerList)
				conductType.ClearChangeFlag();
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);

			foreach( ConductType conductType in InnerList)
				conductType.UndoChanges();
		}

        public virtual void GetSaveXMLContent(DatabaseXMLParameter xmlParameter)
        {
            foreach( ConductType conductType in InnerList)
            {
                // Same rule as Changed, so only new, edited or status-marked links are written.
                if (conductType.Changed() || conductType.Status != ConductTypeLinkStatus.Unchanged)
                {
                    conductType.GenerateBehaviourTypeLinkXML(xmlParameter);
                }
            }
        }
		#endregion
	} // ConductTypes
}
