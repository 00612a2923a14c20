using System;
using System.IO;

namespace SYMETRO.Utilities
{
	/// <summary>
	/// Reads values from an ini file: [Section] headers and Key=Value lines, names compared
	/// without regard to case.
	/// </summary>
	public class INIFile
	{
		private readonly string path;

		public INIFile(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// Returns the value of key in section, or defaultValue when the file, the section or the key
		/// is missing.
		/// </summary>
		public string Read(string section, string key, string defaultValue)
		{
			if (!File.Exists(path))
				return defaultValue;
			string current = null;
			foreach (string rawLine in File.ReadAllLines(path))
			{
				string line = rawLine.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
					current = line.Substring(1, line.Length - 2).Trim();
				else if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
				{
					int equals = line.IndexOf('=');
					if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
						return line.Substring(equals + 1).Trim();
				}
			}
			return defaultValue;
		}
	}
}
