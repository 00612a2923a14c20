/*
 * Holds one report group's lesson mark totals by category, built from a DataRow on top of
 * ATWReportGroup, which receives the row first. The constructor creates fourteen numeric
 * attributes and binds each one from its column: a person count, counts of present, AEA,
 * authorised, unauthorised, possible and late marks, an attendance percentage, and a percentage
 * for each of those counts. This class defines no properties, so none of these fourteen values is
 * exposed through its own members.
 */
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Contains information describing lesson marks by category.
    /// </summary>
    public class GroupLessonMarksbyCategory : ATWReportGroup
    {
        
        #region Constructors and Destructors

        /// <summary>
        /// The only integer value. Every other count and percentage is held as a double.
        /// </summary>
        private IntegerAttribute personCount;
        private DoubleAttribute presentCount;
        private DoubleAttribute  aeaCount;
        private DoubleAttribute  authorisedCount;
        private DoubleAttribute unAuthorisedCount;
        private DoubleAttribute possibleCount;
        private DoubleAttribute  percentAttend;
        private DoubleAttribute lateMarkCount;
        private DoubleAttribute percentPresentCount;
        private DoubleAttribute percentAEACount;
        private DoubleAttribute percentAuthorisedCount;
        private DoubleAttribute percentUnAuthorisedCount;
        private DoubleAttribute percentPossibleCount;
        private DoubleAttribute percentLateMarkCount;

        public GroupLessonMarksbyCategory(DataRow row, InformationDomainEnum informationDomain): base(row, informationDomain)
        {
            this.personCount = new IntegerAttribute(0, informationDomain);
            this.presentCount = new DoubleAttribute(0, informationDomain);
            this.aeaCount = new DoubleAttribute(0, informationDomain);
            this.authorisedCount = new DoubleAttribute(0, informationDomain);
            this.unAuthorisedCount = new DoubleAttribute(0, informationDomain);
            this.possibleCount = new DoubleAttribute(0, informationDomain);
            // Created with an extra argument, 2, that the other percentage attributes do not
            // receive.
            this.percentAttend = new DoubleAttribute(0, 2, informationDomain);
            this.lateMarkCount = new DoubleAttribute(0, informationDomain);
            this.percentPresentCount = new DoubleAttribute(0, informationDomain);
            this.percentAEACount = new DoubleAttribute(0, informationDomain);
            this.percentAuthorisedCount = new DoubleAttribute(0, informationDomain);
            this.percentUnAuthorisedCount = new DoubleAttribute(0, informationDomain);
            this.percentPossibleCount = new DoubleAttribute(0, informationDomain);
            this.percentLateMarkCount = new DoubleAttribute(0, informationDomain);

            // Binding has to follow creation, because each call writes into an attribute object
            // made in the lines above.
            SqlBinding.BindAttribute(row, "person_count", this.personCount);
            SqlBinding.BindAttribute(row, "present_count", this.presentCount);
            SqlBinding.BindAttribute(row, "aea_count", this.aeaCount);
            SqlBinding.BindAttribute(row, "authorised_count", this.authorisedCount);
            SqlBinding.BindAttribute(row, "unauthorised_count", this.unAuthorisedCount);
            SqlBinding.BindAttribute(row, "possible_count", this.possibleCount);
            SqlBinding.BindAttribute(row, "percent_attend", this.percentAttend);
            SqlBinding.BindAttribute(row, "late_mark_count", this.lateMarkCount);
            SqlBinding.BindAttribute(row, "percent_present_count", this.percentPresentCount);
            SqlBinding.BindAttribute(row, "percent_aea_count", this.percentAEACount);
            SqlBinding.BindAttribute(row, "percent_authorised_count", this.percentAuthorisedCount);
            SqlBinding.BindAttribute(row, "percent_unauthorised_count", this.percentUnAuthorisedCount);
            SqlBinding.BindAttribute(row, "percent_possible_count", this.percentPossibleCount);
            SqlBinding.BindAttribute(row, "percent_late_mark_count", this.percentLateMarkCount);
 

        }
        #endregion

    }
}
