using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Behaviour review participant interface
    /// </summary>
    public interface IBehaviourReviewParticipant
    {
        #region Properties

        /// <summary>
        /// Gets the id
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets or sets the attended
        /// </summary>
        bool Attended { get; set; }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        BehaviourReviewParticipantStatus Status { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns the participant
        /// </summary>
        /// <param name="participant">IBehaviourReviewParticipant</param>
        void Assign(IBehaviourReviewParticipant participant);

        /// <summary>
        /// Clears the change flags
        /// </summary>
        void ClearChangeFlags();

        /// <summary>
        /// Changeds this instance
        /// </summary>
        /// <returns>RT/F</returns>
        bool Changed();

        /// <summary>
        /// Validates this instance
        /// </summary>
        /// <returns>RT/F</returns>
        bool Valid();

        /// <summary>
        /// Load data from data row
        /// </summary>
        /// <param name="table">DataRow</param>
        void Load(DataRow table);

        /// <summary>
        /// Builds the review participant save xml
        /// </summary>
        /// <param name="xmlParameter">DatabaseXMLParameter</param>
        void BuildReviewParticipantSaveXML(DatabaseXMLParameter xmlParameter);
        #endregion
    }
}
