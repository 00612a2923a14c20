using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Passed with AttributeValueChanged; the sender is the attribute whose value changed.
	/// </summary>
	public class AttributeValueChangedEventArgs : EventArgs
	{
	}
}
