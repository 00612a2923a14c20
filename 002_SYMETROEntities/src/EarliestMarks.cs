/*
 * Holds the earliest-mark entries built from a query table and applies change tracking across all
 * of them. Populate appends one EarliestMark per row. HasChanges stops at the first changed entry,
 * while Undo and ClearChangedFlags visit every entry. ToXML gathers each changed entry into one
 * DatabaseXMLParameter whose columns come from EarliestMark.GetIDXMLColumnNames.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class EarliestMarks : ListAttribute
	{	
		InformationDomainEnum informationDomain;

		public EarliestMarks(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			this.informationDomain = informationDomain;
		}     

		public void Populate(DataTable data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			foreach (DataRow row in data.Rows)
				Add(new EarliestMark(row, informationDomain));
		}

		public void Add(EarliestMark instance)
		{
			if (instance == null)
				throw new ArgumentNullException("instance");

			Value.Add(instance);
		}

		public int Count {get{return Value.Count;}}

		public EarliestMark this[int index]
		{
			get
			{
				return (EarliestMark)Value[index];
			}	
		}

		protected override IList createEmptyList()
		{
			return new ArrayList();
		}

		public void ClearChangedFlags()
		{
			foreach (EarliestMark earliestMark in Value)
				earliestMark.ClearChangeFlag();
		}


		public bool HasChanges()
		{
			foreach (EarliestMark earliestMark in Value)
				if (earliestMark.Changed())
					return true;

			return false;
		}

		public void Undo()
		{
			foreach (EarliestMark earliestMark in Value)
				earliestMark.UndoChanges();
		}


		/// <summary>
		/// Includes only entries whose Changed() is true when this runs; if there are none, the
		/// parameter receives no rows before XMLContent is called.
		/// </summary>
		public string ToXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

			foreach (EarliestMark earliestMark in Value)
				earliestMark.ToXML(xmlParameter);

			return xmlParameter.XMLContent(EarliestMark.GetIDXMLColumnNames());
		}

	}
}
