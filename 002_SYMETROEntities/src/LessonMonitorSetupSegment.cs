/*
 * Holds one lesson monitor segment: an ID, a description, and a minimum and maximum period. The
 * constructor creates each in the STARS domain and binds it from the row's matching column.
 */
using System.Data;

namespace SYMETRO.Entities 
{
	/// <summary>
	/// Summary description for LessonMonitorSetupSegment.
	/// </summary>
	public class LessonMonitorSetupSegment
	{
		private IntegerAttribute segmentId;

		/// <summary>
		/// This value is exposed only through ToString.
		/// </summary>
		private StringAttribute description;

		private IntegerAttribute minPeriod;

		private IntegerAttribute maxPeriod;
	
		public LessonMonitorSetupSegment( DataRow row )
		{
			this.segmentId = new IntegerAttribute(InformationDomainEnum.STARS);
			this.description = new StringAttribute(InformationDomainEnum.STARS);
			this.minPeriod = new IntegerAttribute(InformationDomainEnum.STARS);
			this.maxPeriod = new IntegerAttribute(InformationDomainEnum.STARS);
	
			SqlBinding.BindAttribute( row, "segmentId", this.segmentId );
			SqlBinding.BindAttribute( row, "description", this.description );
			SqlBinding.BindAttribute( row, "minPeriod", this.minPeriod );
			SqlBinding.BindAttribute( row, "maxPeriod", this.maxPeriod );

		}

		public int SegmentID
		{
			get
			{
				return this.segmentId.Value;
			}
		}

		
 
		public int MinPeriod
		{
			get
			{
				return this.minPeriod.Value;
			}
		}

		public int MaxPeriod
		{
			get
			{
				return this.maxPeriod.Value;
			}
		}

		/// <summary>
		/// Returns the description, so the segment shows as its description wherever it is
		/// converted to a string.
		/// </summary>
		public override string ToString() 
		{
			return description.Value;
		}
	}
}
