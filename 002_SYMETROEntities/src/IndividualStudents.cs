using System;
using System.Data;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Stores and operates on a collection of IndividualStudent objects.
	/// </summary>
	public class IndividualStudents : AbstractCollection, IATWBrowserGroups
	{
		private InformationDomainEnum informationDomain;

    /// <summary>
		/// Allows the caller to specify an InformationDomain for
		/// all created Attribute objects.
		/// </summary>
		public IndividualStudents(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		} // IndividualStudents()

		/// <summary>
		/// Populates the IndividualStudents collection with IndividualStudent objects.
		/// </summary>
		public IndividualStudents(InformationDomainEnum informationDomain, DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException ("table");
			}

			this.informationDomain = informationDomain;
			Populate (table);
		} // IndividualStudents()

		/// <summary>
		/// Populates the IndividualStudents collection based upon the data supplied.
		/// </summary>
		public void Populate(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException ("table");
			}

			// One IndividualStudent per row; rows are appended after any students already held.
			foreach (DataRow row in table.Rows)
			{
				InnerList.Add (new IndividualStudent(row, informationDomain));
			} // foreach (DataRow row in table.Rows)
		} // Populate()

		/// <summary>
		/// Add an individual student object to this Individual Students collection
		/// </summary>
		/// <param name="student">Individual Student object</param>
		public void Add(IATWBrowserGroup student)
		{
			if (student == null)
			{
				throw new ArgumentNullException ("student");
			}

			InnerList.Add (student);
		} // Add()

		public void Remove(IndividualStudent student)
		{
			if (student == null)
			{
				throw new ArgumentNullException ("student");
			}

			InnerList.Remove (student);
		} // Remove()

		public IndividualStudent this [int index]
		{
			get
			{
				return (IndividualStudent)InnerList [index];
			}
		} // this[]

		/// <summary>
		/// Header order must match IndividualStudent.BuildListViewItem.
		/// </summary>
		public DRASBrowserGroupColumn[] BuildListViewColumns()
		{
			DRASBrowserGroupColumn[] columns = 
				{new DRASBrowserGroupColumn("Name", 150),
					 new DRASBrowserGroupColumn("Year Group", 80),
					 new DRASBrowserGroupColumn("Reg. Group", 80),
					 new DRASBrowserGroupColumn("House", 80),
					 new DRASBrowserGroupColumn("Gender", 80),
					 new DRASBrowserGroupColumn("Admission Number", 100)};
			return columns;
		}

		/// <summary>
		/// Keeps this collection's information domain so students added later use the same one.
		/// </summary>
		public IATWBrowserGroups CreateEmptyCollection()
		{
			return new IndividualStudents(this.informationDomain);
		}

		/// <summary>
		/// Appends one "students" element holding a "student" element per pupil. Each carries only
		/// the student ID as its "id" attribute.
		/// </summary>
		public void ToXML(XmlDocument doc, XmlElement ele)
		{
			if(doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			if(ele == null)
			{
				throw new ArgumentNullException("ele");
			}

			XmlElement studentsEle = doc.CreateElement("students");

			foreach(IndividualStudent student in this.InnerList)
			{
				XmlElement studentEle = doc.CreateElement("student");
				XmlAttribute idAttr = doc.CreateAttribute("id");
				idAttr.Value = XmlConvert.ToString(student.StudentIDAttribute.Value);
				studentEle.Attributes.Append(idAttr);
				studentsEle.AppendChild(studentEle);
			}
			ele.AppendChild (studentsEle);
		} // ToXML()

		/// <summary>
		/// A single student is shown by name. Zero or several show the generic label.
		/// </summary>
		public override string ToString()
		{
			if(this.Count == 1)
			{
				return this[0].ChosenListName;
			}
			return "Individual Students";
		} // ToString()
	} // IndividualStudents
}
