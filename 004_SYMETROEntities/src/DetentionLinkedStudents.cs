/*
 * Keeps the students linked to one detention in a list, filled from data rows or copied from other
 * lists. Add gives any student without a link ID a negative temporary ID from a static counter
 * shared by all lists. Deleting drops new students outright but only marks saved ones, so
 * GetLinkedOthersSaveXMLContent can still send them as deleted rows. Change checks, undo, flag
 * clearing and validation cascade to each student.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime;
using System.Collections.Generic;

namespace SYMETRO.Entities 
{
	public class DetentionLinkedStudents : ListAttribute
	{

		#region Static Attribute
		
		/// <summary>
		/// Counter behind getNextId. It only decreases, so temporary IDs run -1, -2, -3 and stay
		/// below zero, the value Add treats as unassigned.
		/// </summary>
		private static int idBase = 0;
		private static int nextId = idBase;
		#endregion
	
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		#region Construction
		public ValidationErrors ValidationErrors = new ValidationErrors();
		
		public DetentionLinkedStudents() : base(default(InformationDomainEnum))
		{
		}

		public DetentionLinkedStudents(InformationDomainEnum domain) : base(domain)
		{
		}

		public DetentionLinkedStudents(InformationDomainEnum domain, DataTable dataTable) : base(domain)
		{
			this.Populate(dataTable);
		}

		/// <summary>
		/// Clears the list first, unlike the row-collection overloads, which append.
		/// </summary>
		public void Populate(DataTable dataTable)
		{
			this.Value.Clear();
			foreach (DataRow row in dataTable.Rows)
			{
				this.Add(new DetentionLinkedStudent(row));
			}
		}

		public DetentionLinkedStudents(DataRowCollection rows, DataColumnCollection cols ) : base(default(InformationDomainEnum))
		{
			this.Populate(rows,cols);
		}

		/// <summary>
		/// The column collection is not used; the row alone builds the student.
		/// </summary>
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			this.Add (new DetentionLinkedStudent(dataRow));
		}

		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
		{
			for (int index = 0; index < dataRows.Count; index++)
			{
				DataRow row = dataRows[index];
				this.Add (new DetentionLinkedStudent(row));
			}
		}

		/// <summary>
		/// A link ID of 0 counts as unassigned and is replaced by the next temporary ID. The first
		/// temporary ID handed out in the process is -1.
		/// </summary>
		public void Add(DetentionLinkedStudent instance)
		{
			if (instance.DetentionLinkID == 0)
			{
				instance.DetentionLinkID = getNextId();
			}
			this.Value.Add (instance);
		}

 		/// <summary>
 		/// Out-of-range indexes are ignored rather than raising an error.
 		/// </summary>
 		public void Remove(int index)
		{
			if(index >= 0 && index < this.Value.Count)
			{
				this.Value.RemoveAt(index);
			}
		}

		public void Remove(DetentionLinkedStudent otherSummary)
		{
			this.Value.Remove(otherSummary);
		}
 		
		/// <summary>
		/// Returns null when the item is not a DetentionLinkedStudent.
		/// </summary>
		public DetentionLinkedStudent Item(int itemIndex)
		{
			return this.Value[itemIndex] as DetentionLinkedStudent;
		}

		/// <summary>
		/// Falls back to scanning student statuses when the base reports no change. The first
		/// student that is not Unchanged ends the scan.
		/// </summary>
		protected override bool isChanged()
		{
			bool isChanged = base.isChanged();
			if (!isChanged)
			{
				foreach (DetentionLinkedStudent student in this.Value)
				{
					if (student.Status != EntityStatusEnum.Unchanged)
					{
						isChanged = true;
						break;
					}
				}
			}
			return isChanged;
		}

		/// <summary>
		/// Adds the same instances, not copies, so both lists share them; CopyLinkedStudents adds
		/// independent copies.
		/// </summary>
		public void Append(DetentionLinkedStudents linkedstudents)
		{
			foreach(DetentionLinkedStudent student in linkedstudents.Value)
			{
				this.Add(student);
			}
		}

		/// <summary>
		/// A New student was never saved, so it is removed. Any other student is marked Deleted and
		/// kept for the save XML.
		/// </summary>
		public void Delete(DetentionLinkedStudent student)
		{
			if (EntityStatusEnum.New == student.Status)
			{
				this.Remove(student);
			}
			else
			{
				student.Delete();
			}
		}

		#endregion
		#region XML
		
		/// <summary>
		/// Each student decides what to add: unchanged ones add nothing, and deleted ones add only
		/// their key, status and incident date.
		/// </summary>
		public string GetLinkedOthersSaveXMLContent()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

			foreach (DetentionLinkedStudent linkedStudent in this.Value)
			{
				linkedStudent.BuildLinkedStudentSaveXML(xmlParameter);
			}

			return xmlParameter.XMLContent(DetentionLinkedStudent.GetSaveXMLColumnNames());
		}

		/// <summary>
		/// Sends only new students unless dateChanged is true. In that case every student is sent,
		/// deleted ones included.
		/// </summary>
		[Obsolete("This method has been deprecated and will not be available in future releases.")]
		public string GetLinkedStudentsXML(bool dateChanged)
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

			foreach(DetentionLinkedStudent student in this.Value)
			{
				if(student.Status == EntityStatusEnum.New ||  dateChanged )
				{
					student.BuildLinkedStudentXML(xmlParameter);
				}
			}

			return xmlParameter.XMLContent(DetentionLinkedStudent.GetStudentXMLColumnNames());
		}
		/// <summary>
		/// Lists the person IDs of every student not marked Deleted.
		/// </summary>
		public string GetLinkedStudentsXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

			foreach(DetentionLinkedStudent student in this.Value)
			{
				if(student.Status != EntityStatusEnum.Deleted )
				{
					student.BuildLinkedStudentXML(xmlParameter);
				}
			}

			return xmlParameter.XMLContent(DetentionLinkedStudent.GetStudentXMLColumnNames());
		}
		#endregion 

		#region IValidateable Members
		/// <summary>
		/// Visits every student without stopping early and combines the results with OR.
		/// </summary>
		public bool Changed()
		{
			bool returnValue = base.isChanged();

			foreach (DetentionLinkedStudent linkedStudent in this.Value)
			{
				returnValue  |= linkedStudent.Changed();
			}

			return returnValue;
		}

		/// <summary>
		/// Students are checked only when the base list passes, and null or deleted entries are
		/// skipped. The first error message becomes the list's failure description.
		/// </summary>
		public override bool Valid()
		{
			bool baseOk = base.Valid();
			bool ok = baseOk;

			if (ok)
			{
				this.ValidationErrors.Clear();
				foreach (DetentionLinkedStudent linkedStudent  in this.Value)
				{
					if (linkedStudent != null && linkedStudent.Status != EntityStatusEnum.Deleted)
					{
						ok = linkedStudent.Valid();
					}
					if (!ok)
					{
						this.ValidationErrors += linkedStudent.ValidationErrors;
					}
				}
			}
			if (this.ValidationErrors.Count > 0)
			{
				this.ValidationFailureDescription = this.ValidationErrors.Item(0).Message;
			}
			return baseOk && this.ValidationErrors.Count == 0;
		}

		public void ClearChangeFlag()
		{
			base.ClearChangeFlag();

			foreach (DetentionLinkedStudent linkedStudent  in this.Value)
			{
				linkedStudent.ClearChangeFlags();
			}
		}

		public void UndoChanges()
		{
			base.UndoChanges();

			foreach (DetentionLinkedStudent linkedStudent  in this.Value)
			{
				linkedStudent.UndoChanges();
			}
		}


		#endregion

		/// <summary>
		/// Returns the first match by ID, deleted students included, or null when there is none.
		/// </summary>
		public DetentionLinkedStudent GetStudent(int studentID)
		{
			DetentionLinkedStudent detentionLinkedStudent = null;

			foreach (DetentionLinkedStudent student  in this.Value)
			{
				if(student.ID == studentID )
				{
					detentionLinkedStudent = student;
					break;
				}
			}
			return detentionLinkedStudent;
		}

		public DetentionLinkedStudent GetNonDeletedStudent(int studentID)
		{
			DetentionLinkedStudent detentionLinkedStudent = null;

			foreach (DetentionLinkedStudent student  in this.Value)
			{
				if(student.ID == studentID && student.Status != EntityStatusEnum.Deleted )
				{
					detentionLinkedStudent = student;
					break;
				}
			}
			return detentionLinkedStudent;
		}


		public IList DetentionLinkedStudentsList()
		{
			return this.Value;
		}


		public void CopyLinkedStudents(DetentionLinkedStudents linkedStudents)
		{
			foreach(DetentionLinkedStudent linkStudent in linkedStudents.Value)
			{
				this.Add(new DetentionLinkedStudent(linkStudent));
			}
		}

		/// <summary>
		/// Besides returning true on a match, it records a duplicate error in ValidationErrors, so
		/// calling it changes the list's error state.
		/// </summary>
		public bool Contains(int studentID)
		{
			bool result = false;

			foreach (DetentionLinkedStudent linkedStudent  in this.Value)
			{
				if(linkedStudent.ID == studentID)
				{
					result = true;
					this.ValidationErrors.Add(new ValidationError("This student already exist in the list","DetentionLinkedStudents",linkedStudent));
					break;
				}
			}
			return result;
		}
		private static int getNextId()
		{
			nextId --;
			return nextId;
		}

		/// <summary>
		/// Gets a temporary ID straight away and the cache's default attendance. Its status stays
		/// at the field's initial Unchanged.
		/// </summary>
		public static DetentionLinkedStudent NewLinkedStudent()
		{
			DetentionLinkedStudent newLinkedStudent = new DetentionLinkedStudent();
			newLinkedStudent.DetentionLinkID = DetentionLinkedStudents.getNextId();
			newLinkedStudent.AttendedFlag = BehaviourCache.DefaultDetentionAttendanceValue;
			newLinkedStudent.AttendNextSession = false;
			return newLinkedStudent;
		}

		/// <summary>
		/// Assign copies the new student's status too. An Unchanged result is promoted to Updated
		/// so the save XML includes it, while New or Deleted stays as copied.
		/// </summary>
		public void UpdateLinkedStudent(DetentionLinkedStudent existingLinkedStudent, DetentionLinkedStudent newLinkedStudent)
		{
			existingLinkedStudent.Assign(newLinkedStudent);

			if (existingLinkedStudent.Status == EntityStatusEnum.Unchanged)
			{
				existingLinkedStudent.Status = EntityStatusEnum.Updated;
			}
		}

		/// <summary>
		/// Same rule as Delete, but sets Status directly instead of calling the student's Delete.
		/// </summary>
		public void DeleteLinkedStudents(DetentionLinkedStudent deleteLinkedStudent)
		{
			if (deleteLinkedStudent.Status == EntityStatusEnum.New)
			{
				this.Remove(deleteLinkedStudent);
			}
			else
			{
				deleteLinkedStudent.Status = EntityStatusEnum.Deleted;
			}
		}
	}
}
