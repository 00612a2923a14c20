/*
 * Adds session flags, a teacher id and teacher list, start and end dates and a code XML string to
 * ATWReportParams for the session codes report. The constructor creates only m_CodesXml; the other
 * attributes are created in the createAttributes override. ToXML turns a list of session codes
 * into a database XML parameter with code and CodeDescription columns.
 */
using System;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The parameters used to run the session codes report.
	/// </summary>
	public class StatExplanationReportParams:ATWReportParams
	{
        private StringAttribute m_CodesXml;
        /// <summary>
        /// Field initializers run before the base constructor, so these null initializers cannot
        /// overwrite values assigned by createAttributes during base construction.
        /// </summary>
        private BoolAttribute _sessions = null;
        private BoolAttribute _sessionsandlessons = null;
        private IntegerAttribute teacher_id = null;
		/// <summary>
		/// Never created here; it stays null until it is assigned.
		/// </summary>
		private PersonSummaryCollection teachers;
		private DateAttribute m_StartDate;
		private DateAttribute m_EndDate;
		
		public StatExplanationReportParams (InformationDomainEnum informationDomain) : base(informationDomain)
		{
            m_CodesXml = new StringAttribute(informationDomain);
		}

#region Attribute (Setters and Getters)
		public DateAttribute StartDateAttribute {get{return m_StartDate;}}
		public DateAttribute EndDateAttribute {get{return m_EndDate;}}
#endregion
		/// <summary>
		/// Calls the base first so the inherited attributes exist before these are added.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes(informationDomain);
			_sessions = new BoolAttribute(informationDomain);
			_sessionsandlessons =  new BoolAttribute(informationDomain);
			teacher_id = new IntegerAttribute(0,informationDomain);			
			m_StartDate = new DateAttribute(informationDomain);
			m_EndDate = new DateAttribute(informationDomain);
		}

        public string CodesXml
		{
			get
			{
                return m_CodesXml.Value;
			}
			set
			{
                m_CodesXml.Value = value;
			}
		}
		public bool Sessions
		{
			get
			{
				return _sessions.Value;
			}
			set
			{
				_sessions.Value = value;
			}
		}

		public bool SessionsandLessons
		{
			get
			{
				return _sessionsandlessons.Value;
			}
			set
			{
				_sessionsandlessons.Value = value;
			}
		}
        
		public int TeacherID
        {
            get
            {
                return teacher_id.Value;
            }
            set
            {
                teacher_id.Value = value;
            }
        } 
		public PersonSummaryCollection Teachers
		{
			get
			{
				return teachers;
			}
			set
			{
				teachers=value;
			}
		} 
		
        public StringAttribute CodesXmlAttribute
        {
            get
            {
                return m_CodesXml;
            }
        }

		
		public BoolAttribute SessionsAttribute
		{
			get
			{
				return _sessions;
			}
		}

		public BoolAttribute SessionsandLessonsAttribute
		{
			get
			{
				return _sessionsandlessons;
			}
		}

		public IntegerAttribute TeacherIDAttribute	
		{
			get
			{
				return teacher_id;
			}
		}
		
		public System.DateTime StartDate
		{
			get
			{
				return m_StartDate.Value;
			}
			set
			{
				m_StartDate.Value=value;
			}
		}

		public System.DateTime EndDate
		{
			get
			{
				return m_EndDate.Value;
			}
			set
			{
				m_EndDate.Value=value;
			}
		}

        /// <summary>
        /// Each element is cast to SessionCode, so any other type throws InvalidCastException. One
        /// row is appended per code, in list order.
        /// </summary>
        public string ToXML(ArrayList StatExpCodes)
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            foreach( Object objSessionCode in StatExpCodes )
            {
                SessionCode sessionCode = (SessionCode)objSessionCode;
                xmlParameter.AppendData(new object[] {  sessionCode.CodeAttribute.Value
                                                      , sessionCode.CodeDescriptionAttribute.Value});
            }
            // The names line up by position with each appended array: code first, then
            // description.
            return xmlParameter.XMLContent(new string[] {  "code"
                                                         , "CodeDescription"});

        }
	}
}
