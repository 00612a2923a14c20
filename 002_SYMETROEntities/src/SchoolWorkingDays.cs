/*
 * Keeps SchoolWorkingDay items in a ListAttribute backed by an ArrayList. The list serves as its
 * own IComparer when Sort runs. Change detection, validation, undo and flag clearing combine the
 * list's own state with each day's state. GetSaveXML writes only the days that report a change.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SchoolWorkingDays.
	/// </summary>
	public partial class SchoolWorkingDays : ListAttribute, System.Collections.IComparer 
	{
		/// <summary>
		/// Read by Changed, which logs the first message when validation fails; nothing here adds
		/// entries.
		/// </summary>
		public ValidationErrors ValidationErrors = new ValidationErrors();

		public SchoolWorkingDays() : base (InformationDomainEnum.ID_Unknown){}

		public SchoolWorkingDays(DataTable dataTableValues) : base (InformationDomainEnum.ID_Unknown)
		{
			Populate(dataTableValues);
		}

		public void Populate(DataTable dataTableValues)
		{
			foreach(DataRow dataRow in dataTableValues.Rows)
			{
				this.Add(new SchoolWorkingDay(dataRow));
			}
		}

		public void Add(SchoolWorkingDay schoolWorkingDay)
		{
			Value.Add(schoolWorkingDay);
		}

		public void Remove(SchoolWorkingDay schoolWorkingDay) 
		{
			Value.Remove(schoolWorkingDay);
		}

		/// <summary>
		/// An index outside the list is ignored. ObjectAtIndex and Insert, by contrast, pass the
		/// index straight to the list.
		/// </summary>
		public void Remove(int index) 
		{
			if (index >= 0 && index < Value.Count) 
			{
				Value.RemoveAt(index);
			}
		}

		public SchoolWorkingDay ObjectAtIndex(int index) 
		{
			return (SchoolWorkingDay) Value[index];
		}

		public void Insert(int index, SchoolWorkingDay gradeValue) 
		{
			Value.Insert(index,gradeValue);
		}

		/// <summary>
		/// Hides the base Sort. The cast relies on createEmptyList supplying an ArrayList.
		/// </summary>
		public new void Sort()
		{
			((ArrayList)Value).Sort(this);
		}

		/// <summary>
		/// With no list-level change, reports true for the first day that has changed or whose
		/// Status is anything other than EntityRetrieved.
		/// </summary>
		protected override bool isChanged()
		{
			bool result = base.isChanged();

			if (!result)
			{
				foreach (SchoolWorkingDay schoolWorkingDay in Value)
				{
					result = schoolWorkingDay.Changed();
					if (result) break;

					if (schoolWorkingDay.Status != EntityStatusEnum.EntityRetrieved)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Undoes the list-level changes first, then each day's changes.
		/// </summary>
		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
            foreach (SchoolWorkingDay schoolWorkingDay in Value)
			{
				schoolWorkingDay.UndoChanges();
			}
		}

        /// <summary>
        /// Clears flags in order: the base list, each day, then the static helper on this list.
        /// </summary>
        public override void ClearChangeFlag()
        {
            base.ClearChangeFlag();
            foreach (SchoolWorkingDay attribute in Value)
            {
                attribute.ClearChangeFlags();
            }
            AbstractAttribute.ClearChangeFlags(this);
        }

		/// <summary>
		/// Returns false at the first invalid day, so later days are not checked.
		/// </summary>
		public override bool Valid()
		{
			bool result = base.Valid();
			foreach (SchoolWorkingDay schoolWorkingDay in Value)
			{
				result = result && schoolWorkingDay.Valid();
				if (!result )
				{
					return false;
				}
			}
			return result;
		}

		/// <summary>
		/// Besides returning the change state, this runs Valid. When validation fails it shows
		/// MSG_Error in a message box and logs the first validation error. The change state is
		/// returned whether or not the list is valid.
		/// </summary>
		public bool Changed()
		{
			bool changed = false;
			foreach (SchoolWorkingDay schoolWorkingDay in Value)
			{
				changed = changed || schoolWorkingDay.Changed();
			}
			changed = changed || AbstractAttribute.Changed(this);

			if (!Valid())
			{
				Cache.StatusMessage(MSG_Error, UserMessageEventEnum.UME_MSGBOX);
				if (ValidationErrors.Count > 0)
				{
					Cache.StatusMessage(ValidationErrors.Item(0).Message, UserMessageEventEnum.UME_LOG);
				}
			}
			return changed;
		}

		protected override System.Collections.IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Only days whose Changed() is true add rows, using the save column names defined by
		/// SchoolWorkingDay.
		/// </summary>
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

			foreach (SchoolWorkingDay day in Value)
			{
				if (day.Changed())
				{
					day.GenerateSaveXML(xmlParameter);
				}
			}
			return xmlParameter.XMLContent(SchoolWorkingDay.GetSaveColumnNames());
		}
		public static readonly string MSG_Error="Error";
	}
}
