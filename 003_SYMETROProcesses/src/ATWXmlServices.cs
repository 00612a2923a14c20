/*
 * Writes a "columns" element that lists the visible grid attributes of an IGridAttributes
 * instance. Each attribute is named by finding, through reflection, the property of an attendee
 * object that returns that same attribute object. An attribute with no matching property is left
 * out of the XML.
 */
using SYMETRO.Entities;
using System;
using System.Xml;
using System.Reflection;

namespace SYMETRO.Processes
{
    class ATWXmlServices
    {
        public ATWXmlServices()
        {
        }

        /// <summary>
        /// Nulls are checked in order: a null instance throws before a null writer. The attendee is
        /// not checked. The method returns true whenever it completes without throwing.
        /// </summary>
        public static bool GenerateXML(System.Xml.XmlTextWriter xmlWriter, IGridAttributes instance, ATWAttendee attendee)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("attributes is null");
            }
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlwriter is null");
            }

            if (instance != null)
            {
                xmlWriter.WriteStartElement("columns");
                {
                    string AttributeName;
                    for (int i = 0; i <= instance.Attributes.Length - 1; ++i)
                    {
                        // Hidden attributes produce no column at all.
                        if (instance.Attributes[i].Visible == true)
                        {
                            AttributeName = string.Empty;
                            // Every public property of the attendee is read through reflection for
                            // each visible attribute, so the cost grows with attributes times
                            // properties.
                            foreach (PropertyInfo prop in attendee.GetType().GetProperties())
                            {
                                // The right-hand side is typed object, so == here is reference
                                // equality: only a property that returns this very attribute
                                // instance matches, and the first such property wins.
                                if (instance.Attributes[i] == prop.GetValue(attendee, null))
                                {
                                    AttributeName = prop.Name;
                                    break;
                                }
                            }
                            // An empty name means no property returned the attribute, and then no
                            // column element is written.
                            if (AttributeName != string.Empty)
                            {
                                xmlWriter.WriteStartElement("column");
                                xmlWriter.WriteAttributeString("AttributeName", AttributeName);
                                xmlWriter.WriteAttributeString("Value", instance.Attributes[i].Description);
                                xmlWriter.WriteEndElement();
                            }
                        }
                    }
                }
                xmlWriter.WriteEndElement();
            }
            return true;
        }
    }
}
