/*
 * Holds a behaviour report card and keeps its child collections (targets, target–class links,
 * per-class entries and behaviour links) in step with the card's own fields. A DataSet is read
 * table by table in a fixed order, so each set of links is built from the targets and links
 * already loaded. Change tracking, undo, validation and read-only state are applied to the card's
 * own attributes and then handed down to the child collections. The editing helpers add or remove
 * classes and targets by updating the shared TargetClasses list together with each
 * ReportCardClass's own target list. The card's fields are saved as a single XML row.
 */
using System.Data;

namespace SYMETRO.Entities
{
	public class ReportCard : ReportCardSummary
	{
		/// <summary>
		/// Cleared and rebuilt on every Valid call, so it only holds the errors from the latest
		/// check.
		/// </summary>
		private ValidationErrors errors = new ValidationErrors();
		public ValidationErrors Errors{ get{ return errors;}}

		/// <summary>
		/// Positions of the tables in the DataSet given to the constructor; Populate reads the
		/// tables by these indexes, not by name.
		/// </summary>
		public const int const_int_Events = 0;
		public const int const_int_BaseTable = 1;
		public const int const_int_Targets = 2;
		public const int const_int_TargetClasses = 3;
		public const int const_int_CardClasses = 4;
		public const int const_int_BehaviourLinks = 5;

		/// <summary>
		/// The collections are held as attribute values, so the Reinitialise methods can swap in a
		/// new collection object without the attribute wrappers changing.
		/// </summary>
		private ObjectAttribute targets = new ObjectAttribute( InformationDomainEnum.BehaviourView );
		private ObjectAttribute targetClasses = new ObjectAttribute( InformationDomainEnum.BehaviourView );
		private ObjectAttribute reportClasses = new ObjectAttribute( InformationDomainEnum.BehaviourView );
		/// <summary>
		/// Not wrapped in an attribute, so ClearChangeFlags, Changed and UndoChanges below do not
		/// cover it.
		/// </summary>
		private EventClasses eventClasses = new EventClasses();
		private ObjectAttribute behaviours = new ObjectAttribute( InformationDomainEnum.BehaviourView );


		/// <summary>
		/// Attribute rules are set up before the collections are created; SetReadOnly and
		/// ClearChangeFlags come last so the defaults are not counted as edits and the read-only
		/// state follows the Active default of true.
		/// </summary>
		public ReportCard()
		{
			initialiseAttributes();
			targets.Value = new ReportCardTargets();
			targetClasses.Value = new TargetClasses();
			reportClasses.Value = new ReportCardClasses();
			behaviours.Value = new ReportCardBehaviours();
			SetReadOnly();
			ClearChangeFlags();
		}
		
		public ReportCard(DataSet data) : this()
		{
			Populate( data );
		}

		private void Populate( DataSet data )
		{
			// Event classes are loaded first because AddNewTargets later pairs every target with
			// each of them.
			eventClasses.Populate( data.Tables[const_int_Events]);
			// When the base table has no rows, the card's own fields keep their constructor
			// defaults.
			if( data.Tables[const_int_BaseTable].Rows.Count > 0 )
				Populate( data.Tables[const_int_BaseTable].Rows[0]);
			// Targets must be loaded before TargetClasses, which links them, and TargetClasses
			// before ReportClasses, which takes its per-class links from that list.
			Targets.Populate( data.Tables[const_int_Targets]);
			this.TargetClasses.Populate( Targets, data.Tables[const_int_TargetClasses]);
			ReportClasses.Populate( data.Tables[const_int_CardClasses], TargetClasses);
			this.Behaviours.Populate( data.Tables[const_int_BehaviourLinks]);
			// Repeated after loading because Active, read from the base row, decides the read-only
			// state, and the loaded values must become the new baseline for change tracking.
			SetReadOnly();
			ClearChangeFlags();
		}

		private void initialiseAttributes()
		{
			active.Value = true;
			startDate.Required = true;
			endDate.Required = true;
			// Both date checks run through these delegates when the attributes are validated.
			endDate.ValidationDelegate += new Valid(endDateValid);
			startDate.ValidationDelegate += new Valid(startDateValidations);
			CommentsIncluded = InitialsIncluded = true;
		}

		public ObjectAttribute TargetsAttribute
		{
            get { return this.targets; }
		}

		public ObjectAttribute TargetsClassesAttribute 
		{
            get { return this.targetClasses; }
		}

		public ObjectAttribute ReportClassesAttribute
		{
            get { return this.reportClasses; }
		}

		public ObjectAttribute BehavioursAttribute
		{
			get { return behaviours; }
		}
		public ReportCardTargets Targets
		{
			get { return this.targets.Value as ReportCardTargets; }
		}
		public TargetClasses TargetClasses
		{
            get { return targetClasses.Value as TargetClasses; }
		}
		public ReportCardClasses ReportClasses
		{
            get { return reportClasses.Value as ReportCardClasses; }
		}
		public EventClasses EventClasses
		{
			get { return eventClasses; }
			set { eventClasses = value; }
		}
		public ReportCardBehaviours Behaviours
		{
			get{ return behaviours.Value as ReportCardBehaviours;}
		}
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags( this );
			this.Targets.ClearChangeFlag();
            this.ReportClasses.ClearChangeFlag();
            this.TargetClasses.ClearChangeFlag();
			this.Behaviours.ClearChangeFlag();
		}

		/// <summary>
		/// Short-circuits, so once one part reports a change the remaining collections are not
		/// asked.
		/// </summary>
		public bool Changed()
		{
			bool changes = AbstractAttribute.Changed( this );
			changes = changes || this.Targets.Changed();
            changes = changes || this.ReportClasses.Changed();
            changes = changes || this.TargetClasses.Changed();
			changes = changes || this.Behaviours.Changed();
			return  changes;
		}

		public void UndoChanges()
		{
			// The CommentsIncluded and InitialsIncluded attributes are undone explicitly after the
			// card and its child collections.
			AbstractAttribute.UndoChanges(this);
            this.Targets.UndoChanges();
			this.ReportClasses.UndoChanges();
            this.TargetClasses.UndoChanges();
			this.Behaviours.UndoChanges();
			this.CommentsIncludedAttribute.UndoChanges();
			this.InitialsIncludedAttribute.UndoChanges();
		}

		/// <summary>
		/// Each child collection is validated even after an earlier failure, because the call comes
		/// before &amp;&amp; valid, so all errors are gathered. The result comes from the error
		/// count, and a missing student or a PersonID of 0 or less adds its own error.
		/// </summary>
		public bool Valid()
		{
			this.errors.Clear();

			bool valid = AbstractAttribute.Valid(this, errors);
			if (this.student == null || this.student.PersonID <= 0)
				errors.Add(new ValidationError("Please select a Student", "", null));
			valid = this.Targets.Valid() && valid;
			this.errors += this.Targets.Errors;
			valid = this.ReportClasses.Valid() && valid;
            this.errors += this.ReportClasses.Errors;
			valid = this.TargetClasses.Valid() && valid;
			this.errors += this.TargetClasses.Errors;
			valid = this.Behaviours.Valid() && valid;
			this.errors += this.Behaviours.Errors;
			return this.errors.Count == 0;
		}
		
		/// <summary>
		/// The end date passes only if it is not before the start date and lies within the current
		/// academic year, bounds included; for example, an end date one day after the year's
		/// EndDate fails with the second message.
		/// </summary>
		private bool endDateValid()
		{
			if(endDate.Value < startDate.Value)
			{
				endDate.ValidationFailureDescription = "End Date should be greater than the start date";
				return false;
			}
			else if(endDate.Value > StudentCache.CurrentAcademicYear.EndDate || endDate.Value < StudentCache.CurrentAcademicYear.StartDate)
			{
				endDate.ValidationFailureDescription = "End Date should be in the current academic year";
				return false;
			}
			return true;
		}

		/// <summary>
		/// The start date fails if it is before DateofAdmission, even when it is inside the
		/// academic year; otherwise it must lie within the year's start and end dates.
		/// </summary>
		private bool startDateValidations()
		{
			if (startDate.Value < this.DateofAdmission)
			{
				startDate.ValidationFailureDescription = "Start Date cannot be before the admission date";
				return false;
			}
			else if (startDate.Value < StudentCache.CurrentAcademicYear.StartDate || startDate.Value > StudentCache.CurrentAcademicYear.EndDate)
			{
				startDate.ValidationFailureDescription = "Start Date should be in the current academic year";
				return false;
			}
			return true;
		}
		/// <summary>
		/// Replaces all four collections with empty ones and resets TemplateId to 0; eventClasses
		/// is kept and change flags are not cleared.
		/// </summary>
		public void Reinitialise()
		{
			targets.Value = new ReportCardTargets();
			reportClasses.Value = new ReportCardClasses();
			targetClasses.Value = new TargetClasses();
			behaviours.Value = new ReportCardBehaviours();
            TemplateId = 0;
		}

		public void ReinitialiseTargets()
		{
			targets.Value = new ReportCardTargets();
		}

		public void ReinitialiseClassLinks()
		{
			reportClasses.Value = new ReportCardClasses();
		}

		public void ReinitialiseTargetLinks()
		{
			targetClasses.Value = new TargetClasses();
		}
		public void AssignStudent(StudentSummary summary)
		{
			student = summary;
		}
		public void SetReadOnly()
		{
			SetReadOnly( ! Active );
		}
		/// <summary>
		/// An inactive card is always locked, whatever is passed in. The active attribute is
		/// skipped, so it stays editable while all other attributes are locked. Only Targets and
		/// ReportClasses are passed the flag.
		/// </summary>
		public void SetReadOnly(bool readOnly)
		{
			readOnly = readOnly || ! Active;
			AttributesCollection col = new AttributesCollection( this );
			foreach(AbstractAttribute attr in col )
			{
				if(attr != active)
					attr.ReadOnly = readOnly;
			}
			this.Targets.SetReadOnly( readOnly );
			this.ReportClasses.SetReadOnly( readOnly );
		}
		public void BuildSaveXML(DatabaseXMLParameter xmlParam)
		{
			// The order of the values must match GetSaveXMLColumnNames, since columns are paired
			// with values by position.
			xmlParam.AppendData(new object[] { reportCardId, this.StudentSummary.PersonIDAttribute, behaviourType, startDate , endDate, comments,
			 active, this.TemplateId, this.CommentsIncluded, this.InitialsIncluded });
		}

		public static string[] GetSaveXMLColumnNames()
		{
			return new string[] { "report_card_id", "person_id", "behaviour_type_id", "start_date", "end_date", "comments", "active",
			 "template_id", "comments_included", "initials_included" };
		}

		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlparam = new DatabaseXMLParameter();
			this.BuildSaveXML( xmlparam );
			return xmlparam.XMLContent( GetSaveXMLColumnNames() );
		}

		/// <summary>
		/// This method removes the redundant links for classes (or events) 
		/// beyond the start and end dates
		/// </summary>
		public void RemoveOutofRangeClasses( EventClasses redundantClasses )
		{
			// The loop runs over a shallow copy so that removing entries from ReportClasses.Value
			// does not disturb the enumeration.
			ReportCardClasses  removeclasses = ReportClasses.Clone();
			foreach (ReportCardClass cardClass in removeclasses.Value)
			{
				foreach (EventClass classId in redundantClasses)
				{
					if (cardClass.EventClass.ID == classId.ID)
					{
						// The links of a removed class are also taken out of the shared
						// TargetClasses list, so neither list keeps them.
						foreach (TargetClass linkClass in cardClass.Targets)
						{
							TargetClasses.Remove(linkClass);
                        }
						ReportClasses.Value.Remove(cardClass);
					}
				}
			}
		}

		/// <summary>
		/// this method ensures that the unnecessary links to deleted targets are deleted.
		/// </summary>
		public void RemoveOutofRangeTargets( ReportCardTargets deletedTargets )
		{
            // For every deleted target and every class, the matching link (found by target ID and
            // event class ID) is removed from both the class and the shared list; iterating a copy
            // keeps the enumeration stable.
            ReportCardClasses removeTargets = ReportClasses.Clone();

			foreach (ReportCardTarget target in deletedTargets.Value)
			{
				foreach (ReportCardClass reportClass in removeTargets.Value)
				{
					TargetClass targetClass = reportClass.Targets.GetItemForClassandTarget(target.TargetID, reportClass.EventClass.ID);
					reportClass.RemoveTarget(targetClass);
					TargetClasses.Remove(targetClass);
				}
            }
		}

		/// <summary>
		/// This method adds new  classes and targets to the reportcards
		/// </summary>
		public void AddNewTargets( ReportCardTargets targetsToBeAdded)
		{
			// Creates one new link for each pair of target and event class: 2 targets and 3 event
			// classes give 6 links. Each link always goes into TargetClasses, but into a class
			// entry only when GetClassForEvent finds one for that event.
			foreach(ReportCardTarget target in targetsToBeAdded.Value)
			{
				foreach(EventClass evntClass in eventClasses)
				{
					TargetClass tgtClass = new TargetClass(target, evntClass.ID, false);
					TargetClasses.Add(tgtClass);
					ReportCardClass repCardClass = ReportClasses.GetClassForEvent(evntClass.ID);
					if (repCardClass != null)
						repCardClass.AddTarget(tgtClass);
				}
            }
		}

		/// <summary>
		/// this method add new classes to the report card
		/// </summary>
		public void AddNewClasses( EventClasses newClasses)
		{
			// For each new class, a link is reused when one already exists for that target and
			// class. A returned link with EventInstanceId 0 is treated as absent, so a fresh link
			// is made and added to both lists. The class entry is then built with the card's ID.
			foreach(EventClass evntClss in newClasses)
			{
				TargetClasses classTargets = new TargetClasses();
				foreach(ReportCardTarget trg in Targets.Value)
				{
					TargetClass tgtCls = TargetClasses.GetItemForClassandTarget(trg.TargetID, evntClss.ID);
					if(tgtCls.EventInstanceId == 0)
					{
						tgtCls = new TargetClass(trg, evntClss.ID , false);
						classTargets.Add(tgtCls);
						TargetClasses.Add(tgtCls);
					}
					else
					{
                        classTargets.Add(tgtCls);
					}
				}
				ReportCardClass reportCardCls = new ReportCardClass(classTargets, evntClss, ReportCardId);
				ReportClasses.Add(reportCardCls);
            }
		}

	}
}
