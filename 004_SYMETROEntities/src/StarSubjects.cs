namespace SYMETRO.Entities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
	/// Summary description for StarSubjects.
	/// </summary>
	public class StarSubjects : ListAttribute
	{
		private ValidationErrors errors=new ValidationErrors();

		public ValidationErrors Errors
		{
			get { return errors;}
		}
		
		#region Object Manipulation

		#region Constructors
		public StarSubjects( InformationDomainEnum domain) : base( domain)
		{
		}

		/// <summary>
		/// The default domain is SchoolEntity.
		/// </summary>
		public StarSubjects() : this( InformationDomainEnum.SchoolEntity)
		{
		}

		public StarSubjects( InformationDomainEnum domain,
							 DataTable dataTable) : this( domain)
		{
			this.Populate( dataTable);
		}
		#endregion

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Add a new subject entity built from the content of the datarow
		/// </summary>
		/// <param name="dataRow"></param>
		public void Populate( DataRow dataRow, DataColumnCollection dataColumns)
		{
			Value.Add( new StarSubject( dataRow));
		}

		/// <summary>
		/// Clears any existing list and then builds the objects in the list from the
		/// returned row data
		/// </summary>
		/// <param name="dataRows"></param>
		public void Populate( DataRowCollection dataRows)
		{			
			Value.Clear();
			foreach ( DataRow dataRow in dataRows)
			{
				// add the new entity to the list
				Value.Add( new StarSubject(dataRow));
			}
			this.ClearChangeFlag();
		}

		/// <summary>
		/// Get a data object built on a table (DataTable) and clear any existing list
		/// and build objects in the list from the returned table rows
		/// </summary>
		/// <param name="table"></param>
		public void Populate( DataTable table)
		{
            this.Populate( table.Rows);
		}
		#region Accessors
		/// <summary>
		/// Item property will cast the returned item to a subject object before returning
		/// </summary>
		public StarSubject Item( int itemIndex)
		{
			// Throws on an index out of range, unlike the Item methods of the other collections,
			// which return null.
			return Value[itemIndex] as StarSubject; 
		}
		#endregion
	
		#region Modifiers
		/// <summary>
		/// remove a new subject from the collection, otherwise mark it for deletion
		/// </summary>
		/// <param name="subject"></param>
		public void Delete( StarSubject subject)
		{
			// remove the subject if its new
			if ( EntityStatusEnum.New == subject.Status )
			{
				this.Remove( subject);
			}
			else
			{
				// otherwise mark it for deletion
				this.RemoveSubject( subject);
			}
		}

		/// <summary>
		/// returns an empty save XML string
		/// </summary>
		public string GetSaveXMLContent ()
		{
           // Always returns an empty string. It does not call GetSaveXML.
           return "";
		}
		#endregion
		#endregion

		#region Data Manipulation

		/// <summary>
		/// Add the subject to the collection
		/// </summary>
		/// <param name="subject"></param>
		public void Add( StarSubject subject)
		{
			subject.Status = EntityStatusEnum.New;
			this.Value.Add( subject);
		}

		/// <summary>
		/// add a subject without changing existing subjects or subject status
		/// </summary>
		/// <param name="subject"></param>
		public void AddSubject( StarSubject subject)
		{
			Value.Add( subject);
		}

		

		/// <summary>
		/// the subject is simply flagged for removal when saving changes
		/// </summary>
		/// <param name="subject"></param>
		public void RemoveSubject( StarSubject subject)
		{
			foreach ( StarSubject item in this.Value )
			{
				if ( item.Status != EntityStatusEnum.Deleted )
				{
					if ( item.Status == EntityStatusEnum.Unchanged )
					{
						item.Status = EntityStatusEnum.Updated;
					}
				}
			}
			subject.Status = EntityStatusEnum.Deleted;
		}

		/// <summary>
		/// Removes the specified subject from the collection.
		/// </summary>
		/// <param name="subject"></param>
		public void Remove(StarSubject subject)
		{
            List<StarSubject> subjects = this.Value.Cast<StarSubject>()
                .Where(i => i.SubjectID == subject.SubjectID).Take(1).ToList();
            if (subjects.Any() )
            {
                if (subjects[0].Status == EntityStatusEnum.New)
                {
                    this.Value.Remove(subjects[0]);
                }
                else
                {
                    // otherwise mark it for deletion
                    subjects[0].Status = EntityStatusEnum.Deleted;
                }
            }
            
            subject.Status = EntityStatusEnum.Deleted;
		}

		// test for a changed entity
		protected override bool isChanged()
		{
			// get the changed state of the base collection
			bool changed = base.isChanged();

			if (!changed )
			{
				// changed attribute not set, so examine attribute of any
				// individual element
				foreach ( StarSubject subject in Value)
				{
					changed = subject.Changed();
					if ( changed )
					{
						break;
					}
				}
			}
			return changed;			
		}
		/// <summary>
		/// Returns true if all subjects are valid
		/// </summary>
		public override bool Valid()
		{                       
			bool isValid = base.Valid();

			if ( isValid )
			{
				errors.Clear();							
				foreach ( StarSubject subject in Value )
				{
					if ( subject != null && subject.Status != EntityStatusEnum.Deleted)
					{
						isValid = subject.Valid();
						this.errors += subject.Errors;
						// Valid is called a second time here. Each call clears that subject's
						// errors and fills them again.
						if ( !subject.Valid() )
						{							
							return false;
						}
					}
						
				}
			}			
            else
            {
            	// When the base check fails, a general error is added and subjects are not
            	// checked.
            	errors.Add( new ValidationError( "Validation error encountered in subjects", "",null) );
            }

			if ( errors.Count > 0 )
			{
				this.ValidationFailureDescription = errors.Item(0).Message;
			}

			return ( errors.Count == 0);
		}

		/// <summary>
		/// clears the changed flag on the collection itself and on the flag
		/// of each of its elements
		/// </summary>
		public override void ClearChangeFlag()
		{
			base.ClearChangeFlag();
			
			foreach ( StarSubject subject in this.Value)
			{
				subject.ClearChangeFlags();
			}
		}

		public override void UndoChanges()
		{
			base.UndoChanges();
			foreach ( StarSubject subject in this.Value)
			{
				subject.UndoChanges();
			}
		}

		#region GetSubjectById
		/// <summary>
		/// Retrieves a subject from the collection by its identifier
		/// </summary>
		/// <param name="id">Specifies the subject's identifier</param>
		/// <returns>
		/// The queried subject if it exists in the collection, otherwise a null reference
		/// </returns>
		public StarSubject GetSubjectById( int id)
		{
            List<StarSubject> subjects = this.Value.Cast<StarSubject>()
                .Where(i => i.SubjectID == id).Take(1).ToList();
            if (!subjects.Any()) return null;
		    return subjects[0];
		}
		#endregion
		#endregion

		#region XML Save methods

		/// <summary>
		/// builds the XML string that contains every subject in the collection
		/// </summary>
		public string GetXML ()
		{
			// use standard build method when collection is empty
			if ( Value.Count == 0)
			{
				return GetSaveXML();
			}

			// otherwise build for the subjects list
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			foreach ( StarSubject subject in Value )
			{
				subject.GetXML( xmlParameter);
			}
			return xmlParameter.XMLContent( StarSubject.GetSaveXMLColumnNames() );
		}

		/// <summary>
		/// builds the XML string that contains any new/updated/deleted subjects
		/// </summary>
		public string GetSaveXML ()
		{
			// one off xml parameter as this should be a save xml for the entire
			// subject list
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			foreach ( StarSubject subject in Value )
			{
				// only save data for added/updated/deleted entities
				subject.BuildSaveXML( xmlParameter);
			}
			return xmlParameter.XMLContent( StarSubject.GetSaveXMLColumnNames() );
		}
		#endregion
	}
}
