namespace SYMETRO.Entities
{
	using System;
	using System.Data;

	/// <summary>
	/// Encapsulates the specific type of identification code as it pertains to Lessons.
	/// </summary>
	public class LessonCode : SessionCode
	{
		#region Constructor
		/// <summary>
		/// Constructor for the LessonCode class.
		/// </summary>
		public LessonCode(DataRow row, InformationDomainEnum informationDomain)
			: base(row, informationDomain)
		{
			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}

			this.registrationCode = new StringAttribute(1, 10, informationDomain);

			// The row must carry a reg_code column, which is bound in addition to the columns the
			// base constructor reads.
			SqlBinding.BindAttribute(row, "reg_code", this.registrationCode);
		}

		/// <summary>
		/// Constructor for the LessonCode class.  
		/// Typically used when creating a ModifiedCode object.
		/// </summary>
		public LessonCode(String code, String description, InformationDomainEnum informationDomain)
			:base(code, description, informationDomain)
		{
			// No row is available here, so the registration code stays unbound until it is
			// assigned.
			this.registrationCode = new StringAttribute(1, 10, informationDomain);
		}

		/// <summary>
		/// Constructor for the LessonCode class.
		/// </summary>
		public LessonCode(LessonCode code, InformationDomainEnum informationDomain)
			: base(code, informationDomain)
		{
			// The registration code value is copied into a new attribute, so the copy does not
			// share this attribute with the source code.
			this.registrationCode = new StringAttribute(1, 10, informationDomain);
			this.registrationCode.Value = code.registrationCode.Value;
		}

		#endregion

		#region Attributes

		private StringAttribute registrationCode;
		/// <summary>
		/// Gets the Attribute that stores the registration code tied to the lesson code.
		/// </summary>
		public StringAttribute RegistrationCodeAttribute
		{
			get{ return this.registrationCode; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the registration code tied to the lesson code.
		/// </summary>
		public String RegistrationCode
		{
			get{ return this.registrationCode.Value; }
		}
		#endregion

		#region Utility Methods

		/// <summary>
		/// The base Assign does not cover the registration code, so it is copied here after the
		/// base fields.
		/// </summary>
		public void Assign(LessonCode lessonCode)
		{
			base.Assign(lessonCode);
			this.registrationCode.Value = lessonCode.registrationCode.Value;
		}

		/// <summary>
		/// Reports if any of this instance's attributes has been changed.
		/// </summary>
		/// <returns>true if one or more attributes in this instance has been changed, false otherwise</returns>
		public override bool Changed()
		{
			// This short-circuits, so once the base reports a change the registration code is not
			// checked.
			bool changed = base.Changed() || 
				this.registrationCode.Changed();
			return changed;
		}

		/// <summary>
		/// Clears the change flag on this instance's attributes.
		/// </summary>
		public override void ClearChangeFlag()
		{
			base.ClearChangeFlag();
			this.registrationCode.ClearChangeFlag();
		}

		/// <summary>
		/// Undo any changes to this instance's attributes.
		/// </summary>
		/// <exception cref="System.InvalidOperationException"/>
		public override void UndoChanges() 
		{
			base.UndoChanges();
			this.registrationCode.UndoChanges();
		}

		public void ToXML(DatabaseXMLParameter xmlParameter)
		{
			// Unchanged codes write nothing, so only edited codes reach the parameter.
			if (!this.Changed())
			{
				return;
			}

			// The 13 values must stay in the same order as GetIDXMLColumnNames. Adding a field
			// means changing both lists and the array size.
			object[] parameter = new object[13];

			parameter[0] = this.CodeIDAttribute.Value;
			parameter[1] = this.ExternalCodeAttribute.Value;
			parameter[2] = this.ExternalDescriptionAttribute.Value;
			parameter[3] = this.StatisticalMeaningAttribute.Value.ID;
			parameter[4] = this.PhysicalMeaningAttribute.Value.ID;
			parameter[5] = this.EditDescrAttribute.Value;
			parameter[6] = this.EditStatMapAttribute.Value;
			parameter[7] = this.EditPhysMapAttribute.Value;
			parameter[8] = this.ActiveAttribute.Value;
			// A missing special purpose is sent as an empty string, not null.
			if (this.SpecialPurposeAttribute.Value != null)
				parameter[9] = this.SpecialPurposeAttribute.Value.ID;
			else
				parameter[9] = "";
			parameter[10] = this.StatutoryAttribute.Value;
			parameter[11] = this.RegistrationCodeAttribute.Value;
			parameter[12] = this.IsAvailableCodeAttribute.Value;
			xmlParameter.AppendData(parameter);

		}

		public static string[] GetIDXMLColumnNames()
		{
			// Position i names parameter[i] in ToXML. RegLink carries the registration code and
			// IsBasic carries IsAvailableCode.
			return new string[] { "CodeID", "Code", "Description", "StatMapping", "PhysMapping", "EditDescr", "EditStat", "EditPhys", "Active", "SpecialPurpose", "Statutory", "RegLink", "IsBasic" };
		}

		#endregion
	}
}
