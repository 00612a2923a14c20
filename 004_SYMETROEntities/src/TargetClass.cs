/*
 * Links one report-card target to an event instance, together with whether the target was
 * achieved. The instance id and achieved flag are attributes bound from a DataRow. Change
 * tracking, validation and undo are delegated to static AbstractAttribute helpers that work on
 * this object. BuildSaveXML writes a row only when something changed, and CompareTo orders
 * instances by their target's priority.
 */
using System;
using System.Data;

namespace SYMETRO.Entities 
{
	public class TargetClass : IComparable   
	{
		private ValidationErrors errors = new ValidationErrors();
        public ValidationErrors Errors => errors;
        /// <summary>
        /// Starts as an empty ReportCardTarget. Only the constructors and the Populate overload
        /// that take a target replace it.
        /// </summary>
        private ReportCardTarget target = new ReportCardTarget();
		private IntegerAttribute eventInstanceId  = new IntegerAttribute(1, InformationDomainEnum.NONE);
        public int EventInstanceId
		{ get { return eventInstanceId.Value; } set { eventInstanceId.Value = value; } }
		
		private BoolAttribute achieved = new BoolAttribute( InformationDomainEnum.NONE );
        public bool Achieved
		{ get { return achieved.Value; } set { this.achieved.Value = value; } }

        public ReportCardTarget Target => target;

        public IntegerAttribute EventInstanceIdAttribute => eventInstanceId;

        public BoolAttribute AchievedAttribute => achieved;

        public TargetClass()
		{
		}
		/// <summary>
		/// Leaves the default empty target in place, since the row carries no target.
		/// </summary>
		public TargetClass(DataRow dataRow) : this()
		{
			Populate(dataRow);
		}
		public TargetClass(ReportCardTarget tgt, DataRow dataRow) : this()
		{
			Populate(tgt, dataRow);
		}
		public TargetClass(ReportCardTarget tarGet, int instanceid, bool achieved) : this()
		{
			this.target = tarGet;
			this.EventInstanceId = instanceid;
            this.Achieved = achieved;
		}
		public void Populate( DataRow dataRow )
		{			
			// Binds only the instance id and achieved flag; the target is never read from the row.
			SqlBinding.BindAttribute(dataRow, "event_instance_id", eventInstanceId);     
			SqlBinding.BindAttribute(dataRow, "target_achieved", achieved);     
		}
		public void Populate(ReportCardTarget cardtarget, DataRow dataRow )
		{
            this.target = cardtarget;
			Populate(dataRow);
		}

        public void ClearChangeFlags()
        {
            AbstractAttribute.ClearChangeFlags(this);
        }
        public bool Changed()
        {
            return AbstractAttribute.Changed(this);
        }

        /// <summary>
        /// Clears the error list first, so each call reports only the current problems.
        /// </summary>
        public bool Valid()
        {	

            errors.Clear();
            AbstractAttribute.Valid(this, errors);

            return (errors.Count == 0);
        }

        public void UndoChanges()
        {
            AbstractAttribute.UndoChanges(this);
        }
		public void BuildSaveXML(DatabaseXMLParameter xmlParam)
		{
			if(Changed())
			{
                // Appends three values in the order of GetSaveXMLColumnNames: the target's id
                // attribute, the instance id attribute, and the achieved flag as the character 1
                // or 0.
                xmlParam.AppendData(this.Target.TargetIDAttribute, eventInstanceId, (Achieved == true ? '1' : '0'), null);
            }
		}

		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] {"target_id", "event_instance_id", "target_achieved"};
		}
        /// <summary>
        /// Sorts ascending by target priority. For example, priority 2 against 5 returns -1, so the
        /// first sorts earlier, and equal priorities return 0. An argument that is not a
        /// TargetClass throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            TargetClass tc = (TargetClass)obj;
            int tcpriority = tc.target.Priority;
            if (this.target.Priority > tcpriority) { return 1; }
            if (this.target.Priority < tcpriority) { return -1; }
            return 0;
        }


    }
}
