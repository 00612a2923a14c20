/*
 * Extends an attendee read from a data row with the register and event details of an extra name.
 * These are the class teacher, whether and when it was added, the event, its base group and a view
 * description, plus a checked flag that starts false. Change tracking joins the base attribute
 * check with the checked flag. The constructor clears every flag after binding, so a row that has
 * just been loaded reports no change. ToXml writes one row element, and ATWExtraNames fills a list
 * of these from a DataTable and reports whether any item changed.
 */
using System;
using System.Data;
using System.Xml;
using SYMETRO.Entities;


namespace SYMETRO.Entities
{
	/// <summary>
	/// An extra name added to a register, together with the
	/// event and base group it was added to.
	/// </summary>
	/// 

	#region class ATWExtraName

	public class ATWExtraName
		: ATWAttendee
	{
		private StringAttribute classTeacherName;
		private StringAttribute addedToReg;
		private DateTimeAttribute dateOccured;
		private StringAttribute eventDescription;
		private IntegerAttribute eventInstanceID;
		private IntegerAttribute baseGroupID;
		private StringAttribute viewDescription;
		/// <summary>
		/// isChecked has no row column. Changed and ClearChangeFlags handle it explicitly, in
		/// addition to the static AbstractAttribute helpers.
		/// </summary>
		private BoolAttribute isChecked;


		#region Constructors

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="row"></param>
		/// <param name="informationDomain"></param>
		public ATWExtraName(DataRow row, InformationDomainEnum informationDomain) : base(row,informationDomain)
		{
			classTeacherName = new StringAttribute(informationDomain);
			addedToReg = new StringAttribute(informationDomain);
			dateOccured = new DateTimeAttribute(informationDomain);
			eventDescription = new StringAttribute(informationDomain);
			eventInstanceID = new IntegerAttribute(informationDomain);
			baseGroupID = new IntegerAttribute(informationDomain);
			viewDescription = new StringAttribute(informationDomain);
			isChecked = new BoolAttribute(informationDomain);

			// These bindings read the same row the base attendee constructor has already bound.
			// The description column fills eventDescription, and base_group_id fills baseGroupID.
			SqlBinding.BindAttribute(row, "class_teacher_name", classTeacherName);
			SqlBinding.BindAttribute(row, "added_to_reg", addedToReg);
			SqlBinding.BindAttribute(row, "date_occured", dateOccured);
			SqlBinding.BindAttribute(row, "description", eventDescription);
			SqlBinding.BindAttribute(row, "event_instance_id", eventInstanceID);
			SqlBinding.BindAttribute(row, "view_description", viewDescription);
			SqlBinding.BindAttribute(row, "base_group_id", baseGroupID);

			// Every loaded row starts unchecked, since the flag is not read from the row.
			this.isChecked.Value = false;

			// Clearing last makes the bound values and the false above the starting state, so
			// Changed reports false until something is edited.
			this.ClearChangeFlags();

		} // Constructor
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -


		#endregion Constructors

		#region Properties

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public StringAttribute ClassTeacherNameAttribute
		{
			get
			{
				return classTeacherName;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public StringAttribute AddedToRegAttribute
		{
			get
			{
				return addedToReg;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public DateTimeAttribute DateOccuredAttribute
		{
			get
			{
				return dateOccured;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public StringAttribute EventDescriptionAttribute
		{
			get
			{
				return eventDescription;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public IntegerAttribute EventInstanceIDAttribute
		{
			get
			{
				return eventInstanceID;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public IntegerAttribute BaseGroupIDAttribute
		{
			get
			{
				return baseGroupID;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public StringAttribute ViewDescriptionAttribute
		{
			get
			{
				return viewDescription;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public BoolAttribute IsCheckedAttribute
		{
			get
			{
				return isChecked;
			}
			// Replaces the attribute object itself, not its value, so Changed and ClearChangeFlags
			// then work on the new object.
			set
			{
				this.isChecked = value;
			}
		}
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public bool Changed()
		{
			// The checked flag is ORed in, so toggling only the checkbox is enough to mark the row
			// as changed.
			bool changed = AbstractAttribute.Changed(this);
			changed = changed || this.IsCheckedAttribute.Changed();

			return changed;
		}

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
			this.IsCheckedAttribute.ClearChangeFlag();
		}

		#endregion Properties


		#region Public Methods

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public XmlElement ToXml(SYMETROXmlDocument doc)
		{
			// The element gets four attributes: PersonID, EventInstanceID and BaseGroupID as
			// XmlConvert integer text, and SessionOrLesson from the view description. It is
			// returned without a parent, and the caller attaches it.
			XmlElement ele = doc.CreateElement("row");

			ele.Attributes.Append(
				this.CreateAttribute(doc, "PersonID", XmlConvert.ToString(StudentIDAttribute.Value)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "EventInstanceID", XmlConvert.ToString(EventInstanceIDAttribute.Value)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "BaseGroupID", XmlConvert.ToString(BaseGroupIDAttribute.Value)));
			ele.Attributes.Append(
				this.CreateAttribute(doc, "SessionOrLesson", ViewDescriptionAttribute.Value));

			return ele;
		}// ToXml

		/// <summary>
		/// Creates a named attribute from doc and sets its value; the caller appends it.
		/// </summary>
		protected XmlAttribute CreateAttribute(SYMETROXmlDocument doc, string name, string value)
		{
			XmlAttribute attr = doc.CreateAttribute(name);
			attr.Value = value;
			return attr;
		}

		#endregion Public Methods

	} // ATWExtraName
	#endregion class ATWExtraName


	#region class ATWExtraNames
	/// <summary>
	/// A collection extra name objects.
	/// </summary>
	public class ATWExtraNames
		: System.Collections.CollectionBase
	{
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		/// <summary>
		/// Constructor
		/// </summary>
		public ATWExtraNames()
		{
		} // Constructor
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		///<summary>
		/// Populate the collection with the receives data table.
		/// </summary>
		public void Populate(DataTable dataTable, InformationDomainEnum informationDomain)
		{
			if (dataTable == null)
			{
				throw new ArgumentNullException("data");
			}

			// Each row becomes one ATWExtraName with the given domain, added in table order.
			foreach(DataRow row in dataTable.Rows)
			{		
				InnerList.Add(new ATWExtraName(row,informationDomain));
			}
		}// Populate
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public void Add(ATWExtraName atwExtraName)
		{
			// The item goes straight into InnerList with no check.
			InnerList.Add(atwExtraName);
		}// Add
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public bool Changed()
		{
			// Starts false, so an empty collection reports no change. The loop stops at the first
			// changed item. For example, with three items where the second has changed, the third
			// is never checked.
			bool changed = false;

			foreach(ATWExtraName extraName in InnerList)
			{
				changed |= extraName.Changed();

				if (true == changed)
				{
					break;
				}
			}

			return changed;
		}// Changed
		// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -


	}// class ATWExtraNames
	#endregion class ATWExtraNames


}// namespace SYMETRO.Entities
