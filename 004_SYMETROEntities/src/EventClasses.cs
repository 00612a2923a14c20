/*
 * Loads event instances from data rows, keeps them in a sortable list, compares two lists by ID,
 * and extends Room with group and date data. EventClass binds its attributes from a row and orders
 * itself by StartDate through IComparable, which is what EventClasses.Sort relies on. EventClasses
 * fills itself from a table, one EventClass per row, and GetDifferentClasses reports the members
 * whose ID is absent from another list. GroupRoom lets Room load its own columns first, reads
 * three more from the same row, and appends them to the XML that Room builds.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for EventClass.
	/// </summary>
	public class EventClass : IComparable
	{
		#region Database Attributes

		private IntegerAttribute iD = new IntegerAttribute(1,InformationDomainEnum.UserCannotUpdate);
		private StringAttribute description = new StringAttribute(1, 100, InformationDomainEnum.UserCanAmend);
		private StringAttribute m_initials = new StringAttribute(0,3, InformationDomainEnum.UserCanAmend);
		private DateAttribute startDate = new DateAttribute(InformationDomainEnum.UserCanAmend);
		private DateAttribute endDate = new DateAttribute(InformationDomainEnum.UserCanAmend);
		private DateTimeAttribute startDateTime = new DateTimeAttribute(InformationDomainEnum.UserCanAmend);
		private DateTimeAttribute endDateTime = new DateTimeAttribute(InformationDomainEnum.UserCanAmend);
		private StringAttribute m_comments = new StringAttribute(0,1000, InformationDomainEnum.UserCanAmend);

		#endregion

		public EventClass()
		{
		}

		/// <summary>
		/// this() runs the empty constructor first, then Populate binds the row values.
		/// </summary>
		public EventClass(DataRow dataRow) : this()
		{
			Populate(dataRow);
		}

		public void Populate(DataRow dataRow)
		{
			// The record ID comes from event_instance_id, not from an "ID" column.
			SqlBinding.BindAttribute(dataRow,"event_instance_id",iD);
			SqlBinding.BindAttribute(dataRow,"description",description);
			// Start date and start date-time are read from "event_start"; end date and
			// end date-time are read from "event_end".
			SqlBinding.BindAttribute(dataRow,"event_start",startDate);
			SqlBinding.BindAttribute(dataRow, "event_end", endDate);
			SqlBinding.BindAttribute(dataRow, "event_start", startDateTime);
			SqlBinding.BindAttribute(dataRow, "event_end", endDateTime);
			SqlBinding.BindAttribute(dataRow, "initials", m_initials);
			SqlBinding.BindAttribute(dataRow,"comments",m_comments);
		}

		public int ID 
		{
			get
			{
				return iD.Value;
			}
			set
			{
				iD.Value=value;
			}
		}
		
		public string Description 
		{
			get
			{
				return description.Value;
			}
			set
			{
				description.Value=value;
			}
		}

		public string Initials 
		{
			get
			{
				return m_initials.Value;
			}
			set
			{
				m_initials.Value=value;
			}
		}
		
		public string Comments
		{
			get
			{
				return m_comments.Value;
			}
			set
			{
				m_comments.Value=value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return startDate.Value;
			}
			set
			{
				startDate.Value=value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate.Value;
			}
			set
			{
				endDate.Value=value;
			}
		}

		public DateTime StartDateTime
		{
			get
			{
				return startDateTime.Value;
			}
			set
			{
				startDateTime.Value=value;
			}
		}

		public DateTime EndDateTime
		{
			get
			{
				return endDateTime.Value;
			}
			set
			{
				endDateTime.Value=value;
			}
		}
	
		#region Attribute Accessors
		public IntegerAttribute IDAttribute
		{
			get
			{
				return iD;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return description;
			}
		}

		public StringAttribute InitialsAttribute
		{
			get
			{
				return m_initials;
			}
		}

		public StringAttribute CommentsAttribute
		{
			get
			{
				return m_comments;
			}
		}

		public DateAttribute StartDateAttribute
		{
			get
			{
				return startDate;
			}
		}

		public DateAttribute EndDateAttribute
		{
			get
			{
				return endDate;
			}
		}

		public DateTimeAttribute StartDateTimeAttribute
		{
			get
			{
				return startDateTime;
			}
		}

		public DateTimeAttribute EndDateTimeAttribute
		{
			get
			{
				return endDateTime;
			}
		}
		#endregion
		#region IComparable Members

		/// <summary>
		/// Orders by StartDate only; StartDateTime is not used. A null argument counts as smaller
		/// and gives 1, and an argument of another type throws InvalidCastException at the cast.
		/// For example, a 3 March event compared with a 5 March event gives -1, and two events on
		/// the same date give 0.
		/// </summary>
		public int CompareTo(object compareObj)
		{
			if (compareObj == null)
				return 1;

			DateTime compareWith = ((EventClass) compareObj).StartDate;
			if (this.StartDate < compareWith)
				return -1;
			else if (this.StartDate > compareWith)
				return 1;
			else
				return 0;
		}

		#endregion
	}

	public class EventClasses: System.Collections.CollectionBase
	{
		public EventClasses()
		{
		}

		public EventClasses(DataTable table)
		{
			Populate(table);
		}

		public void Populate(DataTable table)
		{
			// Adds one EventClass per row, in table order. An empty table adds nothing.
			foreach(DataRow row in table.Rows)
				Add(new EventClass(row));
		}

		public void Add(EventClass instance)
		{
			this.InnerList.Add(instance);
		}

		public void Sort() 
		{
			// ArrayList.Sort calls EventClass.CompareTo. The sort is not stable, so events with
			// the same start date may end up in any order.
			this.InnerList.Sort();
		}
		
		/// <summary>
		/// Returns the members of this list whose ID appears nowhere in newClasses, in their
		/// original order and as the same instances. Items found only in newClasses are not
		/// reported, and an empty newClasses returns every member. For example, if this list holds
		/// IDs 4, 7 and 9 and newClasses holds 7 and 12, the result holds 4 and 9.
		/// </summary>
		public EventClasses GetDifferentClasses(EventClasses newClasses)
		{
			EventClasses returnClasses = new EventClasses();
			bool found = false;
			foreach(EventClass currentClass in this.InnerList)
			{
				// Reset for each current item, because the inner loop may have set it for the
				// previous one.
				found = false;
				foreach(EventClass newClass in newClasses)
				{
					if (newClass.ID == currentClass.ID)
					{
						found = true;
						// The first match settles the item, so the rest of newClasses is skipped.
						break;
					}
				}
				if (!found)
					returnClasses.Add(currentClass);
			}
			return returnClasses;
		}
	}

	/// <summary>
	/// Summary description for GroupRoom.
	/// </summary>
	public class GroupRoom : Room
	{
		private IntegerAttribute baseGroupID = new IntegerAttribute();
		private DateTimeAttribute startDate = new DateTimeAttribute();
		private DateTimeAttribute endDate = new DateTimeAttribute();

		public GroupRoom()
		{
		}

		/// <summary>
		/// base(row) binds the Room columns before these three are read from the same row.
		/// </summary>
		public GroupRoom(DataRow row) : base(row)
		{
			SqlBinding.BindAttribute(row, "base_group_id", baseGroupID);
			SqlBinding.BindAttribute(row, "start_date", startDate);
			SqlBinding.BindAttribute(row, "end_date", endDate);

			// Cleared after all the bindings, so a freshly loaded room reports no changes.
			ClearChangeFlag();
		}

		#region Attribute Accessors
		public IntegerAttribute BaseGroupIDAttribute
		{
			get
			{
				return baseGroupID;
			}
		}

		public DateTimeAttribute StartDateAttribute
		{
			get
			{
				return startDate;
			}
		}

		public DateTimeAttribute EndDateAttribute
		{
			get
			{
				return endDate;
			}
		}
		#endregion

		public int BaseGroupID
		{
			get
			{
				return baseGroupID.Value;
			}
			set
			{
				baseGroupID.Value = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return startDate.Value;
			}
			set
			{
				startDate.Value = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate.Value;
			}
			set
			{
				endDate.Value = value;
			}
		}

		/// <summary>
		/// Adds base_group_id, start_date and end_date after the elements that Room writes.
		/// CreateElement may return null, and that element is then left out.
		/// </summary>
		public override XmlElement ToXml(SYMETROXmlDocument document)
		{
			XmlElement xmlRoom=base.ToXml(document);
            
			XmlElement node = null;
			node = document.CreateElement("base_group_id", BaseGroupIDAttribute);
			if (node != null)
				xmlRoom.AppendChild(node);

			node = document.CreateElement("start_date", StartDateAttribute);
			if (node != null)
				xmlRoom.AppendChild(node);

			node = document.CreateElement("end_date", EndDateAttribute);
			if (node != null)
				xmlRoom.AppendChild(node);

			return xmlRoom;
		}

	}
}
