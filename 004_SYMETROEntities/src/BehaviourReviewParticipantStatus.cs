using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Behaviour review participant status enum
    /// </summary>
    public enum BehaviourReviewParticipantStatus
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
        Deleted
    }
}
