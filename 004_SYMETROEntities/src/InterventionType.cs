/*
 * Lookup entity whose ID, code, description, active flag and external code are each held in a
 * tracked attribute. Populate binds these from a data row and clears the change flags, and Valid,
 * Changed and UndoChanges work through the shared attribute helpers. GetSaveXML writes the ID,
 * code, description and active flag under the names that GetXMLColumnNames gives; the external
 * code is read from the row but never written. ToString gives the description.
 */
using System;
using System.Data;

using Database;

namespace SYMETRO.Entities
{
	public class InterventionType : IIDEntity, IIDCodeDescriptionInactiveEntity, IIDCodeDescriptionEntity
	{
		protected IntegerAttribute m_iD = new IntegerAttribute( AttributeRequired.MustAlwaysHaveValue, default(InformationDomainEnum) );
		protected StringAttribute m_description = new StringAttribute( AttributeRequired.MustAlwaysHaveValue, 100, default(InformationDomainEnum) );
		protected StringAttribute m_code = new StringAttribute( AttributeRequired.MustAlwaysHaveValue, 10, default(InformationDomainEnum) );
		/// <summary>
		/// The external code is at most 10 characters, is bound from the row and is exposed without
		/// a setter.
		/// </summary>
		protected StringAttribute m_external_code = new StringAttribute( AttributeRequired.MustAlwaysHaveValue, 10, default(InformationDomainEnum) );
		protected BoolAttribute m_active = new BoolAttribute( default(InformationDomainEnum) );

		public ValidationErrors ValidationErrors = new ValidationErrors();

		public InterventionType()
		{	
			initialiseAttributes();
		}

		public InterventionType( DataRow dataRow )
		{
			initialiseAttributes();
			Populate( dataRow );
		}

		#region Attributes

		public int ID
		{
			get 
			{
				return m_iD.Value; 
			}
			set
			{
				m_iD.Value = value;
			}
		}
		
		public string Code
		{
			get
			{
				return m_code.Value;
			}
			set
			{
				m_code.Value = value;
			}
		}

		public string Description
		{
			get
			{
				return m_description.Value;
			}
			set
			{
				m_description.Value = value;
			}
		}
		
		public bool Active
		{
			get
			{
				return m_active.Value;
			}
			set
			{
				m_active.Value = value;
			}
		}

		public string ExternalCode
		{
			get
			{
				return m_external_code.Value;
			}
		}

		#endregion

		#region Attribute properties
		public IntegerAttribute IDAttribute
		{
			get
			{
				return m_iD;
			}
		}

		public StringAttribute CodeAttribute
		{
			get
			{
				return m_code;
			}
		}

		public StringAttribute ExternalCodeAttribute
		{
			get
			{
				return m_external_code;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return m_description;
			}
		}

		public BoolAttribute ActiveAttribute
		{
			get
			{
				return m_active;
			}
		}

		#endregion

		private void initialiseAttributes()
		{
			#region default value & Attribute flags.
			//setting Attribute Flag	
			m_code.Required = true;
			m_description.Required = true;

			
			#endregion			
		}


		/// <summary>
		/// Clears the flags after binding so the loaded values count as the baseline.
		/// </summary>
		public void Populate( DataRow dataRow )
		{			
			SqlBinding.BindAttribute(dataRow, "intervention_type_id", m_iD);
			SqlBinding.BindAttribute(dataRow, "code", m_code);
			SqlBinding.BindAttribute(dataRow, "description", m_description);
			SqlBinding.BindAttribute(dataRow, "active", m_active);
			SqlBinding.BindAttribute(dataRow, "external_code", m_external_code);
			
			ClearChangeFlags();
		}

		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags( this );
		}

		/// <summary>
		/// Clears the previous errors, then returns true only when the attribute sweep adds none.
		/// </summary>
		public bool Valid()
		{
			ValidationErrors.Clear();
			AbstractAttribute.Valid( this, ValidationErrors );

			return ValidationErrors.Count == 0;
		}

		public bool Changed()
		{
			return AbstractAttribute.Changed( this );
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges( this );
		}

		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			xmlParameter.AppendData( m_iD
				, m_code
				, m_description
				, m_active.Value ? 1:0
				);
         
			return xmlParameter.XMLContent( GetXMLColumnNames() );
		}

		/// <summary>
		/// Matched to the AppendData values by position; the ID is written under "lookup_value_id".
		/// </summary>
		static private string[] GetXMLColumnNames()
		{
			return new string[] {
                                    "lookup_value_id",
                                    "code",
                                    "description",
                                    "active"
								};
		}

		/// <summary>
		/// The description serves as the display text.
		/// </summary>
		public override string ToString()
		{
			return Description;
		}
	}
}
