/*
 * Represents one staff member linked to a behaviour record in a role, built blank, from a database
 * row or as a copy. The change, undo and validation methods walk an AttributesCollection, while a
 * separate StaffLinkStatus tells the save code how to treat the link. GenerateStaffLinkXML writes
 * one row of values whose order must match GetStaffLinkXMLColumnNames.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{

	public class BehaviourStaffLink
	{
		/// <summary>
		/// Built by initialiseAttributes with this instance as owner; ClearChangeFlag, Changed and
		/// UndoChanges iterate over it, so it must exist before any of them run.
		/// </summary>
		private AttributesCollection attributes;

		/// <summary>
		/// Kept apart from the attribute flags: Changed ignores it, ClearChangeFlag resets it to
		/// Unchanged, and GenerateStaffLinkXML writes it unless the link is being deleted.
		/// </summary>
		private StaffLinkStatus status = StaffLinkStatus.Unchanged;

		private IntegerAttribute id = new IntegerAttribute(InformationDomainEnum.Generic);

		private IntegerAttribute behaviourId = new IntegerAttribute(InformationDomainEnum.Generic);

		private ObjectAttribute personSummary = new ObjectAttribute(InformationDomainEnum.StaffNameSelect);

		private EntityAttribute role = new EntityAttribute(InformationDomainEnum.Generic,
				new AbstractCollectionReference(BehaviourCache.GetBehaviourRoles));

		public ValidationErrors ValidationErrors = new ValidationErrors();

		public BehaviourStaffLink()
		{
			this.initialiseAttributes();
			// A blank summary has PersonID 0 until a staff member is chosen, which Valid reports
			// as an error.
			this.personSummary.Value = new PersonSummary();
			this.ClearChangeFlag();
		}

		public BehaviourStaffLink(DataRow row)
		{
			initialiseAttributes();
			// The row's link_id column becomes this link's ID, while its id column is the
			// behaviour the link belongs to.
			SqlBinding.BindAttribute(row, "link_id", this.id);
			SqlBinding.BindAttribute(row, "id", this.behaviourId);
			SqlBinding.BindAttribute(row, "role_id", role);
			this.personSummary.Value = new PersonSummary(row);
			ClearChangeFlag();
		}

		public BehaviourStaffLink(BehaviourStaffLink copy)
		{
			initialiseAttributes();
			// Values pass through the property setters, and the change flags are not cleared
			// afterwards.
			this.Assign(copy);
		}

		public StaffLinkStatus Status
		{
			get { return status; }
			set { this.status = value; }
		}

		public IntegerAttribute IdAttribute
		{
			get { return this.id; }
		}

		public IntegerAttribute BehaviourIdAttribute
		{
			get { return this.behaviourId; }
		}

		public ObjectAttribute StaffSummaryAttribute
		{
			get { return this.personSummary; }
		}

		public AttributesCollection Attributes
		{
			get { return this.attributes; }
		}

		public EntityAttribute RoleAttribute
		{
			get { return this.role; }
		}

		public int ID
		{
			get { return this.id.Value; }
			set { this.id.Value = value; }
		}

		public int BehaviourId
		{
			get { return this.behaviourId.Value; }
			set { this.behaviourId.Value = value; }
		}

		public PersonSummary PersonSummary
		{
			get { return this.personSummary.Value as PersonSummary; }
			set { this.personSummary.Value = value; }
		}

		public BehaviourRole Role
		{
			get { return this.role.Value as BehaviourRole; }
			set { this.role.Value = value; }
		}

		public virtual void ClearChangeFlag()
		{
			foreach (AbstractAttribute attribute in this.attributes)
			{
				attribute.ClearChangeFlag();
			}
			this.status = StaffLinkStatus.Unchanged;
		}

		public virtual bool Changed()
		{
			var changed = false;
			foreach (AbstractAttribute attribute in this.attributes)
			{
				changed = changed || attribute.Changed();
			}
			return changed;
		}

		public virtual bool Valid()
		{
			this.ValidationErrors.Clear();
			AbstractAttribute.Valid(this, this.ValidationErrors);
			// Checked after the attribute rules: PersonID 0 means no staff member was picked, and
			// the message starts with the summary's chosen full name.
			if (this.PersonSummary.PersonID == 0)
			{
				ValidationError chosenStaff = new ValidationError();
				chosenStaff.Message = Cache.UserInterfaceLabel(string.Format("{0} Please select an staff", PersonSummary.ChosenFullName));
				ValidationErrors.Add(chosenStaff);
			}
			return (this.ValidationErrors.Count == 0);
		}

		public virtual void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
		}

		public void Assign(BehaviourStaffLink copy)
		{
			this.ID = copy.ID;
			this.BehaviourId = copy.BehaviourId;
			this.Role = copy.Role;
			this.PersonSummary = copy.PersonSummary;
			// Status is copied directly, so a copy of a New link stays New.
			this.status = copy.status;
		}

		public bool HasSameStudent(BehaviourStaffLink newStaff)
		{
			// Returns false only when both the person summary ID and the behaviour ID match the
			// other link; any difference gives true.
			bool result = true;

			if ((PersonSummary.ID == newStaff.PersonSummary.ID) && (BehaviourIdAttribute.Value == newStaff.BehaviourIdAttribute.Value))
			{
				result = false;
			}

			return result;
		}

		private void initialiseAttributes()
		{
			this.attributes = new AttributesCollection(this);
		}

		public static string[] GetStaffLinkXMLColumnNames()
		{
			String[] ColumnsNames;
			// Five names, one per value added in GenerateStaffLinkXML and in the same order;
			// changing one list means changing the other.
			ColumnsNames = new String[] {
				"linkId",
				"id",
				"personId",
				"roleId",
				"status"
			};
			return ColumnsNames;
		}

		/// <summary>
		/// A removed link (deleted) goes out with the status Deleted.
		/// </summary>
		public void GenerateStaffLinkXML(DatabaseXMLParameter xmlParameter, bool deleted)
		{
			var Data = new System.Collections.ArrayList();
			Data.Add(id);
			Data.Add(behaviourId);
			Data.Add(PersonSummary.PersonIDAttribute);
			// A link without a role sends null instead of reading Role, which would be null here.
			Data.Add(RoleAttribute.IsNull ? null : (object)Role.IDAttribute.Value);
			// Deleted overrides the stored status, so a removed link is sent as Deleted whatever
			// its last status was.
			Data.Add(deleted ? (int)StaffLinkStatus.Deleted : (int)this.status);
			xmlParameter.AppendData((object[])Data.ToArray(typeof(object)));
		}

	}

}
