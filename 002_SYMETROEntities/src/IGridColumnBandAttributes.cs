namespace SYMETRO.Entities
{
	/// <summary>
	/// There will often be more than one colum identical 
	/// in terms of ColumnData (because columns may exist for the same date/period) so
	/// use this to abstrac attributes that will become headers when the columns are banded together
	/// </summary>
	public interface IGridColumnBandAttributes : IGridAttributes
	{
		/// <summary>
		/// Grid header will show this
		/// </summary>
		StringAttribute BandingAttribute{get;}
	}
}
