using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Delegate callback for anything interested in mark changes
	/// </summary>
	public delegate void MarkChangedCallBack(MarkBase mark);
}
