/*
 * Holds the lesson codes loaded from a DataTable and answers lookups against them. Codes can be
 * found by external code, by code or by prefix, and the collection can report whether a date or
 * date range falls inside a code's effective window or its statistical-comment window. Change
 * tracking is delegated to the LessonCode entries: HasChanges, ClearChangedFlags and Undo walk the
 * collection. ToXML gathers changed codes into one DatabaseXMLParameter whose columns come from
 * LessonCode.GetIDXMLColumnNames. GetDistinctCodes is the one lookup-style method that alters the
 * collection, removing entries in place.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;

	/// <summary>
	/// Encapsulates a collection of LessonCode instances.
	/// </summary>
	public class LessonCodes : AbstractCollection
	{
		/// <summary>
		/// Instantiates a LessonCodes instance and
		/// populates it from the DataTable.
		/// </summary>
		/// <param name="data">The DataTable containing the lesson Codes data.</param>
		/// <param name="informationDomain">The InformationDomain under which this instance is created.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			foreach (DataRow row in data.Rows)
			{
				LessonCode lessonCodeInstance = new LessonCode(row, informationDomain);
				// Rows whose code value is null or empty are skipped, so Count can be lower than
				// the number of rows in the table.
				if (!string.IsNullOrEmpty(lessonCodeInstance.CodeAttribute.Value))
				{
					this.Add(lessonCodeInstance);
				}
				
			}
		}

		#region Indexer

		/// <summary>
		/// Indexer for a given Code
		/// </summary>
		/// <value>A reference to the LessonCode instance at the given index.</value>
		public new LessonCode this[int index]
		{
			get
			{
				// Hides the base indexer with one typed as LessonCode; the cast relies on every
				// entry in InnerList being a LessonCode.
				return ((LessonCode)this.InnerList[index]);
			}
		}
		#endregion

		public void ClearChangedFlags()
		{
			foreach (LessonCode lessonCodeInstance in this)
			{
				lessonCodeInstance.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Reports if any of this instance's codes has been changed.
		/// </summary>
		/// <returns>True if one or more codes in this instance has been changed, false otherwise.</returns>
		public bool HasChanges()
		{
			foreach (LessonCode lessonCodeInstance in this)
			{
				// Stops at the first changed code, so later codes are not checked.
				if (lessonCodeInstance.Changed())
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Undo any changes to this instance's Codes.
		/// </summary>
		public void Undo()
		{
			foreach (LessonCode lessonCodeInstance in this)
			{
				lessonCodeInstance.UndoChanges();
			}
		}

		public String ToXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			foreach (LessonCode lessonCodeInstance in this)
			{
				// LessonCode.ToXML returns without appending anything when the code is unchanged,
				// so the resulting XML carries only modified codes and has no data rows when
				// nothing changed.
				lessonCodeInstance.ToXML(xmlParameter);
			}
			return xmlParameter.XMLContent(LessonCode.GetIDXMLColumnNames());
		}

		public LessonCode GetCodeByExternalCode(string externalCode, string date = null)
		{
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				// Calling ToString on a null externalCode throws NullReferenceException before any
				// comparison is made.
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value == externalCode.ToString())
				{
					// With a date, the first match whose effective window contains that date is
					// returned; the comparison is on date parts and is inclusive at both ends. A
					// match outside its window is skipped and the search goes on. Without a date,
					// the first external-code match is returned whatever its window.
					if (!string.IsNullOrEmpty(date))
					{
						if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(lessonCodeInstance.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(date).Date <= Convert.ToDateTime(lessonCodeInstance.EffectiveToDateAttribute.Value).Date)
						{
							return lessonCodeInstance;
						}
					}
					else
					{
						return lessonCodeInstance;
					}
				}
			}
			return null;
		}

		public LessonCode GetCodeByExternalCodeForDateRange(string externalCode, string startDate, string endDate)
		{
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value == externalCode.ToString())
				{
					// Both dates must lie inside the same code's effective window. If either date
					// is missing, the first external-code match is returned unchecked.
					if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
					{
						if (Convert.ToDateTime(startDate).Date >= Convert.ToDateTime(lessonCodeInstance.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(startDate).Date <= Convert.ToDateTime(lessonCodeInstance.EffectiveToDateAttribute.Value).Date &&
							Convert.ToDateTime(endDate).Date >= Convert.ToDateTime(lessonCodeInstance.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(endDate).Date <= Convert.ToDateTime(lessonCodeInstance.EffectiveToDateAttribute.Value).Date)
						{
							return lessonCodeInstance;
						}
					}
					else
					{
						return lessonCodeInstance;
					}
				}
			}
			return null;
		}

		public LessonCode GetCodeStartwithExternalCode(string externalCode, string date = null)
		{
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				// This is a prefix match, so an empty externalCode matches every code whose
				// external code is not null.
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value.StartsWith(externalCode))
				{
					if (!string.IsNullOrEmpty(date))
					{
						if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(lessonCodeInstance.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(date).Date <= Convert.ToDateTime(lessonCodeInstance.EffectiveToDateAttribute.Value).Date)
						{
							return lessonCodeInstance;
						}
					}
					else
					{
						return lessonCodeInstance;
					}
				}
			}
			return null;
		}

		public LessonCode GetExternalCodeByCode(string Code)
		{
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				// Matches on the code itself rather than the external code and ignores effective
				// dates.
				if (lessonCodeInstance.CodeAttribute.Value != null && lessonCodeInstance.CodeAttribute.Value == Code.ToString())
				{
					return lessonCodeInstance;
				}
			}
			return null;
		}

		public void GetDistinctCodes()
		{
			ArrayList list = new ArrayList();
			foreach (LessonCode lessonCodeInstance in this)
			{
				// GetCountByExternalCode counts across the whole list, including the code being
				// tested. For example, with two entries sharing external code X, the one whose
				// Code is also X is removed and one with Code Y stays. If both have Code X, both
				// are removed.
				if (lessonCodeInstance.ExternalCode != null && (GetCountByExternalCode(lessonCodeInstance.ExternalCode.ToString()) > 1) && (lessonCodeInstance.ExternalCode == lessonCodeInstance.Code))
				{
					list.Add(lessonCodeInstance);
				}
			}
			// Removal happens in a second pass because removing items while enumerating the
			// collection would invalidate the enumerator.
			foreach (LessonCode lessonCodeInstance in list)
			{
				this.Remove(lessonCodeInstance);
			}
		}


		public int GetCountByExternalCode(string externalCode)
		{
			int count = 0;
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				if (lessonCodeInstance.ExternalCodeAttribute.Value == externalCode)
				{
					count++;
				}
			}
			return count;
		}

		public string GetCodesBySpecialPurpose(string specialPurpose, bool statutory)
		{
			string codes = string.Empty;
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				if (lessonCodeInstance.SpecialPurposeAttribute.Value != null && lessonCodeInstance.SpecialPurposeAttribute.Value.Code == specialPurpose)
				{
					// When statutory is true only statutory codes qualify; when false every
					// matching code does. External codes are concatenated with no separator, so a
					// result of "AB" is two one-character codes.
					if ((statutory && lessonCodeInstance.Statutory) || !statutory)
						codes += lessonCodeInstance.ExternalCode;
				}
			}
			return codes;
		}

		public int GetCodeCountStartwithExternalCode(string externalCode, string date = null)
		{
			int count = 0;
			foreach (LessonCode lessonCodeInstance in this.InnerList )
			{
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value.StartsWith(externalCode))
				{
					if (!string.IsNullOrEmpty(date))
					{
						// Same date-window rule as GetCodeStartwithExternalCode, but every
						// qualifying code is counted instead of only the first being returned.
						if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(lessonCodeInstance.EffectiveStartDateAttribute.Value).Date && Convert.ToDateTime(date).Date <= Convert.ToDateTime(lessonCodeInstance.EffectiveToDateAttribute.Value).Date)
						{
							count++;
						}
					}
					else
					{
						count++;
					}
				}
			}
			return count;
		}

		public bool IsStatCommentRequired(string externalCode, string date)
		{
			bool ret = false;
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value == externalCode.ToString() && lessonCodeInstance.IsStatCommentRequired && !string.IsNullOrEmpty(date))
				{
					// A missing date makes every code fail the outer test, so the result is false.
					// Otherwise the date must fall inclusively inside the code's
					// statistical-comment window.
					if (Convert.ToDateTime(date).Date >= Convert.ToDateTime(lessonCodeInstance.StatCommentStartDateAttribute.Value).Date && Convert.ToDateTime(date).Date <= Convert.ToDateTime(lessonCodeInstance.StatCommentEndDateAttribute.Value).Date)
					{
						ret = true;
						break;
					}
				}
			}
			return ret;
		}

		public bool IsStatCommentRequiredForDateRange(string externalCode, string startDate, string endDate)
		{
			bool ret = false;
			foreach (LessonCode lessonCodeInstance in this.InnerList)
			{
				if (lessonCodeInstance.ExternalCodeAttribute.Value != null && lessonCodeInstance.ExternalCodeAttribute.Value == externalCode.ToString() && lessonCodeInstance.IsStatCommentRequired && !string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
				{
					// This is an overlap test. For example, with a comment window of days 10 to
					// 20, a range of days 5 to 12 passes because 5 ≤ 20 and 12 ≥ 10. A range of
					// days 21 to 25 fails.
					if (Convert.ToDateTime(startDate).Date <= Convert.ToDateTime(lessonCodeInstance.StatCommentEndDateAttribute.Value).Date && Convert.ToDateTime(endDate).Date >= Convert.ToDateTime(lessonCodeInstance.StatCommentStartDateAttribute.Value).Date)
					{
						ret = true;
						break;
					}
				}
			}
			return ret;
		}

		public bool isKeyToCodeValid(LessonCode code, string startDate, string endDate)
		{
			if (code != null && !string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
			{
				// True when either endpoint lies inside the effective window. A range that spans
				// the whole window with both ends outside it gives false: for a window of days 10
				// to 20, a range of days 5 to 25 fails both tests.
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
			// A null code or a missing date also gives false.
			return false;
		}
	}
}
