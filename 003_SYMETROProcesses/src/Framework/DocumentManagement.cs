using System;
using System.IO;

namespace SYMETRO.Processes
{
	/// <summary>
	/// The user's local documents, from which letters are uploaded to the document store.
	/// </summary>
	public static class DocumentManagement
	{
		/// <summary>
		/// The "My SYMETRO Documents" folder in the user's documents folder.
		/// </summary>
		public static string MySYMETRODocumentsFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "My SYMETRO Documents"); }
		}
	}
}
