namespace SYMETRO.Entities
{
    #region entity status enum

    /// <summary>
    /// Entity status enum
    /// </summary>
    public enum EntityStatusEnum
    {
        /// <summary>
        /// Updated
        /// </summary>
        Updated = 0,
        /// <summary>
        /// New
        /// </summary>
        New = 1,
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
