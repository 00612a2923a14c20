/*
 * A CollectionBase list of TargetClass entries that forwards change tracking, validation, undo and
 * XML saving to each entry. Entries are loaded from a DataTable, optionally matched to targets by
 * target_id. The list can be filtered by event instance, or searched for one entry by target and
 * instance.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class TargetClasses :  CollectionBase 
	{
		private ValidationErrors errors = new ValidationErrors();
        public ValidationErrors Errors => errors;

        public TargetClasses()
		{
		}
		public TargetClasses(DataTable table)
		{
			Populate(table);
		}
        public TargetClasses(ReportCardTargets targets, DataTable table)
        {
            Populate(targets, table);
        }
        /// <summary>
        /// Appends to the current contents without clearing, so calling it twice adds every row
        /// again.
        /// </summary>
        public void Populate(DataTable table)
		{
			foreach(DataRow dataRow in table.Rows)
			{
				Add(new TargetClass(dataRow));
			}
		}
		public void Populate(ReportCardTargets targets, DataTable table)
		{
			foreach(DataRow dataRow in table.Rows)
			{
                // Convert.ToInt32 throws if target_id is DBNull. What gets attached when the id is
                // not in targets depends on GetTargetById.
                int tid = Convert.ToInt32(dataRow["target_id"]);
                Add(new TargetClass(targets.GetTargetById(tid), dataRow));
			}
		}
        public void Add(TargetClass instance)
		{
			this.InnerList.Add( instance );
		}
        /// <summary>
        /// The result is a new list that shares the same TargetClass objects, so edits through it
        /// affect this collection's entries.
        /// </summary>
        public TargetClasses GetLinksForClass(int instanceid)
		{
            TargetClasses tcs = new TargetClasses();
            foreach (TargetClass tg in InnerList)
			{
				if(tg.EventInstanceId == instanceid)
				{
					tcs.Add(tg);
				}
			}
            return tcs;
		}
		/// <summary>
		/// Entries with no changes add nothing, so the XML holds only changed rows under the three
		/// save columns.
		/// </summary>
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlParam = new DatabaseXMLParameter();
			
            foreach (TargetClass tcg in InnerList)
            {
                tcg.BuildSaveXML(xmlParam);
            }
			return xmlParam.XMLContent(TargetClass.GetSaveXMLColumnNames());
		}
		public bool Changed()
		{
			bool changed = false;
            foreach (TargetClass tcg in InnerList)
            {
                // Uses |= rather than a short-circuit, so every entry's Changed runs.
                changed |= tcg.Changed();
            }
			return changed;
		}
		public bool Valid()
		{
			errors.Clear();
            foreach (TargetClass tcg in InnerList)
            {
                if (tcg != null)
				{
					tcg.Valid();					
					// Each entry's Valid has just rebuilt its own errors, and those are then added
					// to this collection's list. The list was cleared at the start of this method.
					errors += tcg.Errors;
				}
			}
			return (errors.Count == 0);
		}

		public void ClearChangeFlag()
		{
            foreach (TargetClass tcg in InnerList)
			{
				tcg.ClearChangeFlags();
			}
		}
		public void UndoChanges()
		{
            foreach (TargetClass tcg in InnerList)
            {
                tcg.UndoChanges();
            }
			
		}
        public void Remove(TargetClass target)
        {
            InnerList.Remove(target);
        }
        /// <summary>
        /// Returns the first entry matching both ids. When none matches, it returns a new empty
        /// TargetClass that is not added to the list, never null.
        /// </summary>
        public TargetClass GetItemForClassandTarget(int targetid, int clsid)
        {
            foreach (TargetClass targetclass in this.InnerList)
            {
                if ((targetclass.Target.TargetID == targetid) && (targetclass.EventInstanceId == clsid))
                {
                    return targetclass;
                }
            }
            return new TargetClass();
        }


	}
}
