using System;
using System.IO;
using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The document store: the folder named by the DocumentStoreFolder setting.
	/// </summary>
	public class DocumentServers
	{
		private readonly string folder = Cache.Settings["DocumentStoreFolder"];

		/// <summary>
		/// True when the setting names a folder that exists.
		/// </summary>
		public bool Ping()
		{
			return !String.IsNullOrEmpty(folder) && Directory.Exists(folder);
		}

		/// <summary>
		/// Copies localFile into the store under a new unique name, given back in returnFileName.
		/// </summary>
		public bool UploadFile(string localFile, out string returnFileName)
		{
			returnFileName = Path.Combine(folder, Path.GetFileNameWithoutExtension(localFile) + "_"
				+ Guid.NewGuid().ToString("N") + Path.GetExtension(localFile));
			File.Copy(localFile, returnFileName);
			return true;
		}

		/// <summary>
		/// Deletes the stored file of this name; false when the store does not hold it.
		/// </summary>
		public bool Delete(string file)
		{
			string stored = Path.Combine(folder, Path.GetFileName(file));
			if (!File.Exists(stored))
				return false;
			File.Delete(stored);
			return true;
		}
	}
}
