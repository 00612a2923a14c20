namespace SYMETRO.Entities
{
    /// <summary>
    /// State of a room
    /// </summary>
    public enum RoomState
    {
        /// <summary>
        /// State is un-initialized
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Room is in its initial state
        /// </summary>
        Unchanged,

        /// <summary>
        /// Room has just been created
        /// </summary>
        New,

        /// <summary>
        /// Room information has been modified
        /// </summary>
        Updated,

        /// <summary>
        /// Room is marked for deletion 
        /// </summary>
        Deleted
    }
}
