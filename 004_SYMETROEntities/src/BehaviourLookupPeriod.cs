/*
 * Wraps one lookup period row as an id, a code and a description. The id and code are read-only
 * and the description can be set. Each instance creates its own attributes in the caller's
 * information domain and binds them once, in the constructor.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// A behaviour lookup period bound from a data row.
    /// </summary>
    public class BehaviourLookupPeriod : IIDCodeDescriptionEntity
    {
        private IntegerAttribute eventID;
        private StringAttribute code;
        private StringAttribute eventDescription;

        public BehaviourLookupPeriod(DataRow row, InformationDomainEnum informationDomain)
        {
            // A null row fails here, before any attribute is created.
            if (row == null)
            {
                throw new System.ArgumentNullException("row");
            }

            this.eventID = new IntegerAttribute(1, informationDomain);
            this.code = new StringAttribute(1, 32, informationDomain);
            this.eventDescription = new StringAttribute(1, 32, informationDomain);

            SqlBinding.BindAttribute(row, "event_id", eventID);
            SqlBinding.BindAttribute(row, "code", code);
            SqlBinding.BindAttribute(row, "event_description", eventDescription);
        }

        public IntegerAttribute EventIDAttribute
        {
            get { return this.eventID; }
        }

        public StringAttribute CodeAttribute
        {
            get { return this.code; }
        }

        public StringAttribute EventDescriptionAttribute
        {
            get { return this.eventDescription; }
        }

        #region IDescribableEntity Members

        /// <summary>
        /// Returns the description, so a period shows as its description wherever it is turned into
        /// text.
        /// </summary>
        public override string ToString()
        {
            return this.eventDescription.Value;
        }

        public string Code
        {
            get { return this.code.Value; }
        }

        public string Description
        {
            get { return this.eventDescription.Value; }
            set { this.eventDescription.Value = value; }
        }

        #endregion

        #region IIDCodeDescriptionEntity Members

        /// <summary>
        /// The ID comes from the event_id column and has no setter.
        /// </summary>
        public int ID
        {
            get { return this.eventID.Value; }
        }

        #endregion
    }
}
