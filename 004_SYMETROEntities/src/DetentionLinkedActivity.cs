/*
 * Holds one link between a detention and an activity, loaded from a data row, tracked for edits
 * and written out as a save row. Populate or Assign fill the three attributes and reset the status
 * to Unchanged. Delete or the Status setter mark the link, and BuildLinkedStudentSaveXML then
 * emits a row whose four values line up with GetSaveXMLColumnNames.
 */
namespace SYMETRO.Entities
{
	using System.Data;

	public class DetentionLinkedActivity : IValidateable
	{
		#region Fields
		/// <summary>
		/// Save state read by BuildLinkedStudentSaveXML and Changed. Delete and the Status setter
		/// change it, and the reset methods put it back to Unchanged.
		/// </summary>
		EntityStatusEnum status = EntityStatusEnum.Unchanged;
		#endregion Fields

		#region Private attributes
		private IntegerAttribute activityLinkId = new IntegerAttribute(InformationDomainEnum.SEMIS);
		private IntegerAttribute detentionId = new IntegerAttribute(0, InformationDomainEnum.SEMIS);
		private EntityAttribute detentionActivity = new EntityAttribute(InformationDomainEnum.SEMIS, new AbstractCollectionReference(BehaviourCache.GetDetentionActivites));

		#endregion

		#region Accessors
		public int ActivityLinkId
		{
			get { return (int) activityLinkId.Value; }
			set { activityLinkId.Value = value; }
		}

		public int DetentionId
		{
			get { return detentionId.Value; }
			set { detentionId.Value = value; }
		}

		public DetentionActivity DetentionActivity
		{
			get { return detentionActivity.Value as DetentionActivity; }
			set { detentionActivity.Value = value; }
		}

		public IntegerAttribute ActivityLinkIdAttribute
		{
			get { return (activityLinkId); }
		}

		public IntegerAttribute DetentionIdAttribute
		{
			get { return (detentionId); }
		}

		public EntityAttribute DetentionActivityAttribute
		{
			get { return (detentionActivity); }
		}

		public EntityStatusEnum Status { get { return status; } set {status = value;} } 
		#endregion
		
		#region Construction
		public DetentionLinkedActivity()
		{
		}

		public DetentionLinkedActivity(DataRow dataRow) : this()
		{
			this.Populate(dataRow);
		}

		public DetentionLinkedActivity(DetentionLinkedActivity activity) : this()
		{
			this.Assign(activity);
		}

		/// <summary>
		/// Copies the three values, then clears the change flags. That also resets status to
		/// Unchanged, so a copy does not carry the source's status.
		/// </summary>
		public void Assign(DetentionLinkedActivity activity)
		{
			this.activityLinkId.Value = activity.activityLinkId.Value;
			this.detentionActivity.Value = activity.detentionActivity.Value;
			this.detentionId.Value = activity.detentionId.Value;
			this.ClearChangeFlags();
		}

		#endregion 

		#region XML
		/// <summary>
		/// Nothing is appended while the link is unchanged. A deleted link sends only its id and
		/// status, with the detention and activity columns null. The argument order must match
		/// GetSaveXMLColumnNames.
		/// </summary>
		public void BuildLinkedStudentSaveXML(DatabaseXMLParameter xmlParameter)
		{
			if (Status == EntityStatusEnum.Unchanged)
			{
				return;
			}

			xmlParameter.AppendData(this.activityLinkId
				, status != EntityStatusEnum.Deleted ? this.detentionId : null
				, status != EntityStatusEnum.Deleted ? this.detentionActivity : null
				, (int) this.Status);
		}

		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] {"activity_link_id", "detention_id", "detention_activity_id", "status"};
		}
		#endregion

		#region Transfer object
		public void Populate(DataRow dataRow)
		{
			SqlBinding.BindAttribute(dataRow, "activity_link_id", this.activityLinkId);
			SqlBinding.BindAttribute(dataRow, "detention_id", this.detentionId);
			SqlBinding.BindAttribute(dataRow, "detention_activity_id", this.detentionActivity);
			this.Status = EntityStatusEnum.Unchanged;
			this.ClearChangeFlags();
		}

		#endregion

		#region IValidateable Members

		#region Construction
		public ValidationErrors ValidationErrors = new ValidationErrors();
		#endregion

		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
			this.Status = EntityStatusEnum.Unchanged;
		}

		public bool Valid()
		{
			this.ValidationErrors.Clear();
			AbstractAttribute.Valid(this, this.ValidationErrors);
			bool ok = this.ValidationErrors.Count == 0;
			return ok;
		}

		/// <summary>
		/// Besides the generic attribute check, each attribute and the status are tested directly.
		/// A status set by Delete therefore counts as a change even when no value was touched.
		/// </summary>
		public bool Changed()
		{
			bool returnValue = false;
			returnValue = (AbstractAttribute.Changed(this)
					|| activityLinkId.Changed()
					|| detentionActivity.Changed()
					|| detentionId.Changed()
					|| status != EntityStatusEnum.Unchanged);

			return (returnValue);
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
			status = EntityStatusEnum.Unchanged;
		}
		#endregion

		/// <summary>
		/// Only marks the link: it stays in its list and goes out as a deleted row the next time
		/// the save XML is built.
		/// </summary>
		public void Delete()
		{
			this.status = EntityStatusEnum.Deleted;
		}


	}
}
