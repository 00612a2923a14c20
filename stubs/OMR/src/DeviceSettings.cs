// Stand-in for the settings of the optical mark reader's printer and scanner: the folders that stand for them,
// named by the environment variables OMR_PRINT_FOLDER (where printed sheets are written) and OMR_SCAN_FOLDER
// (where scanned sheets are read from).
using System;

namespace CESOMRUI
{
	internal static class DeviceSettings
	{
		public static string PrintFolder
		{
			get { return Folder("OMR_PRINT_FOLDER"); }
		}

		public static string ScanFolder
		{
			get { return Folder("OMR_SCAN_FOLDER"); }
		}

		private static string Folder(string variable)
		{
			string folder = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(folder))
				throw new InvalidOperationException("The OMR device has no folder: set " + variable + ".");
			return folder;
		}

		/// <summary>
		/// The components connect through the user cache of CESDB.ConnectionClass: without it they cannot work.
		/// </summary>
		public static void CheckConnection()
		{
			if (CESDB.ConnectionClass.UserName == null)
				throw new InvalidOperationException("The OMR components have no connection: no user cache is set.");
		}
	}
}
