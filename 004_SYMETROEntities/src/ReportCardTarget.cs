/*
 * Models the prioritised targets on a report card and the list that holds them. Each
 * ReportCardTarget tracks a save status (Unchanged, New, Updated, Deleted) alongside its attribute
 * change flags. ReportCardTargets gives added targets the next priority and moves later targets up
 * when one is removed. It keeps saved targets in the list marked Deleted, so the deletion still
 * reaches the save XML. Validation checks each target, then rejects a target type that appears
 * twice among live targets. GetSaveXML asks every target to append itself, and a target writes a
 * row only when it has something to save.
 */
using System;
using System.Data;
using System.Collections ;

namespace SYMETRO.Entities
{
	public class ReportCardTarget : IComparable
	{
		/// <summary>
		/// Save status kept apart from the attribute values. BuildSaveXML writes it as an int into
		/// the status column.
		/// </summary>
		EntityStatusEnum status = EntityStatusEnum.Unchanged;
		private ValidationErrors errors= new ValidationErrors();

		public EntityStatusEnum Status
		{
			get 
			{
				return status;
			}
			set 
			{
				status = value;
			}
		}

		public ValidationErrors Errors
		{
			get 
			{ 
				return errors; 
			}
		}


		#region Attributes
		private IntegerAttribute targetID = new IntegerAttribute(StudentBehaviourPrivileges.BehaviourTypeId);
		private IntegerAttribute reportCardID = new IntegerAttribute(StudentBehaviourPrivileges.BehaviourTypeId);
		private EntityAttribute targetType = new EntityAttribute(StudentBehaviourPrivileges.BehaviourTypeId,new AbstractCollectionReference(BehaviourCache.GetTargetTypes));
		/// <summary>
		/// Priority is bounded to the Int16 range.
		/// </summary>
		private IntegerAttribute priority = new IntegerAttribute(Int16.MinValue,Int16.MaxValue,StudentBehaviourPrivileges.BehaviourTypeId);
		#endregion

		#region Construction
		public ReportCardTarget()
		{
			initialiseAttributes();
		}

		public ReportCardTarget(DataRow row):this()
		{
			Populate(row);
		}
		/// <summary>
		/// Marks both id attributes not visible and makes the target type required. Status is reset
		/// to Unchanged.
		/// </summary>
		private void initialiseAttributes()
		{
			reportCardID.Visible = false;
			targetID.Visible = false;
			targetType.Required = true;
			status=EntityStatusEnum.Unchanged;
		}

		
		#endregion

		#region XML Handling
		/// <summary>
		/// Clears change flags after binding, so a freshly loaded target counts as unchanged with
		/// status Unchanged.
		/// </summary>
		public void Populate(DataRow row)
		{
			SqlBinding.BindAttribute(row, "target_id", targetID);
			SqlBinding.BindAttribute(row, "report_card_id", reportCardID);
			SqlBinding.BindAttribute(row, "target_type_id", targetType);
			SqlBinding.BindAttribute(row, "priority", priority);
			ClearChangeFlags();			
		}

		public void Assign(ReportCardTarget copyFrom)
		{
			targetID.Value		= copyFrom.targetID.Value ;
			reportCardID.Value	= copyFrom.reportCardID.Value ;
			targetType.Value	= copyFrom.targetType.Value ;
			priority.Value		= copyFrom.priority.Value ;

			status				= copyFrom.status;
			// ClearChangeFlags also resets status to Unchanged, so the copy ends with no pending
			// change whatever copyFrom's status was.
			ClearChangeFlags();			
		}


		/// <summary>
		/// Takes the next id from BehaviourIDFactory and marks the target New, so BuildSaveXML
		/// writes it with status New.
		/// </summary>
		public static ReportCardTarget CreateNewTarget()
		{
			ReportCardTarget newTarget = new ReportCardTarget();
			newTarget.targetID.Value = BehaviourIDFactory.GetNextId();
			newTarget.status	= EntityStatusEnum.New;
			return newTarget;
		
		}


		#endregion
		
		#region Properties
		public IntegerAttribute TargetIDAttribute 
		{
			get 
			{ 
				return targetID; 
			}
		}

		public IntegerAttribute ReportCardIDAttribute 
		{
			get 
			{ 
				return reportCardID; 
			}
		}

		public EntityAttribute TargetTypeAttribute 
		{
			get 
			{ 
				return targetType; 
			}
		}

		public IntegerAttribute PriorityAttribute 
		{
			get 
			{ 
				return priority; 
			}
		}

		public int TargetID
		{
			get 
			{ 
				return targetID.Value; 
			}
		}

		public int ReportCardID
		{
			get 
			{ 
				return reportCardID.Value; 
			}
			set
			{
				reportCardID.Value = value;
			}
		}

		public TargetType TargetType
		{
			get 
			{ 
				return targetType.Value as TargetType; 
			}
			set
			{
				targetType.Value = value;
			}
		}

		public int Priority
		{
			get 
			{ 
				return priority.Value; 
			}
			set
			{
				priority.Value = value;
			}
		}
		#endregion
		#region Attribute Handling Funcitons
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
			status = EntityStatusEnum.Unchanged;
		}

		public bool Changed()
		{
			// A target counts as changed when any attribute changed or its status is not
			// Unchanged. A New or Deleted target with untouched values therefore still counts as
			// changed.
			return (AbstractAttribute.Changed(this) || status!=EntityStatusEnum.Unchanged);
		}

		/// <summary>
		/// A Deleted target skips the attribute checks and so always passes, because errors was
		/// just cleared.
		/// </summary>
		public bool Valid()
		{
			errors.Clear();
			if(status!=EntityStatusEnum.Deleted)
				AbstractAttribute.Valid(this, errors);
			return (errors.Count==0);
		}
		#endregion

		/// <summary>
		/// Returns false when both targets carry the same target type, compared with ==. Two
		/// targets that both have no type also match.
		/// </summary>
		public bool ValidateUniqueTarget(ReportCardTarget targetTobeCompared)
		{
			if (this.TargetType == targetTobeCompared.TargetType)
				return false;
			return true;
		}

		/// <summary>
		/// Status goes back to Unchanged whatever it was, so a Deleted or New target also loses
		/// that mark.
		/// </summary>
		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
			status=EntityStatusEnum.Unchanged;
		}

		public void SetReadOnly(bool readOnly)
		{
			priority.ReadOnly = readOnly;
		}

		/// <summary>
		/// Orders by Priority, lowest first. A null argument sorts before this target, and an
		/// argument of another type throws InvalidCastException. For example, priority 2 against 5
		/// gives -1.
		/// </summary>
		public int CompareTo(Object value)
		{
			if (value == null)
				return 1;


			int compareValue;
			compareValue = ((ReportCardTarget)value).Priority;

			if (this.Priority < compareValue)
				return -1;
			
			if (this.Priority > compareValue)
				return 1;

			return 0;
		}

		//===== XML Save Related
		public void BuildSaveXML(DatabaseXMLParameter xmlParam) 
		{
			// An Unchanged target whose attributes changed is promoted to Updated before writing,
			// so calling this method changes the target's status.
			if(this.Changed() || status != EntityStatusEnum.Unchanged) 
			{
				if(status == EntityStatusEnum.Unchanged) 
				{
					status = EntityStatusEnum.Updated;
				}

				// Values must stay in the order of GetSaveXMLColumnNames: the two ids, the type,
				// the priority, then the status as its integer.
				xmlParam.AppendData(
					targetID,
					reportCardID,
					targetType,
					priority,
					(int)status
					) ;
			}
		}
		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] {
									"target_id",
									"report_card_id",
									"target_type_id",
									"priority",
									"status"
								} ;
		}
		//====END of XML Save Related
	}


	/// <summary>
	/// A list attribute whose Value, an ArrayList, holds ReportCardTarget objects. It sorts them by
	/// Priority.
	/// </summary>
	public class  ReportCardTargets : ListAttribute ,IComparable , IComparer
	{

		
		public ValidationErrors Errors 
		{ 
			get 
			{
				return errors; 
			}
		}

		/// <summary>
		/// Filled by Valid from each target's errors and from the duplicate-type check.
		/// </summary>
		private ValidationErrors errors = new ValidationErrors();


		#region Construction

		public ReportCardTargets(InformationDomainEnum domain):base(domain)
		{
		}


		/// <summary>
		/// Defaults the domain to the behaviour-type privilege.
		/// </summary>
		public ReportCardTargets():this(StudentBehaviourPrivileges.BehaviourTypeId)
		{
		}

		
		public ReportCardTargets(InformationDomainEnum domain, DataTable dataTable):this(domain)
		{
			Populate(dataTable) ;
		}

		protected override IList createEmptyList() 
		{
			return new ArrayList() ;
		}
		#endregion


		#region XMLHandling
		/// <summary>
		/// Appends one target without clearing the list or the list's change flag.
		/// </summary>
		public void Populate(DataRow dataRow,  DataColumnCollection dataColumns)
		{
			Value.Add(new ReportCardTarget(dataRow));
		}

		/// <summary>
		/// Replaces the whole list, then clears the list's change flag so the loaded state counts
		/// as unchanged. Each target has already cleared its own flags in Populate.
		/// </summary>
		public void Populate(DataRowCollection dataRows)
		{

			Value.Clear() ;
			foreach ( DataRow row  in dataRows)
			{
				Value.Add(new ReportCardTarget(row));
			}
			base.ClearChangeFlag();
		}

		public void Populate(DataTable table)
		{
			Populate(table.Rows);
		
		}
		#endregion

		#region Collection Maintenance Functions
		public ReportCardTarget Item(int itemIndex) 
		{
			return Value[itemIndex] as ReportCardTarget;
		}

		/// <summary>
		/// A New target was never saved, so it is taken out of the list. Any other target stays in
		/// the list marked Deleted, so GetSaveXML sends the deletion. Both paths close the gap in
		/// priorities.
		/// </summary>
		public void Delete(ReportCardTarget target)
		{
			if (EntityStatusEnum.New == target.Status)
			{
				Remove(target);			
			}
			else
			{
				RemoveTarget(target);
			}
		}


		
		public string GetSaveXMLContent() 
		{
			return "";
		}


		/// <summary>
		/// A plain append: unlike AddTarget, it sets neither priority nor status.
		/// </summary>
		public void Add(ReportCardTarget target) 
		{
			Value.Add(target) ;
		}
		
		/// <summary>
		/// Gives the target the priority after the live targets and marks it New. For example, with
		/// two live targets and one Deleted entry, count reaches 2, so the new target gets priority
		/// 3.
		/// </summary>
		public void AddTarget(ReportCardTarget target)
		{
			int count=0;
			foreach(ReportCardTarget reportTarget in Value)
			{
				if (reportTarget.Status!=EntityStatusEnum.Deleted)
					count++;
			}
			count ++;
			target.Priority = count;
			target.Status = EntityStatusEnum.New;
			
			Value.Add(target);

		}

		/// <summary>
		/// Each live target ranked below the removed one moves up one place, and an Unchanged one
		/// becomes Updated so its new priority is saved. Removing priority 2 from 1, 2, 3 leaves 1
		/// and 2, and the old 3 is now Updated. The removed target itself is not shifted, because
		/// its priority is not greater than its own.
		/// </summary>
		public void RemoveTarget(ReportCardTarget target)
		{
			foreach(ReportCardTarget tmpTarget in Value)
				if (tmpTarget.Status!=EntityStatusEnum.Deleted)
				{
					if(tmpTarget.Priority>target.Priority)
					{
						tmpTarget.Priority--;
						if (tmpTarget.Status== EntityStatusEnum.Unchanged)
							tmpTarget.Status = EntityStatusEnum.Updated;
					}
				}	
			target.Status=EntityStatusEnum.Deleted;
		}


		/// <summary>
		/// Hides the base Remove. It does the same renumbering as RemoveTarget, then drops the
		/// target from the list outright.
		/// </summary>
		public new void Remove(ReportCardTarget target)
		{
			foreach(ReportCardTarget tmpTarget in Value)
			{
				if (tmpTarget.Status!=EntityStatusEnum.Deleted)
				{
					if(tmpTarget.Priority>target.Priority)
					{
						tmpTarget.Priority--;
						if (tmpTarget.Status== EntityStatusEnum.Unchanged)
							tmpTarget.Status = EntityStatusEnum.Updated;
					}
				}
			}
				
			Value.Remove(target);
		}
		#endregion

		
		#region ListAttribute overriddeen functions
		/// <summary>
		/// Reports a change when the list itself changed or any target reports Changed, stopping at
		/// the first changed target.
		/// </summary>
		protected override bool isChanged() 
		{

			bool changed = base.isChanged() ;
			if(!changed) 
			{
				foreach(ReportCardTarget instance in Value) 
				{
					changed = instance.Changed() ;
					if(changed) 
					{
						break ;
					}
				}
			}
			return changed ;
		}

		/// <summary>
		/// Returns false at the first invalid target, which is before the duplicate check runs and
		/// before ValidationFailureDescription is set.
		/// </summary>
		public override bool Valid() 
		{
			bool valid = base.Valid();
			if (valid)
			{
				errors.Clear();
				foreach(ReportCardTarget instance in Value) 
				{
					if(instance != null)
					{
						valid = instance.Valid() ;

						errors = errors + instance.Errors;
            
						if (!instance.Valid()) 
						{
							return false ;
						}
					}
				}
				// A duplicate type adds an error to errors, which makes the count check below
				// fail.
				checkUniqueTargets();
			}
			else
			{
				errors.Add(new ValidationError("Validation error encountered in Targets","", null));
			}
			if (errors.Count > 0)
			{
				// Exposes the first collected message as the list's failure text.
				ValidationFailureDescription = errors.Item(0).Message;
			}
			return (errors.Count == 0) ;
		}

			
		private bool validateTargetSelected()
		{
			return true;
		}

		public void assignValidationDelegates(bool assign) 
		{
			if(assign) 
			{
				ValidationDelegate += new Valid(this.validateTargetSelected) ;
			}
			else 
			{
				ValidationDelegate -= new Valid(this.validateTargetSelected) ;
			}
		}
		#endregion

		#region Change flag Undochanges
		/// <summary>
		/// Clears the list's flag, then each target's attribute flags and status.
		/// </summary>
		public override void ClearChangeFlag() 
		{

			base.ClearChangeFlag() ;
			foreach(ReportCardTarget instance in Value) 
			{
				instance.ClearChangeFlags() ;
			}
		}

		/// <summary>
		/// Undoes the list, then each target, which also resets every target's status to Unchanged.
		/// </summary>
		public override void UndoChanges() 
		{

			base.UndoChanges();
			foreach(ReportCardTarget instance in Value) 
			{
				instance.UndoChanges() ;
			}
		}

		#endregion

		/// <summary>
		/// Compares each live target with every later live target, skipping null and Deleted
		/// entries. It stops at the first pair with the same type and reports that type's
		/// description. Targets A, B, A fail on the pair at indexes 0 and 2.
		/// </summary>
		private bool checkUniqueTargets()
		{
			for(int i=0;i<Value.Count;i++)
			{
				ReportCardTarget refTarget = Value[i] as ReportCardTarget;

				if (refTarget == null || refTarget.Status == EntityStatusEnum.Deleted)
					continue;
				
				int nextTarget = i+1;
				while (nextTarget < Value.Count)
				{
					ReportCardTarget target = Value[nextTarget++] as ReportCardTarget;

					if (target == null || target.Status == EntityStatusEnum.Deleted)
						continue;

					string message;
					if( !refTarget.ValidateUniqueTarget(target) )
					{
						message = string.Format ("The same target {0} has been assigned to the report card more than once", target.TargetType.Description);
						ValidationFailureDescription = message;
						errors.Add(new ValidationError(ValidationFailureDescription,"",null));
						return(false);
					}
				}
				
			}
			return true;
		}

		/// <summary>
		/// Searches Deleted targets too, and returns null when no id matches.
		/// </summary>
		public ReportCardTarget GetTargetById(int id)
		{
			foreach(ReportCardTarget target in Value)
			{
				if (target.TargetID == id)
					return target;
			}
			return null;
		}
		
		/// <summary>
		/// The result holds the same target objects, not copies, so edits made through it change
		/// this list's targets too.
		/// </summary>
		public ReportCardTargets ActiveTargets()
		{
			ReportCardTargets tmpTargets = new ReportCardTargets();
			foreach(ReportCardTarget target in Value)
			{

				if (target.Status!=EntityStatusEnum.Deleted)
					tmpTargets.Value.Add(target);
			}
			return tmpTargets;
		}

		/// <summary>
		/// Also locks or unlocks each target's priority.
		/// </summary>
		public void SetReadOnly(bool readOnly)
		{
			ReadOnly = readOnly;
			foreach(ReportCardTarget target in Value)
				target.SetReadOnly(readOnly);
		}


		#region IComparable Members

		/// <summary>
		/// Casts with as, so a null or non-target argument throws NullReferenceException when
		/// Priority is read.
		/// </summary>
		public int Compare(object x, object y)
		{
			ReportCardTarget target1 = x as ReportCardTarget;
			ReportCardTarget target2 = y as ReportCardTarget;
			
			if (target1.Priority < target2.Priority)
				return -1;
			
			if (target1.Priority > target2.Priority)
				return 1;

			return 0;		
		}

		/// <summary>
		/// ArrayList.Sort with no comparer orders through each element's CompareTo, which ranks by
		/// Priority, lowest first.
		/// </summary>
		public void Sort()
		{
			((ArrayList)Value).Sort();
		}
		#endregion
		/// <summary>
		/// Returns the first live target holding that priority, or null.
		/// </summary>
		private ReportCardTarget getTargetByPriority(int priority)
		{
			foreach(ReportCardTarget target in Value)
			{
				if (target.Status == EntityStatusEnum.Deleted)
					continue;
				if (target.Priority == priority)
					return target;
			}
			return null;
		}

		/// <summary>
		/// Swaps priorities with the neighbour above (moveup) or below. Oldpriority 3 with moveup
		/// gives 2: the target at 2 takes 3, and the one at 3 takes 2. When either slot is empty,
		/// as when 1 moves up to 0, nothing changes but the computed priority is still returned.
		/// </summary>
		public int ChangePriority(int oldpriority, bool moveup)
		{
			int newPriority = moveup?oldpriority-1:oldpriority+1; 
			ReportCardTarget oldpriorityTarget= getTargetByPriority(oldpriority);
			ReportCardTarget newpriorityTarget= getTargetByPriority(newPriority);
			
			if (oldpriorityTarget!=null && newpriorityTarget!=null)
			{
				oldpriorityTarget.Priority = newPriority;
				newpriorityTarget.Priority = oldpriority;
			}
			return newPriority;

		}

		//===== XML Save Related
		
		public string GetSaveXML() 
		{
			DatabaseXMLParameter xmlParam = new DatabaseXMLParameter();
			// Every target is offered, including Deleted ones, whose non-Unchanged status makes
			// them write a row.
			foreach(ReportCardTarget instance in Value) 
			{
				instance.BuildSaveXML(xmlParam) ;
			}
			return xmlParam.XMLContent(ReportCardTarget.GetSaveXMLColumnNames()) ;
		}
		//====END of XML Save Related

	}
	
}
