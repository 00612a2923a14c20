/*
 * Extends a mark analysis, which is built from the same row, with person id, subject code id, base
 * group id and code columns. A collection turns each table row into one entry. Plain properties
 * read and write the attribute values, and the Attribute properties expose the attribute objects.
 */
using System;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	using System.Collections;
	#endregion
	public class AttendeeSubjectMarkAnalysis : MarkAnalysis
	{
		private IntegerAttribute person_id;
		private IntegerAttribute subject_code_id;
		private IntegerAttribute base_group_id;
		private StringAttribute code;

		/// <summary>
		/// The base constructor receives the row before this null check runs, so a null row reaches
		/// the base first.
		/// </summary>
		public AttendeeSubjectMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Attributes are created before binding so the binder always has an object to write
			// into.
			person_id = new IntegerAttribute(1, informationDomain);
			subject_code_id = new IntegerAttribute(1, informationDomain);
			base_group_id = new IntegerAttribute(1, informationDomain);
			code = new StringAttribute(0, 30, informationDomain);

			SqlBinding.BindAttribute(row, "person_id", person_id);
			SqlBinding.BindAttribute(row, "subject_code_id", subject_code_id);
			SqlBinding.BindAttribute(row, "base_group_id", base_group_id);
			SqlBinding.BindAttribute(row, "code", code);
		}

		public int PersonID
		{
			get { return person_id.Value; }
			set { person_id.Value = value; }
		}

		public int BaseGroupID
		{
			get { return base_group_id.Value; }
			set { base_group_id.Value = value; }
		}

		public int SubjectID
		{
			get { return subject_code_id.Value; }
			set { subject_code_id.Value = value; }
		}

		/// <summary>
		/// Description reads and writes the bound code column, not a separate description field.
		/// </summary>
		public string Description
		{
			get { return code.Value; }
			set { code.Value = value; }
		}

		/// <summary>
		/// These return the attribute objects themselves, so changes made through them show in the
		/// plain properties.
		/// </summary>
		public IntegerAttribute PersonIDAttribute
		{
			get { return person_id; }
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return base_group_id; }
		}

		public IntegerAttribute SubjectIDAttribute
		{
			get { return subject_code_id; }
		}

		public StringAttribute DescriptionAttribute
		{
			get { return code; }
		}
	}

	public class AttendeeSubjectMarkAnalysiss : CollectionBase
	{

		public AttendeeSubjectMarkAnalysiss()
		{
		}
		/// <summary>
		/// Appends one entry per row, keeping earlier entries, and a null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				AttendeeSubjectMarkAnalysis attendeeSubjectMarkAnalysis = new AttendeeSubjectMarkAnalysis(row, informationDomain);
				InnerList.Add(attendeeSubjectMarkAnalysis);
			}
		}

		/// <summary>
		/// Casts the stored object back on read, and an index out of range throws as ArrayList
		/// does.
		/// </summary>
		public AttendeeSubjectMarkAnalysis this[int index] 
		{
			get {return (AttendeeSubjectMarkAnalysis)InnerList[index];}
		}
	}
}
