using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    #region conducttypeenum

    /// <summary>
    /// Conduct type enum
    /// </summary>
    public enum ConductTypeEnum
    {
        /// <summary>
        /// Positive behaviour
        /// </summary>
        PositiveBehaviour = 1,
        /// <summary>
        /// Negative behaviour
        /// </summary>
        NegativeBehaviour = 2
    }
    #endregion

    #region conducttypelinkstatus

    /// <summary>
    /// Conduct type link status enum
    /// </summary>
    public enum ConductTypeLinkStatus
    {
        /// <summary>
        /// Updated
        /// </summary>
        Updated = 0,
        /// <summary>
        /// New
        /// </summary>
        New= 1,
        /// <summary>
        /// Deleted
        /// </summary>
        Deleted = 2,
        /// <summary>
        /// Unchanged
        /// </summary>
        Unchanged = 3
    }
    #endregion
}
