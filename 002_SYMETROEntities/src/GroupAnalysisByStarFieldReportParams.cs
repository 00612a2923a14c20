/*
 * Carries the choices for the star field group analysis report: start and end session types, star
 * type code, display flags, selected codes and star fields, on top of the shared ATWReportParams.
 * Simple values live in attribute objects created in the constructor. The session lists, the star
 * field collection and ChosenCodes are plain references that stay null until a caller sets them.
 * ToXML and StarFieldsToXML turn lists of selected codes or star fields into XML parameter text
 * built by DatabaseXMLParameter, and that text can be kept in SelectedCodesXML and StarFieldsXML.
 */
using System.Collections;

namespace SYMETRO.Entities {
    public class GroupAnalysisByStarFieldReportParams : ATWReportParams
    {
        private StringAttribute m_StarTypeCode;
        private StringAttribute m_StartSessionType;
        private StringAttribute m_EndSessionType;
        private BoolAttribute m_ShowBoysandGirlsSeperately;
        private BoolAttribute m_ShowDataAsNumbers;
        private StringAttribute m_SelectedCodesXML;
        /// <summary>
        /// Not created in the constructor, so it is null until StarFieldCollection is assigned.
        /// </summary>
        private StatisticalMeanings m_StarFieldsCollection;

        /// <summary>
        /// Both session lists are plain references with no attribute wrapper, and both are null
        /// until set.
        /// </summary>
        private TTSessions m_StartSessions;
        private TTSessions m_EndSessions;
        /// <summary>
        /// ToXML sets this to the list it was given. It is null before the first call.
        /// </summary>
        public ArrayList ChosenCodes;
        private StringAttribute m_SelectedCode1;
        private StringAttribute m_SelectedCode2;
        private StringAttribute m_StarFieldsXML;
        /// <summary>
        /// Column names passed to DatabaseXMLParameter. DESCRIPTION is used only by ToXML, while
        /// CODE is used by both builders.
        /// </summary>
        const string CODE = "code";
        const string DESCRIPTION = "Description";

        /// <summary>
        /// constructor and initialisation stuff
        /// </summary>
        /// <param name="informationDomain"></param>
        public GroupAnalysisByStarFieldReportParams(InformationDomainEnum informationDomain)
            : base(informationDomain)
        {
            // Only the attribute-backed members are created here.
            this.m_EndSessionType = new StringAttribute(informationDomain);
            this.m_StartSessionType = new StringAttribute(informationDomain);
            this.m_StarTypeCode = new StringAttribute(informationDomain);
            this.m_ShowBoysandGirlsSeperately = new BoolAttribute(informationDomain);
            this.m_ShowDataAsNumbers = new BoolAttribute(informationDomain);
            this.m_SelectedCodesXML = new StringAttribute(informationDomain);
            this.m_SelectedCode1 = new StringAttribute(informationDomain);
            this.m_SelectedCode2 = new StringAttribute(informationDomain);
            this.m_StarFieldsXML = new StringAttribute(informationDomain);
        }

        /// <summary>
        /// other stuff
        /// </summary>
        public BoolAttribute ShowBoysandGirlsSeperatelyAttribute
        {
            get
            {
                return this.m_ShowBoysandGirlsSeperately;
            }
        }
        
        public BoolAttribute ShowDataAsNumbersAttribute
        {
            get
            {
                return m_ShowDataAsNumbers;
            }
        }
        
        public StringAttribute StartSessionTypeAttribute
        {
            get
            {
                return m_StartSessionType;
            }
        }

        public StringAttribute EndSessionTypeAttribute
        {
            get
            {
                return m_EndSessionType;
            }
        }

        public StringAttribute StarTypeCodeAttribute
        {
            get 
            {
                return m_StarTypeCode;
            }
        }
        public StringAttribute SelectedCodesXMLAttribute
        {
            get
            {
                return m_SelectedCodesXML;
            }
        }

        public StringAttribute SelectedCode1Attribute
        {
            get
            {
                return m_SelectedCode1;
            }
        }

        public StringAttribute SelectedCode2Attribute
        {
            get
            {
                return m_SelectedCode2;
            }
        }

        public StringAttribute StarFieldsXMLAttribute
        {
            get { return m_StarFieldsXML; }
        }

       
        public bool ShowBoysandGirlsSeperately
        {
            get
            {
                return this.m_ShowBoysandGirlsSeperately.Value;
            }
            set
            {
                this.m_ShowBoysandGirlsSeperately.Value = value;
            }
        }

        public bool ShowDataAsNumbers
        {
            get
            {
                return this.m_ShowDataAsNumbers.Value;
            }
            set
            {
                this.m_ShowDataAsNumbers.Value = value;
            }
        }
        
        public TTSessions StartSessions
        {
            get
            {
                return this.m_StartSessions;
            }
            set
            {
                this.m_StartSessions = value;
            }
        }
        public TTSessions EndSessions
        {
            get
            {
                return this.m_EndSessions;
            }
            set
            {
                this.m_EndSessions = value;
            }
        }

        public string StartSessionType
        {
            get
            {
                return this.m_StartSessionType.Value;
            }
            set
            {
                this.m_StartSessionType.Value = value;
            }
        }

        public string EndSessionType
        {
            get
            {
                return this.m_EndSessionType.Value;
            }
            set
            {
                this.m_EndSessionType.Value = value;
            }
        }

        public string StarTypeCode
        {
            get
            {
                return this.m_StarTypeCode.Value;
            }
            set
            {
                this.m_StarTypeCode.Value = value;
            }
        }

        public StatisticalMeanings StarFieldCollection
        {
            get
            {
                return this.m_StarFieldsCollection;
            }
            set
            {
                this.m_StarFieldsCollection = value;
            }
        }

        public string SelectedCodesXML
        {
            get
            {
                return this.m_SelectedCodesXML.Value;
            }
            set
            {
                this.m_SelectedCodesXML.Value = value;
            }
        }

        public string SelectedCode1
        {
            get
            {
                return this.m_SelectedCode1.Value;
            }
            set
            {
                this.m_SelectedCode1.Value = value;
            }
        }

        public string SelectedCode2
        {
            get
            {
                return this.m_SelectedCode2.Value;
            }
            set
            {
                this.m_SelectedCode2.Value = value;
            }
        }

        public string StarFieldsXML
        {
            get { return m_StarFieldsXML.Value; }
            set { m_StarFieldsXML.Value = value; }
        }

        /// <summary>
        /// Each item must be a SessionCode, or the cast throws InvalidCastException. Each item
        /// appends one entry holding its code and description, so two selected codes give two
        /// entries under the columns code and Description.
        /// </summary>
        public string ToXML(ArrayList selectedCodes)
        {
            this.ChosenCodes = new ArrayList();
            // ChosenCodes ends up referring to the caller's own list, so later changes to that
            // list show through ChosenCodes.
            this.ChosenCodes = selectedCodes;
            SessionCode sessionCode;
            DatabaseXMLParameter dbxml = new DatabaseXMLParameter();
            foreach (object codecode in selectedCodes)
            {
                sessionCode = (SessionCode)codecode;
                dbxml.AppendData(new object[] { sessionCode.CodeAttribute.Value, sessionCode.CodeDescriptionAttribute.Value });
            }
            return dbxml.XMLContent(new string[] { CODE, DESCRIPTION });
        }
        /// <summary>
        /// Items are cast to StatisticalMeaning and then read as AbstractDataLookup to reach
        /// CodeAttribute. Only the code goes in, under the single column code. Unlike ToXML, this
        /// method does not keep the list.
        /// </summary>
        public string StarFieldsToXML(ArrayList selectedStarFields)
        {
            StatisticalMeaning starfield;
            DatabaseXMLParameter dbxml = new DatabaseXMLParameter();
            foreach (object starfieldcode in selectedStarFields)
            {
                starfield = (StatisticalMeaning)starfieldcode;
                dbxml.AppendData(new object[] { ((AbstractDataLookup)starfield).CodeAttribute.Value });
            }
            return dbxml.XMLContent(new string[] { CODE });
        }
    }
}
