/*
 * Holds a timetable day as a grid row, with its event ID as the row key and its description as the
 * one visible column. TTDays loads the days from the rows of a DataTable.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/*
	 * This class holds a students timetable day details
	 */
	public class TTDay : IGridAttributes
	{
		private IntegerAttribute	event_id;
		private StringAttribute description;

		private InformationDomainEnum informationDomain;

		/// <summary>
		/// Sets only the domain; event_id and description stay null, so EventID and Description
		/// throw on such a day and IDAttribute returns null.
		/// </summary>
		public TTDay(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}
		/// <summary>
		/// Create a timetable day
		/// </summary>
		/// <param name="row"></param>
		public TTDay(DataRow row, InformationDomainEnum informationDomain)
		{
			this.event_id = new IntegerAttribute( 1, informationDomain );
			this.description = new StringAttribute( informationDomain );

			// Fills the attributes from the row's event_id and description columns.
			SqlBinding.BindAttribute(row, "event_id", this.event_id );
			SqlBinding.BindAttribute(row, "description", this.description );  

			this.event_id.Description = "ID";
			// The ID serves only as the hidden row key; the description gets a blank heading.
			this.event_id.Visible = false;
			this.description.Description = " ";
		}

		/// <summary>
		/// Returns the EventID of this day
		/// </summary>
		public IntegerAttribute EventIDAttribute
		{
			get { return this.event_id; }
		}

		public int EventID
		{
			get { return this.event_id.Value; }
		}

		/// <summary>
		/// Returns the Description of this day
		/// </summary>
		public StringAttribute DescriptionAttribute
		{
			get { return this.description; }
		}

		public string Description
		{
			get { return this.description.Value; }
		}

		#region IGridAttributes Members
		public SYMETRO.Entities.AbstractAttribute[] Attributes
		{
			get
			{
				// Only the description is shown as a column.
				return new AbstractAttribute[] {this.description}	;
			}
		}

		public IntegerAttribute IDAttribute
		{
			get 
			{ 
				return this.event_id; 
			}
		}

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get 
			{ 
				return new AbstractAttribute[] {}; 
			}
		}
		#endregion
	}

	/*
	 * The collection of TTDay objects
	 */
	public class TTDays : System.Collections.CollectionBase
	{
		private InformationDomainEnum informationDomainEnum;
		public TTDays()
		{
		}
		
		public TTDays(InformationDomainEnum informationDomainEnum)
		{
			this.informationDomainEnum = informationDomainEnum;
		}

		public void Populate(DataTable dataTable)
		{
			if(dataTable == null)
				throw new ArgumentNullException("data");

			// Appends one day per row in table order, keeping earlier contents.
			foreach ( DataRow row in dataTable.Rows )
			{
				this.InnerList.Add( new TTDay( row, informationDomainEnum ) );
			}
		}

		public TTDay this[int index]
		{
			// Looks up by position in the list, not by event ID.
			get {return (TTDay)this.InnerList[index];}
		}
	}
}
