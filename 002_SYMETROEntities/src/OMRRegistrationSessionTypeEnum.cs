namespace SYMETRO.Entities
{
	/// <summary>
	/// OMR RegistrationSessionType
	/// </summary>
	public enum OMRRegistrationSessionTypeEnum
	{ 
		/// <summary>
		/// type: Standard
		/// </summary>
		Standard,

		/// <summary>
		/// type: Additional
		/// </summary>
		Additional,
		AdditionalSession = Additional
	}
}
