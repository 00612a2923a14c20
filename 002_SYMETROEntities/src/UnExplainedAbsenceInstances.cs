/*
 * Keeps a list of unexplained absence instances with two sort orders, grid-wide change tracking
 * with undo, and removal by person. Both comparers require every item to be an
 * UnexplainedAbsenceInstance with its Attendee set.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Collections;

	internal class UnexplainedAbsenceInstanceComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Ties fall through each key in turn. For example, two rows for the same pupil name and id
		/// are ordered by FromDateAttribute, and only if those dates match by the from-period
		/// string, which compares as text.
		/// </summary>
		public int Compare(object x, object y)
		{			
			UnexplainedAbsenceInstance iX = x as UnexplainedAbsenceInstance;
			UnexplainedAbsenceInstance iY = y as UnexplainedAbsenceInstance;
			// A null argument or one of another type throws here, so the list may hold only these
			// instances when sorted.
			if (iX == null)
			{
				throw new System.ArgumentException("x does not inherit from UnexplainedAbsenceInstance");
			}
			if (iY == null)
			{
				throw new System.ArgumentException("y does not inherit from UnexplainedAbsenceInstance");
			}

			int compareResult = iX.Attendee.DisplayName.CompareTo(iY.Attendee.DisplayName);
			if (compareResult == 0)
			{
				compareResult = iX.Attendee.ID.CompareTo(iY.Attendee.ID);
			}//if

			if (compareResult == 0)
			{
				compareResult = iX.FromDateAttribute.Value.CompareTo(iY.FromDateAttribute.Value);
			}//if

			if (compareResult == 0)
			{
				compareResult = iX.FromPeriodAttribute.Value.CompareTo(iY.FromPeriodAttribute.Value);
			}//if

			return compareResult;
		}
	}
	#endregion

	internal class Sort2 : IComparer
	{
		#region IComparer Members
		public int Compare(object x, object y)
		{			
			UnexplainedAbsenceInstance iX = x as UnexplainedAbsenceInstance;
			UnexplainedAbsenceInstance iY = y as UnexplainedAbsenceInstance;
			if (iX == null)
			{
				throw new System.ArgumentException("x does not inherit from UnexplainedAbsenceInstance");
			}
			if (iY == null)
			{
				throw new System.ArgumentException("y does not inherit from UnexplainedAbsenceInstance");
			}

			// Year group is the first key, so rows are grouped by year and then by registration
			// group before the name, id and from-date keys; unlike the other comparer, there is no
			// from-period key.
			int compareResult = iX.Attendee.CurrentYearGroup.CompareTo(iY.Attendee.CurrentYearGroup);
			if (compareResult == 0)
			{
				compareResult = iX.Attendee.CurrentRegistrationGroup.CompareTo(iY.Attendee.CurrentRegistrationGroup);
			}//if
			if (compareResult == 0)
			{
				compareResult = iX.Attendee.DisplayName.CompareTo(iY.Attendee.DisplayName);
			}//if
			if (compareResult == 0)
			{
				compareResult = iX.Attendee.ID.CompareTo(iY.Attendee.ID);
			}//if
			if (compareResult == 0)
			{
				compareResult = iX.FromDateAttribute.Value.CompareTo(iY.FromDateAttribute.Value);
			}//if
			return compareResult;
		}
		#endregion
	}

	public class UnexplainedAbsenceInstances : System.Collections.ReadOnlyCollectionBase
	{
		/// <summary>
		/// The counter is static, so every collection shares it, and neither Clear nor a new
		/// instance resets it.
		/// </summary>
		static private int rowId;

		public UnexplainedAbsenceInstances()
		{
		}

		public int Add(UnexplainedAbsenceInstance instance)
		{
			if (instance == null) 
			{
				throw new ArgumentNullException("instance is null");
			}

			InnerList.Add(instance);

			// Returns the running count of Add calls across all collections, not the index of the
			// new item. For example, the first add to a fresh collection after three earlier adds
			// elsewhere returns 4.
			return rowId = ++rowId;
		}

		public UnexplainedAbsenceInstance this[int index]
		{
			get
			{
				return (UnexplainedAbsenceInstance)InnerList[index];
			}
		}

		public void Clear()
		{
			InnerList.Clear();
		}

		public void Sort()
		{
			// we need a sorted list
			InnerList.Sort(new UnexplainedAbsenceInstanceComparer());
		}
		
		/// <summary>
		/// Used to initially sort markedinstances view by academicclass
		/// </summary>
		public void SortByAcademicClass()
		{
			// we need a sorted list
			InnerList.Sort(new Sort2());
		}

		#region UndoChanges
		public void UndoChanges()
		{
			// Only instances reporting Changed are undone; each of those then also undoes its
			// collected marks.
			foreach (UnexplainedAbsenceInstance instance in InnerList)
			{
				if (instance.Changed)
				{
					instance.UndoChanges();
				} //if
			} //foreach
		}
		
		#endregion

		/// <summary>
		/// this is used by the move to think whether the grid is dirty or not..
		/// </summary>
		public bool Changed
		{
			// True as soon as any instance's summary mark has changed; an empty list reports
			// false.
			get
			{

				foreach (UnexplainedAbsenceInstance instance in InnerList)
				{
					if (instance.Changed)
					{
						return true;
					} //if
				} //foreach
				return false;

			}
		}

		/// <summary>
		/// remove Unexplained absence instances
		/// </summary>
		public void RemoveByPersonId(int personId)
		{
			// Iterating backwards means RemoveAt never shifts an item that has not been visited
			// yet. Every match is removed, and nothing is removed if the person has no instances.
			for (int i = InnerList.Count - 1; i >= 0; i--)
			{
				UnexplainedAbsenceInstance item = (UnexplainedAbsenceInstance)InnerList[i];
				if (item.PersonID == personId)
				{
					InnerList.RemoveAt(i);
				}//if
			}//end for
		}//RemoveByPersonId

	}
}
