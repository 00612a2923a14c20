/*
 * Keeps a report card's per-class entries as a list attribute, loads them from a table, and hands
 * change tracking, validation, undo, read-only state and save XML down to each ReportCardClass.
 * The lookup and filter helpers return either a matching entry or a new list holding the same
 * entry objects, so edits made through a filtered list reach the originals. Sort relies on
 * ReportCardClass.CompareTo.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;

namespace SYMETRO.Entities
{
	public class ReportCardClasses : ListAttribute
	{
		private ValidationErrors errors = new ValidationErrors();
		public ValidationErrors Errors{get{return errors;}}

		public ReportCardClasses(InformationDomainEnum domain) : base( domain )
		{
		}

		public ReportCardClasses() : this( InformationDomainEnum.BehaviourView )
		{
		}

		public ReportCardClasses( InformationDomainEnum domain, DataTable dataTable) : this( domain)
		{ 
			Populate( dataTable );
		}

		public ReportCardClasses( InformationDomainEnum domain, DataTable dataTable, TargetClasses targets) : this( domain)
		{ 
			Populate( dataTable, targets );
		}

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Appends to the current list without clearing it; entries built this way have no grid
		/// attributes.
		/// </summary>
		public void Populate( DataTable table )
		{
			foreach( DataRow row in table.Rows)
			{
				this.Value.Add( new ReportCardClass( row ) );
			}
		}
		/// <summary>
		/// Each row takes its target links from the given shared list.
		/// </summary>
		public void Populate( DataTable table, TargetClasses targets )
		{
			foreach( DataRow row in table.Rows)
			{
				this.Value.Add( new ReportCardClass( row, targets ) );
			}
		}
		public ReportCardClass Item( int itemIndex )
		{
			// Returns null if the item is not a ReportCardClass; an index out of range throws.
			return this.Value[ itemIndex ] as ReportCardClass;
		}

		public void Add( ReportCardClass  target)
		{
			this.Value.Add( target );
		}

		/// <summary>
		/// Pairs every class with every template subject and keeps a class that matches any subject
		/// or has SubjectID 0; Distinct removes a class kept by several subjects. With no template
		/// or no subjects, this same list is returned, not a copy.
		/// </summary>
		public ReportCardClasses ClassesForSelectedTemplate( ReportCardTemplate template )
		{
			if( template != null && template.SubjectsAttribute.Value.Count > 0)
			{
				ReportCardClasses classes = new ReportCardClasses();
				this.Value.Cast<ReportCardClass>().SelectMany( ( i ) => template.SubjectsAttribute.Value.Cast<StarSubject>(), 
					( i, j ) => new { i , j } ).Where( g => g.i.SubjectID == g.j.SubjectID || g.i.SubjectID == 0 ).Select( g => g.i ).Distinct().ToList().ForEach( classes.Add );
				return classes;
			}
			return this;
		}
		/// <summary>
		/// Stops at the first changed class.
		/// </summary>
		protected override bool isChanged()
		{
			bool changes = base.isChanged();
			if( ! changes)
			{
				foreach(ReportCardClass reportCardClass in Value )
				{
					changes = reportCardClass.Changed();
					if( changes)
						break;
				}
			}
			return changes;
		}
		/// <summary>
		/// If the list fails, a single generic error is added and the classes are skipped.
		/// Otherwise all errors are merged, and the result comes from the error count, with the
		/// first message becoming the failure description.
		/// </summary>
		public override bool Valid()
		{
			bool valid = base.Valid();
			if( valid )
			{
				errors.Clear();
				foreach( ReportCardClass reportCardClass in Value )
				{
					if( reportCardClass != null )
					{
						valid = reportCardClass.Valid();
						errors += reportCardClass.Errors;
					}
				}
			}
			else
			{
				errors.Add( new ValidationError("Validation error encountered in Report Card details", "", null ) );
			}
			if( errors.Count > 0 )
				ValidationFailureDescription = errors.Item(0).Message;
			return errors.Count == 0;
		}
		public override void ClearChangeFlag()
		{
			base.ClearChangeFlag ();
			foreach(ReportCardClass reportCardClass in Value)
			{
				reportCardClass.ClearChangeFlags();
			}
		}
		public override void UndoChanges()
		{
			base.UndoChanges ();
			foreach(ReportCardClass reportCardClass in Value)
			{
				reportCardClass.UndoChanges();
			}
		}

		public void SetReadOnly( bool readOnly )
		{
			// Locks the list attribute itself as well as each class's grid attributes.
			this.ReadOnly = readOnly;
			foreach(ReportCardClass reportcardclass in Value )
			{
				reportcardclass.SetReadOnly( readOnly );
			}
		}
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlparam = new DatabaseXMLParameter();
			foreach( ReportCardClass resclass in Value )
				resclass.BuildSaveXML(xmlparam);
			return xmlparam.XMLContent( ReportCardClass.GetSaveXMLColumnNames() );
		}

		/// <summary>
		/// this method checks of the passed in classid (eventid) is part 
		/// in the reportcard class list and returns it
		/// </summary>
		/// <param name="eventid"></param>
		public ReportCardClass GetClassForEvent(int eventid )
		{
			// Returns the first class with this event ID, or null; AddNewTargets relies on the
			// null.
			foreach(ReportCardClass reportCardClass in Value )
			{
				if(reportCardClass.EventClass.ID == eventid)
				{
					return reportCardClass;
				}
			}
			return null;
		}
		/// <summary>
		/// this method returns a clone of the Report card classes
		/// </summary>
		public ReportCardClasses Clone()
		{
			// Shallow copy: a new list holding the same class objects, used so callers can remove
			// from the original while enumerating the copy.
			ReportCardClasses clones = new ReportCardClasses();
			foreach( ReportCardClass reportClass in Value)
			{
				clones.Add( reportClass );
			}
			return clones;
		}
		/// <summary>
		/// Sorts in place; the cast works because createEmptyList supplies an ArrayList.
		/// </summary>
		public void Sort()
		{
			((ArrayList)this.Value).Sort();
		}
		/// <summary>
		/// returns the list of classes linked to the date
		/// </summary>
		public ReportCardClasses GetClassesForDate(DateTime eventDate)
		{
			ReportCardClasses reportCardClasses = new ReportCardClasses();
			foreach(ReportCardClass resCls in this.Value)
			{
				// Compares only the date part, so classes at any time on that day match.
				if(resCls.EventClass.StartDate.Date == eventDate.Date  )
				{
					reportCardClasses.Add(resCls);
				}
			}
			return reportCardClasses;
		}
		public void DeleteClassesForDate(DateTime eventDate)
		{
			// Runs backwards so removing an item does not skip the next one.
			for(int i = Value.Count - 1; i >= 0 ; i--)
			{
				ReportCardClass repCls = this.Item(i);
				if(repCls.EventClass.StartDate.Date == eventDate.Date )
				{
					Value.Remove(repCls);
				}
			}
		}
	}
}
