namespace SYMETRO.Entities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
	/// Summary description for BehaviourInterventions.
	/// </summary>
	public class BehaviourInterventions : ListAttribute
	{
		public ValidationErrors ValidationErrors = new ValidationErrors();

		#region Constructors
		public BehaviourInterventions( InformationDomainEnum domain) : base( domain)
		{
		}

		public BehaviourInterventions( InformationDomainEnum domain,
									   DataTable dataTable
									 ) : base( domain)
		{						
			this.Populate( dataTable);
		}
		#endregion
		#region Methods
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Replaces the whole list with one intervention per row. The table must not be null.
		/// </summary>
		public void Populate( DataTable dataTable)
		{
			Value.Clear();
			
			foreach ( DataRow datarow in dataTable.Rows)
			{
				this.Add( new BehaviourIntervention( datarow));
			}
		}

        /// <summary>
        /// Keeps only the rows whose intervention_id equals interventionId. The column must be
        /// convertible to int for every row, or Convert.ToInt32 throws.
        /// </summary>
        public void Populate(int interventionId, DataTable dataTable)
        {
            this.Value.Clear();
            foreach (DataRow row in dataTable.Rows)
            {
                if (Convert.ToInt32(row["intervention_id"]) == interventionId)
                {
                    this.Add(new BehaviourIntervention(row));
                }
            }
        }

        /// <summary>
        /// Reorders the list newest date first by rebuilding it.
        /// </summary>
        public void Sort()
        {
            List<BehaviourIntervention> interventions = this.Value.Cast<BehaviourIntervention>()
                .Select(i => i)
                .OrderByDescending(li => li.InterventionDate).ToList();
            this.Value.Clear();
            interventions.ForEach(Add);
        }
        public void Add( BehaviourIntervention intervention)
		{			
			Value.Add( intervention);
		}

		public void Insert( int index, BehaviourIntervention intervention)
		{
			Value.Insert( index, intervention);
		}

		public void Remove( int index)
		{
			if ( index >= 0 && index < Value.Count)
			{
				Value.RemoveAt(index);
			}
		}

		public void Remove( BehaviourIntervention intervention)
		{			
			if ( Value.Contains( intervention))
			{
				Value.Remove( intervention);
			}
		}

		public BehaviourIntervention Item(int itemIndex)
		{
			if( itemIndex >= 0 && itemIndex < this.Value.Count)
			{
				return this.Value[itemIndex] as BehaviourIntervention; 
			}
			
			return null;
		}

        public BehaviourIntervention ItemByID(int id)
        {
            List<BehaviourIntervention> interventions = this.Value.Cast<BehaviourIntervention>()
                .Where(i => i.InterventionID == id).ToList();
            // Ids are not checked for uniqueness, so if several items share an id the first one
            // wins.
            if (!interventions.Any()) return null;
            return interventions[0];
        }
        /// <summary>
        /// Wrapper for base changed for things that can be easily unit tested without database.
        /// </summary>
        public bool Changed()
        {
            return this.isChanged();
        }

        /// <summary>
        /// Returns true if any item of the collection has changed
        /// </summary>
        protected override bool isChanged()
        {
            bool changed = base.isChanged();

            if (!changed)
            {
                // changed attribute not set, so examine status or attribute of any
                // of the items
                List<BehaviourIntervention> behaviourInterventions = this.Value.Cast<BehaviourIntervention>()
                    .Where(i => i.Status != EntityStatusEnum.Unchanged || i.Changed()).ToList();
                changed = behaviourInterventions.Any();
            }
			return changed;			
		}

		/// <summary>
		/// Returns true if all items are valid
		/// </summary>
		public override bool Valid()
		{
            // Only items whose date lies inside the DBMinDate to academic-year-end range are
            // validated here. An item dated outside that range is skipped, so it never causes a
            // false result.
            List<BehaviourIntervention> behaviourInterventions = this.Value.Cast<BehaviourIntervention>()
                .Where(i => i.InterventionDate >= Cache.DBMinDate &&
                            i.InterventionDate <= StudentCache.CurrentAcademicYear.EndDate && !i.Valid()).ToList();
            if (behaviourInterventions.Any()) return false;
			return true;
		}

		/// <summary>
		/// builds the XML string that contains any new/updated behaviour interventions
		/// </summary>
		public string GetInterventionSaveXMLContent ()
		{
			// one off xml parameter as this should be a save xml for an entire family of
			// interventions
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			// process each added/updated/deleted intervention in the collection			
            List<BehaviourIntervention> behaviourInterventions = this.Value.Cast<BehaviourIntervention>()
                .Where(i => i.Status != EntityStatusEnum.Unchanged).ToList();
            behaviourInterventions.ForEach(li => li.BuildInterventionSaveXML(xmlParameter));

            return xmlParameter.XMLContent( BehaviourIntervention.GetSaveXMLColumnNames() );
		}
	
		#endregion
	
	}
}
