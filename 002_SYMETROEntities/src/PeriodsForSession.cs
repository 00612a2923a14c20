/*
 * Holds one row of the Periods for Sessions screen as typed attributes and tracks whether the row
 * has been remapped to a different period. The constructor creates the attributes, binds them from
 * a DataRow, wraps them in an AttributesCollection and then clears the change flags, so a newly
 * loaded row starts with no recorded changes. Changed, ClearChangeFlag and UndoChanges all work
 * through that collection. ToXML uses Changed so that it adds a session ID and mapped period event
 * instance ID pair only for edited rows, in the column order given by GetIDXMLColumnNames.
 */
using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// An ATW Period instance for the Periods for Sessions screen 
	/// </summary>
	public class PeriodsForSession : EntityDataSetMapper.IGetAttributes
	{
		#region Fields

		private InformationDomainEnum m_InformationDomain;
		private IntegerAttribute m_AttSessionID;
		private IntegerAttribute m_AttEventInstanceID;
		private IntegerAttribute m_SessionNumber;
		private StringAttribute m_AMPM;
		private DateAttribute m_SessionDate;
		private IntegerAttribute m_MappedPeriodEventInstanceID;
		private StringAttribute m_MappedPeriodDescription;
		private StringAttribute m_TTModelDay;
		private IntegerAttribute m_TTModelDayOrder;
		private IntegerAttribute m_TTModelID;
		private StringAttribute m_TTModelDescription;

		private AttributesCollection attributes;
		#endregion

		#region Constructors

		public PeriodsForSession(DataRow row, InformationDomainEnum infoDomainEnum, AbstractCollectionReference delegatePopulate)
		{
			m_InformationDomain = infoDomainEnum;
			// Populate binds column values into these attribute objects, so they must be created
			// first.
			createAttributes();
			Populate(row, delegatePopulate);
			
			// The collection is built only after binding. Changed, ClearChangeFlag and UndoChanges
			// loop over this field, and it is null until this assignment, so calling any of them
			// earlier would throw NullReferenceException.
			attributes = new AttributesCollection(this);
			// Clearing here discards any change flags raised while binding, so the values just
			// read from the row become the baseline and Changed reports false until an attribute
			// is edited.
			ClearChangeFlag();
		}
		#endregion

		#region Private methods
		//Declare instances of the default attribute

		private void createAttributes()
		{
			// entity attributes
			m_AttSessionID = new IntegerAttribute(m_InformationDomain);
			m_AttEventInstanceID = new IntegerAttribute(m_InformationDomain);
			m_SessionNumber = new IntegerAttribute(m_InformationDomain);
			m_AMPM = new StringAttribute(m_InformationDomain);
			m_SessionDate = new DateAttribute(m_InformationDomain);
			m_MappedPeriodEventInstanceID = new IntegerAttribute(m_InformationDomain);
			m_MappedPeriodDescription = new StringAttribute(m_InformationDomain);
			m_TTModelDay = new StringAttribute(m_InformationDomain);
			m_TTModelDayOrder = new IntegerAttribute(m_InformationDomain);
			m_TTModelID = new IntegerAttribute(m_InformationDomain);
			m_TTModelDescription = new StringAttribute(m_InformationDomain);

			// Initialise the attributes descriptions
			m_SessionDate.Description = "Session Date";
			m_AMPM.Description = "AM / PM";
			m_TTModelDay.Description = "TtDay";
			m_TTModelDayOrder.Description = "TtOrder";
			m_MappedPeriodDescription.Description = "Selected Period Time and Description";
			m_AttEventInstanceID.Description = "AttEventInstanceId";


			// Set attribute properties
			m_SessionDate.ReadOnly = true;
			m_AMPM.ReadOnly = true;
			m_TTModelDay.ReadOnly = true;
			m_TTModelDayOrder.ReadOnly = true;

			// The event instance ID keeps its description but is hidden from display.
			m_AttEventInstanceID.Visible = false;
		}

		private void Populate(DataRow row, AbstractCollectionReference delegateRef)
		{
			// Check valid value passed in
			if (row == null)
			{
				// A null row is rejected before any column is read.
				throw new ArgumentNullException("row");
			}

			// Populate the object with the row data
			SqlBinding.BindAttribute(row, "attSessID", m_AttSessionID);
			SqlBinding.BindAttribute(row, "attEvInstID", m_AttEventInstanceID);
			SqlBinding.BindAttribute(row, "Session", m_SessionNumber);
			SqlBinding.BindAttribute(row, "AmPm", m_AMPM);
			SqlBinding.BindAttribute(row, "sessDate", m_SessionDate);
			SqlBinding.BindAttribute(row, "mappedPeriodEvInstID", m_MappedPeriodEventInstanceID);
			SqlBinding.BindAttribute(row, "mappedPeriodDesc", m_MappedPeriodDescription);
			SqlBinding.BindAttribute(row, "ttModelDay", m_TTModelDay);
			SqlBinding.BindAttribute(row, "ttModelDayOrd", m_TTModelDayOrder);
			SqlBinding.BindAttribute(row, "ttModelID", m_TTModelID);
			SqlBinding.BindAttribute(row, "ttModelDesc", m_TTModelDescription);
		}
		#endregion

		#region Public methods
		// Convert data to an XML string to be passed to the database
		public void ToXML(DatabaseXMLParameter xmlParameter)
		{
			// Rows with no changes add nothing, so the XML sent to the database lists only
			// remapped sessions.
			if (!Changed())
			{
				return;
			}
			// The value order must match GetIDXMLColumnNames: the session ID goes under
			// AttSessionID and the mapped period event instance ID goes under
			// PeriodEventInstanceID.
			xmlParameter.AppendData(new object[] { m_AttSessionID, m_MappedPeriodEventInstanceID });
		}

		// Returns true if any attributes have been changed.
		public bool Changed()
		{
			bool returnValue = false;

			foreach(AbstractAttribute attribute in attributes)
			{
				// Once an attribute reports a change, || short-circuits and the remaining
				// attributes' Changed is not called. An empty collection yields false.
				returnValue = returnValue || attribute.Changed();
			}
			return returnValue;
		}

		// Clear the changed flags of all the atributes that have been changed.
		public virtual void ClearChangeFlag()
		{
			foreach(AbstractAttribute attribute in attributes)
			{
				attribute.ClearChangeFlag();
			}
		}

		// Undo changes.
		public void UndoChanges()
		{
			foreach(AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
		}

		// Used when sending updates to the XML string
		public static String[] GetIDXMLColumnNames()
		{
			// These names pair by position with the two values that ToXML appends.
			return new String[] { "AttSessionID", "PeriodEventInstanceID" };
		}

		#endregion

		#region Properties
		public IntegerAttribute AttSessionIDAttribute { get { return m_AttSessionID; } }
		public IntegerAttribute AttEventInstanceIDAttribute { get { return m_AttEventInstanceID; } }
		public IntegerAttribute SessionNumberAttribute { get { return m_SessionNumber; } }
		public StringAttribute AMPMAttribute { get { return m_AMPM; } }
		public DateAttribute SessionDateAttribute { get { return m_SessionDate; } }
		public IntegerAttribute MappedEventInstanceIDAttribute { get { return m_MappedPeriodEventInstanceID; } set { m_MappedPeriodEventInstanceID = value; } }
		public StringAttribute MappedPeriodDescriptionAttribute { get { return m_MappedPeriodDescription; } set { m_MappedPeriodDescription = value; } }
		public StringAttribute TTModelDayAttribute { get { return m_TTModelDay; } }
		public IntegerAttribute TTModelOrderAttribute { get { return m_TTModelDayOrder; } }
		public IntegerAttribute TTModelIDAttribute { get { return m_TTModelID; } }
		public StringAttribute TTModelDescriptionAttribute { get { return m_TTModelDescription; } }

		public AbstractAttribute[] Attributes()
		{
			// Six attributes are listed here. The session ID, session number, mapped period event
			// instance ID, timetable model ID and timetable model description are not among them.
			return new AbstractAttribute[] { this.SessionDateAttribute, this.AMPMAttribute, this.TTModelDayAttribute, this.TTModelOrderAttribute,
				this.MappedPeriodDescriptionAttribute, this.AttEventInstanceIDAttribute};
		}
		#endregion
	}
} // end namespace
