using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Object wich implement this and the containing grid will always "blue out"
	/// the object state attributes.
	/// The idea is that often cells will exist in a greyed out state because there
	/// is no data in the background that could be editted (between retentions etc).
	/// These 'blue' cells represent data in the database that we could change 
	/// if we wanted but for some reason are unchanged eg pupil leaves between events.
	/// </summary>
	public interface IGridAttributes
	{
		/// <summary>
		/// All attributes of the object.
		/// </summary>
		AbstractAttribute[] Attributes{get;}
		/// <summary>
		/// Cell ID which is visible but can not be changed.
		/// </summary>
		IntegerAttribute IDAttribute{get;}
		/// <summary>
		/// Attributes that we can toggle visibility of.
		/// </summary>
		AbstractAttribute[] CanChangeVisibilityAttributes{get;}
	}
}
