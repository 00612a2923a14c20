using System;
using System.Xml;
using System.Xml.Xsl;

using SYMETRO.Entities;

using SYMETRO.XMLServices;

namespace SYMETRO.Processes
{
    /// <summary>
    /// The abstract class for all standard reports.
    /// The derived classes must populate ReportParams (report params info class)
    /// </summary>
    [ThirdPartyPublicationAttribute(ThirdPartyPublicationAttribute.enumType.ThirdPartyPublicationInterface)]
    public abstract class ATWAbstractXMLReport : ProcessBase, IXmlReport
    {
        public static readonly string STRING_PROCESS_NAME =
            "ViewLessonMonitorReports";
        public static readonly string STRING_ATTENDANCE_REPORT_PROCESS =
            "ViewAttendanceReports";
        public static readonly string STRING_DINNER_MONEY_REPORT_PROCESS =
            "ManualEntryMealsProcess";

        /// <summary>
        /// The report parameters for the report.
        /// </summary>
        public ATWReportParams ReportParams;

        /// <summary>
        /// The constructor.
        /// Checks that the user has permission to run the reports.
        /// </summary>
        /// <exception cref="ProcessUnavailableException">The user does not have permission to view the reports</exception>
        public ATWAbstractXMLReport()
        {
            // Permission is checked in the base constructor, so a derived report cannot even be
            // created for a user without rights, and an override of CheckPermissions runs before
            // the derived constructor body.
            CheckPermissions();
        }

        /// <summary>
        /// This method is used to write the xml contents of the report it is derrived from.
        /// </summary>
        /// <param name="writer">XmlTextWriter object</param>
        public abstract void GenerateXml(XmlTextWriter writer);

        /// <summary>
        /// Check if the user has permission to run the report.
        /// </summary>
        /// <exception cref="ProcessUnavailableException">The user does not have permission to view the report</exception>
        public virtual void CheckPermissions()
        {
            //Test whether user may use the reports online options.
            if(!Cache.ProcessAvailable(STRING_PROCESS_NAME)
                && !Cache.ProcessAvailable(STRING_ATTENDANCE_REPORT_PROCESS)
                && !Cache.ProcessAvailable(STRING_DINNER_MONEY_REPORT_PROCESS)
                )
            {
                throw new ProcessUnavailableException(
                    "You do not have rights for this process");
            }
        }

        /// <summary>
        /// This method is used to populate additional report criteria that cannot
        /// be retrieved from the database.
        /// </summary>
        public virtual void PopulateAddtionalReportCriteria()
        {
        }

        /// <summary>
        /// Populates the class' data members with reference to given Parameters
        /// </summary>
        /// <remarks>The populated data members include those self-populating via database, stored in data members ReportParams and ReportCriteria</remarks>        
        /// <returns>true if successfully populated</returns>
        public abstract bool Populate();

        /// <summary>
        /// Returns a list of all the pre-defined report templates available for this report.
        /// </summary>
        /// <returns>String array of report template names.  Null indicates not supported</returns>
        /// This method should only be used to enhance the Reports object.  Do not use outside this object.
        public abstract string[] PredefinedReports();

        /// <summary>
        /// Returns a pre-defined report xslt template.
        /// Zero based indicator to reference report template to use.
        /// Should be parallel to entries returned from PreDefinedReports method.
        /// </summary>
        /// <returns>An xslt to use to process this report</returns>
        /// This method should only be used to enhance the Reports object.  Do not use outside this object.
        public abstract XslTransform PredefinedReport(int iIndex);
    }
}
