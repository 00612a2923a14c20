using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A particular period where a particular person does not require to attend.
	/// </summary>
	/// <remarks>
	/// Person is not reqd to attend that particular period. 
	/// Person can be any Staff group member.
	/// </remarks>
	public class PeriodsNotReqdToAttend
	{
		#region Fields
		private IntegerAttribute personId;
		private IntegerAttribute eventInstanceId;
		private DateTimeAttribute eventStart;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a PeriodsNotReqdToAttend from a System.Data.DataRow containing the person data.
		/// </summary>
		/// <param name="row"> A System.Data.DataRow containing the person data</param>
		public PeriodsNotReqdToAttend(DataRow row, InformationDomainEnum informationDomain)
		{
			// Checked before the attributes are created, so a null row throws
			// ArgumentNullException and no object is built.
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			personId=new IntegerAttribute(informationDomain);
			eventInstanceId = new IntegerAttribute(informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			// Column names must match the result set exactly. The properties below have no
			// setters, but the attributes they return can still be changed.
			SqlBinding.BindAttribute(row, "person_id", personId);
			SqlBinding.BindAttribute(row, "event_instance_id", eventInstanceId);
			SqlBinding.BindAttribute(row, "event_start", eventStart);
		}
		#endregion

		#region Properties
		public IntegerAttribute PersonID { get { return personId; } }
		public IntegerAttribute EventInstanceID { get { return eventInstanceId; } }
		public DateTimeAttribute EventStart { get { return eventStart; } }

		#endregion

	}

} // end namespace
