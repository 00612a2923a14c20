namespace SYMETRO.Entities
{
	/// <summary>
	/// The kind of a message raised for the user.
	/// </summary>
	public enum UserMessageEventEnum
	{
		UME_MSGBOX, UME_LOG, Fatal, INFORMATION, EventScopeTypeStatusBar, Information, Critical, Processing, USERINFORMATION, IconWarning, Message, StatusMessage, WarningMessage, None, Error, StatusMessageNoFormat, UserMessage, Info, Warning, OK, BUSY, RefreshComplete, Informational, Busy, eFYI, normal
	}
}
