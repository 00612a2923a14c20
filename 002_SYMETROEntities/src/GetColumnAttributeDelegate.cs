using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Delegate used for retrieving the column attribute
	/// </summary>
	public delegate IntegerAttribute GetColumnAttributeDelegate();
}
