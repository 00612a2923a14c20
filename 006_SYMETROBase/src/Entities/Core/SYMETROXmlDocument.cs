using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The XML document the entities write themselves into.
	/// </summary>
	public class SYMETROXmlDocument : XmlDocument
	{
		/// <summary>
		/// An element named name holding the attribute's value as saved in the database XML, or
		/// null when the attribute is null.
		/// </summary>
		public XmlElement CreateElement(string name, AbstractAttribute attribute)
		{
			string text = DatabaseXMLParameter.ToXmlValue(attribute);
			if (text == null)
				return null;
			XmlElement element = CreateElement(name);
			element.InnerText = text;
			return element;
		}
	}
}
