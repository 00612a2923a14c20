/*
 * Extends an attendee record with one editable flag saying whether the person is in the earliest
 * mark, and turns a change to that flag into XML for saving. The constructor binds the flag from
 * the InEarliestMark column. It also locks the inherited admission number, name and registration
 * group attributes, so change tracking, undo and XML output concern only the flag.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EarliestMark : ATWAttendee, EntityDataSetMapper.IGetAttributes
	{	
		BoolAttribute                           inEarliestMark;


		public EarliestMark(DataRow row, InformationDomainEnum informationDomain)
		: base(row, informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");

			inEarliestMark                  = new BoolAttribute(informationDomain);
			inEarliestMark.Description      = "In Earliest Mark";
			SqlBinding.BindAttribute(row, "InEarliestMark", inEarliestMark);

			AdmissionNumberAttribute.ReadOnly            = true;
			DisplayNameAttribute.ReadOnly                = true;
			CurrentRegistrationGroupAttribute.ReadOnly   = true;

		}

		public BoolAttribute InEarliestMarkAttribute {get{return inEarliestMark;} }
		public bool InEarliestMark {get {return inEarliestMark.Value;} set {inEarliestMark.Value = value;}}

		public bool Changed() 
		{
			bool changed = inEarliestMark.Changed();
			return changed;
		} 		

		public virtual void ClearChangeFlag()
		{
			inEarliestMark.ClearChangeFlag();
		} 

		public void UndoChanges()
		{
			inEarliestMark.UndoChanges();
		}

		public void ToXML(DatabaseXMLParameter xmlParameter)
		{
			
			// Unchanged marks add nothing, so the XML carries only edited rows.
			if (!inEarliestMark.Changed())
				return;

			xmlParameter.AppendData(ID,
									inEarliestMark);
		}

		public static string[] GetIDXMLColumnNames()
		{
			
			// Same order as the values passed to AppendData: the ID first, then the flag.
			return new string[] {
									"person_id",
									"in_EarliestMark"
								};
		}



		public AbstractAttribute[] Attributes()
		{
			return new AbstractAttribute[] {
										   AdmissionNumberAttribute,
										   DisplayNameAttribute,
										   CurrentRegistrationGroupAttribute,
										   InEarliestMarkAttribute
									   };
		}
 
	}
}
