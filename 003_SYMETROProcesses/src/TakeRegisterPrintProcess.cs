/*
 * Builds the XML data and loads the embedded XSL stylesheet for a printable take register, taking
 * everything from the register data carried in the report parameters. Populate must run before
 * GenerateXml, because it captures the parameters that every write method reads. PredefinedReports
 * must run before PredefinedReport, because it sets the resource name the loader uses. GenerateXml
 * writes a Header element with these children: the parameters, bands (skipped in Register view),
 * fixed and event columns, one Attendee element per attendee, and one Mark element per mark.
 * Attendees and marks share a PersonID attribute, and event columns and marks share event instance
 * IDs.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Xml.Xsl;
using System.Resources;

using SYMETRO.Entities;

namespace SYMETRO.Processes
{
	[ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.NotPublished)]
	internal sealed class TakeRegisterPrintProcess : ATWAbstractXMLReport
	{
		/// <summary>
		/// This is the name shown in the predefined report list. XSL_NAME is the embedded resource
		/// name, relative to SYMETRO.Processes.Reports.
		/// </summary>
		private const string REPORT_NAME = "Take Register";
		private const string XSL_NAME = "TakeRegister.xsl";

        /// <summary>
        /// Stays null until Populate runs, and stays null if ReportParams is not a
        /// TakeRegisterPrintParams.
        /// </summary>
        private TakeRegisterPrintParams _reportParams;
        private string m_ReportNames;
        /// <summary>
        /// Embedded stylesheet file name set by PredefinedReports; PredefinedReport builds the
        /// resource path from it.
        /// </summary>
        private string m_Reports;

		public TakeRegisterPrintProcess()
        {
        }
        #region AbstractXMLReport
        
        public override bool Populate()
        {
		    // The as-cast yields null rather than throwing on another parameter type, and Populate
		    // returns true either way.
		    _reportParams = ReportParams as TakeRegisterPrintParams;
            return true;
        }

		public override void CheckPermissions()
		{
            // Access to either the lesson or the session register process is enough; the exception
            // is thrown only when both are unavailable.
            if (!SYMETRO.Entities.Cache.ProcessAvailable("TakeRegisterLessonProcess") && !SYMETRO.Entities.Cache.ProcessAvailable("TakeRegisterSessionProcess"))
            {
                throw new ProcessUnavailableException("Take Register Permissions not available");
            }
		}
		public override string[] PredefinedReports()
		{
			string[] strReports = null;

			m_ReportNames = null;
			m_Reports = null;

			m_ReportNames = TakeRegisterPrintProcess.REPORT_NAME;
			m_Reports = TakeRegisterPrintProcess.XSL_NAME;

			// Returns exactly one entry, so index 0 is the only report a caller can select.
			strReports = new string[]{m_ReportNames};

			return strReports;
		}

		/// <summary>
		/// iIndex is not read: the stylesheet named in m_Reports is always loaded, so
		/// PredefinedReports must have run first.
		/// </summary>
		public override XslTransform PredefinedReport(int iIndex)
		{
			Assembly asm = this.GetType().Assembly;
			Stream stream = asm.GetManifestResourceStream("SYMETRO.Processes.Reports."+m_Reports);
			XslTransform trans = new XslTransform();
			// A null XmlResolver means the stylesheet's imports, includes and document() calls are
			// not resolved; the assembly's evidence is passed for the stylesheet.
			trans.Load(new XmlTextReader(stream), null, asm.Evidence);
			
			return trans;
		}
       
        public override void GenerateXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Header");

            writeParams(writer);
            // Bands are left out only in the Register view; every other view writes them before
            // the columns.
            if (_reportParams.ViewStyle != RegisterView.Register)
            {
                writeBands(writer);
            }
            writeColumns(writer);
            writeAttendees(writer);
            writeMarks(writer);

            writer.WriteEndElement();
        }
        private void writeParams(XmlTextWriter writer)
        {
            writer.WriteStartElement("Parameters");
            // Missing teacher or timeline event data becomes empty attribute values rather than
            // omitted attributes.
            writer.WriteAttributeString("Teacher", (_reportParams.RegisterData.Teacher != null ? _reportParams.RegisterData.Teacher.DisplayName : ""));
            writer.WriteAttributeString("Event", (_reportParams.RegisterData.TimelineEvent != null ? _reportParams.RegisterData.TimelineEvent.Description : ""));
            // ToShortDateString formats with the current culture, so the printed date follows the
            // machine's regional settings.
            writer.WriteAttributeString("Date", (_reportParams.RegisterData.TimelineEvent != null ? _reportParams.RegisterData.TimelineEvent.StartDateTime.ToShortDateString() : ""));
            writer.WriteAttributeString("View", _reportParams.ViewStyle.ToString());
            writer.WriteAttributeString("Type", (_reportParams.RegisterData.TimelineEvent != null ? _reportParams.RegisterData.TimelineEvent.EventType.ToString() : ""));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Describes the fixed columns from one attendee's visible attributes, leaving out Name.
        /// Only "Ad No" is renamed here, to AdNo; writeAttendees renames it the same way, so both
        /// elements use one key.
        /// </summary>
        private void writeFixedColumns(XmlTextWriter writer, ATWAttendee attendee)
        {
            writer.WriteStartElement("FixedColumns");
            foreach (AbstractAttribute attribute in attendee.Attributes)
            {
                if (attribute.Visible && attribute.Description != "Name")
                {
                    string name = attribute.Description;
                    if (name == "Ad No")
                    {
                        name = "AdNo";
                    }

                    writer.WriteStartElement("FixedColumn");
                    writer.WriteAttributeString("DisplayName", name);
                    // IsUDF is written only when the description matches one of the attendee's
                    // three UDF attributes; for other columns the attribute is absent.
                    if (attribute.Description == attendee.uDFDateAttribute.Description ||
                        attribute.Description == attendee.UDFAttribute.Description ||
                        attribute.Description == attendee.uDFNumberAttribute.Description
                        )
                    {
                        writer.WriteAttributeString("IsUDF", "True");
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private void writeColumns(XmlTextWriter writer)
        {
            // The fixed column set comes from the first attendee alone. With no attendees, neither
            // FixedColumns nor EventColumns is written.
            if (_reportParams.RegisterData.Attendees != null && _reportParams.RegisterData.Attendees.Count > 0)
            {
                ATWAttendee attendee = _reportParams.RegisterData.Attendees[0];
                writeFixedColumns(writer, attendee);
                writeEventColumns(writer);
            }
        }

        private void writeBands(XmlTextWriter writer)
        {
            // Writes a Band only when an event's banding value differs from the previous one. For
            // example, values A, A, B produce two bands, for the first and third events.
            RegisterEventInstances events = _reportParams.RegisterData.GetEvents(_reportParams.ViewStyle);
            writer.WriteStartElement("Bands");
            string last = "";

            foreach (RegisterEventInstance eventInstance in events)
            {
                if (last != eventInstance.BandingAttribute.Value)
                {
                    last = eventInstance.BandingAttribute.Value;
                    string[] bandActivity = new string[2];
                    // Newlines become '|' before splitting, so the value "X\nY" gives the parts X
                    // and Y, and "XY" is used as BandUniqueName.
                    bandActivity = last.Replace("\n", "|").Split('|');                    

                    writer.WriteStartElement("Band");
                    writer.WriteAttributeString("BandUniqueName", last.Replace("\n", ""));
                    writer.WriteAttributeString("ID", eventInstance.EventInstanceID.ToString());

                    // For lessons, last is cleared so every event starts a new band even when its
                    // value repeats. BandName is the second part, so the value must contain a
                    // newline or '|'.
                    if (_reportParams.RegisterData.TimelineEvent.EventType == PeriodEventType.Lesson)
                    {
                        last = "";
                        writer.WriteAttributeString("BandName", bandActivity[1]);
                    }
                    else
                    {
                        // For non-lesson events BandName is the full value, newlines included.
                        writer.WriteAttributeString("BandName", last);
                    }

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one EventColumn per event. BandUniqueName strips newlines exactly as writeBands
        /// does, so each column matches its band's value.
        /// </summary>
        private void writeEventColumns(XmlTextWriter writer)
        {
            RegisterEventInstances events = _reportParams.RegisterData.GetEvents(_reportParams.ViewStyle);
            writer.WriteStartElement("EventColumns");

            foreach (RegisterEventInstance eventInstance in events)
            {
                writer.WriteStartElement("EventColumn");
                writer.WriteAttributeString("DisplayName", eventInstance.EventDescription);
                writer.WriteAttributeString("BandUniqueName", eventInstance.BandingAttribute.Value.Replace("\n",""));
                writer.WriteAttributeString("ID", eventInstance.EventInstanceID.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

        }

        private void writeAttendees(XmlTextWriter writer)
        {
            if (_reportParams.RegisterData.Attendees != null && _reportParams.RegisterData.Attendees.Count > 0)
            {
                writer.WriteStartElement("Attendees");
                foreach (ATWAttendee attendee in _reportParams.RegisterData.Attendees)
                {
                    AbstractAttribute[] attribs = attendee.Attributes;

                    writer.WriteStartElement("Attendee");
                    // PersonID is the same attribute name written on each Mark element.
                    writer.WriteAttributeString("PersonID", attendee.StudentIDAttribute.Value.ToString());
                    
                    for (int i = 0; i < attribs.Length; i++)
                    {
                        AbstractAttribute attribute = attribs[i];
                        // Attribute descriptions become XML attribute names, so those with spaces,
                        // '&', newlines or parentheses are mapped to plain names. "G&T" and "More
                        // Able" both become GT, and any of the three UDF descriptions becomes UDF.
                        // The fixed names are checked first, so they win over a matching UDF
                        // description; unmapped descriptions are written as they are.
                        string writerAttribute = attribute.Description;
                        if (writerAttribute == "Ad No")
                        {
                            writerAttribute = "AdNo";
                        }
                        else if (writerAttribute == "G&T")
                        {
                            writerAttribute = "GT";
                        }
                        else if (writerAttribute == "Behaviour \n today")
                        {
                            writerAttribute = "BehaviourToday";
                        }
                        else if (writerAttribute == "Achievement \n today")
                        {
                            writerAttribute = "AchievementToday";
                        }
                        else if (writerAttribute == "Quick Note")
                        {
                            writerAttribute = "QuickNote";
                        }
                        else if (writerAttribute == "Medical \n Condition")
                        {
                            writerAttribute = "MedicalCondition";
                        }
                        else if (writerAttribute == "More Able")
                        {
                            writerAttribute = "GT";
                        }
                        else if (writerAttribute == "Pronoun(s)")
                        {
                            writerAttribute = "Pronoun";
                        }
                        else if (writerAttribute == "Sex")
                        {
                            writerAttribute = "Gender";
                        }
                        else if (
                            writerAttribute == attendee.uDFDateAttribute.Description ||
                            writerAttribute == attendee.uDFNumberAttribute.Description ||
                            writerAttribute == attendee.UDFAttribute.Description
                            )
                        {
                            writerAttribute = "UDF";
                        }

                        // Only the five listed attribute types are written; a non-null attribute
                        // of any other type adds nothing. DateTimeAttribute values lose their time
                        // part through ToShortDateString.
                        if (!attribute.IsNull)
                        {
                            if (attribute is StringAttribute)
                            {
                                writer.WriteAttributeString(writerAttribute, ((StringAttribute)attribute).Value);
                            }
                            else if (attribute is IntegerAttribute)
                            {
                                writer.WriteAttributeString(writerAttribute, ((IntegerAttribute)attribute).Value.ToString());
                            }
                            else if (attribute is DateTimeAttribute)
                            {
                                writer.WriteAttributeString(writerAttribute, ((DateTimeAttribute)attribute).Value.ToShortDateString());
                            }
                            else if (attribute is DateAttribute)
                            {
                                writer.WriteAttributeString(writerAttribute, ((DateAttribute)attribute).Value.ToShortDateString());
                            }
                            else if (attribute is DoubleAttribute)
                            {
                                writer.WriteAttributeString(writerAttribute, ((DoubleAttribute)attribute).Value.ToString());
                            }
                        }
                        else
                        {
                            //it's null

                            if (attribute.Visible)
                            {
                                writer.WriteAttributeString(writerAttribute, "");
                            }
                        }
                    }
                    
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private void writeMarks(XmlTextWriter writer)
        {
            RegisterEventInstances events = _reportParams.RegisterData.GetEvents(_reportParams.ViewStyle);
            writer.WriteStartElement("Marks");
            // Marks are read for the same view style used for bands and columns, so their
            // EventInstanceIDs refer to the same event list.
            IMarks marks = _reportParams.RegisterData.GetMarks(_reportParams.ViewStyle);
            foreach (MarkBase mark in marks)
            {
                writer.WriteStartElement("Mark");
                writer.WriteAttributeString("PersonID", mark.PersonID.ToString());
                writer.WriteAttributeString("EventInstanceID", mark.EventInstanceID.ToString());
                // A mark whose attribute is null is written as "NT" instead of its mark text.
                writer.WriteAttributeString("Mark", (mark.MarkAttribute.IsNull ? "NT" : mark.Mark));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

        }

       
 
        #endregion
    }
}
