/*
 * Holds one entry of the log written while a scanned sheet was processed: the pupil's admission
 * number and full name, the session, the mark already stored and the mark read from the sheet.
 * Everything is bound from one data row and exposed read-only, both as attributes and as typed
 * values.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An error logged while processing a scanned sheet.
	/// </summary>
	public class OMRLogError
	{
		private StringAttribute		adNo;
		private StringAttribute		fullname;
		private StringAttribute		sessionDate;
		private StringAttribute		currentMark;
		private StringAttribute		newMark;
		/// <summary>
		/// Unlike the text SessionDate, this holds a DateTime and so compares by time.
		/// </summary>
		private DateTimeAttribute	sortSessionDate;

		public OMRLogError(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}
			this.adNo				= new StringAttribute(0, 6, informationDomain);
			this.fullname			= new StringAttribute(0, 200, informationDomain);
			this.sessionDate		= new StringAttribute(0, 30, informationDomain);
			this.currentMark		= new StringAttribute(1, 1, informationDomain);
			this.newMark			= new StringAttribute(1, 1, informationDomain);
			this.sortSessionDate    = new DateTimeAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "AdNo", adNo);
			SqlBinding.BindAttribute(row, "Fullname", fullname);
			SqlBinding.BindAttribute(row, "SessionDate", sessionDate);
			SqlBinding.BindAttribute(row, "currentMark", currentMark);
			SqlBinding.BindAttribute(row, "newMark", newMark);
			SqlBinding.BindAttribute(row, "SortSessionDate", sortSessionDate);
		}
		public StringAttribute AdNoAttribute 
		{
			get 
			{
				return this.adNo;
			}
		}
		public StringAttribute FullnameAttribute 
		{
			get 
			{
				return this.fullname;
			}
		}
		public StringAttribute SessionDateAttribute
		{
			get 
			{
				return this.sessionDate;
			}
		}
		public StringAttribute CurrentMarkAttribute 
		{
			get 
			{
				return this.currentMark;
			}
		}
		public StringAttribute NewMarkAttribute 
		{
			get 
			{
				return this.newMark;
			}
		}
		public DateTimeAttribute SortSessionDateAttribute 
		{
			get 
			{
				return this.sortSessionDate;
			}
		}


		public string Adno 
		{
			get 
			{
				return this.adNo.Value;
			}
		}
		public string Fullname 
		{
			get 
			{
				return this.fullname.Value;
			}
		}
		public string SessionDate
		{
			get 
			{
				return this.sessionDate.Value;
			}
		}
		public string CurrentMark 
		{
			get 
			{
				return this.currentMark.Value;
			}
		}
		public string NewMark 
		{
			get 
			{
				return this.newMark.Value;
			}
		}
		/// <summary>
		/// Use this rather than SessionDate when ordering entries by session.
		/// </summary>
		public DateTime SortSessionDate 
		{
			get 
			{
				return this.sortSessionDate.Value;
			}
		}

	}
}
