/*
 * Produces the XML behind the printable Take Dinner Register from parameters passed in as a
 * TakeRegisterMealsPrintParams. Populate must run before GenerateXml, because it casts and stores
 * those parameters and every writer reads them. GenerateXml wraps five sections in a Header
 * element: the register parameters, the fixed column titles, the dated event columns, one element
 * per attendee with its attribute values under normalised names, and one element per meal cell.
 * PredefinedReport loads the embedded stylesheet for this XML, and CheckPermissions rejects users
 * who lack the Take Dinner Register process.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using SYMETRO.Entities;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using SYMETRO.Entities.DinnerMoney;
using Cache = SYMETRO.Entities.Cache;

namespace SYMETRO.Processes
{
    /// <summary>
    /// Produces the printable Take Dinner Register report.
    /// </summary>
    [ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.DLL)]
    internal sealed class TakeRegisterMealsPrintProcess : ATWAbstractXMLReport
    {
        private const string REPORT_NAME = "Take Dinner Register";
        private const string XSL_NAME = "TakeRegisterMeals.xsl";

        #region private fields

        /// <summary>
        /// Null until Populate succeeds; the XML writers dereference it without checks.
        /// </summary>
        private TakeRegisterMealsPrintParams reportParams = null;

        #endregion


        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="TakeRegisterMealsPrintProcess"/> class.
        /// </summary>
        public TakeRegisterMealsPrintProcess()
        {}

        #endregion


        #region ATWAbstractXMLReport members

        public override bool Populate()
        {
            // A missing parameter object and one of another type both end in the same exception.
            reportParams = ReportParams as TakeRegisterMealsPrintParams;

            if (reportParams == null)
                throw new ApplicationException("Report parameters are incorrect");

            return true;
        }

        public override void CheckPermissions()
        {
            // Checks the TakeDinnerRegister process rather than this class's own name.
            if (!Cache.ProcessAvailable("TakeDinnerRegister"))
                throw new ProcessUnavailableException("Take Dinner Register Permissions not available");
        }
        #endregion
        #region Implementation of IXMLReport

        /// <summary>
        /// Returns available pre-defined reports.
        /// </summary>
        /// <returns></returns>
        public override string[] PredefinedReports()
        {
            // Only one report is offered, matching the single stylesheet that PredefinedReport
            // loads.
            return new string[] { REPORT_NAME };
        }

        public override XslTransform PredefinedReport(int iIndex)
        {
            Assembly assembled = GetType().Assembly;

            // The stylesheet is embedded in this assembly under a fixed resource name.
            Stream xslSheet = assembled.GetManifestResourceStream("SYMETRO.Processes.Reports.TakeRegisterMeals.xsl");

            XslTransform predefinedXslTransform = new XslTransform();

            predefinedXslTransform.Load(new XmlTextReader(xslSheet), null, assembled.Evidence);

            if (predefinedXslTransform == null)
                throw new ApplicationException("XslTransform resource error");

            return predefinedXslTransform;
        }

        public override void GenerateXml(XmlTextWriter writer)
        {
            // All sections sit inside one Header element, in the order the calls below write them.
            writer.WriteStartElement("Header");

            writeParams(writer);
            writeFixedColumns(writer);
            writeEventColumns(writer);
            writeAttendees(writer);
            writeMeals(writer);

            writer.WriteEndElement();             // Header
        }
        #endregion


        #region private methods

        private void writeParams(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameters");
            {
                // Teacher and event values fall back to empty strings when missing, so these
                // attributes are always present.
                writer.WriteAttributeString("Teacher", reportParams.RegisterData.Teacher != null ? reportParams.RegisterData.Teacher.DisplayName : "");
                writer.WriteAttributeString("Event", reportParams.RegisterData.TimelineEvent != null ? reportParams.RegisterData.TimelineEvent.Description : "");
                writer.WriteAttributeString("Date", reportParams.RegisterData.TimelineEvent != null ? reportParams.RegisterData.TimelineEvent.StartDateTime.ToShortDateString() : "");
                // The view style is written as its ToString text.
                writer.WriteAttributeString("View", reportParams.ViewStyle.ToString());
                writer.WriteAttributeString("Type", reportParams.RegisterData.TimelineEvent != null ? reportParams.RegisterData.TimelineEvent.EventType.ToString() : "");

            }
            writer.WriteEndElement();         // Parameters
        }

        private void writeFixedColumns(XmlTextWriter writer)
        {
            writer.WriteStartElement("FixedColumns");
            {
                // Index 0 is never written because the loop starts at 1, so four fixed columns
                // give three FixedColumn elements.
                List<MealGridData.FixedColumn> columns = reportParams.MealGridData.FixedColumns;

                if (columns.Count > 0)
                {
                    for (int colIndex = 1; colIndex < columns.Count; colIndex++)
                    {
                        string displayName;
                        switch (columns[colIndex].DisplayName)
                        {
                            case "Ad No":
                                displayName = "AdNo";
                                break;
                            // Both spellings of the gifted and talented title are written as G&T;
                            // the XML writer escapes the ampersand in the attribute value.
                            case "G&&T":
                            case "Gifted && Talented":
                                displayName = "G&T";
                                break;
                            // More Able keeps its title, which is the same result the default
                            // branch would give.
                            case "More Able":
                                displayName = "More Able";
                                break;
                            default:
                                displayName = columns[colIndex].DisplayName;
                                break;
                        }

                        writer.WriteStartElement("FixedColumn");
                        {
                            writer.WriteAttributeString("DisplayName", displayName);
                            // hacky
                            if (colIndex == 2)
                            {
                                // The entry at index 2, the second one written, is marked as the
                                // UDF column by position alone. Reordering the fixed columns moves
                                // the mark to a different column.
                                writer.WriteAttributeString("IsUDF", "True");
                            }
                        }
                        writer.WriteEndElement();     // FixedColumn
                    }
                }
            }
            writer.WriteEndElement();         // FixedColumns
        }

        private void writeEventColumns(XmlTextWriter writer)
        {
            writer.WriteStartElement("EventColumns");
            {
                foreach (MealGridData.Column c in reportParams.MealGridData.Columns)
                {
                    writer.WriteStartElement("EventColumn");
                    {
                        writer.WriteAttributeString("DisplayName", c.DisplayName);
                        // Dates use the culture-independent sortable s format,
                        // yyyy-MM-ddTHH:mm:ss, unlike the short dates used for attendee values.
                        writer.WriteAttributeString("Date", c.Date.ToString("s"));
                    }
                    writer.WriteEndElement();     // EventColumn
                }
            }
            writer.WriteEndElement();         // EventColumns
        }

        private void writeAttendees(XmlTextWriter writer)
        {
            bool udf = false;
            // When there are no attendees, the Attendees element is left out entirely rather than
            // written empty.
            if (reportParams.RegisterData.Attendees != null && reportParams.RegisterData.Attendees.Count > 0)
            {
                writer.WriteStartElement("Attendees");
                {
                    foreach (ATWAttendee a in reportParams.RegisterData.Attendees)
                    {

                        AbstractAttribute[] attributes = a.Attributes;
                        // Tracks names already written on this attendee. A later attribute that
                        // maps to the same name is skipped, because an element cannot repeat an
                        // attribute name.
                        List<string> writtenNames = new List<string>();

                        writer.WriteStartElement("Attendee");
                        {
                            // PersonID is the attribute name the Meal elements also use for their
                            // person.
                            writer.WriteAttributeString("PersonID", a.StudentIDAttribute.Value.ToString());

                            for (int attIndex = 0; attIndex < attributes.Length; attIndex++)
                            {
                                AbstractAttribute att = attributes[attIndex];

                                // udf is true for a visible attribute whose description equals
                                // that of the attendee's uDFDateAttribute, UDFAttribute or
                                // uDFNumberAttribute. Only then does the default branch rename it
                                // to UDF.
                                udf = (att.Visible && (a.uDFDateAttribute.Description == att.Description  ||
                                                       a.UDFAttribute.Description == att.Description     ||
                                                       a.uDFNumberAttribute.Description == att.Description));
                                // Attributes with an empty description are not written at all.
                                if (att.Description != "")
                                {
                                    string displayName;
                                    switch (att.Description)
                                    {
                                        case "Ad No":
                                            displayName = "AdNo";
                                            break;
                                        // "Gifted & Talented", "G&T" and "More Able" all map to
                                        // "GT". If an attendee has more than one of them, only
                                        // the first is written, because an XML attribute name
                                        // may appear only once on an element.
                                        case "Gifted & Talented":
                                        case "G&T":
                                            displayName = "GT";
                                            break;
                                        // Titles with embedded line breaks must match exactly,
                                        // including spaces and newline, and are mapped to
                                        // single-word names.
                                        case "Behaviour \n today":
                                            displayName = "BehaviourToday";
                                            break;
                                        case "Achievement \n today":
                                            displayName = "AchievementToday";
                                            break;
                                        case "Quick Note":
                                            displayName = "QuickNote";
                                            break;
                                        case "Medical \n Condition":
                                            displayName = "MedicalCondition";
                                            break;
                                        case "More Able":
                                            displayName = "GT";
                                            break;
                                        case "Sex":
                                            displayName = "Gender";
                                            break;
                                        case "Pronoun(s)":
                                            displayName = "Pronoun";
                                            break;
                                        default:
                                            // Any other title is used as the attribute name as it
                                            // stands. Several UDF matches collapse to a single UDF
                                            // attribute through the duplicate check below.
                                            displayName = udf ? "UDF" : att.Description;
                                            break;
                                    }
                                    if (writtenNames.Contains(displayName))
                                        continue;
                                    writtenNames.Add(displayName);
                                    // Null values are written as empty strings, so the attribute
                                    // still appears.
                                    if (!att.IsNull)
                                    {
                                        // Only these five attribute types produce a value. A
                                        // non-null attribute of any other type writes nothing, yet
                                        // its name stays in writtenNames.
                                        if (att is StringAttribute)
                                        {
                                            writer.WriteAttributeString(displayName, ((StringAttribute)att).Value);
                                        }
                                        else if (att is IntegerAttribute)
                                        {
                                            writer.WriteAttributeString(displayName, ((IntegerAttribute)att).Value.ToString());
                                        }
                                        else if (att is DateTimeAttribute)
                                        {
                                            // Both date types are written as short dates in the
                                            // current culture, with no time part.
                                            writer.WriteAttributeString(displayName, ((DateTimeAttribute)att).Value.ToShortDateString());
                                        }
                                        else if (att is DateAttribute)
                                        {
                                            writer.WriteAttributeString(displayName, ((DateAttribute)att).Value.ToShortDateString());
                                        }
                                        else if (att is DoubleAttribute)
                                        {
                                            writer.WriteAttributeString(displayName, ((DoubleAttribute)att).Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteAttributeString(displayName, "");
                                    }
                                }
                            }
                        }
                        writer.WriteEndElement();         // Attendee
                    }
                }
                writer.WriteEndElement();     // Attendees
            }
        }

        private void writeMeals(XmlTextWriter writer)
        {
            writer.WriteStartElement("Meals");
            {
                foreach (MealGridData.Cell c in reportParams.MealGridData.Cells)
                {
                    writer.WriteStartElement("Meal");
                    {
                        // MealDate uses the same s format as EventColumn Date, so a meal and its
                        // column carry identical date strings whenever their DateTime values are
                        // equal.
                        writer.WriteAttributeString("PersonID", c.StudentMealTaken.PersonID.ToString());
                        writer.WriteAttributeString("MealDate", c.StudentMealTaken.MealDate.ToString("s"));
                        writer.WriteAttributeString("ReadOnly", c.IsReadOnly ? "Y" : "N");
                        // ReadOnly is written as Y or N, and a missing meal type is written as a
                        // single space rather than an empty string.
                        writer.WriteAttributeString("Meal", c.StudentMealTaken.MealType == null ? " " : c.StudentMealTaken.MealType.Code);
                    }
                    writer.WriteEndElement();     // Meal
                }
            }
            writer.WriteEndElement();     // Meals
        }
        #endregion
    }
}
