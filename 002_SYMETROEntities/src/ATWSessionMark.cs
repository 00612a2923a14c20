/*
 * Represents one attendance mark for a morning or afternoon session. It is read from a DataRow
 * into its own attributes and those it inherits from MarkBase. It checks typed codes against the
 * session codes in AttendanceCache, which are looked up by the event start, and it writes itself
 * out as an XML "row" element. Swapped slash marks are corrected to match the session type.
 * Whether a cell is read-only depends on the locale and on the current mark.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Xml;
	using System.Data;

	public class ATWSessionMark : MarkBase
	{
		private IntegerAttribute attWeekID;
		private IntegerAttribute sessionEventID;
		private StringAttribute sessionType;
		private BoolAttribute marked;

		/// <summary>
		/// Null check, then createAttributes, then Populate: the attributes must exist before
		/// Populate binds columns into them.
		/// </summary>
		public ATWSessionMark(DataRow row, InformationDomainEnum informationDomain)
			: base (informationDomain)
		{
			if (null == row)
			{
				throw(new ArgumentNullException("row"));
			}

			CreateAttributes( informationDomain);
			Populate(row);
		}
		/// <summary>
		/// Leaves all attributes unbound. Only marked is given a value, false.
		/// </summary>
		public ATWSessionMark(InformationDomainEnum informationDomain)
			: base (informationDomain)
		{
			CreateAttributes( informationDomain);
		}

		/// <summary>
		/// ReadOnlyAttribute is set before Populate, so the ConfigureAttributes call at the end of
		/// Populate already sees the read-only flag.
		/// </summary>
		public ATWSessionMark(DataRow row, InformationDomainEnum informationDomain, MarkChangedCallBack markChanged, RegisterView registerView, ATWPeriod timelineEvent, bool readOnly, bool manuallyAdded)
			: base (informationDomain, markChanged, registerView, timelineEvent, manuallyAdded)
		{
			if (null == row)
			{
				throw(new ArgumentNullException("row"));
			}

			CreateAttributes( informationDomain);
			ReadOnlyAttribute.Value = readOnly;
			Populate(row);
		}

		private void CreateAttributes(InformationDomainEnum informationDomain)
		{
			attWeekID			= new IntegerAttribute(1, informationDomain);
			sessionEventID		= new IntegerAttribute(1, informationDomain);
			sessionType		= new StringAttribute(1, 30, informationDomain);
            marked = new BoolAttribute(informationDomain);
			// A new mark always starts as not marked, whichever constructor is used.
			marked.Value	= false;

		}

		/// <summary>
		/// The mark codes written here are the internal codes found through MarkCode, not the typed
		/// external codes, and unknown marks are written as empty strings. Only this overload adds
		/// BaseGroupID, which it takes from registerData.TimelineEvent.
		/// </summary>
		public override XmlElement ToXml(IRegisterData registerData, SYMETROXmlDocument doc)
		{
			if (null == registerData)
			{
				throw new ArgumentNullException("registerData");
			}

			XmlElement elem;
            elem = doc.CreateElement("row");
			elem.Attributes.Append(CreateAttribute(doc, "AttendanceMark", MarkCode(Mark)));
			elem.Attributes.Append(CreateAttribute(doc, "SessionStart", EventStartAttribute.ToDatabaseXMLParameter(null)));
			elem.Attributes.Append(CreateAttribute(doc, "SessionEnd", EventEndAttribute.ToDatabaseXMLParameter(null)));
			elem.Attributes.Append(CreateAttribute(doc, "AMPM", SessionType));
			elem.Attributes.Append(CreateAttribute(doc, "PersonID", XmlConvert.ToString(PersonID)));
			elem.Attributes.Append(CreateAttribute(doc, "SubCode", SubCode));
			elem.Attributes.Append(CreateAttribute(doc, "MinsLate", XmlConvert.ToString(MinutesLate)));
			elem.Attributes.Append(CreateAttribute(doc, "Comment", Comments));
			elem.Attributes.Append(CreateAttribute(doc, "StatComment", StatComments));
			// ManuallyAdded is written as 1 or 0 through Convert.ToInt32.
			elem.Attributes.Append(CreateAttribute(doc, "ExtraName", XmlConvert.ToString(Convert.ToInt32(ManuallyAdded))));
			elem.Attributes.Append(CreateAttribute(doc, "BaseGroupID", XmlConvert.ToString(registerData.TimelineEvent.BaseGroupID)));

			// The previous mark is resolved with AllMarkCode, which searches AllSessionCodes
			// rather than SessionCodes.
			elem.Attributes.Append(CreateAttribute(doc, "PreviousMark", AllMarkCode(MarkAttribute.PreviousValue)));
			elem.Attributes.Append(CreateAttribute(doc, "PreviousComment", CommentsAttribute.PreviousValue));
			elem.Attributes.Append(CreateAttribute(doc, "PreviousStatComment", StatCommentsAttribute.PreviousValue));
						
			return elem;
		}

		/// <summary>
		/// The same element as the other overload, but without BaseGroupID, so no register data is
		/// needed. The order of XML attributes carries no meaning.
		/// </summary>
		public override XmlElement ToXml(SYMETROXmlDocument doc)
		{
			XmlElement elem;

            elem = doc.CreateElement("row");
			elem.Attributes.Append(CreateAttribute(doc, "AttendanceMark", MarkCode(Mark)));
			elem.Attributes.Append(CreateAttribute(doc, "SessionStart", EventStartAttribute.ToDatabaseXMLParameter(null)));
			elem.Attributes.Append(CreateAttribute(doc, "SessionEnd", EventEndAttribute.ToDatabaseXMLParameter(null)));
			elem.Attributes.Append(CreateAttribute(doc, "AMPM", SessionType));
			elem.Attributes.Append(CreateAttribute(doc, "PersonID", XmlConvert.ToString(PersonID)));
			elem.Attributes.Append(CreateAttribute(doc, "MinsLate", XmlConvert.ToString(MinutesLate)));
			elem.Attributes.Append(CreateAttribute(doc, "Comment", Comments));
			elem.Attributes.Append(CreateAttribute(doc, "StatComment", StatComments));
			elem.Attributes.Append(CreateAttribute(doc, "SubCode", SubCode));
			elem.Attributes.Append(CreateAttribute(doc, "ExtraName", XmlConvert.ToString(Convert.ToInt32(ManuallyAdded))));

			elem.Attributes.Append(CreateAttribute(doc, "PreviousMark", AllMarkCode(MarkAttribute.PreviousValue)));
			elem.Attributes.Append(CreateAttribute(doc, "PreviousComment", CommentsAttribute.PreviousValue));
			elem.Attributes.Append(CreateAttribute(doc, "PreviousStatComment", StatCommentsAttribute.PreviousValue));

			return elem;
		}

		/// <summary>
		/// Binds the row's columns into both this class's attributes and the inherited ones, then
		/// calls ConfigureAttributes, which must come after the values are loaded.
		/// </summary>
		protected virtual void Populate(DataRow row)
		{
			if (null == row)
			{
				throw new ArgumentNullException("row");
			}

			SqlBinding.BindAttribute(row, "EventID", sessionEventID);
			SqlBinding.BindAttribute(row, "AttWeekID", attWeekID);
			SqlBinding.BindAttribute(row, "SessionType", sessionType);
			SqlBinding.BindAttribute(row, "PersonID", PersonIDAttribute);
			SqlBinding.BindAttribute(row, "EventInstanceID", EventInstanceIDAttribute);
			SqlBinding.BindAttribute(row, "SessionMark", MarkAttribute);
			SqlBinding.BindAttribute(row, "Comment", CommentsAttribute);
			SqlBinding.BindAttribute(row, "StatComment", StatCommentsAttribute);
			SqlBinding.BindAttribute(row, "MinsLate", MinutesLateAttribute);
			SqlBinding.BindAttribute(row, "SubCode", SubCodeAttribute);
			SqlBinding.BindAttribute(row, "SubCodeDesc", SubCodeDescAttribute);
			SqlBinding.BindAttribute(row, "EventStart", this.EventStartAttribute);
			SqlBinding.BindAttribute(row, "EventEnd", this.EventEndAttribute);
			// The column names differ from the attribute names here: "BaseGroupDesc" fills the
			// base group name, and "GroupSupervisor" fills the teacher name.
			SqlBinding.BindAttribute(row, "BaseGroupDesc", this.BaseGroupNameAttribute);
			SqlBinding.BindAttribute(row, "GroupSupervisor", this.TeacherNameAttribute);


			ConfigureAttributes();
		}

		public StringAttribute SessionTypeAttribute
		{ get { return sessionType; } }

		public IntegerAttribute AttWeekIDAttribute
		{ get { return attWeekID; } }

		public IntegerAttribute SessionEventIDAttribute
		{ get { return sessionEventID; } }

		public string SessionType
		{ get { return sessionType.Value; } }

		public int AttWeekID
		{ get { return attWeekID.Value; } }

		/// <summary>
		/// The setter swaps in a different attribute object. It does not change the value of the
		/// current one.
		/// </summary>
		public BoolAttribute MarkedAttribute
		{ 
			get { return marked; }
			set { marked = value; }
		}

		public int SessionEventID
		{ get { return sessionEventID.Value; } }


        /// <summary>
        /// First tries an exact external-code match for the event start. If that fails, it falls
        /// back to GetCodeStartwithExternalCode. The code is then rejected if it is unavailable, or
        /// if it is inactive while RegionCheckForAttendanceCodeExtension is off. Finally, its
        /// internal code must exist in SessionCodes. value must not be null, because
        /// value.ToString() is called on it.
        /// </summary>
        public override bool IsValidValue(string value)
        {
            SessionCode sessionCode;
           

            SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;
            sessionCode = (SessionCode)allcodes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            if (sessionCode == null)
            {
                sessionCode = (SessionCode)allcodes.GetCodeStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            }

            if (sessionCode != null)
            {
                if (!sessionCode.IsAvailableCode)
                {
                    return false;
                }

                if (!Cache.RegionCheckForAttendanceCodeExtension && !sessionCode.Active)
                {
                    return false;
                }

                
            }


                return ( sessionCode != null && allcodes != null && allcodes.ExistsCode(sessionCode.Code.ToString()));
        }

        /// <summary>
        /// A null mark is treated as empty. An empty mark never counts as mark-specific read-only,
        /// which also keeps the null Mark away from the ToLower call in IsMarkSpecificReadOnly.
        /// </summary>
        public override bool IsCellReadOnly
        {
            get
            {
                string val = Mark;
                if (val == null)
                {
                    val = string.Empty;
                }

                return base.IsCellReadOnly || (val.Length != 0 && this.IsMarkSpecificReadOnly);
            }
        }

        /// <summary>
        /// The comparison is case-insensitive because of ToLower. Under ENG, "#", "*" and "z" (or
        /// "Z") lock the cell. Under WALES with CorrectionToWalesCodes on, the same three lock it.
        /// In any locale other than ENG with the correction flag not true, "x", "y", "#" and "*"
        /// lock it. A locale other than ENG and WALES with the flag true locks nothing.
        /// </summary>
        public bool IsMarkSpecificReadOnly
        {
            get
            {

                if ((SystemConfigurationCache.LocaleCode == "ENG") && (Array.IndexOf<string>(new String[] { "#", "*", @"z" }, Mark.ToLower()) > -1))
                {
                    return true;
                }
                else
                    if ((SystemConfigurationCache.LocaleCode == "WALES") && (AttendanceCache.Instance.CorrectionToWalesCodes == true) && (Array.IndexOf<string>(new String[] { "#", "*", @"z" }, Mark.ToLower()) > -1))
                    {
                        return true;
                    }
                    else
                    {
                        if (!(SystemConfigurationCache.LocaleCode == "ENG") && !(AttendanceCache.Instance.CorrectionToWalesCodes == true) && (Array.IndexOf<string>(new String[] { "x", "y", @"#", "*" }, Mark.ToLower()) > -1))
                        {
                            return true;
                        }
                    }

                    

                return false;
            }
        }

        /// <summary>
        /// Runs after the base handler. Example: a mark of "\" (surrounding spaces are ignored
        /// because of Trim) in an AM session becomes "/", and "/" in a PM session becomes "\".
        /// </summary>
        protected override void OnAttributeValueChanged(AttributeValueChangedEventArgs args)
        {
            base.OnAttributeValueChanged(args);


                if (this.MarkAttribute.Value.Trim() == "\\" && this.SessionType == "AM")
                {
                    this.MarkAttribute.Value = "/";
                }

                if (this.MarkAttribute.Value.Trim() == "/" && this.SessionType == "PM")
                {
                    this.MarkAttribute.Value = "\\";
                }
        }

        /// <summary>
        /// Only a mark of exactly one space is cleared to empty. It is not trimmed, so two spaces
        /// stay as they are.
        /// </summary>
        protected override void OnAttributeValueChanged()
        {
            if (this.MarkAttribute.Value == " ")
            {
                this.MarkAttribute.Value = string.Empty;

            }
        }
        
        /// <summary>
        /// A blank mark skips the ExistsCode check, but the lookup by external code must still
        /// return a code, so it is valid only if the code table resolves the empty string.
        /// </summary>
        public override bool Valid()
		{   
            bool   blankcode = false;
            if (Mark == "")
            {
                blankcode = true;
            }

		    
			SessionCode sessionCode;
            SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;

            sessionCode = (SessionCode) allcodes.GetCodeByExternalCode(this.Mark, this.EventStartAttribute.ToString());

		    return  (sessionCode != null && (blankcode || AttendanceCache.Instance.SessionCodes.ExistsCode(sessionCode.Code.ToString())));
		}

		/// <summary>
		/// Like Valid, but the lookup uses the given dates, passed as DateTime.ToString() text,
		/// instead of the event start.
		/// </summary>
		public bool ValidForDateRange(DateTime startDate, DateTime endDate)
		{
           bool blankcode = false;
           if (Mark == "") {blankcode = true;}

			SessionCode sessionCode;
			SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;

            sessionCode = (SessionCode)allcodes.GetCodeByExternalCodeForDateRange(this.Mark, startDate.ToString(), endDate.ToString());

		    return (sessionCode != null && (blankcode || AttendanceCache.Instance.SessionCodes.ExistsCode(sessionCode.Code.ToString())));
		}

        /// <summary>
        /// Checks the value passed in, whereas IsStatCommentRequiredForDateRange checks the current
        /// Mark.
        /// </summary>
        public override bool IsStatCommentRequired(string value)
        {
            SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;
            return allcodes.IsStatCommentRequired(value, this.EventStartAttribute.ToString());
        }

        public bool IsStatCommentRequiredForDateRange(DateTime startDate, DateTime endDate)
        {
            SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;
            return allcodes.IsStatCommentRequiredForDateRange(this.Mark, startDate.ToString(), endDate.ToString());
        }


		/// <summary>
		/// The parameter hides the Mark property. Converts an external code to its internal Code
		/// text for the event start, and returns an empty string when no code matches.
		/// </summary>
		public string MarkCode(string Mark)
		{
			SessionCode sessionCode;
			SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;

            sessionCode = (SessionCode) allcodes.GetCodeByExternalCode(Mark, this.EventStartAttribute.ToString());


			if (null == sessionCode)
				return string.Empty;
			else
				return sessionCode.Code.ToString();
		}

        /// <summary>
        /// Same as MarkCode but searches AllSessionCodes. ToXml uses it only for the previous mark.
        /// </summary>
        private string AllMarkCode(string Mark)
        {
            SessionCode sessionCode;
            SessionCodes allcodes = AttendanceCache.Instance.AllSessionCodes;

            sessionCode = (SessionCode)allcodes.GetCodeByExternalCode(Mark, this.EventStartAttribute.ToString());


            if (null == sessionCode)
                return string.Empty;
            else
                return sessionCode.Code.ToString();
        }


        /// <summary>
        /// When checkCount is true, an exact match whose code exists in SessionCodes is enough.
        /// Otherwise, the count from GetCodeCountStartwithExternalCode must also be exactly 1. For
        /// example, a value for which that count is 2 returns false, even with an exact match.
        /// </summary>
        public override bool lengthofValidExternalCode(string value, bool checkCount)
        {
            
            int numberofcodes = 0;
            SessionCode sessionCode;
           
            SessionCodes allcodes = AttendanceCache.Instance.SessionCodes;
            numberofcodes = allcodes.GetCodeCountStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            sessionCode =  (SessionCode) allcodes.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());

            if (checkCount)
            {
                if (sessionCode == null)
                {
                    return false;
                }

                if (allcodes.ExistsCode(sessionCode.Code.ToString()))
                {
                    return true;
                }
                return false;
            }

            else if (numberofcodes == 1)
            {
                if (sessionCode != null)
                {
                    if (allcodes.ExistsCode(sessionCode.Code.ToString()))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            else
                return false;
            

        }
	
	}
}
