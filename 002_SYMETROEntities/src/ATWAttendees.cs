/*
 * Holds a list of attendees that can be filled from a DataTable, looked up by position or person
 * ID, sorted, and written to XML. As a browser group collection it also supplies six fixed column
 * headings and a label. The label is the single attendee's chosen list name, or a fixed text when
 * there are zero or several attendees.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace SYMETRO.Entities
{

	/// <summary>
	/// A collection of Attendees
	/// </summary>
	public class ATWAttendees : AbstractCollection, IATWBrowserGroups, IEnumerable<ATWAttendee>
	{
		private CollectionChanges changes;

		public ATWAttendees() : base()
		{
			// Built over InnerList itself, so it refers to the same list that Add and Remove below
			// change directly.
			changes = new CollectionChanges(InnerList);
		}

		public CollectionChanges Changes
		{
			get
			{
				return changes;
			}
		}

		public void Populate(DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum))
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach(DataRow row in data.Rows)
			{
				// Rows become attendees in table order; when the caller omits informationDomain,
				// the enum's zero value is used.
				Add(new ATWAttendee(row, informationDomain));
			}
		}

		/// <summary>
		/// Puts any browser group straight into InnerList, not only an ATWAttendee. The indexer,
		/// ToXML and the enumerator cast every item to ATWAttendee, so an item of another type
		/// makes them throw InvalidCastException.
		/// </summary>
		public new void Add(IATWBrowserGroup student)
		{
			if (student == null)
			{
				throw new ArgumentNullException("student");
			}

			InnerList.Add(student);
		}

		public void Add(ATWAttendee attendee)
		{
			if (attendee == null)
			{
				throw new ArgumentNullException("attendee");
			}

			// Unlike the overload above, this goes through the base Add by way of the
			// IIDCodeDescriptionEntity cast.
			base.Add((IIDCodeDescriptionEntity)attendee);
		}

		public new ATWAttendee this[int index]
		{
			get
			{
				return (ATWAttendee)InnerList[index];
			}
		}

		public ATWAttendee Attendee(int personID)
		{
			return (ATWAttendee)ItemByID(personID);
		}

		public void Sort(IComparer studentOrderComparer)
		{
			InnerList.Sort(studentOrderComparer);
		}

		public void Remove(ATWAttendee instance)
		{
			InnerList.Remove(instance);
		}



		public DRASBrowserGroupColumn[] BuildListViewColumns()
		{
			DRASBrowserGroupColumn[] columns = new DRASBrowserGroupColumn[6];
			columns[0] = new DRASBrowserGroupColumn("Name", 150);
			columns[1] = new DRASBrowserGroupColumn("Year Group", 80);
			columns[2] = new DRASBrowserGroupColumn("Reg. Group", 80);
			columns[3] = new DRASBrowserGroupColumn("House", 80);
			columns[4] = new DRASBrowserGroupColumn("Sex", 80);
			columns[5] = new DRASBrowserGroupColumn("Admission Number", 100);

			return columns;
		}


		public IATWBrowserGroups CreateEmptyCollection()
		{
			return new ATWAttendees();
		}

		public void ToXML(XmlDocument doc, XmlElement ele)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}
			if (ele == null)
			{
				throw new ArgumentNullException("ele");
			}

			XmlElement group = doc.CreateElement("students");
			XmlElement student;
			XmlAttribute id;

			foreach(ATWAttendee att in InnerList)
			{
				student = doc.CreateElement("student");
			
				id = doc.CreateAttribute("id");
				// Each student element carries only an id, the student ID as XmlConvert text. The
				// students element is appended to ele after the loop, so an empty list still adds
				// an empty students element.
				id.Value = XmlConvert.ToString(att.StudentIDAttribute.Value);
				student.Attributes.Append(id);
			
				group.AppendChild(student);
			}
			ele.AppendChild(group);
		}

		public override string ToString()
		{
			if (Count == 1)
			{
				return this[0].ChosenListName;
			}
			else
			{
				return "Individual Students";
			}
		}

		public new IEnumerator<ATWAttendee> GetEnumerator()
		{
			foreach (ATWAttendee a in InnerList)
			{
				yield return a;
			}
		}
	}
}
