/*
 * Keeps one behaviour record's behaviour-to-student links in an ArrayList. Alongside it sits a
 * table of saved links that were taken out, so changes can be detected, undone and written as save
 * XML. A link added without an ID gets a temporary negative ID from a counter shared by every
 * instance. This lets Remove tell unsaved links (negative) from saved ones (positive) that must be
 * remembered. Load, Assign, GetStudent and the Append methods all go through Add, so the ID and
 * removed-table rules hold however links arrive. ClearChangeFlag empties the removed table, so
 * calling it before GetSaveXMLContent drops those deletions from the XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourStudentLinks : ListAttribute
    {
        /// <summary>
        /// Passed to every BehaviourStudentLink built by Load and GetStudent. The table constructor
        /// loads while this is still false, so set it and call Load again if the other value is
        /// needed.
        /// </summary>
        private bool m_behaviourType;
        public bool BehaviourType { get { return m_behaviourType; } set { m_behaviourType = value; } }
        public BehaviourStudentLinks(InformationDomainEnum domain) : base(domain) { }
        public BehaviourStudentLinks() : base(InformationDomainEnum.domainBehaviourStudentLink) { }
        public BehaviourStudentLinks(DataTable table) : this(InformationDomainEnum.domainBehaviourStudentLink)
        {
            Load(table);
        }

        public BehaviourStudentLinks(BehaviourStudentLinks copyIt) : this(InformationDomainEnum.domainBehaviourStudentLink)
        {
            Assign(copyIt);
        }

        /// <summary>
        /// Saved links taken out of the list, keyed by ID. Add and Insert take an entry back out
        /// when the same ID is added again. GetSaveXMLContent writes the rest as deletions.
        /// </summary>
        protected Hashtable removedList = new Hashtable();

        /// <summary>
        /// Static, so the counter is shared by all instances. The first link added without an ID
        /// gets -1, the next -2, and so on. It never rises to idBase, so temporary IDs stay below
        /// the positive IDs of saved links.
        /// </summary>
        static int idBase = 0;
        static int nextId = idBase;
        static int getNextId()
        {
            nextId--;
            return nextId;
        }

        private bool isAnyBehaviourStudentDeleted()
        {
            return (removedList.Count > 0);
        }

        protected override IList createEmptyList()
        {
            return new ArrayList();
        }

        public int Add(BehaviourStudentLink item)
        {
            // A link with no ID is new and gets a temporary ID. A link with an ID may be a saved
            // link removed earlier; dropping it from removedList stops it being written as a
            // deletion.
            if (item.IdAttribute.IsNull) item.ID = getNextId();
            else removedList.Remove(item.ID);
            return Value.Add(item);
        }

        public void Insert(int index, BehaviourStudentLink item)
        {
            if (item.IdAttribute.IsNull) item.ID = getNextId();
            else removedList.Remove(item.ID);
            Value.Insert(index, item);
        }

        public void Remove(BehaviourStudentLink item)
        {
            // Only positive IDs are remembered; a link with a temporary negative ID was never
            // saved, so it simply disappears. Hashtable.Add throws on a duplicate key, so the same
            // saved link can be recorded only once until it is added back.
            if (item.ID > idBase) removedList.Add(item.ID, item);
            Value.Remove(item);
        }

        public void Remove(int index)
        {
            BehaviourStudentLink item = this[index];
            if (item != null) Remove(item);
        }

        public int IndexOf(BehaviourStudentLinks item)
        {
            return Value.IndexOf(item);
        }

        /// <summary>
        /// Linear search on each link's ID; returns -1 when nothing matches or the list is empty.
        /// </summary>
        public int IndexOf(int behaviourId)
        {
            for (int i = 0; i < Value.Count; i++)
                if (this[i].ID == behaviourId) return i;
            return -1;
        }

        public bool Contains(BehaviourStudentLink item)
        {
            return Value.Contains(item);
        }

        public BehaviourStudentLink this[int index]
        {
            get { return (BehaviourStudentLink)(Value[index]); }
        }

        public override void ClearChangeFlag()
        {
            foreach (BehaviourStudentLink slink in this.Value) slink.ClearChangeFlag();
            // Pending deletions are discarded along with the per-link flags.
            removedList.Clear();
        }
        public override void UndoChanges()
        {
            // Works on a snapshot so that New links can be taken out of Value without changing the
            // list being enumerated. The steps run in order: drop New links, put removed links
            // back, then undo each remaining link's own edits.
            BehaviourStudentLinks copyValue = new BehaviourStudentLinks(InformationDomainEnum.domainBehaviourStudentLink);
            foreach (BehaviourStudentLink sLink in this.Value) copyValue.Add(sLink);

            foreach (BehaviourStudentLink sLink in copyValue.Value)
                if (sLink.Status == StudentLinkStatus.New) this.Value.Remove(sLink);

            // Restored links are appended at the end, so their former positions are not kept.
            foreach (object key in removedList.Keys) this.Value.Add(removedList[key]);
            removedList.Clear();

            foreach (BehaviourStudentLink slink in this.Value) slink.UndoChanges();
        }

        public override bool Valid()
        {
            bool valid = true; ;
            // Valid() runs before the &&, so every link is validated and gathers its errors even
            // after an earlier one failed.
            foreach (BehaviourStudentLink slink in this.Value) valid = slink.Valid() && valid;
            return valid;
        }

        public bool Changed()
        {
            bool changed = false;
            // A removed saved link counts as a change even when every remaining link is unchanged.
            changed = changed || isAnyBehaviourStudentDeleted();
            foreach (BehaviourStudentLink slink in this.Value) changed = slink.Changed() || changed;
            return changed;
        }

        public void Load(DataTable table)
        {
            this.Value.Clear(); removedList.Clear();
            // Rows go through Add, so a row whose link has no ID still receives a temporary
            // negative ID.
            foreach (DataRow row in table.Rows) this.Add(new BehaviourStudentLink(row, this.m_behaviourType));
        }

        public void Assign(BehaviourStudentLinks copyIt)
        {
            this.Value.Clear();
            // Each current link is rebuilt through the BehaviourStudentLink copy constructor. The
            // removed entries below are the same objects held in copyIt's table.
            foreach (BehaviourStudentLink slink in copyIt.Value) this.Add(new BehaviourStudentLink(slink));
            this.removedList.Clear();
            foreach (object key in copyIt.removedList.Keys)
            {
                BehaviourStudentLink removedLink = (BehaviourStudentLink)copyIt.removedList[key];
                removedList.Add(removedLink.ID, removedLink);
            }
        }
        /// <summary>
        /// If the student is already in the collection, update the existing student
        /// </summary>

        public void AppendStudent(BehaviourStudentLink studentLink)
        {
            foreach (BehaviourStudentLink link in Value)
            {
                // Matching is on the link ID, not the person. A match is overwritten through
                // Assign; otherwise the link is added, getting a temporary ID if it has none.
                if (link.ID.Equals(studentLink.ID))
                {
                    link.Assign(studentLink);
                    return;
                }
            }
            this.Add(studentLink);
        }
        public void AppendStudents(BehaviourStudentLink studentLink)
        {
            // Unlike AppendStudent, this matches on StudentSummary.PersonID and skips a link whose
            // person is already present instead of updating it.
            if (!this.ContainsItem(studentLink)) this.Add(studentLink);
        }
        
        public void AppendStudents(BehaviourStudentLinks studentLinks)
        {
            foreach (BehaviourStudentLink studentLink in studentLinks.Value) if (!this.ContainsItem(studentLink)) this.Add(studentLink);
        }
        
        public bool ContainsItem(BehaviourStudentLink behaviourStudentLink)
        {
            foreach (BehaviourStudentLink student in Value)
                if (behaviourStudentLink.StudentSummary.PersonID == student.StudentSummary.PersonID) return true;
            return false;
        }

        public void UpdateStudentLinkStatus()
        {
            foreach (BehaviourStudentLink student in Value)
            {
                // Only Unchanged links are promoted; a New link stays New after edits, so its save
                // status is not lost.
                if (student.Changed() && student.Status == StudentLinkStatus.Unchanged)
                    student.Status = StudentLinkStatus.Updated;
            }
        }
        /// <summary>
        /// Returns the BehaviourStudent representing the specified student, or adds a new entry if it does not exist.
        /// </summary>
        public BehaviourStudentLink GetStudent(int studentId, int behaviourId)
        {
            BehaviourStudentLink Student = null;
            foreach (BehaviourStudentLink link in this.Value)
            {
                // A match needs both the behaviour ID and the person ID. A missing pair is created
                // with status New, added (getting a temporary negative ID) and returned, so the
                // result is never null.
                if (link.BehaviourId == behaviourId && link.StudentSummary.PersonID == studentId)
                {
                    Student = link;
                    return Student;
                }
            }
            if (Student == null)
            {
                Student = new BehaviourStudentLink(m_behaviourType);
                Student.StudentSummary.ID = studentId;
                Student.BehaviourId = behaviourId;
                Student.Status = StudentLinkStatus.New;
                this.Add(Student);
            }
            return Student;
        }
        public int[] GetPersonIDs()
        {
            List<int> placementPersonIDs = new List<int>(this.Value.Count);
            // One entry per current link in list order; removed links are not included.
            foreach (BehaviourStudentLink studentLink in Value) placementPersonIDs.Add(studentLink.StudentSummary.PersonID);
            return placementPersonIDs.ToArray();
        }
        public virtual void GetSaveXMLContent(DatabaseXMLParameter xmlParameter)
        {
            // Current links are written with the flag false and removed links with true, so one
            // parameter carries both kinds.
            foreach (BehaviourStudentLink student in Value)
            {
                student.GenerateStudentLinkXML(xmlParameter, false);
            }
            foreach (object key in removedList.Keys)
            {
                BehaviourStudentLink removedLink = (BehaviourStudentLink)removedList[key];
                removedLink.GenerateStudentLinkXML(xmlParameter, true);
            }
        }
        public string GenerateStudentXML()
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
            foreach (BehaviourStudentLink student in Value)
            {
                student.BuildStudentXML(xmlParameter);
            }
            // Built from current links only, under the single column name studentId.
            return xmlParameter.XMLContent(new string[] { "studentId" });
        }
    }
}
