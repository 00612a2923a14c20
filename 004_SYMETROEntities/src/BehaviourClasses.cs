using System;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for BehaviourClasses.
    /// </summary>
    public class BehaviourClasses : AbstractCollection
    {
        #region Constructors and destructors

        public BehaviourClasses()
        {
        }

        /// <summary>
        /// A null table gives an empty collection instead of throwing.
        /// </summary>
        public BehaviourClasses(DataTable dataTable)
        {
            if (dataTable != null)
            {
                foreach (DataRow r in dataTable.Rows)
                {
                    this.Add(new BehaviourClass(r));
                }
            }
        }

        #endregion Constructors and destructors

        #region Methods

        /// <summary>
        /// Add a BehaviourClass object to this instance.
        /// </summary>
        /// <param name="cls">BehaviourClass object to add.</param>
        public void Add(BehaviourClass cls)
        {
            base.Add(cls);
        }

        /// <summary>
        /// Get the BehaviourClass object in this list at the position given by <param name="index"/>.
        /// </summary>
        /// <param name="index">Index to return BehaviourClass object.</param>
        /// <returns>BehaviourClass at the given index.</returns>
        public BehaviourClass Item(int index)
        {
            // An index out of range returns null instead of throwing.
            if (index < 0 || index >= Count) return null;

            return base.Item(index) as BehaviourClass;
        }

        /// <summary>
        /// Get the BehaviourClass object with the given code from this list.
        /// </summary>
        /// <param name="code">Code to get BehaviourClass object.</param>
        /// <returns>BehaviourClass object with the given code</returns>
        public BehaviourClass Item(string code)
        {
            // Returns null when no item has that code or the item found is not a BehaviourClass.
            return ItemByCode(code) as BehaviourClass;
        }

        #endregion Methods
    }
}
