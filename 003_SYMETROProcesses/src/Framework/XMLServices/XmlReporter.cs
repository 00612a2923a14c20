using System.Reflection;
using System.Text;
using System.Xml;
using SYMETRO.Entities;

namespace SYMETRO.XMLServices
{
	/// <summary>
	/// Writes entities into report XML.
	/// </summary>
	public static class XmlReporter
	{
		private static Encoding xmlEncoding = Encoding.UTF8;

		/// <summary>
		/// The encoding the report XML is written in.
		/// </summary>
		public static Encoding XmlEncoding
		{
			get { return xmlEncoding; }
			set { xmlEncoding = value; }
		}

		/// <summary>
		/// Writes instance as one element named elementName with an XML attribute per public
		/// property that holds an entity attribute: the property's name, the attribute's value
		/// (left out while the attribute is null).
		/// </summary>
		public static void AttributeEntityWriter(XmlTextWriter xmlWriter, string elementName, object instance)
		{
			xmlWriter.WriteStartElement(elementName);
			foreach (PropertyInfo property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetIndexParameters().Length > 0 || !typeof(AbstractAttribute).IsAssignableFrom(property.PropertyType))
					continue;
				AbstractAttribute attribute = (AbstractAttribute)property.GetValue(instance, null);
				if (attribute != null && attribute.Value != null)
					xmlWriter.WriteAttributeString(property.Name, attribute.Value.ToString());
			}
			xmlWriter.WriteEndElement();
		}
	}
}
