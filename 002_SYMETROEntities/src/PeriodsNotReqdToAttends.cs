using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of particular periods where particular persons dont require to attend.
	/// </summary>
	/// <remarks>
	/// Person is not reqd to attend the period. Person can be any Staff group member.
	/// </remarks>
	public class PeriodsNotReqdToAttends : System.Collections.ReadOnlyCollectionBase
	{
		#region Fields
		private InformationDomainEnum informationDomain;
		#endregion

		#region Constructors
		// Default Constructor
		public PeriodsNotReqdToAttends(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Converts a DataTable into a collection of PeriodsNotReqdToAttend
		/// </summary>
		/// <param name="data">A System.data.DataTable containing the person data.</param>
		public void Populate(DataTable data)
		{
			// Check valid value passed in
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			foreach(DataRow row in data.Rows)
			{
				base.InnerList.Add(new PeriodsNotReqdToAttend(row, informationDomain));
			}
		}

		/// <summary>
		/// Accesses the PeriodsNotReqdToAttend at a given index.
		/// </summary>
		/// <param name="index">The index of the PeriodsNotReqdToAttend to access.</param>
		/// <returns>The PeriodsNotReqdToAttend at the specified index.</returns>
		public new PeriodsNotReqdToAttend this[int index]
		{
			get { return (PeriodsNotReqdToAttend) base.InnerList[index];}
		}

		/// <summary>
		/// Returns the Required PeriodsNotReqdToAttend
		/// </summary>
		/// <param name="eventInstanceID"> Event Instance ID used for comparison</param>
		public PeriodsNotReqdToAttend FindPeriodEventInstanceID(int eventInstanceID)
		{
			PeriodsNotReqdToAttend period = null;
			// Matches on event instance only, whichever person the entry belongs to. The first
			// match wins, and null is returned if none matches.
			foreach(PeriodsNotReqdToAttend per in InnerList)
			{
				if( eventInstanceID == per.EventInstanceID.Value )
				{
					return per;
				}
			}
			return period;
		}

		/// <summary>
		/// Indexer - Accesses a collection of PeriodsNotReqdToAttend for a particular attendee 
		/// </summary>
		/// <param name="attendee">Reqd attendee</param>
		/// <returns>Returns a collection of PeriodsNotReqdToAttends for the Person</returns>
		public PeriodsNotReqdToAttends this [ATWAttendee attendee]
		{
			get
			{
				// Always created with the Shared domain, whatever domain this collection was built
				// with. It holds the same entry objects, not copies.
				PeriodsNotReqdToAttends periods = new PeriodsNotReqdToAttends(InformationDomainEnum.Shared);

				foreach( PeriodsNotReqdToAttend period in this.InnerList )
				{
					// Each entry's person ID is matched against the attendee's StudentIDAttribute.
					// With no matches the result is an empty collection, never null.
					if( period.PersonID.Value == attendee.StudentIDAttribute.Value )
					{
						periods.Add( period );
					}
				}
				return periods;
			}
		}

		/// <summary>
		/// Adds an instance to the collection
		/// </summary>
		/// <param name="pnr">pnr to be added to the collection</param>
		public void Add(PeriodsNotReqdToAttend pnr)
		{
			InnerList.Add(pnr); 
		}

		/// <summary>
		/// Is a person exempted from a Lesson Mark
		/// </summary>
		/// <param name="lm">ATWLessonMark to be checked against.</param>
		/// <returns>true or false</returns>
		public bool IsExempted(ATWLessonMark lm)
		{ 
			// Returns false for an empty collection. The loop stops at the first entry whose
			// person and event instance both match.
			bool falg = false;
			// check if person is exempted or not

			foreach (PeriodsNotReqdToAttend per in InnerList)
			{
				if (lm.PersonIDAttribute==per.PersonID && lm.EventInstanceIDAttribute == per.EventInstanceID)
				{
					falg = true; // person is exempted
					break;
				}
			}

			return falg;
		}
		#endregion
	}

} // end namespace
