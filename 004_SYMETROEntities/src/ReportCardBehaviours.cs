/*
 * Keeps a card's behaviour links as a list attribute and hands list-level change tracking,
 * validation, undo and save XML down to each ReportCardBehaviour. Removal is deferred: a saved
 * link is marked Deleted so it still produces a save row, and it leaves the list only when change
 * flags are cleared.
 */
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	public class ReportCardBehaviours : ListAttribute
	{
		private ValidationErrors errors = new ValidationErrors();
		public ValidationErrors Errors
		{get{return errors;} }

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		public ReportCardBehaviours() : base(InformationDomainEnum.BehaviourView)
		{
		}

		public ReportCardBehaviours( DataTable table ) : base(InformationDomainEnum.BehaviourView)
		{
			Populate( table );
		}
		public void Populate(DataRow row)
		{
			Add( new ReportCardBehaviour( row ));
		}
		/// <summary>
		/// Clears the list first, so reloading replaces the links rather than appending to them.
		/// </summary>
		public void Populate( DataTable table )
		{
			this.Value.Clear();
			foreach( DataRow row in table.Rows )
			{
				Add( new ReportCardBehaviour( row ));
			}
		}

		public void Add( ReportCardBehaviour instance )
		{
			Value.Add( instance );
		}

		/// <summary>
		/// Uses |= so Changed is called on every link, not just until the first change.
		/// </summary>
		protected override bool isChanged()
		{
			bool changes = base.isChanged();
			foreach( ReportCardBehaviour behaviour in Value)
			{
				changes |= behaviour.Changed();
			}
			return changes;
		}
		/// <summary>
		/// If the list itself fails, a single generic error is added and the links are not checked.
		/// Otherwise every link's errors are merged. The result comes from the error count, and the
		/// first message becomes the failure description.
		/// </summary>
		public override bool Valid()
		{
			bool valid = base.Valid();
			if( valid )
			{
				errors.Clear();
				foreach( ReportCardBehaviour behaviour in Value )
				{
					if( behaviour != null )
					{
						valid = behaviour.Valid();
						errors += behaviour.Errors;
					}
				}
			}
			else
			{
				errors.Add( new ValidationError("Validation error encountered in Behaviour Links", "", null ) );
			}
			if( errors.Count > 0 )
				ValidationFailureDescription = errors.Item(0).Message;
			return errors.Count == 0;
		}
		public override void ClearChangeFlag()
		{
			base.ClearChangeFlag ();
			// Runs backwards so RemoveAt does not shift items that have not been checked yet;
			// links marked Deleted leave the list here.
			for( int i = Value.Count - 1; i >= 0; i-- )
			{
				if( ((ReportCardBehaviour)Value[i]).State == EntityStatusEnum.Deleted )
					Value.RemoveAt( i );
			}
			foreach(ReportCardBehaviour behaviour in Value)
			{
				behaviour.ClearChangeFlags();
			}
		}
		public override void UndoChanges()
		{
			base.UndoChanges ();
			foreach(ReportCardBehaviour behaviour in Value)
			{
				behaviour.UndoChanges();
			}
		}

		public void Remove( ReportCardBehaviour behaviour )
		{
			// A New link was never saved, so it is dropped outright; any other link is only marked
			// Deleted so the save XML can report it.
			if( behaviour.State == EntityStatusEnum.New )
                this.Value.Remove( behaviour );
			else
				behaviour.State = EntityStatusEnum.Deleted;
		}
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlparam = new DatabaseXMLParameter();
			foreach( ReportCardBehaviour behaviour in Value )
				behaviour.BuildSaveXML(xmlparam);
			return xmlparam.XMLContent( ReportCardBehaviour.GetSaveXMLColumnNames() );
		}
	
	}
}
