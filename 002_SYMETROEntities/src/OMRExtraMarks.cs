/*
 * Keeps scanned marks in a list attribute, skipping any row whose sheet, row and column match an
 * item already held, and turns the changed ones into one XML string for saving.
 */
using System;
using System.Collections;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A list of OMRExtraMark objects.
	/// </summary>
	public class OMRExtraMarks : ListAttribute
	{
		public OMRExtraMarks(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			// Each row is checked against everything added so far, including earlier rows of the
			// same table, so the first occurrence wins.
			foreach (DataRow row in data.Rows)
			{
				OMRExtraMark missingMark = new OMRExtraMark(row, informationDomain);
                if (!this.Exists(missingMark))
                {
                    this.Value.Add(missingMark);
                }
			}
		}
		public OMRExtraMark this[int index]
		{
			get
			{
				return (OMRExtraMark)this.Value[index];
			}
		}

        /// <summary>
        /// Items whose person ID has not changed contribute no data.
        /// </summary>
        public string ToXML()
        {
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
            foreach (OMRExtraMark omrExtraMark in this.Value)
            {
                omrExtraMark.ToXML(xmlParameter);
            }
            return xmlParameter.XMLContent(OMRExtraMark.GetIDXMLColumnNames());
        }

        /// <summary>
        /// Uses the same test as ToXML, so true means ToXML will carry at least one item.
        /// </summary>
        public bool HasChanges()
        {
            foreach (OMRExtraMark omrExtraMark in this.Value)
            {
                if (omrExtraMark.Changed()) 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A linear scan, so the work in Populate grows with the square of the row count.
        /// </summary>
        public bool Exists(OMRExtraMark oe) 
        {
            foreach (OMRExtraMark omrExtraMark in this.Value)
            {
                if (omrExtraMark.SheetID == oe.SheetID && omrExtraMark.RowNumber == oe.RowNumber && omrExtraMark.ColumnNumber == oe.ColumnNumber) 
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Backing list for Value.
		/// </summary>
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}
	}
}
