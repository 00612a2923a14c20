/*
 * A list of absences loaded from a table, implementing the generic IList by passing every call to
 * one private List. The only constructor fills it from a table at once, so a null table fails at
 * construction; after that items can be added, inserted, removed and sorted freely.
 */
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2308
    /// Holds a collection of PersistentAbsence objects, representing absences (between dates)
    /// </summary>
    public class PersistentAbsences: System.Collections.Generic.IList<PersistentAbsence>
    {
        /// <summary>
        /// Readonly so the backing list is never swapped, only changed; every member below works on
        /// this one instance.
        /// </summary>
        private readonly System.Collections.Generic.List<PersistentAbsence> _list = new System.Collections.Generic.List<PersistentAbsence>();

        public PersistentAbsences(DataTable data)
        {
            Populate(data);
        }
        /// <summary>
        /// Populate the collection with data held in a datatable
        /// </summary>
        /// <param name="data">Expects a datatable</param>
        public void Populate(DataTable data)
        {
            // Checked here rather than in the constructor, so building the list and later Populate
            // calls reject null the same way.
            if (data == null)
                throw (new System.ArgumentNullException("data"));

            foreach (DataRow row in data.Rows)
            {
                // Goes through Add so rows and callers share one path; rows are appended after any
                // existing items.
                Add(new PersistentAbsence(row));
            }
        }

        public int IndexOf(PersistentAbsence item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, PersistentAbsence item)
        {
            _list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public PersistentAbsence this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }

        public System.Collections.Generic.IEnumerator<PersistentAbsence> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(PersistentAbsence item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(PersistentAbsence item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(PersistentAbsence[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public bool Remove(PersistentAbsence item)
        {
            return _list.Remove(item);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Always false, matching the backing list, which every mutating member changes directly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Sorts in place via List.Sort, which does not keep the order of items the comparer rates
        /// as equal.
        /// </summary>
        public void Sort(System.Collections.Generic.IComparer<PersistentAbsence> comparer)
        {
            _list.Sort(comparer);
        }

    }//end of class PersistentAbsences
}
