/*
 * Turns rows with person_id, agency_name and agency_telephone columns into AttendeeAgencyDetail
 * objects and collects them in a CollectionBase list. Populate builds one detail per row, in table
 * order. Each detail first creates its three attributes and then binds them to those columns, and
 * its properties read and write the attribute Values.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class AttendeeAgencyDetail
	{       
		private IntegerAttribute m_PersonId;
		private StringAttribute m_AgencyName;
		private StringAttribute m_AgencyTelephone;

		public int PersonID
		{
			get
			{
				return m_PersonId.Value;
			}
			set
			{
				m_PersonId.Value = value;
			}
		}
		public string AgencyName
		{
			get
			{
				return m_AgencyName.Value;
			}
			set
			{
				m_AgencyName.Value = value;
			}
		}
		public string AgencyTelephone
		{
			get
			{
				return m_AgencyTelephone.Value;
			}
			set
			{
				m_AgencyTelephone.Value = value;
			}
		}
		public IntegerAttribute PersonIDAttribute
		{
			get
			{
				return m_PersonId;
			}
		}
		public StringAttribute AgencyNameAttribute
		{
			get
			{
				return m_AgencyName;
			}
		}
		public StringAttribute AgencyTelephoneAttribute
		{
			get
			{
				return m_AgencyTelephone;
			}
		}     

		/// <summary>
		/// A null row returns before createAttributes runs, leaving all three attributes null, so
		/// any property on that instance would throw NullReferenceException.
		/// </summary>
		public AttendeeAgencyDetail(DataRow row, InformationDomainEnum informationDomain)
		{
			if(row == null)
				return;
			
			createAttributes(informationDomain);
			
			SqlBinding.BindAttribute( row,"person_id",this.m_PersonId);
			SqlBinding.BindAttribute( row,"agency_name", this.m_AgencyName);
			SqlBinding.BindAttribute( row,"agency_telephone",this.m_AgencyTelephone);
			
		} 

		/// <summary>
		/// Must run before binding, because BindAttribute fills these objects; the name and
		/// telephone attributes are built with 0 and 50, and with 0 and 20.
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_PersonId = new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_AgencyName = new StringAttribute(0, 50, informationDomain);
			m_AgencyTelephone = new StringAttribute(0, 20, informationDomain);
		}
	}



	/// <summary>
	/// Summary description for AttendeeAgencyDetailsCollection.
	/// </summary>
	public class AttendeeAgencyDetailsCollection: CollectionBase
	{
		public AttendeeAgencyDetailsCollection()
		{
		
		}

		/// <summary>
		/// Adds straight to InnerList, so repeated calls append to the existing items and duplicate
		/// rows are kept.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			
			foreach ( DataRow row in data.Rows)
			{
				AttendeeAgencyDetail attendeeAgencyDetail = new AttendeeAgencyDetail(row,informationDomain);
				InnerList.Add(attendeeAgencyDetail);
			}
		}
	}
}
