using System;
using System.Collections.Generic;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The user interface texts that the school may word its own way, by key.
	/// </summary>
	public class StringResources
	{
		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>
		/// Reads the texts from rows with the columns key and text.
		/// </summary>
		public StringResources(DataTable table)
		{
			foreach (DataRow row in table.Rows)
			{
				texts[row["key"].ToString()] = row["text"].ToString();
			}
		}

		/// <summary>
		/// The text for key, or the key's name when the school has none for it.
		/// </summary>
		public string getAdaptiveString(Enum key)
		{
			string text;
			return texts.TryGetValue(key.ToString(), out text) ? text : key.ToString();
		}
	}
}
