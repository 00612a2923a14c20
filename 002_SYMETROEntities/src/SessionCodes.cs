/*
 * Holds session codes built from data rows and answers lookups by code, external code, special
 * purpose and date. Populate turns each row into a SessionCode and keeps only those with a
 * non-empty code value. Every lookup scans InnerList in order and returns the first match or a
 * count, so list order decides which of several matching codes wins. Date strings are parsed with
 * Convert.ToDateTime and compared by calendar day only, against a code's effective window or its
 * stat comment window.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class SessionCodes : AbstractCollection
	{
		/// <summary>
		/// Appends to whatever is already held, so calling it twice keeps the earlier codes. Rows
		/// whose code value is null or empty are dropped. Every other row is added through the
		/// IIDCodeDescriptionEntityCollection interface's Add rather than straight into InnerList.
		/// </summary>
		public void Populate ( DataTable data, InformationDomainEnum informationDomain )
		{
			if( data == null )
			{
				throw new ArgumentNullException ( "data" );
			}

			foreach( DataRow row in data.Rows )
			{
				SessionCode code = new SessionCode ( row, informationDomain );
			    if ( !string.IsNullOrEmpty(code.CodeAttribute.Value) )
			    {
			        ( ( IIDCodeDescriptionEntityCollection ) this ).Add ( code );
			    }
			}
		}

		/// <summary>
		/// Hides the base indexer so callers get a SessionCode by position without casting.
		/// </summary>
		new public SessionCode this [ int index ]
		{
			get
			{
				return ( SessionCode ) InnerList[ index ];
			}
		}
        /// <summary>
        /// Returns the first code that is Statutory, has a special purpose set, and whose special
        /// purpose Code equals the argument. Returns null when none qualifies.
        /// </summary>
        public SessionCode GetStatutoryCodeBySpecialPurpose ( string specialPurposeCode )
        {
            foreach (SessionCode Code in InnerList)
            {
                if (Code.SpecialPurposeAttribute.Value != null && Code.Statutory)
                {
                    if (Code.SpecialPurposeAttribute.Value.Code == specialPurposeCode)
                    {
                        return Code;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// With a null or empty date, the first code whose external code equals externalCode is
        /// returned. With a date, a match counts only if that day lies within its effective start
        /// and end days, both inclusive. Otherwise the scan goes on, so a later code with the same
        /// external code can win. For example, with a window from the 1st to the 10th, a date of
        /// the 10th at 23:00 matches. externalCode must not be null, since ToString is called on
        /// it.
        /// </summary>
        public SessionCode GetCodeByExternalCode ( string externalCode, string date = null )
        {
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value == externalCode.ToString())
                {
                    if (!string.IsNullOrEmpty(date))
		            {
                        if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(Code.EffectiveStartDateAttribute.Value).Date)
                        {
                            if (Convert.ToDateTime(date).Date <= Convert.ToDateTime(Code.EffectiveToDateAttribute.Value).Date)
                            {
		                        return Code;
                            }
                        }
		            }
                    else
                    {
		                return Code;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Both days must fall inside the code's effective window. For example, a range from the
        /// 5th to the 12th fails against a window ending on the 10th. If either bound is null or
        /// empty, the date test is skipped and the first external code match is returned.
        /// </summary>
        public SessionCode GetCodeByExternalCodeForDateRange ( string externalCode, string startDate, string endDate )
        {
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value == externalCode.ToString())
                {
                    if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                    {
                        if (Convert.ToDateTime(startDate).Date >= Convert.ToDateTime(Code.EffectiveStartDateAttribute.Value).Date)
                        {
                            if (Convert.ToDateTime(startDate).Date <= Convert.ToDateTime(Code.EffectiveToDateAttribute.Value).Date)
                            {
                                if (Convert.ToDateTime(endDate).Date >= Convert.ToDateTime(Code.EffectiveStartDateAttribute.Value).Date)
                                {
                                    if (Convert.ToDateTime(endDate).Date <= Convert.ToDateTime(Code.EffectiveToDateAttribute.Value).Date)
                                    {
                                        return Code;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return Code;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Works like GetCodeByExternalCode but matches external codes that begin with
        /// externalCode. An empty prefix therefore matches every code that has an external code.
        /// </summary>
        public SessionCode GetCodeStartwithExternalCode ( string externalCode, string date = null )
        {
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value.StartsWith(externalCode))
                {
                    if (!string.IsNullOrEmpty(date))
                    {
                        if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(Code.EffectiveStartDateAttribute.Value).Date)
                        {
                            if (Convert.ToDateTime(date).Date <= Convert.ToDateTime(Code.EffectiveToDateAttribute.Value).Date)
                            {
                                return Code;
                            }
                        }
                    }
                    else
                    {
                        return Code;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the code value, not the external one, and returns the whole SessionCode. The
        /// caller reads the external code from it.
        /// </summary>
        public SessionCode GetExternalCodeByCode ( string sessionCode )
        {
            foreach (SessionCode Code in InnerList)
            {
                if (Code.CodeAttribute.Value != null && Code.CodeAttribute.Value == sessionCode.ToString())
                {
                    return Code;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes each code whose external code is shared with another code and equals its own
        /// code. Counts are taken from the unchanged collection, because removals are gathered
        /// first and done after the loop. Removing inside the foreach would change the collection
        /// while it is being enumerated.
        /// </summary>
        public void GetDistinctCodes ( )
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            foreach (SessionCode Code in this)
            {
                // For example, three codes share external code X and one of them is also coded X.
                // The count is 3, so only that one is marked for removal.
                if (GetCountByExternalCode(Code.ExternalCode.ToString()) > 1 && Code.ExternalCode == Code.Code)
                {
                    arrayList.Add(Code);
                }
            }
            foreach (SessionCode Code in arrayList)
            {
                ((IIDCodeDescriptionEntityCollection)this).Remove(Code);
            }
        }
        /// <summary>
        /// Compares with ==, so a null externalCode counts the codes that have no external code.
        /// </summary>
        public int GetCountByExternalCode (string externalCode)
        {
            int count = 0;
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value == externalCode)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts with the same prefix and date rules GetCodeStartwithExternalCode uses to pick its
        /// first match. A result above 1 means that lookup had several candidates.
        /// </summary>
        public int GetCodeCountStartwithExternalCode (string externalCode, string date = null)
        {
            int count = 0;
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value.StartsWith(externalCode))
                {
                    if (!string.IsNullOrEmpty(date))
                    {
                        if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(Code.EffectiveStartDateAttribute.Value).Date)
                        {
                            if (Convert.ToDateTime(date).Date <= Convert.ToDateTime(Code.EffectiveToDateAttribute.Value).Date)
                            {
                                count=count+1;
                            }
                        }
                    }
                    else
                    {
                        count=count+1;
                    }
                }
                
            }
            return count;
        }

        /// <summary>
        /// Only codes flagged IsStatCommentRequired with the exact external code are considered.
        /// The date must sit within the stat comment start and end days, inclusive. An empty date
        /// always gives false, and the first qualifying code ends the scan.
        /// </summary>
        public bool IsStatCommentRequired ( string externalCode, string date )
        {
            bool isStatCommentRequired = false;
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value == externalCode.ToString() && Code.IsStatCommentRequired && !string.IsNullOrEmpty(date))
                {
                    if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(Code.StatCommentStartDateAttribute.Value).Date)
                    {
                        if (Convert.ToDateTime(date).Date <= Convert.ToDateTime(Code.StatCommentEndDateAttribute.Value).Date)
                        {
                            isStatCommentRequired = true;
                            break;
                        }
                    }
                }
            }
            return isStatCommentRequired;
        }
        /// <summary>
        /// Uses an overlap test rather than containment. For example, a stat window from the 10th
        /// to the 20th and a range from the 5th to the 12th give 5 &lt;= 20 and 12 &gt;= 10, so the
        /// result is true. Either bound empty gives false.
        /// </summary>
        public bool IsStatCommentRequiredForDateRange ( string externalCode, string startDate, string endDate )
        {
            bool isStatCommentRequired = false;
            foreach (SessionCode Code in InnerList)
            {
                if (Code.ExternalCodeAttribute.Value != null && Code.ExternalCodeAttribute.Value == externalCode.ToString() && Code.IsStatCommentRequired && !string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (Convert.ToDateTime(startDate).Date <= Convert.ToDateTime(Code.StatCommentEndDateAttribute.Value).Date)
                    {
                        if (Convert.ToDateTime(endDate).Date >= Convert.ToDateTime(Code.StatCommentStartDateAttribute.Value).Date)
                        {
                            isStatCommentRequired = true;
                            break;
                        }
                    }
                }
            }
            return isStatCommentRequired;
        }

        /// <summary>
        /// Ignores the collection and checks only the given code. Returns true when either
        /// startDate or endDate falls inside the code's effective window. Returns false for a null
        /// code or an empty bound.
        /// </summary>
        public bool isKeyToCodeValid ( SessionCode code, string startDate, string endDate )
        {
            if (code != null && !string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                if ((Convert.ToDateTime(startDate).Date >= Convert.ToDateTime(code.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(startDate).Date <= Convert.ToDateTime(code.EffectiveToDateAttribute.Value).Date)
                    || (Convert.ToDateTime(endDate).Date >= Convert.ToDateTime(code.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(endDate).Date <= Convert.ToDateTime(code.EffectiveToDateAttribute.Value).Date))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
		public SessionCodes ()
		{
		}
	}
}
