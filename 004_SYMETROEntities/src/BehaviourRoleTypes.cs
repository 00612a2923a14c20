using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Entity class BehaviourRoleTypes
    /// </summary>    
    public class BehaviourRoleTypes : ListAttribute, IComparer
    {
        /// <summary>
        /// This error list is separate from the errors held by each role type.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the BehaviourRoleTypes class.
        /// </summary>
        public BehaviourRoleTypes()
            : base(InformationDomainEnum.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the BehaviourRoleTypes class.
        /// </summary>
        /// <param name="rows">A DataRowCollection used to initialize the list.</param>
        /// <param name="cols">A DataColumnCollection used to initialize the list.</param>
        public BehaviourRoleTypes(DataRowCollection rows, DataColumnCollection cols)
            : base(InformationDomainEnum.Unknown)
        {
            Populate(rows, cols);
        }

        #endregion

        protected override System.Collections.IList createEmptyList()
        {
            // The backing list is a generic List, so Sort goes through an ArrayList adapter.
            return new System.Collections.Generic.List<BehaviourRoleType>();
        }

        public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
        {
            Add(new BehaviourRoleType(dataRow, dataColumns));
        }

        public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
        {
            for (int i = 0; i < dataRows.Count; i++)
            {
                DataRow dataRow = dataRows[i];
                this.Add(new BehaviourRoleType(dataRow, dataColumns));
            }
            // Loaded rows are the baseline, so the list's own change flag is cleared after
            // filling.
            base.ClearChangeFlag();
        }

        public void Add(BehaviourRoleType instance)
        {
            Value.Add(instance);
        }

        public bool Changed()
        {
            // The list's own flag is checked first; items are checked only when it is false,
            // stopping at the first changed one.
            bool changed = base.isChanged();

            if (!changed)
            {
                foreach (BehaviourRoleType behaviourRoleType in Value)
                {
                    changed = behaviourRoleType.Changed();
                    if (changed)
                        break;
                }
            }
            return changed;
        }

        public override void ClearChangeFlag()
        {
            base.ClearChangeFlag();
            foreach (BehaviourRoleType behaviourRoleType in Value)
            {
                behaviourRoleType.ClearChangeFlags();
            }
        }

        public override void UndoChanges()
        {
            base.UndoChanges();
            foreach (BehaviourRoleType behaviourRoleType in Value)
            {
                behaviourRoleType.UndoChanges();
            }
        }

        public override bool Valid()
        {
            return base.Valid();
        }

        /// <summary>
        /// Returns false when any other non-deleted type has the same code or the same description,
        /// ignoring case. A type with the same ID still counts when it is New, because new types
        /// can share a placeholder ID.
        /// </summary>
        public bool UniqueBehaviourRoleTypeValue(BehaviourRoleType lookupValue)
        {
            foreach (BehaviourRoleType prev in Value)
            {
                // Is attribute being deleted?
                if (prev.Status != EntityStatusEnum.Deleted)
                {
                    // Is it another attribute or a new one?
                    if (((prev.ID != lookupValue.ID) || ((prev.ID == lookupValue.ID) && (prev.Status == EntityStatusEnum.New))))
                    {
                        // Is it the same attribute ?
                        if ((prev.Code.ToUpper() == lookupValue.Code.ToUpper() ||
                            prev.Description.ToUpper() == lookupValue.Description.ToUpper()))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public string GetSaveXMLContent()
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            foreach (BehaviourRoleType behaviourRoleType in Value)
            {
                // If the content has been updated, send it to the database.

                if (behaviourRoleType.Status != EntityStatusEnum.Unchanged)
                {
                    behaviourRoleType.GetSaveXML(xmlParameter);
                }
            }

            return xmlParameter.XMLContent(BehaviourRoleType.GetXMLColumnNames());
        }

        /// <summary>
        /// Gets the last display order.
        /// </summary>
        /// <returns></returns>
        public int GetLastDisplayOrder()
        {
            // Starts at zero, so an empty list returns 0 and the next type gets 1.
            int displayOrder = 0;

            foreach (BehaviourRoleType behaviourRoleType in Value)
            {
                if (behaviourRoleType.DisplayOrder > displayOrder)
                    displayOrder = behaviourRoleType.DisplayOrder;
            }

            return displayOrder;
        }

        /// <summary>
        /// Deletes the type role.
        /// </summary>
        /// <param name="behaviourRoleType">Type of the behaviour role.</param>
        public void DeleteBehaviourRoleType(BehaviourRoleType behaviourRoleType)
        {
            // An unsaved type is taken out of the list because the database has nothing to delete.
            if (behaviourRoleType.Status == EntityStatusEnum.New)
            {
                // Remove it, as it is not saved yet.
                Value.Remove(behaviourRoleType);
            }
            else
            {
                behaviourRoleType.Status = EntityStatusEnum.Deleted;
            }

            // Later types move up one place to close the gap; for example, deleting order 2 from
            // 1,2,3,4 leaves 1,2,3.
            foreach (BehaviourRoleType behaviourRoleTypeTmp in Value)
            {
                if (behaviourRoleTypeTmp.Status != EntityStatusEnum.Deleted && behaviourRoleTypeTmp.DisplayOrder > behaviourRoleType.DisplayOrder)
                {
                    behaviourRoleTypeTmp.DisplayOrder--;
                    // Only Unchanged types become Updated, so New types stay New and are still
                    // inserted.
                    if (behaviourRoleTypeTmp.Status == EntityStatusEnum.Unchanged)
                    {
                        behaviourRoleTypeTmp.Status = EntityStatusEnum.Updated;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts this instance.
        /// </summary>
        public void Sort()
        {
            ArrayList.Adapter((IList)(object)Value).Sort(this);
        }

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            BehaviourRoleType typeX = x as BehaviourRoleType;
            BehaviourRoleType typeY = y as BehaviourRoleType;

            // Orders by DisplayOrder only; equal orders give 0, and entries that are not role
            // types cause a NullReferenceException.
            if (typeX.DisplayOrder < typeY.DisplayOrder)
                return -1;
            else if (typeX.DisplayOrder > typeY.DisplayOrder)
                return 1;
            else
                return 0;
        }
    }
}
