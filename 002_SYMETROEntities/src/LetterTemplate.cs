/*
 * Represents a letter template whose name, type, attendance type, import name and import path are
 * each held in a StringAttribute. It can be built from a DataRow or from plain values. Both
 * constructors create the attributes first, fill them, and then build the AttributesCollection
 * that ClearChangeFlags, UndoChanges and Changed walk. Attributes() lists four of the five
 * attributes and leaves out the import path.
 */
using EntityDataSetMapper;
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for LetterTemplate.
	/// </summary>
	public class LetterTemplate : EntityDataSetMapper.IGetAttributes, IValidateable
	{
		private StringAttribute templateName;
		private StringAttribute templateType;
		private StringAttribute attendanceType;
		private StringAttribute importTemplateName;
		private StringAttribute importTemplateNameAndPath;
		private AttributesCollection attributes;

		/// <summary>
		/// Attributes are created before binding because the binding writes into existing attribute
		/// objects. The import name is then copied from the bound template name so both start
		/// equal, and the import path is left unset.
		/// </summary>
		public LetterTemplate(System.Data.DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");
			createAttributes(informationDomain);
			SqlBinding.BindAttribute(row, "template_name", this.templateName);
			SqlBinding.BindAttribute(row, "template_type", this.templateType);
			SqlBinding.BindAttribute(row, "attendance_type", this.attendanceType);
			this.importTemplateName.Value = this.templateName.Value;
			// Built last, after every attribute field has been created and filled.
			attributes = new AttributesCollection(this);
		}

    	private void  createAttributes(InformationDomainEnum informationDomain)
	{
			// Descriptions are set only on the four attributes that appear in Attributes().
			templateName = new StringAttribute(1, 200, informationDomain);
			templateType = new StringAttribute(informationDomain);
			importTemplateName = new StringAttribute(1, 200, informationDomain);
			attendanceType = new StringAttribute(informationDomain);
			importTemplateNameAndPath = new StringAttribute(informationDomain);
			templateName.Description = "New Name";
            importTemplateName.Description = "Current Name";
            templateType.Description = "Letter Type";
            attendanceType.Description = "Attendance Type";
		}
	    
		/// <summary>
		/// Unlike the DataRow constructor, the import name comes from its own argument rather than
		/// from the template name.
		/// </summary>
		public LetterTemplate(string name, string type, string attType, string importname, InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);
			templateName.Value = name;
			templateType.Value = type;
			attendanceType.Value = attType;
			importTemplateName.Value = importname;
			attributes = new AttributesCollection(this);
		}


		public string TemplateName
		{
			get
			{
				return this.templateName.Value;
			}
			set
			{
				this.templateName.Value = value;
			}

		}
        public StringAttribute TemplateNameAttribute
        {
            get { return templateName; }
            set { templateName = value; }
        }

		public string ImportTemplateName
		{
			get
			{
				return this.importTemplateName.Value;
			}
			set
			{
				this.importTemplateName.Value = value;
			}
		}
		 
		public StringAttribute ImportTemplateNameAttribute
		{
			get
			{
				return this.importTemplateName;
			}
		}

		public string ImportTemplateNameAndPath
		{
			get
			{
				return this.importTemplateNameAndPath.Value;
			}
			set
			{
				this.importTemplateNameAndPath.Value = value;
			}
		}
	  
		public StringAttribute ImportTemplateNameAndPathAttribute
		{
			get
			{
				return this.importTemplateNameAndPath;
			}
		}

		public string TemplateType
		{
			get
			{
				return this.templateType.Value;
			}
			set
			{
				this.templateType.Value = value;
			}
		}

		public StringAttribute TemplateTypeAttribute
		{
			get
			{
				return this.templateType;
			}
		}   

		

		public string AttendanceType
		{
			get
			{
				return this.attendanceType.Value;
			}
			set
			{
				this.attendanceType.Value = value;
			}
		}

		public StringAttribute AttendanceTypeAttribute
		{
			get
			{
				return this.attendanceType;
			}
		}
		// IGetAttributes implementation.
		AbstractAttribute[] IGetAttributes.Attributes()
		{
			// The import name comes first, ahead of the template name.
			return new AbstractAttribute[] {ImportTemplateNameAttribute, TemplateNameAttribute, TemplateTypeAttribute, AttendanceTypeAttribute};
		}

		public virtual void  ClearChangeFlags()
		{
			foreach ( AbstractAttribute attribute in attributes)
			{
				attribute.ClearChangeFlag();
			}
		}
		public virtual void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
		}

		/// <summary>
		/// The || short-circuits, so once one attribute reports a change, Changed() is no longer
		/// called on the attributes after it.
		/// </summary>
		public bool Changed()
		{
			bool changed = false;

			foreach ( AbstractAttribute attribute in attributes)
			{
				changed = changed || attribute.Changed();
			}
			return changed;
		}

		/// <summary>
		/// Only the template name is checked. A name made only of spaces counts as blank and is
		/// invalid.
		/// </summary>
		public bool Valid()
		{
			bool result = false;

			result = ( TemplateName.Trim() != "" ) ;

			return result;
		}		
	}
}
