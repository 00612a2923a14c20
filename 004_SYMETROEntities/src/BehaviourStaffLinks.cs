/*
 * Holds the staff links of one behaviour record and tracks which saved links were removed so their
 * deletion goes out with the next save. Links added without an ID get a temporary negative ID;
 * removing a link with a positive ID parks it in removedList, and adding it back takes it out
 * again. GetSaveXMLContent writes changed links and then removed ones, while UndoChanges drops New
 * links and restores removed ones.
 */
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class BehaviourStaffLinks : System.Collections.CollectionBase
	{
		/// <summary>
		/// Keyed by link ID and holding only links with IDs above idBase; ClearChangeFlag, Load,
		/// Assign and UndoChanges empty it.
		/// </summary>
		protected System.Collections.Hashtable removedList = new System.Collections.Hashtable();

		public BehaviourStaffLinks()
		{ }

		/// <summary>
		/// Creates a BehaviourStaffLinks object with the data from the supplied datatable.
		/// </summary>
		/// <param name="table">The datatable containing the staff links.</param>
		public BehaviourStaffLinks(DataTable table)
		{
			this.Load(table);
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="copyIt">The collection to copy.</param>
		public BehaviourStaffLinks(BehaviourStaffLinks copyIt)
		{
			this.Assign(copyIt);
		}

		private static int idBase = 0;
		/// <summary>
		/// Static, so every collection draws from one sequence: the first call returns -1, the next
		/// -2, and so on, keeping temporary IDs below idBase.
		/// </summary>
		private static int nextId = idBase;

		private static int getNextId()
		{
			nextId--;
			return nextId;
		}

		private bool isAnyBehaviourStaffDeleted()
		{
			return removedList.Count > 0;
		}

		public int Add(BehaviourStaffLink item)
		{
			if (item.IdAttribute.IsNull)
			{
				item.ID = getNextId();
			}
			else
			{
				// Re-adding a link that was removed earlier cancels its pending deletion; removing
				// an absent key does nothing.
				removedList.Remove(item.ID);
			}

			return List.Add(item);
		}

		public void AppendStaffs(BehaviourStaffLink staffLink)
		{
			// Duplicates are judged by PersonID only, so a second link for the same staff member
			// is ignored even with a different role.
			if (!Contain(staffLink))
			{
				Add(staffLink);
			}
		}

		public bool Contain(BehaviourStaffLink behaviourStaffLink)
		{
			foreach (BehaviourStaffLink currentStaff in this)
			{
				if (behaviourStaffLink.PersonSummary.PersonID == currentStaff.PersonSummary.PersonID)
				{
					return true;
				}
			}

			return false;
		}

		public void AppendStaff(BehaviourStaffLink StaffLink)
		{
			foreach (BehaviourStaffLink currentStaff in this)
			{
				// Copies person, role and status onto the first link with the same ID; if no ID
				// matches, nothing changes.
				if ((currentStaff.ID).Equals(StaffLink.ID))
				{
					currentStaff.PersonSummary = StaffLink.PersonSummary;
					currentStaff.Role = StaffLink.Role;
					currentStaff.Status = StaffLink.Status;
					break;
				}
			}
		}

		public void Insert(int index, BehaviourStaffLink item)
		{
			if (item.IdAttribute.IsNull)
			{
				item.ID = getNextId();
			}
			else
			{
				removedList.Remove(item.ID);
			}
			List.Insert(index, item);
		}

		public void Remove(BehaviourStaffLink item)
		{
			// Temporary IDs are negative, so only saved links are tracked; Hashtable.Add throws if
			// that ID is already in removedList.
			if (item.ID > idBase)
			{
				// Behaviour StaffId >idBase implies we have written to the server
				// therefore it has to be deleted there as well
				removedList.Add(item.ID, item);
			}

			List.Remove(item);
		}

		public void Remove(int index)
		{
			// The indexer throws for an index outside the list rather than returning null.
			BehaviourStaffLink value = this[index];
			if (value != null)
			{
				Remove(value);
			}
		}

		public int IndexOf(BehaviourStaffLink item)
		{
			return List.IndexOf(item);
		}

		public int IndexOf(int behaviourId)
		{
			for (int index = 0; index < Count; index++)
			{
				// Compares against each link's own ID, not its behaviour ID.
				if (this[index].ID == behaviourId)
				{
					return index;
				}
			}
			return -1;
		}

		public bool Contains(BehaviourStaffLink item)
		{
			return List.Contains(item);
		}

		public BehaviourStaffLink this[int index]
		{
			get
			{
				return (BehaviourStaffLink)List[index];
			}
		}

		public virtual void ClearChangeFlag()
		{
			foreach (BehaviourStaffLink staffLink in this.List)
			{
				staffLink.ClearChangeFlag();
			}
			removedList.Clear();
		}

		public virtual void UndoChanges()
		{
			// Copied into a second list first so New links can be removed from List without
			// changing the list being enumerated.
			BehaviourStaffLinks changedList = new BehaviourStaffLinks();

			foreach (BehaviourStaffLink staffLink in this)
			{
				changedList.Add(staffLink);
			}

			// Remove all New items. They need to
			// be removed when the current activity is aborted.
			foreach (BehaviourStaffLink staffLink in changedList)
			{
				if (staffLink.Status == StaffLinkStatus.New)
				{
					List.Remove(staffLink);
				}
			}

			foreach (object key in removedList.Keys)
			{
				// Restored links go to the end of the list, so their earlier positions are not
				// kept.
				List.Add(removedList[key]);
			}

			removedList.Clear();

			foreach (BehaviourStaffLink staffLink in List)
			{
				staffLink.UndoChanges();
			}
		}

		public bool Valid()
		{
			bool valid = true;
			foreach (BehaviourStaffLink staffLink in List)
			{
				// Valid runs before the &&, so every link refreshes its ValidationErrors even
				// after an earlier one fails.
				valid = staffLink.Valid() && valid;
			}

			return valid;
		}

		public bool Changed()
		{
			bool changed = false;

			changed = changed || this.isAnyBehaviourStaffDeleted();

			foreach (BehaviourStaffLink staffLink in List)
			{
				changed = staffLink.Changed() || changed;
			}
			return changed;
		}

		public void Load(DataTable table)
		{
			this.Clear();
			this.removedList.Clear();
			foreach (DataRow row in table.Rows)
			{
				this.Add(new BehaviourStaffLink(row));
			}
		}

		public void Assign(BehaviourStaffLinks copyIt)
		{
			this.Clear();
			foreach (BehaviourStaffLink staffLink in copyIt.List)
			{
				// Adds the same link objects, not copies, so both collections share them; a link
				// without an ID gets a temporary ID here, which also changes it in the source.
				this.Add(staffLink);
			}
			this.removedList.Clear();
			foreach (object key in copyIt.removedList.Keys)
			{
				BehaviourStaffLink item = (BehaviourStaffLink)copyIt.removedList[key];
				removedList.Add(item.ID, item);
			}
		}

		/// <summary>
		/// Gets xml generated data.
		/// </summary>
		/// <param name="xmlParameter">The data.</param>
		public virtual void GetSaveXMLContent(DatabaseXMLParameter xmlParameter)
		{
			foreach (BehaviourStaffLink staffLink in List)
			{
				if (staffLink.Changed())
				{
					// Each changed link is sent with its own status; removed links follow with the
					// Deleted status.
					staffLink.GenerateStaffLinkXML(xmlParameter, false);
				}
			}

			foreach (object key in removedList.Keys)
			{
				BehaviourStaffLink staffLink = (BehaviourStaffLink)removedList[key];
				staffLink.GenerateStaffLinkXML(xmlParameter, true);
			}
		}

	}

}
