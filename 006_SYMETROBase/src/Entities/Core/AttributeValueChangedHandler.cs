namespace SYMETRO.Entities
{
	/// <summary>
	/// Raised by an attribute when its value changes.
	/// </summary>
	public delegate void AttributeValueChangedHandler(object sender, AttributeValueChangedEventArgs args);
}
