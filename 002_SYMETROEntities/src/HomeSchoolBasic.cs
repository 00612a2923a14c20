/*
 * Holds one row of the school's basic details as read-only text: the constructor binds six columns
 * into StringAttribute fields, all tagged with the Establishment information domain, and each
 * property hands back its field's Value.
 */
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The basic details of the school: name, numbers, phase and head teacher.
	/// </summary>
	public class HomeSchoolBasic
	{
		/// <summary>
		/// These fields are set only by the bindings in the constructor, since the class has no
		/// setters or other methods that change them.
		/// </summary>
		private StringAttribute schoolName = new StringAttribute(InformationDomainEnum.Establishment);
		private StringAttribute schoolNumber = new StringAttribute(InformationDomainEnum.Establishment);
		private StringAttribute dcsfNumber = new StringAttribute(InformationDomainEnum.Establishment);
		private StringAttribute schoolPhase = new StringAttribute(InformationDomainEnum.Establishment);
		private StringAttribute headTitle = new StringAttribute(InformationDomainEnum.Establishment);
		private StringAttribute headTeacher = new StringAttribute(InformationDomainEnum.Establishment);

		/// <summary>
		/// Reads the columns school_name, school_number, dcsf_number, school_phase, head_title and
		/// head_teacher.
		/// </summary>
		public HomeSchoolBasic(DataRow row)
		{
			SqlBinding.BindAttribute(row, "school_name", schoolName);
			SqlBinding.BindAttribute(row, "school_number", schoolNumber);
			SqlBinding.BindAttribute(row, "dcsf_number", dcsfNumber);
			SqlBinding.BindAttribute(row, "school_phase", schoolPhase);
			SqlBinding.BindAttribute(row, "head_title", headTitle);
			SqlBinding.BindAttribute(row, "head_teacher", headTeacher);
		}

		/// <summary>
		/// Each property gives out only the attribute's Value, not the attribute itself, so callers
		/// cannot change what was bound.
		/// </summary>
		public string SchoolName
		{
			get { return schoolName.Value; }
		}

		public string SchoolNumber
		{
			get { return schoolNumber.Value; }
		}

		public string DCSFNumber
		{
			get { return dcsfNumber.Value; }
		}

		public string SchoolPhase
		{
			get { return schoolPhase.Value; }
		}

		public string HeadTitle
		{
			get { return headTitle.Value; }
		}

		public string HeadTeacher
		{
			get { return headTeacher.Value; }
		}
	}
}
