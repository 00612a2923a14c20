/*
 * Adds a base group id to a mark summary built from the same row, and a collection turns each
 * table row into one entry.
 */
using System;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	using System.Collections;
	#endregion
	public class AttendeeSubjectsCode : MarkSummary
	{
		private IntegerAttribute base_group_id;

		/// <summary>
		/// The base constructor gets the row before this null check runs.
		/// </summary>
		public AttendeeSubjectsCode(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			base_group_id = new IntegerAttribute(1, informationDomain);
			SqlBinding.BindAttribute(row, "base_group_id", base_group_id);
		}

		public int BaseGroupID
		{
			get { return base_group_id.Value; }
			set { base_group_id.Value = value; }
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return base_group_id; }
		}
	}

	public class AttendeeSubjectsCodes : CollectionBase
	{

		public AttendeeSubjectsCodes()
		{
		}

		/// <summary>
		/// Appends one entry per row without clearing earlier ones, and a null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				AttendeeSubjectsCode attendeeSubjectsCode = new AttendeeSubjectsCode(row, informationDomain);
				InnerList.Add(attendeeSubjectsCode);
			}
		}

		public AttendeeSubjectsCode this[int index] 
		{
			get {return (AttendeeSubjectsCode)InnerList[index];}
		}
	}
}
