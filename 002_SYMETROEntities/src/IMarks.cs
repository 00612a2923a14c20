using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// This interface is used by grid attending to display marks collections on a grid
	/// </summary>
	public interface IMarks : ICollection
	{
		/// <summary>
		/// Read-only index: marks cannot be replaced through this interface.
		/// </summary>
		MarkBase this [int index] {get;}
		int IndexOf(MarkBase mark);
	}
}
