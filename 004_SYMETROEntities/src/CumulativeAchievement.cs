/*
 * Holds one cumulative award read from a data row: its award date, award type, points threshold
 * and description, each kept in a typed attribute. The class sets these values only in its
 * constructor, by binding the award_date, award_type, points_threshold and description columns.
 * CumulativeAchievements.Populate builds one instance per table row this way. Callers read either
 * the attribute objects or their plain values, and the class has no setters.
 */
namespace SYMETRO.Entities
{
    using System;
    using System.Data;

    public class CumulativeAchievement
    {
        /// <summary>
        /// These fields are readonly, so each attribute property below always returns the same
        /// attribute instance for the life of the object.
        /// </summary>
        protected readonly DateTimeAttribute awardDate = new DateTimeAttribute(InformationDomainEnum.BehaviourEntity);
        protected readonly StringAttribute awardType = new StringAttribute(InformationDomainEnum.BehaviourEntity);

        protected readonly IntegerAttribute pointsThreshold = new IntegerAttribute(
                InformationDomainEnum.BehaviourEntity);
        protected readonly StringAttribute description = new StringAttribute(InformationDomainEnum.BehaviourEntity);
        public CumulativeAchievement(DataRow dataRow)
                {
                    // A null row fails here with ArgumentNullException, before any attribute is
                    // bound.
                    if (dataRow == null) throw new ArgumentNullException("dataRow");

                    SqlBinding.BindAttribute(dataRow, "award_date", this.awardDate);
                    SqlBinding.BindAttribute(dataRow, "award_type", this.awardType);
                    SqlBinding.BindAttribute(dataRow, "points_threshold", this.pointsThreshold);
                    SqlBinding.BindAttribute(dataRow, "description", this.description);
                }

        public DateTimeAttribute AwardDateAttribute
        {
            get
            {
                return this.awardDate;
            }
        }

        public StringAttribute AwardTypeAttribute
        {
            get
            {
                return this.awardType;
            }
        }

        public IntegerAttribute PointsThresholdAttribute
        {
            get
            {
                return this.pointsThreshold;
            }
        }

        public StringAttribute DescriptionAttribute
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// The value properties read straight through the attributes, so they reflect any change
        /// made through the matching attribute property.
        /// </summary>
        public DateTime AwardDate
        {
            get
            {
                return this.awardDate.Value;
            }
        }

        public string AwardType
        {
            get
            {
                return this.awardType.Value;
            }
        }

        public int PointsThreshold
        {
            get
            {
                return this.pointsThreshold.Value;
            }
        }

        public string Description
        {
            get
            {
                return this.description.Value;
            }
        }
	}
}
