/*
 * Specialises a session mark for the edit grid. It decides when the mark cell may be edited, maps
 * persons to rows and event instances to columns, and checks typed codes against the session code
 * cache. Every check reads AttendanceCache.Instance.SessionCodes and passes the event start as
 * text, so whether a code is accepted depends on when the session starts.
 */
using System.Data;

namespace SYMETRO.Entities
{
	public class EditSessionMark : StudentSessionMark
    {
        public EditSessionMark(DataRow row, InformationDomainEnum informationDomain)
            : base(row, informationDomain)
		{
		}

		public EditSessionMark(DataRow row,
							   MarkChangedCallBack markChanged,
							   InformationDomainEnum informationDomain) 
			: base(row, markChanged, informationDomain)
		{
		}

		protected override void Populate(DataRow row)
		{
			base.Populate(row);

			// Editable only when the session is in use and the base does not mark the cell
			// read-only; if either condition fails, the cell is locked.
			MarkAttribute.ReadOnly = !SessionInUse || 
							  base.IsCellReadOnly;
		}

		public override IntegerAttribute ColumnIDAttribute
		{
			get {return EventInstanceIDAttribute;}
		}

		public override IntegerAttribute RowIDAttribute
		{
			get {return PersonIDAttribute;}
		}

		public override IntegerAttribute IDAttribute
		{
			get {return base.IDAttribute;}
		}

        /// <summary>
        /// Checks the mark already held, not a new value: it must resolve to a code that the cache
        /// also lists.
        /// </summary>
        public override bool Valid()
        {
            SessionCodes sessioncodecache = AttendanceCache.Instance.SessionCodes;
            SessionCode code = sessioncodecache.GetCodeByExternalCode(this.Mark, this.EventStartAttribute.ToString());
            bool valid = (code != null) && AttendanceCache.Instance.SessionCodes.ExistsCode(code.Code.ToString());
            return valid;
        }
        public override bool IsStatCommentRequired(string value)
        {
            SessionCodes sessioncodecache = AttendanceCache.Instance.SessionCodes;

            return sessioncodecache.IsStatCommentRequired(value, this.EventStartAttribute.ToString());
        }
        /// <summary>
        /// Tries an exact external-code match first and falls back to a code that starts with the
        /// value, so a partial entry can pass.
        /// </summary>
        public override bool IsValidValue(string value)
        {
            SessionCode code;
            SessionCodes sessioncodecache = AttendanceCache.Instance.SessionCodes;
            code = sessioncodecache.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            if(code==null)
            {
                code = sessioncodecache.GetCodeStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            }
            if (code != null)
            {
                // A found code is rejected if it is not available, or if it is inactive while the
                // region extension check is off.
                if ((!
                    (code.IsAvailableCode)) || ((!Cache.RegionCheckForAttendanceCodeExtension) && (!code.Active)))
                {
                    return false;
                }
            }
            bool valid = (code != null ) && (sessioncodecache !=null) &&(sessioncodecache.ExistsCode(code.Code.ToString()));
            return valid;

        }                 
        /// <summary>
        /// With checkCount set, only an exact match that the cache lists counts. Otherwise the
        /// value must also be the prefix of exactly one code. For example, if "A" is an exact code
        /// but two codes start with "A", the count is 2 and the result is false.
        /// </summary>
        public override bool lengthofValidExternalCode(string value, bool checkCount)
        {
            SessionCode code;
            SessionCodes sessioncodecache = AttendanceCache.Instance.SessionCodes;
            int lengthofCodeStartwithValue=0 ;
            lengthofCodeStartwithValue = sessioncodecache.GetCodeCountStartwithExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            code = sessioncodecache.GetCodeByExternalCode(value.ToString(), this.EventStartAttribute.ToString());
            if (checkCount)
            {
                if (code == null)
                {
                    return false;
                }
                if (sessioncodecache.ExistsCode(code.Code.ToString()))
                {
                    return true;
                }
                return false;
            }
            else
            {
                if ((lengthofCodeStartwithValue == 1) && (code != null))
                {
                    if (sessioncodecache.ExistsCode(code.Code.ToString()))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }
 		
    }
}
