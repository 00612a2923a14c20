/*
 * Extends the basic home-school record with a contact telephone number and e-mail address taken
 * from the same data row. The base class binds the common fields first. Each extra value is then
 * wrapped in a string attribute of the caller's information domain and bound from its column.
 */
using System;
using System.Data;

using SYMETRO.Entities;

namespace SYMETRO.Entities 
{
	/// <summary>
	/// Home school details with contact telephone and e-mail.
	/// </summary>
	public class ATWHomeSchool : HomeSchoolBasic 
	{
        private StringAttribute telephone;
        private StringAttribute email;
        
        public ATWHomeSchool(DataRow row, InformationDomainEnum informationDomain )
			: base(row)
		{
			// This check runs only after the row has already been passed to the base constructor.
			if(row == null) 
			{
				throw new ArgumentNullException(  "row"  );
			}

			telephone = new StringAttribute( informationDomain );
			email = new StringAttribute( informationDomain );

			SqlBinding.BindAttribute( row, "telephone_no", telephone );
			SqlBinding.BindAttribute( row, "email_address", email );
		}

		public StringAttribute TelephoneAttribute
		{
			get
			{
				return telephone;
			}
		}


		public StringAttribute emailAttribute
		{
			get
			{
				return email;
			}
		}

        public string Telephone
        {
            get{ return telephone.Value; }
        }


        public string Email
        {
            get { return email.Value; }
        }
	}
}
