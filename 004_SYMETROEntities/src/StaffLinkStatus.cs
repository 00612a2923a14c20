namespace SYMETRO.Entities
{
    /// <summary>
    /// Staff link status enum
    /// </summary>
    public enum StaffLinkStatus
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
}
