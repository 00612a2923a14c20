using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A person summary with the date of birth.
	/// </summary>
	public class Person : PersonSummary
	{
		protected DateAttribute dateOfBirth = new DateAttribute(InformationDomainEnum.Person);

		public DateAttribute DateOfBirthAttribute
		{
			get { return dateOfBirth; }
		}

		/// <summary>
		/// Binds the person summary columns and DOB.
		/// </summary>
		protected override void doPopulate(DataRow basicRow)
		{
			base.doPopulate(basicRow);
			SqlBinding.BindAttribute(basicRow, "DOB", dateOfBirth);
		}
	}
}
