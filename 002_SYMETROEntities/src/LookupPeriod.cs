using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A short name description object.  This is normally used in the Lookup tables.
	/// </summary>
    public class LookupPeriod : IIDCodeDescriptionEntity
	{
		#region Private Data
		private IntegerAttribute eventID;
		private StringAttribute code;
		private StringAttribute eventDescription;
		#endregion
		
		#region Constructor
        /// <summary>
        /// Construct a LookupPeriod object from a DataRow
        /// </summary>
        /// <param name="row">The row to copy from</param>
        public LookupPeriod(DataRow row, InformationDomainEnum informationDomain)
        {
            // The row is checked before any attribute is built, so a null row fails without doing
            // any work.
            if (row == null)
                throw new ArgumentNullException("row");

            // Code and description share the same string attribute construction arguments.
            this.eventID = new IntegerAttribute(1, informationDomain);
            this.code = new StringAttribute(1, 32, informationDomain);
            this.eventDescription = new StringAttribute(1, 32, informationDomain);
			
			// event_id, code and event_description must all be present in the lookup result row.
			SqlBinding.BindAttribute(row, "event_id", this.eventID);
			SqlBinding.BindAttribute(row, "code", this.code);
			SqlBinding.BindAttribute(row, "event_description", this.eventDescription);
        }
		#endregion
		
		#region Properties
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

		#endregion
		
        #region Methods
        // Override the tostring method to ensure it returns the description
        public override string ToString()
        {
            return eventDescription.Value;
        }
        #endregion
		
		#region IIDCodeDescriptionWrapper
		/// <summary>
		/// Code and ID are read-only through the interface. Only Description can be changed.
		/// </summary>
		public string Code
		{
			get {return this.code.Value; }
		}
		public string Description
		{
			get {return this.eventDescription.Value; }
			set {this.eventDescription.Value = value; }
		}
		public int ID
		{
			get {return this.eventID.Value;}
		}
		#endregion
	}
}
