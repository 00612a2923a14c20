/*
 * Holds a student's letters as a list attribute. Populate turns each row of a data table into a
 * letter, in the domain given to the constructor, and appends it to the list that createEmptyList
 * supplies as an ArrayList.
 */
using System;
using System.Data;
using System.Collections;
using SYMETRO.Entities;

namespace SYMETRO.Entities 
{
	/// <summary>
	/// Summary description for ATWStudentLetters.
	/// </summary>
	public class ATWStudentLetters : ListAttribute
	{
		private InformationDomainEnum informationDomain;	
			
		public ATWStudentLetters( InformationDomainEnum informationDomain ) : base( informationDomain )
		{
			this.informationDomain = informationDomain;			
		}

		public void Populate( DataTable data )
		{
			if( data == null )
			{
				throw new ArgumentNullException(  "data" );
			}

			foreach( DataRow row in data.Rows )
			{
				ATWStudentLetter letter = new ATWStudentLetter( row, informationDomain );
				base.Value.Add( letter );
			}
		}

		protected override IList createEmptyList()
		{
			return( new ArrayList() );
		}
	}
}
