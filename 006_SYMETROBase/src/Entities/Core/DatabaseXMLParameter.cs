using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Builds the XML that a stored procedure reads rows of values from:
	/// &lt;data&gt;&lt;row Column1="value" .../&gt;...&lt;/data&gt;. Each AppendData call adds one
	/// row; XMLContent names the values of every row by position.
	/// </summary>
	public class DatabaseXMLParameter
	{
		private ArrayList rows = new ArrayList();

		/// <summary>
		/// Adds one row. Attributes give their values; null values and null attributes are
		/// left out of the row.
		/// </summary>
		public void AppendData(params object[] data)
		{
			rows.Add(data);
		}

		/// <summary>
		/// The XML of all rows, the n-th value of a row written as the n-th column name.
		/// </summary>
		public string XMLContent(params string[] columnNames)
		{
			StringBuilder xml = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("data");
				foreach (object[] row in rows)
				{
					writer.WriteStartElement("row");
					for (int i = 0; i < row.Length && i < columnNames.Length; i++)
					{
						string text = ToXmlValue(row[i]);
						if (text != null)
							writer.WriteAttributeString(columnNames[i], text);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return xml.ToString();
		}

		/// <summary>
		/// The text a value is saved as, or null for a null value (null or DBNull): booleans as 1 or 0, dates as
		/// yyyy-MM-ddTHH:mm:ss, numbers in the invariant culture, an entity as its ID.
		/// </summary>
		public static string ToXmlValue(object data)
		{
			AbstractAttribute attribute = data as AbstractAttribute;
			if (attribute != null)
			{
				if (attribute.IsNull)
					return null;
				data = attribute is EntityAttribute ? ((EntityAttribute)attribute).Value.ID : attribute.Value;
			}
			if (data == null || data is DBNull)
				return null;
			if (data is bool)
				return (bool)data ? "1" : "0";
			if (data is DateTime)
				return ((DateTime)data).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
			if (data is IFormattable)
				return ((IFormattable)data).ToString(null, CultureInfo.InvariantCulture);
			return data.ToString();
		}
	}
}
