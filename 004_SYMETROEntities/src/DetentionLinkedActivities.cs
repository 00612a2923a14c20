/*
 * A list attribute of DetentionLinkedActivity items kept in an ArrayList and loaded from table
 * rows. A New item is removed outright when deleted, while a saved item stays in the list marked
 * as deleted so that the save XML still carries it. Changed, isChanged and Valid combine the
 * list's own state with each item's state, and GetLinkedOthersSaveXMLContent asks each item to
 * append its own row.
 */
using System;
using System.Data;
using System.Collections;
using Database;

namespace SYMETRO.Entities
{
	public class DetentionLinkedActivities : ListAttribute
	{
        public ValidationErrors ValidationErrors = new ValidationErrors();
		public DetentionLinkedActivities()
			: base(default(InformationDomainEnum))
		{

		}

		public DetentionLinkedActivities(InformationDomainEnum domain)
			: base(domain)
		{
		}


		public DetentionLinkedActivities(InformationDomainEnum domain, DataTable dataTable) 
			: base(domain)
		{
			Populate( dataTable );
		}

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Clears the existing items first, so a reload replaces the content rather than adding to
		/// it.
		/// </summary>
		public void Populate( DataTable dataTable )
		{
			Value.Clear();
			foreach( DataRow dataRow in dataTable.Rows )
			{
				Add( new DetentionLinkedActivity( dataRow ) );
			}
		}


	
		public void Add( DetentionLinkedActivity instance )
		{
			Value.Add( instance );
		}

		/// <summary>
		/// An index outside 0..Count-1 is ignored without error.
		/// </summary>
		public void Remove( int index )
		{
			if (index >= 0 && index < Value.Count)
			{
				Value.RemoveAt( index );
			}
		}
	
		public void Remove( DetentionLinkedActivity otherActivity )
		{
			Value.Remove( otherActivity );
		}

		public DetentionLinkedActivity Item( int itemIndex )
		{
			return Value[ itemIndex ] as DetentionLinkedActivity;
		}

		/// <summary>
		/// Reports a change when the base does, or when any item's status is anything other than
		/// Unchanged.
		/// </summary>
		protected override bool isChanged()
		{
			bool isChanged = base.isChanged();
			if ( ! isChanged )
			{
				foreach( DetentionLinkedActivity student in Value)
				{
					if ( EntityStatusEnum.Unchanged != student.Status ) {
						isChanged = true;
						break;
					}
				}
			}

			return isChanged;
		}


		public void Append(DetentionLinkedActivities activities)
		{
			foreach (DetentionLinkedActivity item in activities.Value)
			{
				this.Add(item);
			}
		}

		/// <summary>
		/// A New item is dropped from the list; any other item stays and is told to delete itself,
		/// so the deletion can be saved.
		/// </summary>
		public void Delete( DetentionLinkedActivity activity )
		{
			if ( EntityStatusEnum.New == activity.Status )
			{
				Remove(activity);
			}
			else
			{
                activity.Delete();
			}
		}

		/// <summary>
		/// Every item, deleted ones included, appends its row; the column names come from
		/// DetentionLinkedActivity.
		/// </summary>
		public string GetLinkedOthersSaveXMLContent() 
		{
			DatabaseXMLParameter linkedOthersXmlParameter = new DatabaseXMLParameter();
			foreach ( DetentionLinkedActivity link in Value )
			{
                link.BuildLinkedStudentSaveXML(linkedOthersXmlParameter);
			}
			return linkedOthersXmlParameter.XMLContent( DetentionLinkedActivity.GetSaveXMLColumnNames() );
		}

		/// <summary>
		/// Uses the base check plus each item's own Changed(); |= asks every item, even after a
		/// change has been found.
		/// </summary>
		public bool Changed()
		{
			bool changed = base.isChanged();
			
			foreach (DetentionLinkedActivity act in this.Value )
			{
				changed |= act.Changed();
			}

			return changed;
		}

		
		#region Validation
		/// <summary>
		/// Verifies the attribute indicates that a value is required and that it has a value
		/// </summary>
		/// <returns></returns>
		public override bool Valid()
		{
			// The items are checked only when the base check passes.
			bool isValid = base.Valid();

			if (isValid)
			{
				this.ValidationErrors.Clear();
				foreach (DetentionLinkedActivity item in this.Value)
				{
					bool itemValid = true;
					// Null and deleted items count as valid.
					if ( null != item && EntityStatusEnum.Deleted != item.Status) 
					{
						// Deleted and null entries are not checked, so no errors are added for
						// them.
						itemValid = item.Valid();
					}

					if (! itemValid)
					{
						isValid = false;
						this.ValidationErrors += item.ValidationErrors;
					}
				}
			}

			// The first collected error message becomes this attribute's failure description.
			if (this.ValidationErrors.Count > 0)
			{
				this.ValidationFailureDescription = this.ValidationErrors.Item(0).Message;
			}

			return isValid;
		}

		/// <summary>
		/// Matches on the linked DetentionActivity's ID and stops at the first match.
		/// </summary>
		public bool Contains( int id )
		{
			bool valid = false;
			foreach (DetentionLinkedActivity item in Value)
			{
				if (item.DetentionActivity.ID == id)
				{
					valid = true;
					break;
				}
			}
			return valid;
		}

		#endregion

        /// <summary>
        /// Undo changes made to an existing loaded record
        /// </summary>
        public override void UndoChanges()
        {
            // Copies the items into a temporary list so that removing New items does not disturb
            // the loop over them.
            DetentionLinkedActivities tempActivities = new DetentionLinkedActivities();

            for (int index = 0; index < Value.Count; index++)
            {
                DetentionLinkedActivity activity = (DetentionLinkedActivity)Value[index];               
                tempActivities.Add(activity);
            }

            for (int index = 0; index < tempActivities.Value.Count; index++)
            {
                DetentionLinkedActivity item = tempActivities.Value[index] as DetentionLinkedActivity;
                // New items are removed, and every item, including the removed ones, has its own
                // changes undone.
                if (item.Status == EntityStatusEnum.New)
                    this.Remove(item);

                item.UndoChanges();
            }
        }

        /// <summary>
        /// Like Delete, but a saved item is marked through its Status property instead of its
        /// Delete method.
        /// </summary>
        public void DeleteLinkedActivities(DetentionLinkedActivity deleteActivity)
        {
            if (deleteActivity.Status == EntityStatusEnum.New)            
                this.Remove(deleteActivity);            
            else            
                deleteActivity.Status = EntityStatusEnum.Deleted;
            
        }


        /// <summary>
        /// Returns the first item with a matching link ID, or null when none matches.
        /// </summary>
        public DetentionLinkedActivity GetActivity(int activityLinkID)
        {
            DetentionLinkedActivity retVal = null;
            foreach (DetentionLinkedActivity detentionActivity in this.Value)
            {
                if (detentionActivity.ActivityLinkId == activityLinkID)
                {
                    retVal = detentionActivity;
                    break;
                }
            }
            return retVal;
        }
    }
}
