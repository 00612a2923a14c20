/*
 * Holds one alert pair, a number of unauthorised absence days and a number of weeks, as integer
 * attributes marked read-only. It can be filled from a DataRow whose columns are looked up by name
 * in the table's column collection.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	
	/// <summary>
	/// Unauthorised Absence Alert Entity
	/// </summary>
	public class UnauthorisedAbsenceAlert
	{
		private IntegerAttribute noofunauthdays = new IntegerAttribute(0,999,default(InformationDomainEnum));
		public int NoOfUnAuthDays 
		{
			get{return noofunauthdays.Value;}
			set{noofunauthdays.Value = value;}
		}
		
		private IntegerAttribute noofweeks = new IntegerAttribute(0,52,default(InformationDomainEnum));
		public int NoOfWeeks
		{
			get{ return noofweeks.Value;}
			set{noofweeks.Value = value;}
		}

		public IntegerAttribute NoOfUnAuthdaysAttribute
		{
			get{return noofunauthdays;}
		}
		public IntegerAttribute NoOfWeeksAttribute
		{
			get{return noofweeks;}
		}

		/// <summary>
		/// The row constructor chains to this one, so the attributes are flagged read-only and
		/// labelled before any binding.
		/// </summary>
		public UnauthorisedAbsenceAlert()
		{

			InitialiseAttributes();
		}	
		
		public void InitialiseAttributes()
		{
			this.noofunauthdays.ReadOnly = true;
			this.noofweeks.ReadOnly = true;

			setAttributeDescriptions();
		}


		/// <summary>
		/// Attribute descriptions should be for non debug.
		/// </summary>
		private void setAttributeDescriptions()
		{
			this.noofunauthdays.Description = "no of unauth abs";
			this.noofweeks.Description = "no of weeks";
		}


		public UnauthorisedAbsenceAlert(DataRow dataRow, DataColumnCollection dataColumn):this()
		{  
			Populate(dataRow, dataColumn);
		}

		public void Populate(DataRow dataRow, DataColumnCollection dataColumn)
		{
			// The DataColumnCollection indexer returns null for a name it lacks instead of
			// throwing, so a table without these columns passes null on to BindAttribute.
			SqlBinding.BindAttribute(dataRow,  dataColumn["No_of_Unauthorised_absences"],this.noofunauthdays);
			SqlBinding.BindAttribute(dataRow,  dataColumn["No_of_Weeks"],this.noofweeks);
		}

		/// <summary>
		/// Builds a new array on each call, with days first and weeks second.
		/// </summary>
		public AbstractAttribute[] Attributes()
		{
			return new AbstractAttribute[] {noofunauthdays, noofweeks};
		}
	}//class
}
