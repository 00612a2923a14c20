/*
 * Represents an unexplained absence mark and validates typed attendance codes against the code
 * lists in AttendanceCache. TypeOfMark is set in the constructor and selects the code list:
 * session codes for Session marks, lesson codes for anything else. Each lookup is keyed by the
 * external code and the event start attribute's text. IsValidValue tries an exact match and then a
 * prefix match. Cache.RegionCheckForAttendanceCodeExtension relaxes the rule that a code must be
 * active. The mark writes no XML and is never read-only.
 */
using System.Xml;
namespace SYMETRO.Entities
{
	/// <summary>
	/// Unexplained Absence Mark
	/// </summary>
	public class UnexplainedAbsenceMark : MarkBase
	{
		public const string UNEXPLAINED_ABSENCE_MARK = "N";
		private PeriodEventType typeOfMark;
		
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="informationDomainEnum"></param>
		public UnexplainedAbsenceMark(InformationDomainEnum informationDomainEnum, PeriodEventType _typeOfMark) : base(informationDomainEnum) 
		{
			// Every check below branches on this value, so a mark built as Lesson or DayAbsence is
			// validated against lesson codes.
			TypeOfMark = _typeOfMark;
		}
		
		public PeriodEventType TypeOfMark
		{
			get
			{
				return typeOfMark;
			}
			set
			{
				typeOfMark = value;
			}
		}
		/// <summary>
		/// Checks whether value is a valid mark code
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override bool IsValidValue(string value)
		{
			// A session value is resolved to a code, gated on availability and activity, and then
			// confirmed by looking up the code's internal Code value in the same list.
			if(TypeOfMark == PeriodEventType.Session)
			{
				//Code must be active and available
				SessionCode mc;
				SessionCodes marksList = AttendanceCache.Instance.SessionCodes;
				mc = marksList.GetCodeByExternalCode(value.ToString(), EventStartAttribute.ToString());
				
				if(mc == null)
				{
					// The prefix lookup lets a partial entry still resolve when no external code
					// matches it exactly.
					mc = marksList.GetCodeStartwithExternalCode(value.ToString(), EventStartAttribute.ToString());
				}
			
				if (mc != null)
				{				
					// An unavailable code is always rejected. An inactive code is rejected only
					// when the region check flag is off.
					if(!mc.IsAvailableCode || (!Cache.RegionCheckForAttendanceCodeExtension && !mc.Active)) 
						return false;
				}
				if (mc != null)
				{
					// A code that gets past the gate above reaches this point, so the result
					// depends on whether the session list still holds its internal Code.
					if (Cache.RegionCheckForAttendanceCodeExtension || (!Cache.RegionCheckForAttendanceCodeExtension && mc.Active))
						return (marksList != null && marksList.ExistsCode(mc.Code.ToString()));
				}	
				// This is reached when neither the exact lookup nor the prefix lookup found a
				// code.
				return false;
			}
			else
			{
				// The lesson path uses the same exact-then-prefix lookup and the same gate. The
				// result is true only when a code was found and the lesson list holds its Code.
				LessonCode mc;
				LessonCodes marksList = AttendanceCache.Instance.LessonCodes;
				mc = marksList.GetCodeByExternalCode(value.ToString(), EventStartAttribute.ToString());
				
				if(mc == null)
				{
					mc = marksList.GetCodeStartwithExternalCode(value.ToString(), EventStartAttribute.ToString());
				}

				if (mc != null)
				{	
					//Code must be active and available		
					if(!mc.IsAvailableCode || (!Cache.RegionCheckForAttendanceCodeExtension && !mc.Active))
						return false;
				}
	
				return (mc != null  && (marksList != null && marksList.ExistsCode(mc.Code.ToString()))); 
			}
		}
		/// <summary>
		/// Checks whether stat comments is required or not
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override bool IsStatCommentRequired(string value)
		{
			bool isRequired = false;
            // A session mark asks the session codes first and falls back to the lesson codes. For
            // example, a value flagged only in the lesson list still returns true for a session
            // mark.
            if (TypeOfMark == PeriodEventType.Session)
            {
                SessionCodes marksList = AttendanceCache.Instance.SessionCodes;
                isRequired = marksList.IsStatCommentRequired(value, EventStartAttribute.ToString());
                if (!isRequired)
                {
                    LessonCodes marklist = AttendanceCache.Instance.LessonCodes;
                    isRequired = marklist.IsStatCommentRequired(value, EventStartAttribute.ToString());
                }
            }
            else
            {
                LessonCodes lessonCodeslist = AttendanceCache.Instance.LessonCodes;
                isRequired = lessonCodeslist.IsStatCommentRequired(value, EventStartAttribute.ToString());
            }
			return isRequired;
		}

		/// <summary>
		/// overloaded
		/// </summary>
		/// <param name="value"></param>
		/// <param name="checkCount"></param>
		/// <returns></returns>
		public override bool lengthofValidExternalCode(string value, bool checkCount)
		{
			int codecount = 0;
			if(TypeOfMark == PeriodEventType.Session)
			{
				SessionCode mc;
				SessionCodes marksList = AttendanceCache.Instance.SessionCodes;
				// codecount is the number of codes whose external code starts with value. mc is
				// the exact external-code match, or null.
				codecount = marksList.GetCodeCountStartwithExternalCode(value.ToString(), EventStartAttribute.ToString());		
				mc = marksList.GetCodeByExternalCode(value.ToString(), EventStartAttribute.ToString());
				
				// When checkCount is true, the prefix count is ignored. The result depends only on
				// an exact match that the list still holds.
				if(checkCount)
				{
					if (mc == null)
				        return false;
					if (marksList.ExistsCode(mc.Code.ToString()))
					        return true;
					return false;
				}
				
				// Otherwise the value must be unambiguous. Typing "A" when codes "A" and "AB" both
				// exist gives a count of 2 and returns false, while "AB" gives 1 and can succeed.
				if(codecount == 1 && mc != null)
				{
					if (marksList.ExistsCode(mc.Code.ToString()))
						return true;
					return false;
				}
				return false;
			}
			else
			{
				LessonCode mc;
				LessonCodes marksList = AttendanceCache.Instance.LessonCodes;
				codecount = marksList.GetCodeCountStartwithExternalCode(value.ToString(), EventStartAttribute.ToString());		
				mc = marksList.GetCodeByExternalCode(value.ToString(), EventStartAttribute.ToString());
				
				// The lesson branch mirrors the session branch, using the lesson code list.
				if(checkCount)
				{
					if (mc == null)
				        return false;
					if (marksList.ExistsCode(mc.Code.ToString()))
					        return true;
					return false;
				}
				
				if(codecount == 1 && mc != null)
				{
					if (marksList.ExistsCode(mc.Code.ToString()))
						return true;
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks whether the Mark is valid or not.
		/// </summary>
		/// <returns></returns>
		public override bool Valid()
		{
			// Valid checks the stored Mark text by exact external-code lookup only. It skips the
			// prefix fallback and the availability and active checks used by IsValidValue.
			if(TypeOfMark == PeriodEventType.Session)
			{
                SessionCode sessionCode;
                SessionCodes sessionCodes = AttendanceCache.Instance.SessionCodes;
                sessionCode = sessionCodes.GetCodeByExternalCode(this.Mark, this.EventStartAttribute.ToString());
                if (sessionCode == null) return false;
                else return (AttendanceCache.Instance.SessionCodes.ExistsCode(sessionCode.Code.ToString()));
			}
			else
			{//type is lesson

				LessonCode lessonCode;
                LessonCodes lessonCodes = AttendanceCache.Instance.LessonCodes;
                lessonCode = lessonCodes.GetCodeByExternalCode(this.Mark, this.EventStartAttribute.ToString());
                if (lessonCode == null) return false;
                else return (AttendanceCache.Instance.LessonCodes.ExistsCode(lessonCode.Code.ToString()));
			}
		}

		/// <summary>
		/// No XML
		/// </summary>
		/// <param name="registerData"></param>
		/// <param name="doc"></param>
		/// <returns></returns>
		public override XmlElement ToXml(IRegisterData registerData, SYMETROXmlDocument doc) 
        {
            // This mark adds no element to the lesson or session XML, and callers receive null
            // from both overloads.
            return null;
        }

		/// <summary>
		/// No XML
		/// </summary>
		/// <returns></returns>
        public override XmlElement ToXml(SYMETROXmlDocument doc) 
        {
            return null;
        }

		/// <summary>
		/// Read only property
		/// </summary>
        public override bool ReadOnly 
        {
			get
			{
				// This mark can always be edited.
				return false;
			}
        }

        /// <summary>
        /// Utility to clear change flags if user un-does a change 
        /// </summary>
        public virtual void ClearChangeFlag()
        {
           // Resets the change flags on comments, minutes late, mark and event start, so that
           // reverting an edit clears what these attributes track as changed.
           this.CommentsAttribute.ClearChangeFlag();
           this.MinutesLateAttribute.ClearChangeFlag();
           this.MarkAttribute.ClearChangeFlag();
           this.EventStartAttribute.ClearChangeFlag();
        }
	}

}
