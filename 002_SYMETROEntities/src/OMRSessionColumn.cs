/*
 * Links one column of a scanned sheet to the session it records, read from a data row: sheet ID,
 * column number, session ID, session name and start. Each value has a read-write typed property
 * and an attribute accessor backed by the same object.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The session held by a column of a scanned sheet.
	/// </summary>
	public class OMRSessionColumn
	{
		private IntegerAttribute	sheetID;
		private IntegerAttribute	columnNumber;
		private IntegerAttribute	attSessionID;
		private StringAttribute		session;
		/// <summary>
		/// A DateAttribute here, where OMRSession keeps event_start in a DateTimeAttribute;
		/// EventStart still returns a DateTime.
		/// </summary>
		private DateAttribute		eventStart;
		
		public OMRSessionColumn(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}
			this.sheetID			= new IntegerAttribute(informationDomain);
			this.columnNumber		= new IntegerAttribute(informationDomain);
			this.attSessionID		= new IntegerAttribute(informationDomain);
			this.session			= new StringAttribute(informationDomain);
			this.eventStart			= new DateAttribute(informationDomain);
			
			// Uses the same column names as OMRHeader for the sheet ID and as OMRSession for the
			// session ID.
			SqlBinding.BindAttribute(row, "att_omr_sheet_id", sheetID);
			SqlBinding.BindAttribute(row, "column_number", columnNumber);
			SqlBinding.BindAttribute(row, "att_session_id", attSessionID);
			SqlBinding.BindAttribute(row, "session", session);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
		}
		public int SheetID 
		{
			get 
			{
				return this.sheetID.Value;
			}
			set 
			{
				this.sheetID.Value = value;
			}
		}
		public IntegerAttribute SheetIDAttribute 
		{
			get 
			{
				return this.sheetID;
			}
		}
		public int ColumnNumber 
		{
			get 
			{
				return this.columnNumber.Value;
			}
			set 
			{
				this.columnNumber.Value = value;
			}
		}
		public IntegerAttribute ColumnNumberAttribute 
		{
			get 
			{
				return this.columnNumber;
			}
		}
		public int AttSessionID 
		{
			get 
			{
				return this.attSessionID.Value;
			}
			set 
			{
				this.attSessionID.Value = value;
			}
		}
		public IntegerAttribute AttSessionIDAttribute 
		{
			get 
			{
				return this.attSessionID;
			}
		}
		public string Session 
		{
			get 
			{
				return this.session.Value;
			}
			set 
			{
				this.session.Value = value;
			}
		}
		public StringAttribute SessionAttribute 
		{
			get 
			{
				return this.session;
			}
		}
		public DateTime EventStart 
		{
			get 
			{
				return this.eventStart.Value;
			}
			set 
			{
				this.eventStart.Value = value;
			}
		}
		public DateAttribute EventStartAttribute 
		{
			get 
			{
				return this.eventStart;
			}
		}
	}
}
