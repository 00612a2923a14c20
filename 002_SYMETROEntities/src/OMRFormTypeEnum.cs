namespace SYMETRO.Entities
{
	/// <summary>
	/// OMR FormType Enumeration
	/// </summary>
	public enum  OMRFormTypeEnum
	{
		/// <summary>
		/// session type:RegOMR
		/// </summary>
		RegOMR,

		/// <summary>
		/// type: Reg OMR2
		/// </summary>
		RegOMR2,

		/// <summary>
		/// type: Absence OMR
		/// </summary>
		AbsOMR,

		/// <summary>
		/// type: Absence OMR 3
		/// </summary>
		AbsOMR3,

		/// <summary>
		/// type: absence OMR 5 
		/// </summary>
		AbsOMR5, 

		/// <summary>
		/// type: Absence OMR 6
		/// </summary>
		AbsOMR6,

		/// <summary>
		/// type: Absence OMR 7
		/// </summary>
		AbsOMR7,
		
		/// <summary>
		/// type: Less OMR
		/// </summary>
		LessOMR,
		DalsalioRegPrint,
		DalsalioAdvPrint,
		DalsalioRegNosSheetPrint,
		DalsalioAbsPrint,
		DalsalioAbsPrint5,
		DalsalioAbsPrint6,
		DalsalioAbsPrint7,
		WeeklyAttendanceSingleSession,
		WeeklyAttendanceMultiSession,
		MedicalWeeklyAttendanceSingleSession,
		MedicalWeeklyAttendanceMultiSession,
		UnknownSheetFormat,
		RegistrationMultiSession
	}
}
