using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of PeriodsForSession objects
	/// </summary>
	public class PeriodsForSessions : ListAttribute
	{
		private InformationDomainEnum m_InformationDomain;
		/// <summary>
		/// This field is static, so one value is shared by every PeriodsForSessions instance. Each
		/// constructor replaces it, and each Populate overwrites it.
		/// </summary>
		static private DateAttribute m_PeriodDate;

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PeriodsForSessions(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			m_InformationDomain = informationDomain;
			createAttributes();
		}

		/// <summary>
		///  Constructs a PeriodsForSessions from a DataTable containing the Periods for Session Data
		/// </summary>
		/// <param name="data">System.Data.DataTable containing periods for sessions data</param>
		public PeriodsForSessions(DataTable data, InformationDomainEnum informationDomain, AbstractCollectionReference delegatePopulatePeriods) :
			base(informationDomain)
		{
			m_InformationDomain = informationDomain;
			createAttributes();
			Populate(data, informationDomain, delegatePopulatePeriods);
		}

		// Converts a DataTable into a collection of PeriodsForSession objects
		public void Populate(DataTable data, InformationDomainEnum informationDomain, AbstractCollectionReference delegatePopulatePeriods)
		{
			// Check valid value passed in
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}


			// Populate the attributes with the row data
			foreach(DataRow row in data.Rows)
			{
				PeriodsForSession instance = new PeriodsForSession(row, informationDomain, delegatePopulatePeriods );
				// After the loop this holds the last row's session date attribute, the same object
				// that row holds. An empty table leaves the fresh attribute from createAttributes.
				PeriodDateAttribute = instance.SessionDateAttribute; 
				Add(instance);
			}
		}

		/// <summary>
		/// Adds an instance to the collection
		/// </summary>
		/// <param name="instance">instance to be added to the collection</param>
		public void Add(PeriodsForSession instance)
		{
			Value.Add(instance);
		}

		/// <summary>
		/// Creates an empty list.
		/// </summary>
		protected override System.Collections.IList createEmptyList()
		{
			return new System.Collections.ArrayList();
		}

		private void createAttributes()
		{
			m_PeriodDate = new DateAttribute(m_InformationDomain);
		}

		// Creates XML that represents 'this' dataset.
		public String ToXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			// Only changed rows are written. PeriodsForSession.ToXML repeats the Changed check, so
			// calling it directly is filtered the same way.
			foreach (PeriodsForSession cell in Value)
			{
				if (cell.Changed())
				{
					cell.ToXML(xmlParameter);
				}
			}
			// The column names come from PeriodsForSession, so they stay in step with the values
			// it appends.
			return xmlParameter.XMLContent(PeriodsForSession.GetIDXMLColumnNames());
		}

		/// <summary>
		/// Retrieves or Sets the Date attribute of the periods
		/// </summary>
		static public DateAttribute PeriodDateAttribute
		{
			get { return m_PeriodDate; }
			set { m_PeriodDate = value; }
		}

		/// <summary>
		/// Returns the PeriodsForSession object at index
		/// </summary>
		public new PeriodsForSession this[int index]
		{
			// Throws InvalidCastException if anything other than a PeriodsForSession was put into
			// Value.
			get{return (PeriodsForSession)Value[index];}
		}

		/// <summary>
		/// Clear changed flags on all items in collection
		/// </summary>
		public void ClearChangedFlags()
		{
			foreach (PeriodsForSession cell in Value)
			{
				cell.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Returns true if the collection has any changed attributes
		/// </summary>
		public bool HasChanges()
		{
			foreach (PeriodsForSession cell in Value)
			{
				// Stops at the first changed row.
				if (cell.Changed())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Undo all changed items in collection
		/// </summary>
		public void Undo()
		{
			foreach (PeriodsForSession cell in Value)
			{
				cell.UndoChanges();
			}
		}
	}
}
