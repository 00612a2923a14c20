/*
 * Loads editable session marks from a table and picks out one person's marks within a time range.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class EditSessionMarks : StudentSessionMarks
    {
		public EditSessionMarks(InformationDomainEnum informationDomain) 
			: base(informationDomain)
		{
		}

		public override void Populate(DataTable data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
			{
				// Each mark reports changes through this collection's markChanged callback and has
				// CommitChanges called before it joins the list.
				EditSessionMark instance = new EditSessionMark(row, 
															   new MarkChangedCallBack(this.markChanged), 
															   informationDomain);
				instance.CommitChanges();
				InnerList.Add(instance);
			}
		}

		/// <summary>
		/// Keeps a mark only if it starts at or after eventStart and ends at or before eventEnd,
		/// both bounds inclusive; a session that crosses either bound is left out.
		/// </summary>
		public System.Collections.Generic.List<EditSessionMark> GetMarksByDates(int personId, DateTime eventStart, DateTime eventEnd)
		{
			System.Collections.Generic.List<EditSessionMark> marksWithinDates = new System.Collections.Generic.List<EditSessionMark>();

			foreach (EditSessionMark editSessionMark in InnerList)
			{
				if ((editSessionMark.PersonID == personId) 
					&& (editSessionMark.EventStart >= eventStart)
					&& (editSessionMark.EventEnd <= eventEnd))
				{
					marksWithinDates.Add(editSessionMark);
				}
			}

			return marksWithinDates;
		}
	}
}
