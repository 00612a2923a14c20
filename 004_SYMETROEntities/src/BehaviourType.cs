/*
 * Models a behaviour type as attributes with an explicit save status, plus a list of types ordered
 * by display order. Populate binds a row into the attributes and marks the type Unchanged. Later
 * edits show through the attribute change flags or through Status, which the list's delete and
 * reorder logic sets directly. BehaviourTypes writes entries whose Status is not Unchanged into
 * one XML parameter. The columns come from BehaviourType.GetXMLColumnNames, so AppendData argument
 * order and those names must stay in step. Deleted saved entries remain in the list, marked
 * Deleted.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;

namespace SYMETRO.Entities
{
    public class BehaviourType : IIDEntity, IIDCodeDescriptionInactiveEntity, IIDCodeDescriptionEntity
    {
        public ValidationErrors ValidationErrors = new ValidationErrors();
        protected IntegerAttribute iD = new IntegerAttribute(1, (InformationDomainEnum)0);
        protected StringAttribute description = new StringAttribute(1, 100, (InformationDomainEnum)0);
        protected StringAttribute code = new StringAttribute(1, 10, (InformationDomainEnum)0);
        protected IntegerAttribute points = new IntegerAttribute(0, 99, (InformationDomainEnum)0);
        protected BoolAttribute active = new BoolAttribute((InformationDomainEnum)0);
        protected BoolAttribute system = new BoolAttribute((InformationDomainEnum)0);
        protected BoolAttribute includeInRegister = new BoolAttribute((InformationDomainEnum)0);
        protected BoolAttribute isBullyingType = new BoolAttribute((InformationDomainEnum)0);
        protected IntegerAttribute DisplayTypeOrder = new IntegerAttribute((InformationDomainEnum)0);
        protected BoolAttribute used = new BoolAttribute((InformationDomainEnum)0, true);

        // We need this for saving purposes
        private EntityStatusEnum m_Status = EntityStatusEnum.Unchanged;

        #region Public properites

        public int ID
        {
            get { return this.iD.Value; }
            set { this.iD.Value = value; }
        }

        public string Code
        {
            get { return this.code.Value; }
            set { this.code.Value = value; }
        }

        public string Description
        {
            get { return this.description.Value; }
            set { this.description.Value = value; }
        }

        public int Points
        {
            get { return this.points.Value; }
            set { this.points.Value = value; }
        }

        public bool Active
        {
            get { return this.active.Value; }
            set { this.active.Value = value; }
        }

        public bool System
        {
            get { return this.system.Value; }
            set { this.system.Value = value; }
        }

        public bool IncludeInRegister
        {
            get { return this.includeInRegister.Value; }
            set { this.includeInRegister.Value = value; }
        }

        public bool IsBullyingType
        {
            get { return this.isBullyingType.Value; }
            set { this.isBullyingType.Value = value; }
        }
        public EntityStatusEnum Status
        {
            get { return this.m_Status; }
            set { this.m_Status = value; }
        }

        public int DisplayOrder
        {
            get { return this.DisplayTypeOrder.Value; }
            set { this.DisplayTypeOrder.Value = value; }
        }

        public bool Used
        {
            // Read-only here; its value comes only from the used column in Populate or from
            // Assign, and it is never written to save XML.
            get { return used.Value; }
        }
        #endregion
        #region Public Attributes

        public IntegerAttribute IDAttribute
        {
            get { return iD; }
        }

        public StringAttribute CodeAttribute
        {
            get { return code; }
        }

        public StringAttribute DescriptionAttribute
        {
            get { return description; }
        }

        public IntegerAttribute PointsAttribute
        {
            get { return points; }
        }

        public BoolAttribute ActiveAttribute
        {
            get { return active; }
        }

        public BoolAttribute SystemAttribute
        {
            get { return system; }
        }

        public BoolAttribute IncludeInRegisterAttribute
        {
            get { return includeInRegister; }
        }

        public BoolAttribute IsBullyingTypeAttribute
        {
            get { return isBullyingType; }
        }

        public IntegerAttribute DisplayOrderAttribute
        {
            get { return DisplayTypeOrder; }
        }

        public BoolAttribute UsedAttribute
        {
            get { return used; }
        }

        #endregion

        public BehaviourType()
        {
            // Defaults for a type created from scratch: one point, active, status New. Code,
            // description and points are marked required for Valid. Types built from a row or a
            // copy do not pass through these lines.
            points.Value = 1;
            active.Value = true;
            m_Status = EntityStatusEnum.New;
            CodeAttribute.Required = true;
            DescriptionAttribute.Required = true;
            PointsAttribute.Required = true;
        }

        public BehaviourType(BehaviourType behaviourType)
        {
            Assign(behaviourType);
        }

        public BehaviourType(DataRow dataRow, DataColumnCollection dataColumns)
        {
            this.Populate(dataRow, dataColumns);
        }

        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            // Binds ten columns, then clears the flags so a freshly loaded type reports Changed
            // false.
            SqlBinding.BindAttribute(dataRow, "lookup_value_id", iD);
            SqlBinding.BindAttribute(dataRow, "code", code);
            SqlBinding.BindAttribute(dataRow, "description", description);
            SqlBinding.BindAttribute(dataRow, "points", points);
            SqlBinding.BindAttribute(dataRow, "system", system);
            SqlBinding.BindAttribute(dataRow, "active", active);
            SqlBinding.BindAttribute(dataRow, "display_order", DisplayTypeOrder);
            SqlBinding.BindAttribute(dataRow, "used", used);
            SqlBinding.BindAttribute(dataRow, "include_in_register", includeInRegister);
            SqlBinding.BindAttribute(dataRow, "indicates_bullying", isBullyingType);
            m_Status = EntityStatusEnum.Unchanged;
            ClearChangeFlags();
        }

        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
            m_Status = EntityStatusEnum.Unchanged;
        }

        public bool Valid()
        {
            // A new ValidationErrors object is made on every call, so old errors do not linger.
            // Code still holding the previous reference will not see the new results.
            ValidationErrors = new ValidationErrors();
            return AbstractAttribute.Valid(this, ValidationErrors);
        }

        public bool Changed()
        {
            // Any status other than Unchanged counts as changed even if no attribute was edited.
            // This is how a type marked Deleted by BehaviourTypes shows as changed.
            bool Changed = false;
            if (m_Status != EntityStatusEnum.Unchanged)
            {
                Changed = true;
            }
            return AbstractAttribute.Changed(this) || Changed;
        }

        public void UndoChanges()
        {
            // Status returns to Unchanged too, so an undone New or Deleted type stops reporting a
            // change.
            AbstractAttribute.UndoChanges(this);
            m_Status = EntityStatusEnum.Unchanged;
        }

        public void GetSaveXML
            (
            DatabaseXMLParameter xmlParameter
            )
        {
            // Nine values in the order of GetXMLColumnNames, with status cast to byte. The system
            // and used attributes are not written.
            xmlParameter.AppendData(
                    this.iD,
                    this.code,
                    this.description,
                    this.points,
                    this.active,
                    this.DisplayTypeOrder,
                    this.includeInRegister,
                    (byte)m_Status,
                    this.isBullyingType
            );
        }
        public string GetSaveXML
            (
            )
        {

            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            xmlParameter.AppendData(
                    this.iD,
                    this.code,
                    this.description,
                    this.points,
                    this.active,
                    this.DisplayTypeOrder,
                    this.includeInRegister,
                    (byte)m_Status,
                    this.isBullyingType
            );

            return xmlParameter.XMLContent(GetXMLColumnNames());
        }

        public static string[] GetXMLColumnNames()
        {
            // This order must match the AppendData arguments in both GetSaveXML overloads.
            return new string[] { "id", "code", "description", "points", "active", "displayorder", "include_in_register", "status", "indicates_bullying" };
        }

        public void Assign
            (
            BehaviourType behaviourType
            )
        {
            // Copies value and null state attribute by attribute. Required and ReadOnly carry over
            // only for code and points, and the ID's null state is not copied.
            this.iD.Value = behaviourType.iD.Value;
            this.code.IsNull = behaviourType.code.IsNull;
            this.code.ReadOnly = behaviourType.code.ReadOnly;
            this.code.Required = behaviourType.code.Required;
            this.code.Value = behaviourType.code.Value;
            this.description.Value = behaviourType.description.Value;
            this.description.IsNull = behaviourType.description.IsNull;
            this.active.Value = behaviourType.active.Value;
            this.active.IsNull = behaviourType.active.IsNull;
            this.m_Status = behaviourType.Status;
            this.DisplayTypeOrder.IsNull = behaviourType.DisplayTypeOrder.IsNull;
            this.DisplayTypeOrder.Value = behaviourType.DisplayTypeOrder.Value;
            this.points.IsNull = behaviourType.points.IsNull;
            this.points.ReadOnly = behaviourType.points.ReadOnly;
            this.points.Required = behaviourType.points.Required;
            this.points.Value = behaviourType.points.Value;
            this.used.Value = behaviourType.used.Value;
            this.used.IsNull = behaviourType.used.IsNull;
            this.includeInRegister.Value = behaviourType.includeInRegister.Value;
            this.includeInRegister.IsNull = behaviourType.includeInRegister.IsNull;
            this.isBullyingType.Value = behaviourType.isBullyingType.Value;
            this.isBullyingType.IsNull = behaviourType.isBullyingType.IsNull;
        }
    }
  
    /// <summary>
    /// List of BehaviourType objects in an ArrayList. The list acts as its own IComparer so Sort
    /// orders the entries by DisplayOrder.
    /// </summary>
    public class BehaviourTypes : ListAttribute, IComparer
    {
        public ValidationErrors ValidationErrors = new ValidationErrors();

        protected override IList createEmptyList()
        {
            return new ArrayList();
        }

        public BehaviourTypes() : base((InformationDomainEnum)0) { }

        public BehaviourTypes(DataRowCollection rows, DataColumnCollection cols)
            : base((InformationDomainEnum)0)
        {
            this.Populate(rows, cols);
        }

        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            Add(new BehaviourType(dataRow, dataColumns));
        }

        public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
        {
            for (int n = 0; n < dataRows.Count; n++)
            {
                DataRow row = dataRows[n];
                Add(new BehaviourType(row, dataColumns));
            }
            // Only the list's own flag is cleared here; each BehaviourType already cleared its
            // flags in Populate.
            base.ClearChangeFlag();
        }

        /// <summary>
        /// Hides the base Add and writes straight into Value.
        /// </summary>
        new public void Add(BehaviourType instance)
        {
            Value.Add(instance);
        }

        #region ICollectionAttribute Methods
        public bool Changed()
        {
            // The list's own flag is checked first; the loop then stops at the first changed type.
            bool changed = base.isChanged();
            if (!changed)
            {
                foreach (BehaviourType bt in Value)
                {
                    changed = bt.Changed();
                    if (changed) break;
                }
            }
            return changed;
        }

        public override void ClearChangeFlag()
        {
            base.ClearChangeFlag();
            foreach (BehaviourType behaviouType in this.Value) behaviouType.ClearChangeFlags();
        }

        public override void UndoChanges()
        {
            base.UndoChanges();
            foreach (BehaviourType behaviouType in this.Value) behaviouType.UndoChanges();
        }

        public override bool Valid()
        {
            return base.Valid();
        }
        #endregion
        /// <summary>
        /// Returns false when another non-deleted entry has the same code or description, ignoring
        /// case. An entry with the same ID is treated as the one being edited and skipped, unless
        /// its status is New. Example: an existing type with ID 5 and code "AB" makes a type with
        /// ID 7 and code "ab" not unique.
        /// </summary>
        public bool UniqueBehaviourTypeValue(BehaviourType lookupValue)
        {
            foreach (BehaviourType value in this.Value)
            {
                if (value.Status != EntityStatusEnum.Deleted)
                {
                    if ((value.ID != lookupValue.ID) || (value.ID == lookupValue.ID && value.Status == EntityStatusEnum.New))
                    {
                        if (value.Code.ToUpper() == lookupValue.Code.ToUpper() || value.Description.ToUpper() == lookupValue.Description.ToUpper()
                        )
                        { return false; }
                    }
                }
            }
            return true;
        } // end of UniqueBehaviourTypeValue

        public string GetSaveXMLContent()
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            foreach (BehaviourType bt in this.Value)
            {
                // The filter is on Status alone. A type edited only through its attributes is left
                // out while its Status stays Unchanged.
                if (bt.Status != EntityStatusEnum.Unchanged)
                {
                    bt.GetSaveXML(xmlParameter);
                }
            }

            return xmlParameter.XMLContent(BehaviourType.GetXMLColumnNames());
        }

        public int GetLastDisplayOrder()
        {
            // Returns the highest DisplayOrder, deleted entries included, or 0 for an empty list;
            // with orders 1, 3, 2 it returns 3.
            int displayOrder = 0;
            foreach (BehaviourType bt in this.Value)
            {
                if (bt.DisplayOrder > displayOrder)
                {
                    displayOrder = bt.DisplayOrder;
                }
            }
            return displayOrder; 
        }

        public void DeleteBehaviourType(BehaviourType behaviourType)
        {
            // A New type was never saved, so it is dropped. A saved type stays in the list marked
            // Deleted, so GetSaveXMLContent sends it.
            if (behaviourType.Status == EntityStatusEnum.New)
            {
                this.Value.Remove(behaviourType);
            }
            else
            {
                behaviourType.Status = EntityStatusEnum.Deleted;
            }

            // update display order for the rest.
            foreach (BehaviourType bt in this.Value)
            {
                // Closes the gap. With orders 1 to 4 and order 2 deleted, 3 and 4 become 2 and 3.
                // Each shifted Unchanged type becomes Updated so its new order is saved.
                if (bt.Status != EntityStatusEnum.Deleted && bt.DisplayOrder > behaviourType.DisplayOrder)
                {
                    bt.DisplayOrder--;
                    if (bt.Status == EntityStatusEnum.Unchanged)
                    {
                        bt.Status = EntityStatusEnum.Updated;
                    }
                }
            }
        }

        public void Sort()
        {
            ((ArrayList)this.Value).Sort(this);
        }

        #region IComparer Members

        /// <summary>
        /// Orders by ascending DisplayOrder; ArrayList.Sort is not stable, so entries with equal
        /// orders may swap places.
        /// </summary>
        public int Compare(object x, object y)
        {
            BehaviourType bx = x as BehaviourType;

            BehaviourType by = y as BehaviourType;

            if (bx.DisplayOrder < by.DisplayOrder)
            {
                return -1;
            }

            if (bx.DisplayOrder > by.DisplayOrder)
            {
                return 1;
            }

            return 0;
        }

        #endregion
    }
}
