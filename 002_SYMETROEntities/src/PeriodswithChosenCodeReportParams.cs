using System;
using System.Collections;


namespace SYMETRO.Entities
{
	/// <summary>
	/// Parameters for the ATW Periods with Chosen Code Report.
	/// </summary>
	public class PeriodswithChosenCodeReportParams : ATWReportParams
	{
		private StringAttribute codesXML;
		private StringAttribute externalcodesXML;
		private ReportValueRangeEnum valueRange;
		private IntegerAttribute valueRangeMin;
		private IntegerAttribute valueRangeMax;
		private BoolAttribute showPeriodClassandMark;
		/// <summary>
		/// Null until ToXML or ToXMLExternal runs, unless it is set directly through this public
		/// field.
		/// </summary>
		public ArrayList chosenCodes;

		public PeriodswithChosenCodeReportParams(InformationDomainEnum informationDomain) : base (informationDomain)
		{
			showPeriodClassandMark = new BoolAttribute(informationDomain);
			valueRangeMax = new IntegerAttribute(0,informationDomain);
			valueRangeMin = new IntegerAttribute(0,informationDomain);
			codesXML = new StringAttribute(informationDomain);
			externalcodesXML = new StringAttribute(informationDomain);

		}

		/// <summary>
		/// Converting selected SessionCodes to XML
		/// </summary>
		/// <returns>XML String containing all the selected sessioncodes information</returns>
		public String ToXML(ArrayList selectedCodes)
		{
			chosenCodes = new ArrayList();
			// Keeps the caller's list itself, not a copy, so later changes to that list show
			// through ChosenCodes.
			chosenCodes = selectedCodes;

			DatabaseXMLParameter parms = new DatabaseXMLParameter();

			// Every element must be a SessionCode; anything else throws InvalidCastException.
			foreach( object code in selectedCodes )
			{
				SessionCode sessioncode= (SessionCode) code;
				parms.AppendData(  new object[] { sessioncode.CodeAttribute.Value,sessioncode.CodeDescriptionAttribute.Value});
			}
			// The column order matches the values appended above: code first, then description.
			return parms.XMLContent( new string[] { "code", "Description" } );
		}

		/// <summary>
		/// Converting selected SessionCodes to XML using their external codes
		/// </summary>
		/// <returns>XML String containing all the selected sessioncodes information</returns>
		public String ToXMLExternal(ArrayList selectedCodes)
		{	
			
			chosenCodes = new ArrayList();
			chosenCodes = selectedCodes;
			
			DatabaseXMLParameter parms = new DatabaseXMLParameter();
	
			foreach( object code in selectedCodes )
			{
				SessionCode sessioncode= (SessionCode) code;
				// External values are written under the same "code" and "Description" columns, so
				// both methods produce XML with the same column names.
				parms.AppendData(  new object[] { sessioncode.ExternalCodeAttribute.Value,sessioncode.ExternalDescriptionAttribute.Value});
			}

			return parms.XMLContent( new string[] { "code", "Description" } );			
		}

		#region Properties

		/// <summary>
		/// ValueRange Min attribute
		/// </summary>
		public IntegerAttribute ValueRangeMinAttribute{ get{ return valueRangeMin; }}

		/// <summary>
		/// ValueRange Max Attribute
		/// </summary>
		public IntegerAttribute ValueRangeMaxAttribute{ get{ return valueRangeMax; }}

		/// <summary>
		/// showPeriodClassandMark bool attribute
		/// </summary>
		public BoolAttribute ShowPeriodClassandMarkAttribute{ get{ return showPeriodClassandMark; }}

		/// <summary>
		/// codesXML String Attribute
		/// </summary>
		public StringAttribute CodesXMLAttribute{ get{ return codesXML; }}

		/// <summary>
		/// chosenCodes list
		/// </summary>
		public ArrayList ChosenCodes{ get{ return chosenCodes; }}


		/// <summary>
		/// externalCodesXML String Attribute
		/// </summary>
		public StringAttribute ExternalCodesXMLAttribute{ get{ return externalcodesXML; }}

		/// <summary>
		/// Integer ValueRange Enter Max Value.
		/// </summary>
		public Int32 ValueRangeMax
		{
			get { return valueRangeMax.Value; }
			set { valueRangeMax.Value = value; }
		}

		/// <summary>
		/// Integer ValueRange Enter Min Value.
		/// </summary>
		public Int32 ValueRangeMin
		{
			get { return valueRangeMin.Value; }
			set { valueRangeMin.Value = value; }
		}
		
		/// <summary>
		/// ValueRange Enter Value.
		/// </summary>
		public ReportValueRangeEnum ValueRange
		{
			// A plain field rather than an attribute, so it holds the enum's zero value until it
			// is set.
			get { return valueRange; }
			set { valueRange = value; }
		}
		
		/// <summary>
		///  Boolean Attribute for ShowPeriodClassandMark
		/// </summary>
		public Boolean ShowPeriodClassandMark
		{
			get { return showPeriodClassandMark.Value; }
			set { showPeriodClassandMark.Value = value; }
		}

		/// <summary>
		/// String Attribute containing selected codes in XML.
		/// </summary>
		public String CodesXML
		{
			get { return codesXML.Value; }
			set { codesXML.Value = value; }
		}

		/// <summary>
		/// String Attribute containing selected external codes in XML.
		/// </summary>
		public String ExternalCodesXML
		{
			get { return externalcodesXML.Value; }
			set { externalcodesXML.Value = value; }
		}
		#endregion
	}
}
