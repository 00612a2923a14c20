using System;
using System.Collections;
using System.Data;


namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for BehaviourReviewCollection.
    /// </summary>
    public class BehaviourReviews : ListAttribute
    {
        #region fields
        /// <summary>
        /// Stores validation errors.
        /// </summary>
        public ValidationErrors ValidationErrors = new ValidationErrors();
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that will set the domain of the object.
        /// </summary>
        public BehaviourReviews(InformationDomainEnum domain) : base(domain)
        {
        }

        /// <summary>
        /// Constructor that will set the domain and contents of the object.
        /// </summary>
        public BehaviourReviews(InformationDomainEnum domain, DataTable dataTable)
            : base(domain)
        {
            Populate(dataTable);
        }

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Override method to specify the type of the concrete collection.
        /// </summary>
        /// <returns>An object specifying the concrete collection to use.</returns>
        protected override IList createEmptyList()
        {
            return new ArrayList();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Method to fetch the data.
        /// </summary>
        public void Populate(DataTable dataTable)
        {
            Value.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                Add(new BehaviourReview(row));
            }
        }

        /// <summary>
        /// Keeps only the rows for this behaviour; the behaviour_id column must be present and not
        /// null, or Convert throws.
        /// </summary>
        public void Populate(int behaviourId, DataTable dataTable)
        {
            Value.Clear();

            foreach (DataRow row in dataTable.Rows)
            {
                if (Convert.ToInt32(row["behaviour_id"]) == behaviourId)
                {
                    Add(new BehaviourReview(row));
                }
            }
        }
        #endregion

        #region Collection Methods
        /// <summary>
        /// Method to add an item to the end of the collection.
        /// </summary>
        /// <param name="review">The item to add.</param>
        public void Add(BehaviourReview review)
        {
            Value.Add(review);
        }

        /// <summary>
        /// Method to add an item to the collection at a specified index
        /// </summary>
        /// <param name="review">The item to add.</param>
        /// <param name="index">The index at which to insert the item</param>
        public void Insert(int index, BehaviourReview review)
        {
            Value.Insert(index, review);
        }

        /// <summary>
        /// Method to remove an item from a specified index
        /// </summary>
        /// <param name="index">The index from which to remove the item</param>
        public void Remove(int index)
        {
            if (index >= 0 && index < Value.Count)
                Value.RemoveAt(index);
        }

        /// <summary>
        /// Method to remove an item.
        /// </summary>
        /// <param name="review">The item to remove.</param>
        public void Remove(BehaviourReview review)
        {
            Value.Remove(review);
        }

        /// <summary>
        /// Method to get an item from the collection
        /// </summary>
        /// <param name="itemIndex">The index of the item to return</param>
        /// <returns>A behaviour review item.</returns>
        public BehaviourReview Item(int itemIndex)
        {
            return Value[itemIndex] as BehaviourReview;
        }

        /// <summary>
        /// Method to return the behaviour review with the specified id.
        /// </summary>
        /// <param name="id">The id to test against.</param>
        /// <returns>The behaviour review with the specified id.</returns>
        public BehaviourReview ItemByID(int id)
        {
            foreach (BehaviourReview review in Value)
            {
                if (review.ReviewID == id)
                {
                    return review;
                }
            }

            return null;
        }

        public BehaviourReview ItemByLinkID(int linkId)
        {
            foreach (BehaviourReview review in Value)
            {
                // Returns the first review for the link; any others with the same link are not
                // reached.
                if (review.StudentLinkID == linkId)
                {
                    return review;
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
                foreach (BehaviourReview review in Value)
                {
                    // The list can count as changed through a review's save status even when its
                    // membership is the same.
                    if (review.Status != BehaviourReviewSaveStatus.Unchanged)
                    {
                        different = true;
                        break;
                    }
                }
            }
            return different;
        }
        #endregion

        #region Save XML
        /// <summary>
        /// Return the XML required for saving the collection.
        /// </summary>
        /// <returns>XML that can be used for saving the collection.</returns>
        public string GetReviewsSaveXMLContent()
        {			
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
            foreach (BehaviourReview review in Value)
            {
                review.BuildReviewSaveXML(xmlParameter);
            }

            return xmlParameter.XMLContent(BehaviourReview.GetSaveXMLColumnNames());
        }

        public void GetReviewsSaveXMLContent(DatabaseXMLParameter xmlParameter)
        {
            foreach (BehaviourReview review in Value)
            {
                review.BuildReviewSaveXML(xmlParameter);
            }
        }

        /// <summary>
        /// Method to create the XML to represent the tuples.
        /// </summary>
        public string GetReviewParticipantsSaveXMLContent()
        {
            // All reviews' participants go into a single parameter, and each row carries its own
            // review_id to tell them apart.
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
            foreach (BehaviourReview review in Value)
            {
                // performing the operation on the review will build a composite XML for all participants for all reviews
                review.BuildReviewParticipantsSaveXML(xmlParameter);
            }

            return xmlParameter.XMLContent(BehaviourReviewParticipants.GetSaveXMLColumnNames());
        }

        public void GetReviewParticipantsSaveXMLContent(DatabaseXMLParameter xmlParameter)
        {
            foreach (BehaviourReview review in Value)
            {
                review.BuildReviewParticipantsSaveXML(xmlParameter);
            }
        }

        public string GetReviewDocumentsSaveXmlContents()
        {
            // Collects the documents of every review so they are written as one save set.
            Documents documents = new Documents();

            foreach (BehaviourReview review in Value)
            {
                documents.AddRange(review.Documents);
            }

            return documents.GetSaveXMLContent();
        }

        public void GetReviewDocumentsSaveXmlContents(DatabaseXMLParameter xmlParameter)
        {
            Documents documents = new Documents();

            foreach (BehaviourReview review in Value)
            {
                documents.AddRange(review.Documents);
            }

            documents.GetSaveXMLContent(xmlParameter);
        }
        #endregion
    }
}
