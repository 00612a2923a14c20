namespace SYMETRO.Entities
{
    /// <summary>
    /// Student link status enum
    /// </summary>
    public enum StudentLinkStatus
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
