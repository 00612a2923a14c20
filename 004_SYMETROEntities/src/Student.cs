using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A pupil: a person with registration group, year group, house, admission number and photo.
	/// </summary>
	public class Student : Person
	{
		protected StringAttribute regGroup = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute yearGroup = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute house = new StringAttribute(InformationDomainEnum.Person);
		protected StringAttribute admissionNumber = new StringAttribute(InformationDomainEnum.Person);
		protected ObjectAttribute photo = new ObjectAttribute(InformationDomainEnum.Person);

		public StringAttribute RegGroupAttribute
		{
			get { return regGroup; }
		}

		public StringAttribute YearGroupAttribute
		{
			get { return yearGroup; }
		}

		public StringAttribute HouseAttribute
		{
			get { return house; }
		}

		public StringAttribute AdmissionNumberAttribute
		{
			get { return admissionNumber; }
		}

		public ObjectAttribute PhotoAttribute
		{
			get { return photo; }
		}

		/// <summary>
		/// Binds the person columns and RegGroup, Year, House, Latest_AdNo and Photo.
		/// </summary>
		protected override void doPopulate(DataRow basicRow)
		{
			base.doPopulate(basicRow);
			SqlBinding.BindAttribute(basicRow, "RegGroup", regGroup);
			SqlBinding.BindAttribute(basicRow, "Year", yearGroup);
			SqlBinding.BindAttribute(basicRow, "House", house);
			SqlBinding.BindAttribute(basicRow, "Latest_AdNo", admissionNumber);
			SqlBinding.BindAttribute(basicRow, "Photo", photo);
		}
	}
}
