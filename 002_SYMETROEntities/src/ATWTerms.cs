/*
 * Models academic terms with their possible-session counts and totals those counts for attendance
 * thresholds. ATWTerm binds a term ID and a possible-sessions count from a data row, and ATWTerms
 * holds the terms built from a table. Each totalling method sums PossibleSessions over one of
 * three sets: the terms with an ID below 6, all terms, or a list the caller supplies. It then
 * takes a percentage of that sum, 20 unless given, and rounds it to a whole number of sessions.
 */
using System;
using System.Data;
using System.Collections;

using SYMETRO.Entities;

namespace SYMETRO.Entities 
{
	public class ATWTerm : EventInstance
	{
		private IntegerAttribute termId;
		private DoubleAttribute possibleSessions;

		/// <summary>
		/// The attributes are created in the STARS domain before binding, because BindAttribute
		/// writes into these attribute objects and they must already exist.
		/// </summary>
		public ATWTerm( DataRow row ) : base( row )
		{
			createAttributes( InformationDomainEnum.STARS );
			
			SqlBinding.BindAttribute( row, "term_id", termId );
			SqlBinding.BindAttribute( row, "possible_sessions", possibleSessions );
		}
		public ATWTerm( InformationDomainEnum informationDomain )
		{
			createAttributes( informationDomain );
		}

		private void createAttributes( InformationDomainEnum informationDomain )
		{
			termId = new IntegerAttribute( informationDomain );
			possibleSessions = new DoubleAttribute( informationDomain );
			attributes  = new AttributesCollection( this );
		}
		
		public IntegerAttribute TermIdAttribute
		{
			get
			{
				return termId;
			}
		}
		
		public DoubleAttribute PossibleSessionsAttribute
		{
			get
			{
				return possibleSessions;
			}
		}

		public int TermId
		{
			get
			{
				return this.termId.Value;
			}
			set
			{
				this.termId.Value = value;
			}
		}

		
		public double PossibleSessions
		{
			get
			{
				return this.possibleSessions.Value;
			}
			set
			{
				this.possibleSessions.Value = value;
			}
		}

		/// <summary>
		/// Uses the same backing attribute as TermId, so setting either one changes both.
		/// </summary>
		public int ID
		{
			get
			{
				return this.termId.Value;
			}
			set
			{
				this.termId.Value = value;
			}
		}
	}

	public class ATWTerms : System.Collections.CollectionBase 
	{
		private InformationDomainEnum informationDomain;
	
		public ATWTerms(InformationDomainEnum informationDomain)
		{
			this.informationDomain =informationDomain;
		}
	
		public void Populate( DataTable data ) 
		{
			if( data == null ) 
			{
				throw new ArgumentNullException(  "data"  );
			}

			foreach( DataRow row in data.Rows ) 
			{
				// Each row becomes a term in the STARS domain through the row constructor.
				base.InnerList.Add(  new  ATWTerm( row )  );
			}
		}

		public void Add(  ATWTerm item  ) 
		{
			base.InnerList.Add(  item  );
		}

		public ATWTerm this[ int index ] 
		{
			get{ return (  ATWTerm)base.InnerList[ index ];  }
		}

		public int GetPossibleSessionsForFirstFiveTerms()
		{
			return this.GetPossibleSessionsForFirstFiveTerms( 20 );
		}
		/// <summary>
		/// Example: terms with 100, 120 and 110 possible sessions at the default 20 percent give
		/// 330 × 0.2 = 66. A product of 62.5 would become 63, because midpoint values round away
		/// from zero.
		/// </summary>
		public int GetPossibleSessionsForFirstFiveTerms(double percentage)
		{
			double totalSessions = 0;

			foreach( ATWTerm instance in base.InnerList )
			{
				// Only terms whose TermId is below 6 are counted; an empty collection returns 0.
				if( instance.TermId < 6 ) 
				{
					totalSessions += instance.PossibleSessions;
				}
			}

			return((int)Math.Round((totalSessions * (percentage / 100.0)), MidpointRounding.AwayFromZero));
		}
		public int GetPossibleSessionsForAllTerms()
		{
			return this.GetPossibleSessionsForAllTerms( 20 );
		}
		public int GetPossibleSessionsForAllTerms(double percentage)
		{
			double totalSessions = 0;

			foreach( ATWTerm instance in base.InnerList )
			{
				totalSessions += instance.PossibleSessions;
			}

			return((int)Math.Round((totalSessions * (percentage / 100.0)), MidpointRounding.AwayFromZero));
		}

		public int GetPossibleSessionForSpecificTerms( System.Collections.Generic.List<ATWTerm> terms )
		{
			return this.GetPossibleSessionForSpecificTerms( terms, 20 );
		}
		/// <summary>
		/// terms is iterated directly, so a null list throws; the terms need not belong to this
		/// collection.
		/// </summary>
		public int GetPossibleSessionForSpecificTerms( System.Collections.Generic.List<ATWTerm> terms ,double percentage)
		{
			double totalSessions = 0;

			foreach( ATWTerm instance in terms )
			{
				totalSessions += instance.PossibleSessions;
			}

			return((int)Math.Round((totalSessions * (percentage / 100.0)), MidpointRounding.AwayFromZero));
		}

		/// <summary>
		/// Linear search that returns the first term with this ID, or null when none matches.
		/// </summary>
		public ATWTerm GetTermByID( int termID )
		{
			foreach( ATWTerm instance in base.InnerList )
			{
				if( instance.TermId == termID )
				{
					return instance;
				}
			}
			return null;
		}
	}
}
