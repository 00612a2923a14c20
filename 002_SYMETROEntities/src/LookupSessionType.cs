/*
 * Builds read-only session type lookup entries from data rows and gathers them into a collection.
 * Each SessionType creates typed attribute objects, binds them from the columns of one DataRow,
 * and exposes each one both as a plain value and as the attribute object. SessionTypes.Populate
 * turns each row of a table into an entry and keeps only the entries that have a code. SessType
 * then finds an entry by that code.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;

	public class SessionType : IIDCodeDescriptionEntity
	{
		#region Attributes
		private InformationDomainEnum informationDomain;
		private IntegerAttribute sessionTypeID;
		private StringAttribute code;
		private StringAttribute description;
		private StringAttribute externalCode;
		private IntegerAttribute displayOrder;
		private BoolAttribute system;
		private BoolAttribute active;
		#endregion Attributes

		#region Constructors
		/// <summary>
		/// Throws ArgumentNullException for a null row; otherwise every attribute is created and
		/// bound from the row before the constructor returns.
		/// </summary>
		public SessionType(DataRow row, InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
			if(row==null)
			{
				throw new ArgumentNullException("row");
			}
			SessionTypeInt(row, informationDomain);
		}
		#endregion Constructors

		#region Private Functions
		/// <summary>
		/// Creates every attribute before binding so each property getter has an object to read.
		/// The column names passed to BindAttribute are the keys matched against the row's table.
		/// </summary>
		private void SessionTypeInt(DataRow row, InformationDomainEnum mInformationDomain)
		{
			sessionTypeID = new IntegerAttribute(0, mInformationDomain);
			code = new StringAttribute(0, 2, mInformationDomain);
			description = new StringAttribute(0, 2, mInformationDomain);
			externalCode = new StringAttribute(0, 2, mInformationDomain);
			displayOrder = new IntegerAttribute(0, mInformationDomain);
			system = new BoolAttribute(informationDomain);
			active = new BoolAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "session_type_id", sessionTypeID);
			SqlBinding.BindAttribute(row, "code", code);
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "external_code", externalCode);
			SqlBinding.BindAttribute(row, "display_order", displayOrder);
			SqlBinding.BindAttribute(row, "system", system);
			SqlBinding.BindAttribute(row, "active", active);
		}
		#endregion Private Functions

		#region Properties
		public int SessionTypeID 
		{
			get 
			{
				return this.sessionTypeID.Value;
			}
		}
		/// <summary>
		/// Returns the same value as SessionTypeID.
		/// </summary>
		public int ID 
		{
			get 
			{
				return this.sessionTypeID.Value;
			}
		}

		public string Code 
		{
			get 
			{
				return this.code.Value;
			}
		}

		public string Description 
		{
			get 
			{
				return this.description.Value;
			}
			set 
			{
			}
		}

		public string ExternalCode 
		{
			get 
			{
				return this.externalCode.Value;
			}
		}
		
		public int DisplayOrder 
		{
			get 
			{
				return this.displayOrder.Value;
			}
		}

		public bool System 
		{
			get 
			{
				return this.system.Value;
			}
		}

		public bool Active 
		{
			get 
			{
				return this.active.Value;
			}
		}
		
		public IntegerAttribute SessionTypeIDAttribute
		{
			get
			{
				return sessionTypeID;
			}
		}

		public StringAttribute CodeAttribute
		{
			get
			{
				return code;
			}
		}

		public StringAttribute DescriptionAttribute
		{
			get
			{
				return description;
			}
		}

		public StringAttribute ExternalCodeAttribute
		{
			get
			{
				return externalCode;
			}
		}

		public IntegerAttribute DisplayOrderAttribute
		{
			get
			{
				return displayOrder;
			}
		}

		public BoolAttribute SystemAttribute
		{
			get
			{
				return system;
			}
		}

		public BoolAttribute ActiveAttribute
		{
			get
			{
				return active;
			}
		}
		#endregion Properties

		#region Override Functions
		/// <summary>
		/// Returns the code, so a session type shown as text displays as its code.
		/// </summary>
		public override string ToString()
		{
			return this.code.Value;
		}
		#endregion Override Functions
	}

	public class SessionTypes : AbstractCollection
	{
		private InformationDomainEnum informationDomainEnum;

		#region Constructors
		public SessionTypes(InformationDomainEnum informationDomainEnum)
		{
			this.informationDomainEnum = informationDomainEnum;
		}
		#endregion Constructors

		/// <summary>
		/// Throws on a null table. A row whose code is null or empty is still built but is not
		/// added, so the collection only gains coded entries. Rows are added to whatever the
		/// collection already holds; an empty table changes nothing.
		/// </summary>
		public void Populate(DataTable data)
		{
			if(data==null)
				throw new ArgumentNullException("data");

			foreach(DataRow r in data.Rows)
			{
				SessionType sessionType = new SessionType(r, this.informationDomainEnum);
				if(!string.IsNullOrEmpty(sessionType.CodeAttribute.Value)) 
				{
					((IIDCodeDescriptionEntityCollection)this).Add(sessionType);
				}
			}
		}

		/// <summary>
		/// Scans the list in order and returns the first entry whose code equals the argument by
		/// exact, case-sensitive comparison, or null if none matches. With duplicate codes, the
		/// earliest added entry wins.
		/// </summary>
		public SessionType SessType(string code) 
		{
			foreach(SessionType tp in this.InnerList)
			{
				if(tp.Code == code) 
				{
					return tp;
				}
			}
			return null;
		}

	}
}
