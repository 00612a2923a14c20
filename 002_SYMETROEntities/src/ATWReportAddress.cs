/*
 * Holds a postal address as nine StringAttribute fields bound from the matching columns of a data
 * row. Each value property reads and writes the Value of its attribute, and the attribute
 * properties hand out the same objects, so a change made through either is seen by the other. The
 * attributes are created only when the constructor gets a row. With a null row every field stays
 * null and any property access throws NullReferenceException.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWReportAddress.
	/// </summary>
	public class ATWReportAddress
	{
		StringAttribute m_HouseNumber;
		StringAttribute m_HouseName;
		StringAttribute m_Apartment;
		StringAttribute m_StreetDescription;
		StringAttribute m_District;
		StringAttribute m_Town;
		StringAttribute m_PostCode;
		StringAttribute m_Country;
		StringAttribute m_County;

        #region Properties

        /// <summary>
        /// Getters and setters pass straight through to the attribute's Value, so this type keeps
        /// no separate copy of any address part.
        /// </summary>
        public string HouseNumber
        {
            get { return m_HouseNumber.Value; }
            set { m_HouseNumber.Value = value; }
        }

        public string HouseName
        {
            get { return m_HouseName.Value; }
            set { m_HouseName.Value = value; }
        }

        public string Apartment
        {
            get { return m_Apartment.Value; }
            set { m_Apartment.Value = value; }
        }

        public string StreetDescription
        {
            get { return m_StreetDescription.Value; }
            set { m_StreetDescription.Value = value; }
        }

        public string District
        {
            get { return m_District.Value; }
            set { m_District.Value = value; }
        }

        public string Town
        {
            get { return m_Town.Value; }
            set { m_Town.Value = value; }
        }

        public string PostCode
        {
            get { return m_PostCode.Value; }
            set { m_PostCode.Value = value; }
        }

        public string Country
        {
            get { return m_Country.Value; }
            set { m_Country.Value = value; }
        }

        public string County
        {
            get { return m_County.Value; }
            set { m_County.Value = value; }
        }

        #endregion

        #region Attribute Properties

        /// <summary>
        /// These return the same objects the value properties use, by reference, so changes made
        /// through an attribute show up in the plain property.
        /// </summary>
        public StringAttribute HouseNumberAttribute
        {
            get { return m_HouseNumber; }
        }

        public StringAttribute HouseNameAttribute
        {
            get { return m_HouseName; }
        }

        public StringAttribute ApartmentAttribute
        {
            get { return m_Apartment; }
        }

        public StringAttribute StreetDescriptionAttribute
        {
            get { return m_StreetDescription; }
        }

        public StringAttribute DistrictAttribute
        {
            get { return m_District; }
        }

        public StringAttribute TownAttribute
        {
            get { return m_Town; }
        }

        public StringAttribute CountryAttribute
        {
            get { return m_Country; }
        }

        public StringAttribute CountyAttribute
        {
            get { return m_County; }
        }

        #endregion

        public ATWReportAddress(DataRow row, InformationDomainEnum informationDomain)
        {
            // A null row is not rejected: nothing is created and the fields stay null.
            if (row != null)
            {
                // Creation has to come first, since the binding calls below write into these
                // attribute objects.
                createAttributes(informationDomain);

                SqlBinding.BindAttribute(row, "house_number", m_HouseNumber);
                SqlBinding.BindAttribute(row, "house_name", m_HouseName);
                SqlBinding.BindAttribute(row, "apartment", m_Apartment);
                SqlBinding.BindAttribute(row, "street_description", m_StreetDescription);
                SqlBinding.BindAttribute(row, "district", m_District);
                SqlBinding.BindAttribute(row, "town", m_Town);
                SqlBinding.BindAttribute(row, "postcode", m_PostCode);
                SqlBinding.BindAttribute(row, "country", m_Country);
                SqlBinding.BindAttribute(row, "county", m_County);
            }
        }

        private void createAttributes(InformationDomainEnum informationDomain)
        {
            // All parts share the same constructor arguments apart from the postcode, whose second
            // argument is 8 in place of 40.
            m_HouseNumber = new StringAttribute(0, 40, informationDomain);
            m_HouseName = new StringAttribute(0, 40, informationDomain);
            m_Apartment = new StringAttribute(0, 40, informationDomain);
            m_StreetDescription = new StringAttribute(0, 40, informationDomain);
            m_District = new StringAttribute(0, 40, informationDomain);
            m_Town = new StringAttribute(0, 40, informationDomain);
            m_PostCode = new StringAttribute(0, 8, informationDomain);
            m_Country = new StringAttribute(0, 40, informationDomain);
            m_County = new StringAttribute(0, 40, informationDomain);
        }
	}
}
