/*
 * Parameters for a report that selects pupils by chosen codes. It holds XML lists of codes, a
 * value-range choice with a minimum, an ordering string and a code category. ToXML and
 * ToXMLExternal turn a list of chosen items into XML through DatabaseXMLParameter, choosing both
 * the item type and the columns from CodeCategory, so the category must be set before either is
 * called. The two methods differ only in the individual-codes case, where one writes a session
 * code's own code and description and the other writes its external ones.
 */
using System.Collections;

namespace SYMETRO.Entities
{
    public class PupilsWithChosenCodeParams : ATWReportParams
    {
        StringAttribute m_CodesXml, m_ExternalCodesXml;
        /// <summary>
        /// The value range is a plain enum field, not an attribute. It starts at the enum's default
        /// value, and ValueRangeAttribute returns that enum value rather than an attribute object.
        /// </summary>
        ReportValueRangeEnum m_ValueRange;
        IntegerAttribute m_ValueRangeMin;
        StringAttribute m_OrderBy;
        StringAttribute m_CodeCategory;

        /// <summary>
        /// Creates every attribute field. m_ValueRange is left at its default.
        /// </summary>
        public PupilsWithChosenCodeParams(InformationDomainEnum informationDomain) : base(informationDomain)
        {
            this.m_CodesXml = new StringAttribute(informationDomain);
            this.m_ExternalCodesXml = new StringAttribute(informationDomain);
            this.m_ValueRangeMin = new IntegerAttribute(informationDomain);
            this.m_OrderBy = new StringAttribute (informationDomain);
            this.m_CodeCategory = new StringAttribute(informationDomain);
        }

        #region Atrribute Properties

        public StringAttribute CodesXmlAttribute { get { return this.m_CodesXml; } }
        public StringAttribute ExternalCodesXmlAttribute { get { return this.m_ExternalCodesXml; } }
        public ReportValueRangeEnum ValueRangeAttribute { get { return m_ValueRange; } }
        public IntegerAttribute ValueRangeMinAttribute { get { return this.m_ValueRangeMin; } }
        public StringAttribute OrderByAttribute { get { return m_OrderBy; } }
        public StringAttribute CodeCategoryAttribute { get { return m_CodeCategory; } }

        #endregion

        #region Further Properties

        public string CodesXml { get { return m_CodesXml.Value; } set { m_CodesXml.Value = value; } }
        public string ExternalCodesXml { get { return m_ExternalCodesXml.Value; } set { m_ExternalCodesXml.Value = value; } }
        public ReportValueRangeEnum ValueRange { get { return m_ValueRange ; } set { m_ValueRange = value ; } }
        public int ValueRangeMin { get { return this.m_ValueRangeMin.Value; } set { this.m_ValueRangeMin.Value = value; } }
        public string OrderBy { get { return m_OrderBy.Value ; } set { m_OrderBy.Value = value ; } }
        public string CodeCategory { get { return m_CodeCategory.Value; } set { m_CodeCategory.Value = value; } }

		#endregion

        #region XML handling

        /// <summary>
        /// The category match is exact and case-sensitive. "Group Codes" expects every item to be a
        /// StatisticalMeaning, and "Individual Codes" expects every item to be a SessionCode; any
        /// other item type throws InvalidCastException. Any other category, including null, returns
        /// an empty string without touching the list. With a matching category, a null list throws
        /// and an empty list gives XMLContent with column names but no data.
        /// </summary>
        public string ToXML(ArrayList ChosenCodes)
        {
            DatabaseXMLParameter param = new DatabaseXMLParameter();
            switch (this.m_CodeCategory.Value)
            {
                #region Group Codes
                case "Group Codes":
                    StatisticalMeaning aStat;
                    foreach (object ob in ChosenCodes)
                    {
                        aStat = (StatisticalMeaning)ob;
                        // Each item becomes one record whose object array holds one entry per
                        // column name passed to XMLContent below, in the same order.
                        param.AppendData(new object[] { aStat.Description });
                    }
                    return param.XMLContent(new string[] { "description" });
                #endregion
                #region Individual Codes
                case "Individual Codes":
                    SessionCode aSessionCode;
                    foreach (object ob2 in ChosenCodes)
                    {
                        aSessionCode = (SessionCode)ob2;
                        // Values go in the order code, then description, to line up with the
                        // column names "code" and "Description" at the return below.
                        param.AppendData(new object[] { aSessionCode.CodeAttribute.Value, aSessionCode.CodeDescriptionAttribute.Value });
                    }
                    return param.XMLContent(new string[] { "code", "Description" });
                #endregion
                default:
                    return string.Empty;
            }
        }

	/// <summary>
	/// Same rules and outputs as ToXML, except that individual codes contribute
	/// ExternalCodeAttribute and ExternalDescriptionAttribute. The group-codes branch is identical
	/// to ToXML.
	/// </summary>
	public string ToXMLExternal(ArrayList ChosenCodes)
        {
            DatabaseXMLParameter param = new DatabaseXMLParameter();
            switch (this.m_CodeCategory.Value)
            {
                #region Group Codes
                case "Group Codes":
                    StatisticalMeaning aStat;
                    foreach (object ob in ChosenCodes)
                    {
                        aStat = (StatisticalMeaning)ob;
                        param.AppendData(new object[] { aStat.Description });
                    }
                    return param.XMLContent(new string[] { "description" });
                #endregion
                #region Individual Codes
                case "Individual Codes":
                    SessionCode aSessionCode;
                    foreach (object ob2 in ChosenCodes)
                    {
                        aSessionCode = (SessionCode)ob2;
                        // External values are written under the same column names as in ToXML, so
                        // a consumer cannot tell from the columns which variant produced the XML.
                        param.AppendData(new object[] { aSessionCode.ExternalCodeAttribute.Value, aSessionCode.ExternalDescriptionAttribute.Value });
                    }
                    return param.XMLContent(new string[] { "code", "Description" });
                #endregion
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
