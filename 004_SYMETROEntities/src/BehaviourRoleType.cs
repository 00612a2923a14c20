/*
 * Represents one editable behaviour role type. Attribute objects hold its id, code, description,
 * flags and display order, and a separate EntityStatusEnum records whether it is new, updated,
 * deleted or unchanged. A role type is created blank for a new entry, copied with Assign, or
 * loaded by Populate, which marks it Unchanged. Changed combines that status with the attribute
 * change flags. GetSaveXML writes one row whose values line up with GetXMLColumnNames, with the
 * status appended as a byte.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourRoleType: IIDEntity, IIDCodeDescriptionInactiveEntity, IIDCodeDescriptionEntity
    {
        #region Attributes
        protected IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.Unknown);
        protected StringAttribute description = new StringAttribute(1, 100, InformationDomainEnum.Unknown);
        protected StringAttribute code = new StringAttribute(1, 10, InformationDomainEnum.Unknown);
        protected BoolAttribute active = new BoolAttribute(InformationDomainEnum.Unknown);
        protected BoolAttribute system = new BoolAttribute(InformationDomainEnum.Unknown);
        protected BoolAttribute includeInDiscover = new BoolAttribute(InformationDomainEnum.Unknown);
        protected IntegerAttribute DisplayTypeOrder = new IntegerAttribute(InformationDomainEnum.Unknown);
        protected BoolAttribute used = new BoolAttribute(InformationDomainEnum.Unknown, true);
        #endregion

        #region Fields
        /// <summary>
        /// The status is kept apart from the attributes. Any value other than Unchanged makes
        /// Changed return true, and ClearChangeFlags, UndoChanges and Populate all reset it to
        /// Unchanged.
        /// </summary>
        private EntityStatusEnum m_Status = EntityStatusEnum.Unchanged;
        /// <summary>
        /// Each Valid call replaces this with a new list, so it holds only the errors from the
        /// latest validation.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();
        #endregion

        /// <summary>
        /// A blank type starts active, included in discover and New, with code and description
        /// marked as required for validation.
        /// </summary>
        public BehaviourRoleType()
        {
            active.Value = true;
            includeInDiscover.Value = true;
            m_Status = EntityStatusEnum.New;

            CodeAttribute.Required = true;
            DescriptionAttribute.Required = true;
        }
        /// <summary>
        /// Copies every attribute and the Status from another instance through Assign.
        /// </summary>
        public BehaviourRoleType(BehaviourRoleType behaviourRoleType)
        {
            this.Assign(behaviourRoleType);
        }

        /// <summary>
        /// A row-loaded type starts Unchanged, with no change flags set.
        /// </summary>
        public BehaviourRoleType(DataRow dataRow, DataColumnCollection dataColumns)
        {
            this.Populate(dataRow, dataColumns);
        }

        #region Attribute Properties
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public int ID
        {
            get { return iD.Value; }
            set { iD.Value = value; }
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code
        {
            get { return code.Value; }
            set { code.Value = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return description.Value; }
            set { description.Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BehaviourRoleType"/> is active.
        /// </summary>
        public bool Active
        {
            get { return active.Value; }
            set { active.Value = value; }
        }

        ///<summary>
        ///Is behaviour role type system
        ///</summary>
        public bool System
        {
            get { return system.Value; }
            set { system.Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BehaviourRoleType"/> is included in discover.
        /// </summary>
        public bool IncludeInDiscover
        {
            get { return includeInDiscover.Value; }
            set { includeInDiscover.Value = value; }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public EntityStatusEnum Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
        #endregion

        /// <summary>
        ///  Gets or sets the display order.
        /// </summary>
        /// <value>The display order.</value>
        public int DisplayOrder
        {
            get { return this.DisplayTypeOrder.Value; }
            set { this.DisplayTypeOrder.Value = value; }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether this <see cref="BehaviourRoleType"/> is used.
        /// </summary>
        /// <value>A value indicating whether this <see cref="BehaviourRoleType"/> is used.</value>
        public bool Used
        {
            // Used has only a getter; its value comes from the data row or from Assign.
            get { return used.Value; }
        }

        #region Attribute Accessors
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

        public BoolAttribute ActiveAttribute
        {
            get { return active; }
        }

        public BoolAttribute SystemAttribute
        {
            get { return system; }
        }

        public BoolAttribute IncludeInDiscoverAttribute
        {
            get { return includeInDiscover; }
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

        #region AbstractEntity Methods

        /// <summary>
        /// Populate the attributes from a data row
        /// </summary>
        /// <param name="dataRow"></param>
        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            // The ID is read from the lookup_value_id column, while the save XML writes it under
            // the column name id.
            SqlBinding.BindAttribute(dataRow, "lookup_value_id", iD);
            SqlBinding.BindAttribute(dataRow, "code", code);
            SqlBinding.BindAttribute(dataRow, "description", description);
            SqlBinding.BindAttribute(dataRow, "system", system);
            SqlBinding.BindAttribute(dataRow, "active", active);
            SqlBinding.BindAttribute(dataRow, "display_order", DisplayTypeOrder);
            SqlBinding.BindAttribute(dataRow, "used", used);
            SqlBinding.BindAttribute(dataRow, "include_in_discover", includeInDiscover);
            // The status is set to Unchanged here, and ClearChangeFlags sets it again, so a loaded
            // row always counts as unchanged.
            m_Status = EntityStatusEnum.Unchanged;
            ClearChangeFlags();
        }

        /// <summary>
        /// Clear all attributes "changed" flags.
        /// </summary>
        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
            // Clearing the change flags also drops a pending New, Updated or Deleted status.
            m_Status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// Validate the attributes
        /// </summary>
        /// <returns></returns>
        public bool Valid()
        {
            // A fresh list is created first so that errors from an earlier call do not carry over
            // into this result.
            this.ValidationErrors = new ValidationErrors();
            return AbstractAttribute.Valid(this, ValidationErrors);
        }

        /// <summary>
        /// Returns true if any attribute has changed.
        /// </summary>
        /// <returns></returns>
        public bool Changed()
        {
            // For example, a Deleted type whose attributes are untouched still reports true
            // because of its status.
            bool isChanged = false;
            if (m_Status != EntityStatusEnum.Unchanged)
            {
                isChanged = true;
            }
            return AbstractAttribute.Changed(this) || isChanged;
        }

        /// <summary>
        /// Undo changes to all attributes.
        /// </summary>
        public void UndoChanges()
        {
            AbstractAttribute.UndoChanges(this);
            // A New type also returns to Unchanged here, so it is no longer treated as changed.
            m_Status = EntityStatusEnum.Unchanged;
        }

        public void GetSaveXML(DatabaseXMLParameter xmlParameter)
        {
            // The value order must match GetXMLColumnNames: id, code, description, active, display
            // order, include in discover, then status as a byte. System and used are not written.
            xmlParameter.AppendData(iD, code, description, active, DisplayTypeOrder, includeInDiscover, (byte)m_Status);
        }

        /// <summary>
        /// Builds a one-row XML document for this type alone, using the same value order and column
        /// names as the overload that appends to a shared parameter.
        /// </summary>
        public string GetSaveXML()
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            xmlParameter.AppendData(iD, code, description, active, DisplayTypeOrder, includeInDiscover, (byte)m_Status);

            return xmlParameter.XMLContent(BehaviourRoleType.GetXMLColumnNames());
        }

        /// <summary>
        /// Gets the column names of the save XML.
        /// </summary>
        /// <returns></returns>
        public static string[] GetXMLColumnNames()
        {
            // A change to this list needs the same change, in the same order, in both AppendData
            // calls.
            return new string[] { "id", "code", "description", "active", "displayorder", "include_in_discover", "status" };
        }
        #endregion

        /// <summary>
        /// Copies the value and null flag of every attribute, plus the status. For code, the
        /// ReadOnly and Required settings are copied too, while description keeps its own Required
        /// setting.
        /// </summary>
        public void Assign(BehaviourRoleType behaviourRoleType)
        {
            // The ID is copied by value only, without its null flag.
            iD.Value = behaviourRoleType.iD.Value;
            code.IsNull = behaviourRoleType.code.IsNull;
            code.ReadOnly = behaviourRoleType.code.ReadOnly;
            code.Required = behaviourRoleType.code.Required;
            code.Value = behaviourRoleType.code.Value;
            description.Value = behaviourRoleType.description.Value;
            description.IsNull = behaviourRoleType.description.IsNull;
            active.Value = behaviourRoleType.active.Value;
            active.IsNull = behaviourRoleType.active.IsNull;
            system.Value = behaviourRoleType.system.Value;
            system.IsNull = behaviourRoleType.system.IsNull;
            m_Status = behaviourRoleType.Status;
            DisplayTypeOrder.IsNull = behaviourRoleType.DisplayTypeOrder.IsNull;
            DisplayTypeOrder.Value = behaviourRoleType.DisplayTypeOrder.Value;
            used.Value = behaviourRoleType.used.Value;
            used.IsNull = behaviourRoleType.used.IsNull;
            includeInDiscover.Value = behaviourRoleType.includeInDiscover.Value;
            includeInDiscover.IsNull = behaviourRoleType.includeInDiscover.IsNull;
        }
    }
}
