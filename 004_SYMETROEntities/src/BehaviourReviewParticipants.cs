using System;
using System.Collections;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for BehaviourReviewParticipants.
    /// </summary>
    public class BehaviourReviewParticipants: ListAttribute
    {
        #region private constants

        private const string COLUMN_LINK_TYPE = "link_type";
        private const string AGENCY_TYPE = "Agency";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that will set the domain on the object.
        /// </summary>
        public BehaviourReviewParticipants(InformationDomainEnum domain): base(domain)
        {
        }

        /// <summary>
        /// Constructor that will set the domain and contents of the object.
        /// </summary>
        public BehaviourReviewParticipants(InformationDomainEnum domain, int reviewId, DataTable dataTable): base(domain)
        {
            Populate(dataTable, reviewId);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to fetch the data.
        /// </summary>
        public void Populate(DataTable dataTable, int reviewId)
        {
            // Any existing participants are removed first, so an empty table leaves an empty list.
            Value.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                // Only the exact, case-sensitive text "Agency" becomes an agency; every other
                // value, including DBNull, loads as an adult.
                if (row[COLUMN_LINK_TYPE].ToString() == AGENCY_TYPE)
                {
                    StudentLinkedAgency agency = new StudentLinkedAgency(reviewId, row);
                    Add(agency);
                }
                else
                {
                    StudentLinkedAdult adult = new StudentLinkedAdult(reviewId, row);
                    Add(adult);
                }
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Override method to specify the type of the concrete collection.
        /// </summary>
        /// <returns>An object specifying the concrete collection to use.</returns>
        protected override IList createEmptyList()
        {
            return new ArrayList();
        }
        #endregion

        public void Add(IBehaviourReviewParticipant reviewParticipant)
        {
            Value.Add(reviewParticipant);
        }

        /// <summary>
        /// Specify the collection to be added to this one.
        /// </summary>
        public void AddRange( BehaviourReviewParticipants reviewParticipants )
        {
            // Adds the same participant objects, not copies, so both collections share them.
            foreach ( IBehaviourReviewParticipant participant in reviewParticipants.Value )
            {
                Value.Add( participant );
            }
        }

        /// <summary>
        /// Method to assign the participants from one collection to this one.
        /// </summary>
        /// <param name="reviewParticipants">Participant collection to copy.</param>
        public void Assign(BehaviourReviewParticipants reviewParticipants)
        {
            foreach (IBehaviourReviewParticipant participant in reviewParticipants.Value)
            {
                if (participant.Status != BehaviourReviewParticipantStatus.Deleted)
                {
                    if (participant.Type.ToLower() != "agency")
                        Value.Add(new StudentLinkedAdult(participant as StudentLinkedAdult));
                    else
                        Value.Add(new StudentLinkedAgency(participant as StudentLinkedAgency));
                }
            }
        }

        /// <summary>
        /// Method to add an item to the collection at a specified index
        /// </summary>
        /// <param name="index">The index at which to insert the item</param>
        /// <param name="participant">The item to insert.</param>
        public void Insert(int index, IBehaviourReviewParticipant participant)
        {
            Value.Insert(index, participant);
        }

        /// <summary>
        /// Method to remove an item from a specified index
        /// </summary>
        /// <param name="index">The index from which to remove the item</param>
		public void Remove(int index)
		{
			// An index out of range is ignored and does not throw.
			if (index >=0 && index < Value.Count)
				Value.RemoveAt(index);
		}

        public void Remove(IBehaviourReviewParticipant participant)
        {
            Value.Remove(participant);
        }

        /// <summary>
        /// Method to determine if the specified item has already been added to the collection
        /// </summary>
        /// <param name="item">The item in question</param>
        /// <returns>A bool signifying presence of item in collection</returns>
        public bool Contains(IBehaviourReviewParticipant item)
        {
            foreach (IBehaviourReviewParticipant participant in Value)
            {
                // Deleted participants are not counted, so a person who was removed can be added
                // again. The match is on both Id and Type because adult and agency IDs can clash.
                if (participant.Id == item.Id && participant.Type == item.Type && participant.Status != BehaviourReviewParticipantStatus.Deleted)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Method to determine if the item exists with the same role - if so return it otherwise null
        /// </summary>
        public IBehaviourReviewParticipant ExistsWithSameRole(IBehaviourReviewParticipant item)
        {
            // Unlike Contains, this also returns deleted entries, so a deleted one can be found
            // and restored.
            foreach (IBehaviourReviewParticipant participant in Value)
            {
                if (participant.Id == item.Id && participant.Type == item.Type)
                    return participant;
            }

            return null;
        }
 
        /// <summary>
        /// Method to get an item from the collection
        /// </summary>
        /// <param name="itemIndex">The index of the item to return</param>
        public IBehaviourReviewParticipant Item(int itemIndex)
        {
            return Value[itemIndex] as IBehaviourReviewParticipant;
        }

        /// <summary>
        /// Method to return the item with the specified id
        /// </summary>
        /// <param name="id">The id to test against</param>
        /// <returns>The participant with the specified id</returns>
        public IBehaviourReviewParticipant ItemByID(int id)
        {
            foreach (IBehaviourReviewParticipant reviewParticipant in Value)
            {
                // Matches on Id alone, so an adult and an agency with the same number can be
                // confused; the first match wins.
                if (reviewParticipant.Id == id)
                {
                    return reviewParticipant;
                }
            }

            return null;
        }

        /// <summary>
        /// Method to return the difference in values between two collections.
        /// </summary>
        /// <returns>Returns true if there are differences, false if not.</returns>
        protected override bool isChanged()
        {
            bool different = base.isChanged();

            if (!different)
            {
                foreach (IBehaviourReviewParticipant reviewParticipant in Value)
                {
                    // Picks up participants that were added, edited or deleted by status even when
                    // the list itself is unchanged.
                    if (reviewParticipant.Status != BehaviourReviewParticipantStatus.Unchanged)
                    {
                        different = true;
                        break;
                    }
                }
            }

            return different;
        }

        /// <summary>
        /// Returns the Save XMl for the participants contained in the list
        /// </summary>
        public void GetReviewParticipantsSaveXMLContent(DatabaseXMLParameter xmlParameter)
        {
            foreach (IBehaviourReviewParticipant reviewParticipant in this.Value)
            {
                reviewParticipant.BuildReviewParticipantSaveXML(xmlParameter);
            }
        }

        /// <summary>
        /// Get the column names for the Save XML
        /// </summary>
        public static string[] GetSaveXMLColumnNames()
        {
            // Column order must match the arrays built in the BuildReviewParticipantSaveXML
            // methods of StudentLinkedAdult and StudentLinkedAgency.
            return new string[] { "id", 
									"review_id", 
									"attended", 
									COLUMN_LINK_TYPE,
									"status" };
        }
    }
}
