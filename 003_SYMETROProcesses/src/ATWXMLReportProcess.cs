using System;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using SYMETRO.Entities;


using SYMETRO.XMLServices;


namespace SYMETRO.Processes
{
    /// <summary>
    /// Attendance XML report Process.
    /// </summary>
    [ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.Public)]
    public class ATWXMLReportProcess : ProcessBase
    {
        #region Constant Fields
    
        public static readonly string STRING_PROCESS_NAME = "ViewLessonMonitorReports";     //Process Name
        const string CONST_STYLE_SHEET_FILE_NAME = "AttendanceStyleSheet.css";
    
        #endregion

        #region instance variables

        // Members of the report class.
        private ATWAbstractXMLReport _xmlReport;
        
        #endregion

        #region Properties

        public ATWAbstractXMLReport XMLReport
        {
            get
            {
                return _xmlReport;
            }
        }

        string _className;

        //Returns the Name of the report class
        public string Name
        {
            get
            {
                return _className;
            }
        }

        #endregion

	# region constructors
	
        /// <summary>
        /// The enum selects both the report class and its parameter class. Both must resolve to the
        /// expected base types or construction fails.
        /// </summary>
        public ATWXMLReportProcess(ATWReportEnum reportEnum)
        {
            //Get the report class and its params class from the enum
            object tempReport = System.Activator.CreateInstance(ReportEnumToType.GetTypeFromEnum(reportEnum));

            // Non-short-circuit OR is harmless here, because the is test is false for null anyway.
            if (tempReport == null | !(tempReport is ATWAbstractXMLReport))
            {
                throw new ArgumentException("Invalid type passed!. Report cannot be initialized.");
            }
            else
            {
                _xmlReport = (ATWAbstractXMLReport)tempReport;
            }

            // The parameter class must have a constructor taking the domain session ID.
            object tempParams = System.Activator.CreateInstance(ReportEnumToType.GetParameterClassTypeFromEnum(reportEnum),
                new object[] {Cache.DomainSessionID});

            if (tempParams == null | !(tempParams is ATWReportParams))
            {
                throw new ArgumentException("Invalid type passed!. Report cannot be initialized.");
            }
            else
            {
                _xmlReport.ReportParams = (ATWReportParams)tempParams;
            }

            _className = ReportEnumToType.GetEnumDescription(reportEnum);

            // The report title shown to users is the enum's description, and Name returns the same
            // text.
            _xmlReport.ReportParams.ReportTitle = _className;


            //Copy the stylesheet to the temp folder
            CopyAttendanceStyleSheet();

        }

	# endregion

         # region public methods

        #region CopyAttendanceStyleSheet

        /// <summary>
        /// Copy the stylesheet to the temp folder
        /// </summary>
        public static void CopyAttendanceStyleSheet()
        {
			//Format the filename
			string tempPath = Path.GetTempPath() + @"\" +  CONST_STYLE_SHEET_FILE_NAME;

            // Despite the name, this holds the stylesheet text itself, read from the embedded
            // resource.
            string fileName = ATWXMLReportProcess.GetAttendanceStyleSheet();

            //Write to temp location
            File.WriteAllText(tempPath, fileName);
        }

        #endregion

        /// <summary>
        /// Returns the stylesheet for the attendance reports
        /// </summary>
        /// <returns></returns>
        public static string GetAttendanceStyleSheet()
        {
            // The resource name is the namespace-qualified path, so the CSS must stay embedded
            // under Reports with this exact file name.
            string assemblyLocation = "SYMETRO.Processes.Reports" + ".";

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyLocation + CONST_STYLE_SHEET_FILE_NAME);

            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        

        /// <summary>
        /// Populate the data and checks for validity
        /// </summary>
        public bool Populate()
        {
            // Encoding is set on the shared XmlReporter before every populate, so reports are
            // emitted as UTF-16.
            XmlReporter.XmlEncoding = System.Text.Encoding.Unicode;

            return _xmlReport.Populate();
        }
        # endregion
    }
}
