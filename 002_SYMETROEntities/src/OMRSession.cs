/*
 * Describes a session a scanned sheet can refer to, bound from one data row with its IDs, number,
 * name, start and end and a statutory value. Every value can be read and written through a typed
 * property or through its attribute object, which share the same storage. Attributes returns the
 * four described fields, leaving event instance, end time and statutory out.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A session that can be read from a scanned sheet.
	/// </summary>
	public class OMRSession: EntityDataSetMapper.IGetAttributes
	{
		private IntegerAttribute sessionID;
		private IntegerAttribute eventInstanceID;
		private IntegerAttribute sessionNumber;
		private StringAttribute  session;
		private DateTimeAttribute eventStart;
		private DateTimeAttribute eventEnd;
		private StringAttribute statutory;

		public OMRSession(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			// Attributes are created empty and then filled from the row.
			this.sessionID = new IntegerAttribute(informationDomain);
			this.eventInstanceID = new IntegerAttribute(informationDomain);
			this.sessionNumber = new IntegerAttribute(informationDomain);
			this.session = new StringAttribute(informationDomain);
			this.eventStart = new DateTimeAttribute(informationDomain);
			this.eventEnd = new DateTimeAttribute(informationDomain);
			this.statutory = new StringAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "att_session_id", sessionID);
			SqlBinding.BindAttribute(row, "event_instance_id", eventInstanceID);
			SqlBinding.BindAttribute(row, "session_number", sessionNumber);
			SqlBinding.BindAttribute(row, "session", session);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
			SqlBinding.BindAttribute(row, "event_end", eventEnd);
			SqlBinding.BindAttribute(row, "statutory", statutory);

			// Descriptions are given only to the four attributes that Attributes returns.
			this.eventStart.Description = "Date";
			this.sessionNumber.Description = "Session Number";
			this.session.Description = "Session";
			
			this.sessionID.Description = "Session ID";


		}

		/// <summary>
		/// The setters write through to the same attribute objects the accessors return.
		/// </summary>
		public int SessionID
		{
			get { return this.sessionID.Value;}
			set { this.sessionID.Value = value;}
		}

		public IntegerAttribute SessionIDAttribute
		{
			get { return this.sessionID;}
		}

		public int EventInstanceID
		{
			get { return this.eventInstanceID.Value;}
			set { this.eventInstanceID.Value = value;}
		}

		public IntegerAttribute EventInstanceIDAttribute
		{
			get { return this.eventInstanceID;}
		}

		public int SessionNumber
		{
			get { return this.sessionNumber.Value; }
			set { this.sessionNumber.Value = value; }
		}

		public IntegerAttribute SessionNumberAttribute
		{
			get { return this.sessionNumber; }
		}

		public string Session
		{
			get { return this.session.Value; }
			set { this.session.Value = value; }
		}

        public StringAttribute SessionAttribute
        {
            get { return this.session; }
        }

		public DateTime EventStart
		{
			get { return this.eventStart.Value; }
			set { this.eventStart.Value = value; }
		}

		public DateTimeAttribute EventStartAttribute
		{
			get { return this.eventStart; }
		}

		public DateTime EventEnd
		{
			get { return this.eventEnd.Value; }
			set { this.eventEnd.Value = value; }
		}

		public DateTimeAttribute EventEndAttribute
		{
			get { return this.eventEnd; }
		}

		public string Statutory
		{
			get { return this.statutory.Value; }
			set { this.statutory.Value = value; }
		}

		public StringAttribute StatutoryAttribute
		{
			get { return this.statutory; }
		}

		/// <summary>
		/// A new array on each call: date, session number, session, then session ID.
		/// </summary>
		public AbstractAttribute[] Attributes()
		{
			return new AbstractAttribute[] {
				this.EventStartAttribute,
				this.SessionNumberAttribute,
				this.SessionAttribute,
				this.SessionIDAttribute
					};
		}
	}
}
