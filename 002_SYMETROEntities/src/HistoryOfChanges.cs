using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// History of Change Collection Class.
	/// </summary>
	public class HistoryOfChanges : ListAttribute
	{
		#region Constructor
		/// <summary>
		/// HistoryOfChanges collection constructor.
		/// </summary>
		/// <param name="informationDomain">
		/// The information domain used to create the attributes.
		/// </param>
		public HistoryOfChanges(InformationDomainEnum informationDomain)
				: base(informationDomain)
		{
			this.informationDomain = informationDomain;
		}
		#endregion

		#region Fields
		private InformationDomainEnum informationDomain;
		#endregion

		#region Methods
		/// <summary>
		/// Holds HistoryOfChange items, which the typed indexer casts back.
		/// </summary>
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Takes history of change of data and adds it to collection.
		/// </summary>
		/// <param name="data">
		/// Collection of data containing history of changes.
		/// </param>
		/// <param name="informationDomain">
		/// The information domain used to create the attributes.
		/// </param>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if(data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach(DataRow row in data.Rows)
			{
				HistoryOfChange currentHistoryOfChange = new HistoryOfChange(row, informationDomain);

				this.Add(currentHistoryOfChange);
			}
		}

		/// <summary>
		/// Each row's PersonID must be an int column whose value exists in attendees. The match
		/// becomes the attendee of the display entry.
		/// </summary>
		public void PopulateWithAttendee(DataTable data, InformationDomainEnum informationDomain, ATWReportAttendees attendees)
		{
			if(data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach(DataRow row in data.Rows)
			{
				ATWReportAttendee tmpAttendee = attendees.Attendee((int) row["PersonID"]);
				HistoryOfChange currentHistoryOfChange = new HistoryOfChange(row, informationDomain, tmpAttendee);

				this.Add(currentHistoryOfChange);
			}

		}

		public int Add(HistoryOfChange HistoryOfChange)
		{
			return this.Value.Add(HistoryOfChange);
		}

		public HistoryOfChange this[int index]
		{
			get
			{
				return (HistoryOfChange)this.Value[index];
			}
		}

		public void ClearChangedFlags()
		{
			foreach(HistoryOfChange HistoryOfChange in this.Value)
			{
				HistoryOfChange.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Stops at the first entry whose reason for change was edited. An empty collection reports
		/// no changes.
		/// </summary>
		public bool HasChanges()
		{
			foreach(HistoryOfChange HistoryOfChange in this.Value)
			{
				if(HistoryOfChange.Changed())
				{
					return true;
				}
			}
			return false;
		}

		public void Undo()
		{
			foreach(HistoryOfChange HistoryOfChange in this.Value)
			{
				HistoryOfChange.UndoChanges();
			}
		}

		/// <summary>
		/// Builds the save parameter from changed entries only. With no changes the XML has column
		/// names but no data rows.
		/// </summary>
		public string ToXML()
		{
			DatabaseXMLParameter param = new DatabaseXMLParameter();

			foreach(HistoryOfChange HistoryOfChange in this.Value)
			{
				HistoryOfChange.ToXML(param);
			}

			return param.XMLContent(HistoryOfChange.GetIDXMLColumnNames());
		}
		#endregion
	}
}
