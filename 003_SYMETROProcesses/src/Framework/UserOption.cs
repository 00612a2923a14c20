using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The performance options of the signed-in user: whether exams are offered and whether the
	/// user views them.
	/// </summary>
	public class UserOption
	{
		private BoolAttribute viewExams = new BoolAttribute(InformationDomainEnum.Unknown);
		private BoolAttribute examsAvailable = new BoolAttribute(InformationDomainEnum.Unknown);

		public UserOption()
		{
		}

		/// <summary>
		/// Reads the columns view_exams and exams_available.
		/// </summary>
		public UserOption(DataRow row)
		{
			SqlBinding.BindAttribute(row, "view_exams", viewExams);
			SqlBinding.BindAttribute(row, "exams_available", examsAvailable);
		}

		public BoolAttribute ViewExams
		{
			get { return viewExams; }
		}

		public BoolAttribute ExamsAvailable
		{
			get { return examsAvailable; }
		}
	}
}
