/*
 * Builds SessionMissingMarkAnalysisDetail entries from table rows and returns them by position.
 */
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class SessionMissingMarkAnalysisDetailCollection : CollectionBase
	{
		public SessionMissingMarkAnalysisDetailCollection ()
		{
		}
		public void Populate ( DataTable data, InformationDomainEnum informationDomain )
		{
			// Unlike the other Populate methods, this one ignores a null table and leaves the
			// collection unchanged instead of throwing.
			if(data != null)
			{
				foreach( DataRow row in data.Rows )
				{
					SessionMissingMarkAnalysisDetail detail = new SessionMissingMarkAnalysisDetail (row, informationDomain);
					InnerList.Add ( detail );
				}
			}
		}
		new public SessionMissingMarkAnalysisDetail this [ int index ]
		{
			get { return ( SessionMissingMarkAnalysisDetail ) InnerList[ index ]; }
		}
	}
}
