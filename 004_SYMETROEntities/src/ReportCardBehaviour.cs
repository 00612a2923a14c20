/*
 * Links one behaviour incident to a report card, adding card, student-link, points, student and
 * action fields to the inherited incident summary. A separate state value records whether the link
 * is new, updated or deleted, alongside the per-attribute change flags. Changed, ClearChangeFlags,
 * UndoChanges and Valid each consult or reset both. BuildSaveXML writes a row only for a changed
 * link, with the state as its status column.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class ReportCardBehaviour : BehaviourIncidentSummary
	{
		private IntegerAttribute reportCardId = new IntegerAttribute( InformationDomainEnum.BehaviourView );
		private IntegerAttribute studentLinkId = new IntegerAttribute( InformationDomainEnum.BehaviourView );
		private IntegerAttribute points = new IntegerAttribute( InformationDomainEnum.BehaviourView );
		private IntegerAttribute studentId = new IntegerAttribute( InformationDomainEnum.BehaviourView );
		/// <summary>
		/// Action text may be empty and holds at most 60 characters.
		/// </summary>
		private StringAttribute action = new StringAttribute( 0, 60, InformationDomainEnum.BehaviourView );
		/// <summary>
		/// Set to New or Deleted by outside code, for example ReportCardBehaviours.Remove; the load
		/// and reset paths here set it back to Unchanged.
		/// </summary>
		private EntityStatusEnum state = EntityStatusEnum.Unchanged;
		public EntityStatusEnum State
		{
			get{return state;}
			set{state = value; }
		}
		private ValidationErrors errors = new ValidationErrors();
		public ValidationErrors Errors
		{get{return errors;}}

		public ReportCardBehaviour()
		{
			// Lowers the minimum length or value of the inherited location, status and academic
			// year attributes to 0, so these may be left empty or zero for a report card link.
			this.location.MinLength = this.status.MinLength = this.locationiD.MinValue = this.statusiD.MinValue = this.academicyear.MinLength = this.academicyeariD.MinValue = 0;
			state = EntityStatusEnum.Unchanged;
		}

		public ReportCardBehaviour( DataRow row) : this()
		{
			Populate( row );
		}
		public void Populate( DataRow datarow )
		{
			// The inherited fields are bound first from all columns of the row, then this class's
			// own columns; state is reset so loading does not count as an edit.
			Populate(datarow, datarow.Table.Columns);
			SqlBinding.BindAttribute( datarow, "report_card_id", reportCardId);
			SqlBinding.BindAttribute( datarow, "behaviour_student_link_id", studentLinkId );
			SqlBinding.BindAttribute( datarow, "points", points );
			SqlBinding.BindAttribute( datarow, "person_id", studentId);
			SqlBinding.BindAttribute( datarow, "action" , action) ;
			state = EntityStatusEnum.Unchanged;
		}

		public IntegerAttribute ReportCardIdAttribute
		{
			get{return reportCardId;}   
		}
		public IntegerAttribute StudentLinkIdAttribute
		{
			get{return studentLinkId;}   
		}
		public IntegerAttribute PointsAttribute
		{
			get{return points;}   
		}
		public IntegerAttribute StudentIdAttribute
		{
			get{return studentId;}   
		}
		public StringAttribute ActionAttribute
		{
			get{return action;}   
		}

		public int ReportCardId
		{
			get{ return reportCardId.Value;}
			set{reportCardId.Value = value;}
		}

		public int StudentLinkId
		{
			get{ return studentLinkId.Value;}
			set{studentLinkId.Value = value;}
		}
		public int Points
		{
			get{ return points.Value;}
			set{points.Value = value;}
		}
		public int StudentId
		{
			get{ return studentId.Value;}
			set{studentId.Value = value;}
		}
		public string  Action
		{
			get{ return action.Value;
			}
			set{action.Value = value;
			}
		}

		public override void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags( this );
			state = EntityStatusEnum.Unchanged;
		}
		public override bool Changed()
		{
			// A link counts as changed if any attribute was edited or its state is New, Updated or
			// Deleted.
			return AbstractAttribute.Changed( this ) || state != EntityStatusEnum.Unchanged;
		}
		public override bool Valid()
		{
			errors.Clear();
			// A link marked Deleted skips attribute validation and so always passes.
			if(state != EntityStatusEnum.Deleted)
				AbstractAttribute.Valid(this, errors);

			return errors.Count == 0;
		}
		public override void UndoChanges()
		{
			AbstractAttribute.UndoChanges( this );
			state = EntityStatusEnum.Unchanged;
		}

		public void BuildSaveXML(DatabaseXMLParameter xmlParam)
		{
			if(this.Changed())
			{
				// An edited link in the Unchanged state is promoted to Updated; New and Deleted
				// keep their state, which is written as its integer value.
				if(state == EntityStatusEnum.Unchanged)
					state = EntityStatusEnum.Updated;
				xmlParam.AppendData(new object[] { reportCardId, studentLinkId, (int)state});
			}
		}
		
		public static string[] GetSaveXMLColumnNames()
		{
			// Same order as the values appended in BuildSaveXML.
			return new string[] { "report_card_id", "behaviour_student_link_id", "status" };
		}
	}
}
