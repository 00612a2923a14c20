/*
 * Represents a group marksheet as an ID, a code and a description, each held in an attribute,
 * together with a collection loaded from a data table. Every constructor first creates the three
 * attributes through createAttributes. The row constructor then binds columns from the row. The
 * ID-code-description constructor sets the values directly in the ATWAdmin domain.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace SYMETRO.Entities 
{	
 /// <summary>
	/// Summary description for GroupMarksheet.
	/// </summary>
	public class GroupMarksheet : IIDCodeDescriptionEntity
	{
		public GroupMarksheet( InformationDomainEnum informationDomain ) 
		{
			createAttributes( informationDomain );
		}

		public GroupMarksheet( DataRow row, InformationDomainEnum informationDomain ) : this( informationDomain )
		{
			if( row == null ) 
			{
				throw new ArgumentNullException( "row" );
			}
			// This runs after this(informationDomain) has created the attributes, so the bindings
			// have objects to write into.
			populate(  row  );
		}


        public GroupMarksheet(int id, string code, string description)
            : this(InformationDomainEnum.ATWAdmin)
        {
            this.m_ID.Value = id;
            this.m_Code.Value = code;
            this.m_Description.Value = description;
        }
		#region Attributes
		
		private IntegerAttribute m_ID;
		public IntegerAttribute IDAttribute
		{
			get{ return m_ID; }
		}
		private StringAttribute m_Code;
		public StringAttribute CodeAttribute
		{
			get{ return m_Code; }
		}
		private StringAttribute m_Description;
		public StringAttribute DescriptionAttribute
		{
			get{ return m_Description; }
		}
		#endregion
		#region Properties

		public int ID
		{
			get
			{
				return m_ID.Value;
			}
		}
		public string Code
		{
			get
			{
				return m_Code.Value;
			}
		}
		/// <summary>
		/// Only Description has a setter; ID and Code change only through their attributes or the
		/// constructors.
		/// </summary>
		public string Description
		{
			get
			{
				return m_Description.Value;
			}
			set
			{
				m_Description.Value = value;
			}
		}
		#endregion

		#region Internal methods

		private void createAttributes( InformationDomainEnum informationDomain )
		{
			m_ID = new IntegerAttribute(1, informationDomain);
			m_Code = new StringAttribute(1,5, informationDomain);
			m_Description = new StringAttribute(1,100, informationDomain);
		}
		private void populate(  DataRow row  ) 
		{
			SqlBinding.BindAttribute( row, "marksheet_id", m_ID );
			SqlBinding.BindAttribute( row, "marksheet_id", m_Code );
			SqlBinding.BindAttribute( row, "marksheet_name", m_Description );
		}
		#endregion
	}

	/// <summary>
	/// Collection of group marksheets.
	/// </summary>
	public class GroupMarksheets : AbstractCollection 
	{
		/// <summary>
		/// If the domain is omitted, the enum's default value is used. A null table throws before
		/// anything is added, and each row adds one marksheet.
		/// </summary>
		public void Populate( DataTable data, InformationDomainEnum informationDomain = default(InformationDomainEnum) ) 
		{
			if( data == null ) 
			{
				throw new ArgumentNullException(  "data"  );
			}

			foreach( DataRow row in data.Rows ) 
			{
				List.Add(  new GroupMarksheet( row, informationDomain )  );
			}
		}

		/// <summary>
		/// The stored entry is cast on each read, so an item of another type added through the base
		/// list makes this throw InvalidCastException.
		/// </summary>
		public GroupMarksheet this[ int index ]
		{
			get{ return (  GroupMarksheet)InnerList[ index ]; }
		}
	}
}
