using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Encapsulates the parameters required to run the joint absence detection report.
	/// </summary>
	public class JointAbsenceDetectionReportParams : ATWReportParams
	{
		#region Constructor
		public JointAbsenceDetectionReportParams(InformationDomainEnum informationDomain)
			: base(informationDomain)
		{
			createAttributes(informationDomain);

			// These fields must exist before the defaults below run, because the defaults are
			// written through the attribute getters.
			this.includeAuthorisedAbsence = new BoolAttribute(informationDomain);
			this.includeUnauthorisedAbsence = new BoolAttribute(informationDomain);
			this.showPostRegAbsence = new BoolAttribute(informationDomain);
			this.countAEAAsPresent = new BoolAttribute(informationDomain);
			this.showPeriodClassMark = new BoolAttribute(informationDomain);

			// Both range bounds start at 0.
			valueRangeMin = new IntegerAttribute(0, informationDomain);
			valueRangeMax = new IntegerAttribute(0, informationDomain);

			// Followers have their own date range and scope, separate from the inherited
			// DateRange. FollowersToXML reads this one and LeadersToXML reads the inherited one.
			this.drasFollowers = new DateRangeAndScope(informationDomain, DRASScopeTypeEnum.AnalysisReport);

			// set default params
			IncludeAuthorisedAbsenceAttribute.Value = true;
			// ShowPostRegAbsence gets no default here, so it keeps whatever value a new
			// BoolAttribute starts with.
			IncludeUnauthorisedAbsenceAttribute.Value = true;
			CountAEAAsPresentAttribute.Value = true;
			ShowPeriodClassMarkAttribute.Value = true;
		}
		#endregion

		#region Attributes
		private BoolAttribute includeAuthorisedAbsence;
		/// <summary>
		/// Gets the attribute that stores whether authorised absences should be included.
		/// </summary>
		public BoolAttribute IncludeAuthorisedAbsenceAttribute
		{
			get{ return this.includeAuthorisedAbsence; }
		}

		private BoolAttribute includeUnauthorisedAbsence;
		/// <summary>
		/// Gets the attribute that stores whether unauthorised absences should be included.
		/// </summary>
		public BoolAttribute IncludeUnauthorisedAbsenceAttribute
		{
			get{ return this.includeUnauthorisedAbsence; }
		}

		private BoolAttribute showPostRegAbsence;
		/// <summary>
		/// Gets the attribute that stores whether post registration absences should be included.
		/// </summary>
		public BoolAttribute ShowPostRegAbsenceAttribute
		{
			get{ return this.showPostRegAbsence; }
		}

		private BoolAttribute countAEAAsPresent;
		/// <summary>
		/// Gets the attribute that stores whether approved educational absences should be included as present.
		/// </summary>
		public BoolAttribute CountAEAAsPresentAttribute
		{
			get{ return this.countAEAAsPresent; }
		}

		private BoolAttribute showPeriodClassMark;
		/// <summary>
		/// Gets the attribute that stores whether the period class mark should be displayed.
		/// </summary>
		public BoolAttribute ShowPeriodClassMarkAttribute
		{
			get{ return this.showPeriodClassMark; }
		}

		private IntegerAttribute valueRangeMin;
		/// <summary>
		/// Gets the attribute that stores value range min for the analysis report.
		/// </summary>
		public IntegerAttribute ValueRangeMinAttribute
		{
			get{ return this.valueRangeMin; }
		}

		private IntegerAttribute valueRangeMax;
		/// <summary>
		/// Gets the attribute that stores value range max for the analysis report.
		/// </summary>
		public IntegerAttribute ValueRangeMaxAttribute
		{
			get{ return this.valueRangeMax; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets/sets whether to include authorised absences.
		/// </summary>
		public bool IncludeAuthorisedAbsence
		{
			get{ return this.includeAuthorisedAbsence.Value; }
			set{ this.includeAuthorisedAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include unauthorised absences.
		/// </summary>
		public bool IncludeUnauthorisedAbsence
		{
			get{ return this.includeUnauthorisedAbsence.Value; }
			set{ this.includeUnauthorisedAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include post registration absences.
		/// </summary>
		public bool ShowPostRegAbsence
		{
			get{ return this.showPostRegAbsence.Value; }
			set{ this.showPostRegAbsence.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to include approved educational absences as present.
		/// </summary>
		public bool CountAEAAsPresent
		{
			get{ return this.countAEAAsPresent.Value; }
			set{ this.countAEAAsPresent.Value = value; }
		}

		/// <summary>
		/// Gets/sets whether to display the period class mark.
		/// </summary>
		public bool ShowPeriodClassMark
		{
			get{ return this.showPeriodClassMark.Value; }
			set{ this.showPeriodClassMark.Value = value; }
		}

		/// <summary>
		/// Unlike the other options, this is a plain enum field and not an attribute, so it starts
		/// at the enum's zero value.
		/// </summary>
		private ReportValueRangeEnum valueRange;
		/// <summary>
		/// Gets the value or set attendance/mark range.
		/// </summary>
		public ReportValueRangeEnum ValueRange
		{
			get{ return valueRange; }
			set{ valueRange = value; }
		}

		/// <summary>
		/// Gets/sets the value range min value.
		/// </summary>
		public int ValueRangeMin
		{
			get{ return this.valueRangeMin.Value; }
			set{ this.valueRangeMin.Value = value; }
		}

		/// <summary>
		/// Gets/sets the value range max value.
		/// </summary>
		public int ValueRangeMax
		{
			get{ return this.valueRangeMax.Value; }
			set{ this.valueRangeMax.Value = value; }
		}

		private DateRangeAndScope drasFollowers;

		/// <summary>
		/// FollowersToXML reads whatever object is assigned here, so it fails if this is set to
		/// null.
		/// </summary>
		public DateRangeAndScope DateRangeFollowers
		{
			get { return drasFollowers; }
			set { drasFollowers = value; }
		}
		#endregion



		/// <summary>
		/// Generate an XML document containing the IDs comprising the collection of leaders
		/// </summary>
		public XmlDocument LeadersToXML()
		{
			// The leader selections from the inherited DateRange are written under a single root
			// element. The root is appended once it is filled, so the document has exactly one
			// top-level element.
			XmlDocument document = new XmlDocument();
			XmlElement rootElement = document.CreateElement("root");

			// add in any browser selections
			DateRange.SelectedBrowserGroups.ToXML(document, rootElement);


			document.AppendChild(rootElement);
			return document;
		}

		/// <summary>
		/// Same shape as LeadersToXML but reads DateRangeFollowers, so leaders and followers are
		/// serialised separately.
		/// </summary>
		public XmlDocument FollowersToXML()
		{
			XmlDocument document = new XmlDocument();
			XmlElement rootElement = document.CreateElement("root");

			// add in any browser selections
			DateRangeFollowers.SelectedBrowserGroups.ToXML(document, rootElement);


			document.AppendChild(rootElement);
			return document;
		}
	}
}
