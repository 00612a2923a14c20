/*
 * Extends GroupMarkAnalysis with a person_id bound from the same row, and gathers such analyses in
 * a CollectionBase list. Populate builds one analysis per row in table order.
 * FilterAnalysisbyGroupAndPerson scans that list and returns the first entry whose base group ID
 * and person ID both match, or null when none do.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for AttendeeGroupMarkAnalysis.
	/// </summary>
	public class AttendeeGroupMarkAnalysis: GroupMarkAnalysis
	{
		
		private IntegerAttribute person_id;

		public AttendeeGroupMarkAnalysis(DataRow row, InformationDomainEnum informationDomain): base (row, informationDomain)
		{	
			// Checks for error conditions and throws exception if they occur
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			// Runs after the base constructor has processed the row; person_id is built with 1 and
			// the domain.
			person_id = new IntegerAttribute( 1, informationDomain );

			// Binds the data to this object
			SqlBinding.BindAttribute( row, "person_id", person_id);
		}

		public IntegerAttribute PersonIDAttribute
		{
			get
			{
				return person_id;
		}
		}

		public int PersonID
		{
			get 
			{
				return person_id.Value;
			}
			set 
			{
				person_id.Value = value;
			}
		}


		
	}
	
	public class AttendeeGroupMarkAnalysiss: CollectionBase		
	{
		
		public AttendeeGroupMarkAnalysiss()
		{			
		}

		
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach ( DataRow row in data.Rows)
			{
				AttendeeGroupMarkAnalysis analysis = new AttendeeGroupMarkAnalysis(row,informationDomain);
				InnerList.Add(analysis);
			}
		}

		/// <summary>
		/// Linear scan in insertion order, so with duplicate group and person pairs only the first
		/// is returned; BaseGroupID comes from GroupMarkAnalysis.
		/// </summary>
		public AttendeeGroupMarkAnalysis FilterAnalysisbyGroupAndPerson(int baseGroupID, int personID)
		{
			foreach ( AttendeeGroupMarkAnalysis analysis in this)
			{
				if(analysis.BaseGroupID == baseGroupID && analysis.PersonID == personID)
				{
					return analysis;
				}
			}
			return null;
		}

		/// <summary>
		/// int indexer property
		/// </summary>
		/// <returns> AttendeeGroupMarkAnalysis </returns>
		public AttendeeGroupMarkAnalysis this[int index]
		{
			get
			{
				return (AttendeeGroupMarkAnalysis)InnerList[index];
			}
		}
	}
}
