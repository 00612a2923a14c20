/*
 * Keeps a list of session attendance marks loaded from data rows and tracks which have pending
 * edits. Populate wires markChanged into each mark, and UndoChanges, CommitChanges, the
 * invalid-code reports and SerializeChanges all work on the changes list. It also looks up an
 * attendee's marks, or one attendee's mark for a session, and has a dispose pattern that empties
 * the list. StudentSessionMonthViewColumn describes one grid column by a numeric ID and a short
 * text.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace SYMETRO.Entities
{
    #region Student Session Marks Collection
    /// <summary>
    /// Unlike the lesson collection, this derives from CollectionBase, so the base's public Clear
    /// and RemoveAt are available. Neither of them touches changes.
    /// </summary>
    public class StudentSessionMarks : CollectionBase, IMarks, IDisposable
    {
        #region Private fields
        private ArrayList changes = new ArrayList();
        protected InformationDomainEnum informationDomain;
        /// <summary>
        /// Set once Dispose(bool) has run, after which further calls to it do nothing.
        /// </summary>
        private bool disposed;
        #endregion 

        public StudentSessionMarks(InformationDomainEnum informationDomain)
        {
            this.informationDomain = informationDomain;
        }

        #region Dispose related methods
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!(this.disposed))
            {
                // Only a call with disposing true empties the list, but the flag is set either
                // way.
                if (disposing)
                    InnerList.Clear();

                disposed = true;
            }
        }

        #endregion 

        /// <summary>
        /// Populates the marksCollection from a datatable
        /// containing the data. 
        /// </summary>
        /// <param name="data">
        /// Datatable containing the data. 
        /// </param>
        public virtual void Populate(DataTable data)
        {
            if(data == null)
                throw new ArgumentNullException("data");

            StudentSessionMark mark;

            // loop through the datatable to populate the business objects
            foreach (DataRow row in data.Rows)
            {
                // Attaching markChanged here is what lets later edits to these marks reach
                // changes. Add attaches nothing.
                mark = new StudentSessionMark(row, new MarkChangedCallBack(markChanged), informationDomain);
                // Committed before being listed, so the values read from the row start as the
                // mark's committed state.
                mark.CommitChanges();
                InnerList.Add(mark);
                mark = null;
            }
        }

        /// <summary>
        /// Indexer to allow an index of the collection to be passed and the Attendancemark
        /// object at that index in the collection to be returned
        /// 
        /// e.g. StudentSessionMark mark = (StudentSessionMark)marks[1]
        /// </summary>
        public StudentSessionMark this[int index]
        {
            get
            {
                return (StudentSessionMark)InnerList[index];
            }
        }

        public void Add(StudentSessionMark studentSessionMark)
        {
            InnerList.Add(studentSessionMark);
        }

        public int IndexOf(StudentSessionMark studentSessionMark)
        {
            return InnerList.IndexOf(studentSessionMark);
        }

        protected void markChanged(MarkBase mark)
        {
            // A mark stays in changes only while its Changed flag is true, and it is added at most
            // once.
            if (mark.Changed == true)
            {
                if (!(changes.Contains(mark)))
                    changes.Add(mark);
            }
            else
            {
                if (changes.Contains(mark))
                    changes.Remove(mark);
            }
        }

        /// <summary>
        /// After this or CommitChanges, the changes list is empty and Changed() is false.
        /// </summary>
        public void UndoChanges()
        {
            foreach (MarkBase mark in changes)
            {
                mark.UndoChanges();
            }
            changes.Clear();
        }

        public void CommitChanges()
        {
            foreach (MarkBase mark in changes)
            {
                mark.CommitChanges();
            }
            changes.Clear();
        }

        public ArrayList Changes { get { return changes; } }

        public bool Changed()
        {
            return (changes.Count > 0);
        }
        // return the list of invalid marks from the changes (used for error messaging)
        public string ListofInvalidcode()
        {
            HashSet<string> string_list = new HashSet<string>();
            // Each invalid code appears once in the comma-separated result, and an empty string
            // means every pending mark is valid. The statutory check below dedups the same way.
            foreach (MarkBase mark in changes.Cast<MarkBase>().Where(mark => !mark.Valid()))
            {
                // Find if marks are invalid
                string_list.Add(mark.Mark.ToString());
            }
            if (string_list.Count() > 0)
            {
                return string.Join(",", string_list);
            }
            else
            {
                return string.Empty;
            }
        }
        // validate the change values against the Statutory Comment Required flag
        public string ListofInvalidStatutorycode()
        {
            HashSet<string> string_list = new HashSet<string>();
            foreach (MarkBase mark in changes)
            {
                if (mark.IsStatCommentRequired(mark.Mark)
                    && string.IsNullOrEmpty(mark.StatComments))
                {
                    string_list.Add(mark.Mark.ToString());
                }
            }
            if (string_list.Count() > 0)
            {
                return string.Join(",", string_list);
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Build up a xml representation of the changes
        /// </summary>
        /// <returns>bool true if xml valid else false if it is empty due to changes being invalid</returns>
        public bool SerializeChanges(SYMETROXmlDocument marksXMLDoc)
        {
            // The document must have no root yet, because XmlDocument accepts a single document
            // element.
            XmlNode xmlRoot = marksXMLDoc.CreateElement("data");
            marksXMLDoc.AppendChild(xmlRoot);

            foreach (MarkBase mark in changes)
            {
                if (mark.Valid())
                {
                    // Every pending entry must be a StudentSessionMark, or the cast throws.
                    marksXMLDoc.DocumentElement.AppendChild(
                             ((StudentSessionMark)mark).ToXml(marksXMLDoc));
                }
                else
                {
                    // The first invalid mark empties the data element and returns false. With
                    // nothing pending, the element stays empty and the result is true.
                    marksXMLDoc.DocumentElement.RemoveAll();
                    return false;
                }
            }
            return true;
        }

        public ArrayList ForAttendee(ATWAttendee attendee)
        {
            ArrayList result = new ArrayList();

            foreach (MarkBase mark in InnerList)
            {
                // Matches on attendee.ID, whereas the lesson collection's attendee indexer uses
                // StudentIDAttribute. The result is a new ArrayList, empty when nothing matches.
                if (mark.PersonID == attendee.ID)
                    result.Add(mark);
            }

            return result;
        }

        public StudentSessionMark ForAttendeeSession(ATWAttendee attendee, SessionEventInstance session)
        {
            // Returns the first mark for the attendee and event instance, or null. The foreach
            // casts each entry to StudentSessionMark.
            foreach (StudentSessionMark mark in InnerList)
            {
                if (mark.PersonID == attendee.ID && mark.EventInstanceID == session.EventInstanceID)
                {
                    return mark;
                }
            }
            return null;
        }

        #region IMarks Members

        MarkBase IMarks.this[int index]
        {
            get
            {
                return (StudentSessionMark)InnerList[index];
            }
        }

        int IMarks.IndexOf(MarkBase mark)
        {
            return InnerList.IndexOf(mark);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// A caller holding an IDisposable, such as a using block, reaches this method instead of
        /// the public Dispose. The list is emptied and the disposed flag is left as it was.
        /// </summary>
        void IDisposable.Dispose()
        {
            InnerList.Clear();
        }

        #endregion 
    }
    #endregion

    #region StudentMonthViewColumn
    /// <summary>
    /// Describes one grid column by ID and display text. Only the text is listed in Attributes.
    /// </summary>
    public class StudentSessionMonthViewColumn : IGridAttributes
    {
        private IntegerAttribute columnID;
        private StringAttribute columnText;

        public StudentSessionMonthViewColumn(int columnID, string columnText, InformationDomainEnum informationDomain)
        {
            // The ID attribute is described as "ID". The text attribute is built with bounds 0 and
            // 10.
            this.columnID = new IntegerAttribute(0, informationDomain);
            this.columnID.Value = columnID;
            this.columnID.Description = "ID";
            this.columnText = new StringAttribute(0, 10, informationDomain);
            this.columnText.Value = columnText;
        }

        public IntegerAttribute ColumnIDAttribute { get { return columnID; } }
        public int ColumnID { get { return columnID.Value; } }

        public StringAttribute ColumnTextAttribute { get { return columnText; } }
        public string ColumnText { get { return columnText.Value; } }

        #region IGridAttributes Members

        public AbstractAttribute[] Attributes
        {
            get { return new AbstractAttribute[] { columnText }; }
        }

        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get { return new AbstractAttribute[] {  }; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return columnID; }
        }
        #endregion
    }
    #endregion
}
