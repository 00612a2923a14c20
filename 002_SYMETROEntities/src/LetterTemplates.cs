/*
 * Keeps LetterTemplate objects in a ListAttribute backed by an ArrayList. The list is filled
 * either in bulk from DataTable rows or one item at a time through Add, which merges entries that
 * share a template name.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for LetterTemplates.
	/// </summary>
	public class LetterTemplates : ListAttribute
	{
        public LetterTemplates(InformationDomainEnum informationDomain) : base(informationDomain) { }
		
		protected override System.Collections.IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Appends one template per row and does not use Add's name check, so duplicate names in
		/// the table are all kept.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null) throw new ArgumentNullException("data");
			foreach (DataRow row in data.Rows)
			{
				LetterTemplate letterTemplate = new LetterTemplate(row, informationDomain);
				base.Value.Add(letterTemplate);
			}
		}
        
		public LetterTemplate this[int index]  
		{
			get
			{
				return (LetterTemplate)base.Value[index];
			}
		}
        
		/// <summary>
		/// If the name already exists (string ==, case-sensitive), the first matching entry takes
		/// the new type and attendance type, and the passed object is not added.
		/// </summary>
		public void Add(LetterTemplate letterTemplate) 
		{
			bool LetterExists = false;
			foreach (LetterTemplate existingLetter in base.Value)
				if (existingLetter.TemplateName == letterTemplate.TemplateName) 
				{
					LetterExists = true;
					existingLetter.TemplateType = letterTemplate.TemplateType;
					existingLetter.AttendanceType = letterTemplate.AttendanceType;
					break;
				}
			if (!LetterExists)
				base.Value.Add(letterTemplate);
		}

		/// <summary>
		/// ArrayList.Remove takes out the first element that Equals the argument.
		/// </summary>
		public void Remove(LetterTemplate letterTemplate) 
		{
            base.Value.Remove(letterTemplate);
		}
	}
}
