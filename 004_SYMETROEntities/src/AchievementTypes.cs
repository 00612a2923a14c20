/*
 * Holds AchievementType entries in an ArrayList and serves as its own IComparer for sorting by
 * display order. Loading from rows clears the list's change flag, while Changed, ClearChangeFlag
 * and UndoChanges act on the list and then on each entry. Deleting marks saved entries Deleted but
 * removes unsaved ones, and closes the gap in later display orders. GetSaveXMLContent then batches
 * every entry whose status is not Unchanged.
 */
using System;
using System.Collections;
using System.Data;
namespace SYMETRO.Entities
{
	public class AchievementTypes :ListAttribute,IComparer
	{
		public ValidationErrors ValidationErrors = new ValidationErrors();
		protected override System.Collections.IList createEmptyList()
		{
			return new ArrayList();
		}
		public AchievementTypes() : base(InformationDomainEnum.Unknown)
		{}
		public AchievementTypes(DataRowCollection rows,DataColumnCollection cols)
			:base(InformationDomainEnum.Unknown)
		{
			Populate(rows,cols);
		}
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			this.Add(new AchievementType(dataRow, dataColumns));
		}
		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
		{
			for(int i=0; i<dataRows.Count;++i)
			{
				DataRow row=dataRows[i];
				this.Add(new AchievementType(row,dataColumns));
			}
			// Calls the base version, not this class's override. Each entry has already cleared
			// its own flags in Populate.
			base.ClearChangeFlag();
		}
		public void Add(AchievementType instance)
		{
			base.Value.Add(instance);
		}
		/// <summary>
		/// The list's own flag is checked first, and the entry loop stops at the first entry that
		/// reports a change.
		/// </summary>
		public bool Changed()
		{
			bool changed = base.isChanged();
			if(changed == false)
			{
				foreach(AchievementType achievementType in base.Value)
				{
					changed = achievementType.Changed();
					if(changed)
					{
						break;
					}
				}
			}
			return changed;
		}

		public override void ClearChangeFlag()
		{
			base.ClearChangeFlag();
			foreach(AchievementType achievementType in base.Value)
			{
				achievementType.ClearChangeFlags();
			}
		}

		public override void UndoChanges()
		{
			base.UndoChanges();
			foreach(AchievementType achievementType in base.Value)
			{
				achievementType.UndoChanges();
			}
		}

		public override bool Valid()
		{
			return base.Valid();
		}

		/// <summary>
		/// Returns false if any entry that is not Deleted has the same code or description,
		/// ignoring case. A same-ID entry is skipped unless it is New, so a New entry that is
		/// already in the list is compared with itself and the check returns false.
		/// </summary>
		public bool UniqueBehaviourTypeValue(AchievementType lookupValue)
		{
			foreach(AchievementType current in this.Value)
			{
				if(current.Status != EntityStatusEnum.Deleted)
				{
					if(current.ID != lookupValue.ID || (current.ID == lookupValue.ID && current.Status == EntityStatusEnum.New))
					{
						if(current.Code.ToUpper() == lookupValue.Code.ToUpper() || current.Description.ToUpper() == lookupValue.Description.ToUpper())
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
			foreach(AchievementType current in this.Value)
			{
				if(current.Status != EntityStatusEnum.Unchanged)
				{
					current.GetSaveXML(xmlParameter);
				}
			}
			return xmlParameter.XMLContent(AchievementType.GetXMLColumnNames());
		}

		/// <summary>
		/// Returns 0 for an empty list. Deleted entries still count toward the highest value.
		/// </summary>
		public int GetLastDisplayOrder()
		{
			int last = 0;
			foreach(AchievementType current in this.Value)
			{
				if(current.DisplayOrder > last)
				{
					last = current.DisplayOrder;
				}
			}
			return last;
		}

		/// <summary>
		/// Example: with orders 1, 2 and 3, deleting the entry at 2 moves the entry at 3 to 2, and
		/// an Unchanged entry becomes Updated so that it is saved.
		/// </summary>
		public void DeleteAchievementType(AchievementType achievementType)
		{
			if(achievementType.Status == EntityStatusEnum.New)
			{
				this.Value.Remove(achievementType);
			}
			else
			{
				achievementType.Status = EntityStatusEnum.Deleted;
			}
			foreach(AchievementType current in this.Value)
			{
				if(current.Status != EntityStatusEnum.Deleted && current.DisplayOrder > achievementType.DisplayOrder)
				{
					current.DisplayOrder --;
					if(current.Status == EntityStatusEnum.Unchanged)
					{
						current.Status = EntityStatusEnum.Updated;
					}
				}
			}	
		}

		/// <summary>
		/// ArrayList.Sort is not stable, so entries with equal display orders may swap places.
		/// </summary>
		public void Sort()
		{
			((ArrayList)this.Value).Sort(this);
		}

		/// <summary>
		/// Both arguments must be AchievementType, and the result puts display orders in ascending
		/// order.
		/// </summary>
		public int Compare(object x, object y)
		{
			AchievementType current = x as AchievementType;
			AchievementType other = y as AchievementType;
			if(current.DisplayOrder < other.DisplayOrder)
			{
				return -1;
			}
			else
			{
				if (current.DisplayOrder > other.DisplayOrder)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

	}
}
