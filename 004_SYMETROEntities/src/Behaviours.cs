/*
 * An abstract collection of Behaviour items that tracks additions and removals so that edits can
 * be saved or undone. Items added without an id get a temporary negative id from a counter shared
 * by every instance. Removing an item that has a positive id keeps it in removedList, so
 * GetSaveXMLContent can write it as a delete and UndoChanges can put it back. Derived classes
 * supply Load to fill the list from tables, and the Load*Link methods then attach staff, student
 * and conduct type links to each loaded behaviour.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
    public abstract class Behaviours : CollectionBase
    {
        /// <summary>
        /// Ids above idBase are treated as saved and ids below it as temporary.
        /// </summary>
        private static int idBase = 0;
        /// <summary>
        /// The counter is static, so temporary ids stay distinct across all collections.
        /// </summary>
        private static int nextId = idBase;
        /// <summary>
        /// Holds removed saved behaviours, keyed by their ID.
        /// </summary>
        protected Hashtable removedList = new Hashtable();

        public Behaviours()
        {
        }

        public Behaviours(DataTable table)
        {
            this.Load(table);
        }

        public Behaviours(DataTable tableIncidentDetails, DataTable tablefollowUpLog, DataTable tableReviewDetails)
        {
            this.Load(tableIncidentDetails, tablefollowUpLog, tableReviewDetails);
        }

        public Behaviours(DataTable tableIncidentDetails, DataTable tablefollowUpLog, DataTable tableReviewDetails, DataTable tableBullyingModes)
        {
            this.Load(tableIncidentDetails, tablefollowUpLog, tableReviewDetails, tableBullyingModes);
        }

        public abstract void Load(DataTable table);

        public virtual void Load(DataTable tableIncidentDetails, DataTable tableFollowUpLog, DataTable tableReviewDetails)
        { }

        public virtual void Load(DataTable tableIncidentDetails, DataTable tableFollowUpLog, DataTable tableReviewDetails, DataTable tableBullyingModes)
        { }

        private static int getNextId()
        {
            // Decrements before returning, so the first id issued is -1, then -2, and zero is
            // never issued.
            nextId--;
            return nextId;
        }

        private bool isAnyBehaviourDeleted()
        {
            return (this.removedList.Count > 0);
        }

        public int Add(Behaviour item)
        {
            if (item.IdAttribute.IsNull)
            {
                // A new item gets the next temporary id, which UndoChanges later uses to drop it.
                item.ID = getNextId();
            }
            else
            {
                // Re-adding a saved behaviour cancels its pending delete.
                this.removedList.Remove(item.ID);
            }

            return List.Add(item);
        }

        public void Insert(int index, Behaviour item)
        {
            if (item.IdAttribute.IsNull)
            {
                item.ID = getNextId();
            }
            else
            {
                this.removedList.Remove(item.ID);
            }
            List.Insert(index, item);
        }

        public void Remove(Behaviour item)
        {
            // Only saved items are remembered here; a temporary item simply leaves the list.
            // Removing the same saved ID twice before re-adding it throws, because Hashtable.Add
            // rejects duplicate keys.
            if (item.ID > idBase)
                this.removedList.Add(item.ID, item);

            List.Remove(item);
        }

        public void Remove(int index)
        {
            // The indexer throws for an index out of range rather than returning null.
            Behaviour item = this[index];
            if (item != null)
                this.Remove(item);
        }

        public int IndexOf(Behaviour item)
        {
            return List.IndexOf(item);
        }

        /// <summary>
        /// A linear search by ID that returns -1 when no item matches.
        /// </summary>
        public int IndexOf(int behaviourId)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ID == behaviourId)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(Behaviour item)
        {
            return List.Contains(item);
        }

        public void CopyTo(Behaviour[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public Behaviour this[int index]
        {
            get { return (Behaviour)List[index]; }
        }

        public virtual void ClearChangeFlag()
        {
            foreach (Behaviour behaviour in List)
            {
                behaviour.ClearChangeFlag();
            }
            // Pending deletes are forgotten once the flags are cleared, so they are not written
            // again.
            this.removedList.Clear();
        }

        public virtual void UndoChanges()
        {
            // Walks backwards so that removing items does not disturb the positions still to be
            // visited.
            for (int i = List.Count - 1; i >= 0; i--)
            {
                Behaviour behaviour = (Behaviour)List[i];
                if (behaviour.ID < Behaviours.idBase)
                {
                    this.List.Remove(behaviour);
                }
            }

            // Removed saved items are appended at the end of the list, not at their former
            // positions.
            foreach (object key in this.removedList.Keys)
            {
                this.List.Add(this.removedList[key]);
            }

            this.removedList.Clear();

            // This runs after the list is rebuilt, so restored items also undo their own edits.
            foreach (Behaviour behaviour in List)
            {
                behaviour.UndoChanges();
            }
        }

        public bool Valid()
        {
            bool isValid = true;
            foreach (Behaviour behaviour in List)
            {
                if (behaviour.Changed())
                {
                    // Valid is called before the && so every changed behaviour is validated, even
                    // after one has failed; unchanged behaviours are not checked.
                    isValid = behaviour.Valid() && isValid;
                }
            }
            return isValid;
        }

        public bool Changed()
        {
            bool isChanged = false;
            // Any pending delete counts as a change, even when every remaining behaviour is
            // unchanged.
            isChanged = isAnyBehaviourDeleted() || isChanged;

            foreach (Behaviour behaviour in List)
            {
                isChanged = behaviour.Changed() || isChanged;
            }

            return isChanged;
        }

        public void LoadStaffLink(BehaviourStaffLinks links)
        {
            foreach (Behaviour behaviour in List)
                behaviour.AssignStaffInvolved(links);
        }

        public void LoadConductTypeLink(ConductTypes conductTypes)
        {
            foreach (Behaviour behaviour in List)
                behaviour.AssignConducttypeInvolved(conductTypes);
        }

        public void LoadStudentLink(BehaviourStudentLinks links)
        {
            foreach (Behaviour behaviour in List)
                behaviour.AssignStudentInvolved(links);
        }

        public int GetBehaviourPoints()
        {
            int totalPoints = 0;

            foreach (Behaviour behaviour in List)
            {
                totalPoints += behaviour.EventPoints;
            }

            return totalPoints;
        }

        public int GetBehaviourPointsYearly(int studId, DateTime startDate, DateTime endDate)
        {
            int totalPoints = 0;

            foreach (Behaviour behaviour in List)
            {
                // Both date bounds are inclusive, and only the first link for the student is
                // counted in each behaviour.
                if (behaviour.EventDate >= startDate && behaviour.EventDate <= endDate)
                {
                    foreach (BehaviourStudentLink behaviourStudentLink in behaviour.StudentLinks.Value)
                    {
                        if (studId == behaviourStudentLink.StudentSummary.PersonID)
                        {
                            totalPoints += behaviourStudentLink.EventPoints;
                            break;
                        }
                    }
                }
            }

            return totalPoints;
        }

        public virtual void GetSaveXMLContent(bool changedOnly, DatabaseXMLParameter xmlParameter)
        {
            foreach (Behaviour behaviour in List)
            {
                bool isBehaviourChanged = behaviour.Changed();

                // With changedOnly false every behaviour is written; with true only changed
                // behaviours are written. Removed items follow, written with the delete flag set.
                if (changedOnly & isBehaviourChanged || !changedOnly)
                {
                    behaviour.GenerateBehaviourXML(xmlParameter, false);
                }
            }

            foreach (object key in this.removedList.Keys)
            {
                Behaviour behaviour = (Behaviour)this.removedList[key];
                behaviour.GenerateBehaviourXML(xmlParameter, true);
            }
        }

        /// <summary>
        /// Produces the same output as GetSaveXMLContent but is a separate virtual method, so a
        /// derived class can override it alone.
        /// </summary>
        public virtual void GetSaveAchievementXMLContent(bool changedOnly, DatabaseXMLParameter xmlParameter)
        {
            foreach (Behaviour behaviour in List)
            {
                bool isBehaviourChanged = behaviour.Changed();

                if (changedOnly & isBehaviourChanged || !changedOnly)
                {
                    behaviour.GenerateBehaviourXML(xmlParameter, false);
                }
            }

            foreach (object key in this.removedList.Keys)
            {
                Behaviour behaviour = (Behaviour)this.removedList[key];
                behaviour.GenerateBehaviourXML(xmlParameter, true);
            }
        }

    }
}
