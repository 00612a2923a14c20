using System;
using CESDBInterface;
using CESOMRUI;
using SYMETRO.Entities;
using ThirdPartyCommands.Infrastructure;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The part of the OMR marks reader that drives the OMR read component.
	/// </summary>
	public sealed partial class ReadOMRProcess
	{
		/// <summary>
		/// Creates the read component and its connection (signed in as the current user, as the print component
		/// is) and reads the sheets: each sheet read raises OnProcessSheet, which omrReader_OnProcessSheet answers
		/// by checking and saving the sheet's marks and leaving its errors in the errors recordset.
		/// </summary>
		private void ReadSheets()
		{
			string sModuleCode = Cache.ModuleCode;
			string sUserName = Cache.CurrentUser.Login;
			string sPassword = "";

			omrReader = new CESOMRReadClass();
			connectionInfo = new CESDB.ConnectionClass();
			try
			{
				connectionInfo.SetModuleCode(ref sModuleCode);
				if (Cache.SecurityMode == SecurityModeEnum.Normal)
				{
					connectionInfo.SetConnectionType(enumConnectionType.enumUserConnection);
					sPassword = Encrypt64.EncryptPassword(Cache.CurrentUser.Password);
				}
				else
				{
					connectionInfo.SetConnectionType(enumConnectionType.SSPI);
				}
				connectionInfo.SetUserCache(ref sUserName, ref sPassword);

				omrReader.OnProcessSheet += new OnProcessSheetEventHandler(omrReader_OnProcessSheet);
				omrReader.ReadSheets(applicationHandle);
			}
			finally
			{
				omrReader.OnProcessSheet -= new OnProcessSheetEventHandler(omrReader_OnProcessSheet);
				omrReader = null;
				connectionInfo = null;
			}
		}
	}
}
