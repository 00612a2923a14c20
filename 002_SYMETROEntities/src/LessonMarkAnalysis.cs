using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Adds class description, teacher, subject and base group columns to the per-person analysis
	/// built by PersonMarkAnalysis.
	/// </summary>
	public class LessonMarkAnalysis : PersonMarkAnalysis
	{
		#region Constructors
		/// <summary>
		///		Constructor
		/// </summary>
		public LessonMarkAnalysis(DataRow row, InformationDomainEnum informationDomain)
			:base(row, informationDomain)
		{
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}

			// These attributes always use InformationDomainEnum.Lesson. The informationDomain
			// argument only reaches the base constructor.
			teacher_name = new StringAttribute(0, 30, InformationDomainEnum.Lesson);
			class_description = new StringAttribute(0, 32, InformationDomainEnum.Lesson);
			subject = new StringAttribute(0, 30, InformationDomainEnum.Lesson);
			base_group_id = new IntegerAttribute(1, InformationDomainEnum.Lesson);

			// bind the attributes to the data row
			SqlBinding.BindAttribute(row, "class_description", class_description);
			// The row must carry class_description, teacher_name, subject and base_group_id
			// columns, bound in addition to the columns the base reads.
			SqlBinding.BindAttribute(row, "teacher_name", teacher_name);
			SqlBinding.BindAttribute(row, "subject", subject);
			SqlBinding.BindAttribute(row, "base_group_id", base_group_id);
		}
		#endregion

		#region Attributes

		private StringAttribute teacher_name;
		/// <summary>
		/// Gets the Attribute that stores the teacher name.
		/// </summary>
		public StringAttribute TeacherNameAttribute
		{
			get{ return this.teacher_name; }
		}

		private StringAttribute class_description;
		/// <summary>
		/// Gets the Attribute that stores the class description.
		/// </summary>
		public StringAttribute ClassDescriptionAttribute
		{
			get{ return this.class_description; }
		}

		private StringAttribute subject;
		/// <summary>
		/// Gets the Attribute that stores the subject.
		/// </summary>
		public StringAttribute SubjectAttribute
		{
			get{ return this.subject; }
		}

		private IntegerAttribute base_group_id;
		/// <summary>
		/// Gets the Attribute that stores the base group id.
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get{ return this.base_group_id; }
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the teacher name.
		/// </summary>
		public string TeacherName
		{
			// Unlike the other getters this calls ToString on the value, so it needs a non-null
			// teacher name.
			get{ return this.teacher_name.Value.ToString(); }
		}

		/// <summary>
		/// Gets the class description.
		/// </summary>
		public string ClassDescription
		{
			get{ return this.class_description.Value; }
		}

		/// <summary>
		/// Gets the subject.
		/// </summary>
		public string Subject
		{
			get{ return this.subject.Value; }
		}

		/// <summary>
		/// Gets the base group id.
		/// </summary>
		public int BaseGroupID
		{
			get{ return this.base_group_id.Value; }
		}


		#endregion
	}
}
