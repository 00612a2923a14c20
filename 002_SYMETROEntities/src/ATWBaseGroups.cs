/*
 * Turns database rows into base groups and keeps them in a collection that fills a browser list
 * and writes XML. The group type given to both the item and the collection decides the extra
 * fields. Primary classes bind six more row columns and show seven list cells, registration groups
 * bind a group type description and show three cells, and any other type shows two.
 * ATWBaseGroups.BuildListViewColumns and ATWBaseGroup.BuildListViewItem must keep the same count
 * and order for each type. The collection keeps its domain and group type, so Populate and
 * CreateEmptyCollection make items and empty copies of the same kind.
 */
using System;
using System.Data;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A base group instance that contains AbstractAttributes.
	/// </summary>
	public class ATWBaseGroup : AbstractGroup, IATWBrowserGroup
	{
		/// <summary>
		/// Every attribute field here stays null unless the group type needs it.
		/// groupTypeDescription is created only for RegGroup and the other six only for
		/// PrimaryClass, so YearGroup and YearGroupID return null for any other type.
		/// </summary>
		private StringAttribute ncYear = null;
		private StringAttribute mainClassTeacher = null;
		private StringAttribute subjectCode = null;
		private StringAttribute groupTypeDescription = null;
		private BaseGroupTypeEnum baseGroupTypeE;
		private StringAttribute yearGroup = null;
		private IntegerAttribute yearGroupID = null;
		private StringAttribute offsite = null;

		public ATWBaseGroup(InformationDomainEnum informationDomain, DataRow row, BaseGroupTypeEnum baseGroupTypeE)
			: base(baseGroupTypeE)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Kept because BuildListViewItem chooses its array size and cells from it.
			this.baseGroupTypeE = baseGroupTypeE;

			// Instruct the base class to populate itself based on the datarow.
			PopulateWithRow(BaseGroupType, row);

			// For PrimaryClass the row must carry the six columns named below; for other types
			// those columns are never read.
			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				this.ncYear = new StringAttribute(0, 20, informationDomain);
				this.mainClassTeacher = new StringAttribute(0, 50, informationDomain);
				this.subjectCode = new StringAttribute(0, 10, informationDomain);
				this.yearGroup = new StringAttribute(0, 20, informationDomain);
				this.yearGroupID = new IntegerAttribute(informationDomain);
				this.offsite = new StringAttribute(0, 50, informationDomain);


				// Given that we're a primary class, bind in the columns directly.
				SqlBinding.BindAttribute(row, "NCYear", ncYear);
				SqlBinding.BindAttribute(row, "MainClassTeacher", mainClassTeacher);
				SqlBinding.BindAttribute(row, "SubjectCode", subjectCode);
				SqlBinding.BindAttribute(row, "YearGroup", yearGroup);
				SqlBinding.BindAttribute(row, "YearGroupID", yearGroupID);
				SqlBinding.BindAttribute(row, "Offsite", offsite);
			}
			// This is a separate if, not an else-if, but a type cannot equal both values, so at
			// most one of the two branches runs.
			if (baseGroupTypeE == BaseGroupTypeEnum.RegGroup)
			{
				this.groupTypeDescription = new StringAttribute(0, 32, informationDomain);
				SqlBinding.BindAttribute(row, "GroupTypeDescription", groupTypeDescription);
			}
		}

		public StringAttribute YearGroup
		{
			get
			{
				return yearGroup;
			}
		}

		public IntegerAttribute YearGroupID
		{
			get
			{
				return yearGroupID;
			}
		}

		public string[] BuildListViewItem()
		{
			string[] returnArray;
			// Sizes are 7 for PrimaryClass (short name, description and five primary fields), 3
			// for RegGroup and 2 otherwise. ATWBaseGroups.BuildListViewColumns uses the same sizes
			// for its headers.
			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				returnArray = new string[7];
			}
			else
				if (baseGroupTypeE == BaseGroupTypeEnum.RegGroup)
			{
				returnArray = new string[3];
			}
			else
			{
				returnArray = new string[2];
			}


			returnArray[0] = ShortName;
			returnArray[1] = Description;

			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				returnArray[2] = mainClassTeacher.Value;
				returnArray[3] = subjectCode.Value;
				returnArray[4] = yearGroup.Value;
				returnArray[5] = ncYear.Value;
				returnArray[6] = offsite.Value;
			}
			if (baseGroupTypeE == BaseGroupTypeEnum.RegGroup)
			{
				// A null groupTypeDescription gives an empty cell instead of throwing.
				returnArray[2] = this.groupTypeDescription==null ? "" : groupTypeDescription.Value;
			}

			return returnArray;
		}



	}

	/// <summary>
	/// A collection of base groups, belonging to a particular location.
	/// </summary>
	public class ATWBaseGroups : AbstractGroups, IATWBrowserGroups
	{
		/// <summary>
		/// Passed to each ATWBaseGroup that Populate builds and to the empty copy from
		/// CreateEmptyCollection.
		/// </summary>
		private InformationDomainEnum informationDomain;
		private BaseGroupTypeEnum baseGroupTypeE;

		public ATWBaseGroups(InformationDomainEnum informationDomain, BaseGroupTypeEnum baseGroupTypeE) : base(baseGroupTypeE)
		{
			this.informationDomain = informationDomain;
			this.baseGroupTypeE = baseGroupTypeE;
		}

		public ATWBaseGroups(InformationDomainEnum informationDomain, DataTable table, BaseGroupTypeEnum baseGroupTypeE) :
			this(informationDomain, baseGroupTypeE)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			// Fills the new collection through Populate, which checks for null again.
			Populate(table);
		}

		public void Populate(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			foreach(DataRow row in table.Rows)
			{
				// Every row is built with this collection's domain and group type, so all items
				// loaded this way share one type.
				InnerList.Add(new ATWBaseGroup(informationDomain, row, baseGroupTypeE));
			}
		}

		/// <summary>
		/// Accepts any browser group, but ToXML and ToString cast items to ATWBaseGroup.
		/// </summary>
		public new void Add(IATWBrowserGroup baseGroup)
		{
			if (baseGroup == null)
			{
				throw new ArgumentNullException("baseGroup");
			}
			InnerList.Add(baseGroup);
		}

		public void Remove(ATWBaseGroup baseGroup)
		{
			if (baseGroup == null)
			{
				throw new ArgumentNullException("baseGroup");
			}

			InnerList.Remove(baseGroup);
		}





		public DRASBrowserGroupColumn[] BuildListViewColumns()
		{
			DRASBrowserGroupColumn[] columns;
			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				columns = new DRASBrowserGroupColumn[7];
			}
			else
				if (baseGroupTypeE == BaseGroupTypeEnum.RegGroup)
			{
				columns = new DRASBrowserGroupColumn[3];
			}
			else
			{
				columns = new DRASBrowserGroupColumn[2];
			}

			// Only the first two headers differ in text and width by type. For example, a RegGroup
			// collection gets Short Name, Description and Group Type, which match the three cells
			// from BuildListViewItem.
			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				columns[0] = new DRASBrowserGroupColumn("Class Name", 100);
				columns[1] = new DRASBrowserGroupColumn("Class Description", 150);
			}
			else
			{
				columns[0] = new DRASBrowserGroupColumn("Short Name", 100);
				columns[1] = new DRASBrowserGroupColumn("Description", 180);
			}
			if (baseGroupTypeE == BaseGroupTypeEnum.PrimaryClass)
			{
				columns[2] = new DRASBrowserGroupColumn("Main Teacher", 100);
				columns[3] = new DRASBrowserGroupColumn("Subject", 100);
				columns[4] = new DRASBrowserGroupColumn("YearGroup", 100);
				columns[5] = new DRASBrowserGroupColumn("NCYear", 150);
				columns[6] = new DRASBrowserGroupColumn("Off-site", 150);
			}
			if (baseGroupTypeE == BaseGroupTypeEnum.RegGroup)
			{
				columns[2] = new DRASBrowserGroupColumn("Group Type", 180);
			}

			return columns;
		}

		public IATWBrowserGroups CreateEmptyCollection()
		{
			return new ATWBaseGroups(informationDomain, baseGroupTypeE);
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

			XmlElement group = doc.CreateElement("base_groups");
			XmlElement baseGroup;

			XmlAttribute id;
			XmlAttribute code;

			foreach(ATWBaseGroup bg in InnerList)
			{
				baseGroup = doc.CreateElement("base_group");
			
				id = doc.CreateAttribute("id");
				// Each base_group element gets the group ID as XmlConvert text and the group code.
				// The base_groups element is appended to ele once, after the loop.
				id.Value = XmlConvert.ToString(bg.BaseGroupIDAttribute.Value);
				baseGroup.Attributes.Append(id);

				code = doc.CreateAttribute("code");
				code.Value = bg.CodeAttribute.Value;
				baseGroup.Attributes.Append(code);
			
				group.AppendChild(baseGroup);
			}
			ele.AppendChild(group);
			// Puts an XML declaration naming ISO-8859-1 ahead of whatever node is currently first
			// in doc.
			XmlNode xmldec = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
			doc.InsertBefore(xmldec, doc.ChildNodes.Item(0)); 
		}

		public override string ToString()
		{
			// One group yields its description; zero or several yield the fixed text.
			if (Count == 1)
			{
				return ((ATWBaseGroup)InnerList[0]).Description;
			}
			else
			{
				return "Various Groups";
			}
		}
	}
}
