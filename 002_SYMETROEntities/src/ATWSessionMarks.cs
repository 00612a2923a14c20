/*
 * Holds the ATWSessionMark objects for a register and keeps a change tracker over the same inner
 * list. The list is sorted with MarkComparer when it is populated and on each Add. AddMark appends
 * without sorting. It also implements IMarks, so callers can look up marks by attendee or index.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;


    public class ATWSessionMarks : ReadOnlyCollectionBase, IMarks
	{

		private CollectionChanges changes;

		public ATWSessionMarks()
			: base()
		{
			// The tracker is given InnerList itself, so it follows every later add and remove.
			changes = new CollectionChanges(this.InnerList);
		}

		public CollectionChanges Changes
		{ get { return changes; } }

		/// <summary>
		/// Every mark is created with no timeline event and not read-only. The list is sorted once,
		/// after all rows have been added.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum), MarkChangedCallBack markChanged = null, RegisterView registerView = RegisterView.Current, bool manuallyAdded = false)
		{
			
			if (null == data)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				InnerList.Add( new ATWSessionMark(row, informationDomain, markChanged, registerView, null, false,manuallyAdded ));
			}

            InnerList.Sort(new MarkComparer());
		}

		public ATWSessionMark this[int index] 
		{
			get { return (ATWSessionMark) InnerList[index];}
		}

		/// <summary>
		/// Re-sorts the whole list on every call, unlike AddMark.
		/// </summary>
		public void Add(ATWSessionMark mark)
		{
			if ( null == mark )
				throw new ArgumentNullException("mark");

			InnerList.Add(mark);

            InnerList.Sort(new MarkComparer());
		}

		/// <summary>
		/// Appends without sorting, so the list can leave MarkComparer order until the next Add or
		/// Populate.
		/// </summary>
		public void AddMark(ATWSessionMark mark)
		{
			if ( null == mark )
				throw new ArgumentNullException("mark");

			InnerList.Add(mark);
		}

		public void ClearChangeFlags()
		{
			foreach(ATWSessionMark columnMark in InnerList)
				columnMark.CommitChanges();
		}

		/// <summary>
		/// Walks backwards so that RemoveAt does not shift the items still to be checked. All
		/// matching marks are removed.
		/// </summary>
		public void RemoveMarkByStudentId(int personId)
		{
			for(int i = InnerList.Count - 1; i >= 0; i--)
			{
				ATWSessionMark mark = (ATWSessionMark) InnerList[i];	
				if (mark.PersonID.Equals(personId))
					InnerList.RemoveAt(i);
			}		
		}

		public void RemoveMarkAt(int index)
		{
			InnerList.RemoveAt(index);
		}
	

		#region IMarks Members

		/// <summary>
		/// Does a linear scan by matching attendee.ID to PersonID. It returns a new ArrayList,
		/// which is empty when nothing matches.
		/// </summary>
		public ArrayList getMarksByAttendee(ATWAttendee attendee)
		{
			ArrayList marks = new ArrayList();
			
			foreach(MarkBase m in InnerList)
			{
				if (m.PersonID == attendee.ID)
					marks.Add(m);
			}
			return marks;
		}

		MarkBase IMarks.this[int index]
		{
			get
			{
				return (ATWSessionMark) InnerList[index];
			}
		}

		public int IndexOf(MarkBase mark)
		{
			return InnerList.IndexOf(mark);
		}

		#endregion
	}
}
