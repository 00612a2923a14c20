/*
 * Keeps a list of PersistentAbsenceTotals, one per table row, and implements IList by passing each
 * call to an inner List. It also adds a Sort method that takes a comparer.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SYMETRO.Entities {
  public class PersistentAbsencesTotals : IList<PersistentAbsenceTotals> {
    readonly List<PersistentAbsenceTotals> _list = new List<PersistentAbsenceTotals>();

    public PersistentAbsencesTotals(DataTable data) {
      Populate(data);
    }

    /// <summary>
    /// Appends one totals object per row without clearing earlier items; a null table throws
    /// ArgumentNullException.
    /// </summary>
    public void Populate(DataTable data) {
      if (data == null) {
        throw new ArgumentNullException("data");
      }
      foreach (DataRow row in data.Rows) {
        Add(new PersistentAbsenceTotals(row));
      }
    }

    public int IndexOf(PersistentAbsenceTotals item) {
      return _list.IndexOf(item);
    }

    public void Insert(int index, PersistentAbsenceTotals item) {
      _list.Insert(index, item);
    }

    public void RemoveAt(int index) {
      _list.RemoveAt(index);
    }

    public PersistentAbsenceTotals this[int index] {
      get { return _list[index]; }
      set { _list[index] = value; }
    }

    public IEnumerator<PersistentAbsenceTotals> GetEnumerator() {
      return _list.GetEnumerator();
    }

    /// <summary>
    /// The non-generic enumerator forwards to the generic one, so both walk the same inner list.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public void Add(PersistentAbsenceTotals item) {
      _list.Add(item);
    }

    public void Clear() {
      _list.Clear();
    }

    public bool Contains(PersistentAbsenceTotals item) {
      return _list.Contains(item);
    }

    public void CopyTo(PersistentAbsenceTotals[] array, int arrayIndex) {
      _list.CopyTo(array, arrayIndex);
    }

    public int Count {
      get { return _list.Count; }
    }

    public bool IsReadOnly {
      get { return false; }
    }

    public bool Remove(PersistentAbsenceTotals item) {
      return _list.Remove(item);
    }

    /// <summary>
    /// List.Sort is not stable, so items the comparer reports as equal may change order.
    /// </summary>
    public void Sort(IComparer<PersistentAbsenceTotals> comparer) {
      _list.Sort(comparer);
    }
  }

}
