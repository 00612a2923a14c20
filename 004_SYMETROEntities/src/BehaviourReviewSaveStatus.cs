namespace SYMETRO.Entities
{
    /// <summary>
    /// Behaviour review save status enum
    /// </summary>
    public enum BehaviourReviewSaveStatus
    {
        /// <summary>
        /// Data has NOT been changed
        /// </summary>
        Unchanged = -1,
        /// <summary>
        /// Data has been updated
        /// </summary>
        Updated,
        /// <summary>
        /// New Data
        /// </summary>
        New,
        /// <summary>
        /// To be Deleted
        /// </summary>
        Deleted,
        /// <summary>
        /// Data has been updated
        /// </summary>
        Changed = Updated
    }
}
