/*
 * Represents one editable achievement type: code, description, points, active, system and register
 * flags, display order and a used flag, each held in a typed attribute. It also carries an entity
 * status that records what a save must do with the entry. New entries come from the blank
 * constructor with status New, copies come through Assign, and loaded rows come through Populate
 * with status Unchanged. Changed combines the attribute change flags with the status, and
 * ClearChangeFlags and UndoChanges reset both. GetSaveXML writes values plus the status byte in
 * the column order that GetXMLColumnNames gives.
 */
using System.Data;

namespace SYMETRO.Entities
{
	public class AchievementType : IIDEntity
	{
		protected IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.Unknown);
		protected StringAttribute description = new StringAttribute(1, 100, InformationDomainEnum.Unknown);
		protected StringAttribute code = new StringAttribute(1, 10, InformationDomainEnum.Unknown);
		protected IntegerAttribute points = new IntegerAttribute(0, 99, InformationDomainEnum.Unknown);
		protected BoolAttribute active = new BoolAttribute(InformationDomainEnum.Unknown);
		protected BoolAttribute system = new BoolAttribute(InformationDomainEnum.Unknown);
		protected BoolAttribute includeInRegister = new BoolAttribute(InformationDomainEnum.Unknown);
		protected IntegerAttribute DisplayTypeOrder = new IntegerAttribute(InformationDomainEnum.Unknown);
		protected BoolAttribute used = new BoolAttribute(InformationDomainEnum.Unknown, true);
		/// <summary>
		/// Valid passes this list to AbstractAttribute.Valid, and callers read the errors from it.
		/// </summary>
		public ValidationErrors ValidationErrors = new ValidationErrors();
		/// <summary>
		/// Loaded and copied entries get their status from Populate or Assign. The blank
		/// constructor sets New.
		/// </summary>
		private EntityStatusEnum m_Status = EntityStatusEnum.Unchanged;

		/// <summary>
		/// A fresh entry starts at 1 point, active, with status New. Code, description and points
		/// are marked required only here. Populate sets no Required flags, and Assign copies them
		/// only for code and points.
		/// </summary>
		public AchievementType()
		{
			points.Value=1;
			active.Value=true;
			m_Status = EntityStatusEnum.New;
			this.CodeAttribute.Required=true;
			this.DescriptionAttribute.Required=true;
			this.PointsAttribute.Required=true;
		}
		public AchievementType(AchievementType achievementType)
		{
			Assign(achievementType);
		}
		public AchievementType(DataRow dataRow, DataColumnCollection dataColumns)
		{
			this.Populate(dataRow,dataColumns);
		}
		
		/// <summary>
		/// Column lookup_value_id fills ID and display_order fills DisplayOrder. Status is reset
		/// and flags are cleared so a freshly loaded row does not count as changed.
		/// </summary>
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			SqlBinding.BindAttribute(dataRow,"lookup_value_id",this.iD);
			SqlBinding.BindAttribute(dataRow,"code",this.code);
			SqlBinding.BindAttribute(dataRow,"description",this.description);
			SqlBinding.BindAttribute(dataRow,"points",this.points);
			SqlBinding.BindAttribute(dataRow,"system",this.system);
			SqlBinding.BindAttribute(dataRow,"active",this.active);
			SqlBinding.BindAttribute(dataRow,"display_order",this.DisplayTypeOrder);
			SqlBinding.BindAttribute(dataRow,"used",this.used);
			SqlBinding.BindAttribute(dataRow, "include_in_register", this.includeInRegister);
			m_Status = EntityStatusEnum.Unchanged;
			ClearChangeFlags();
		}

		#region IIDEntity Members

		public int ID
		{
			get
			{
				return iD.Value;
			}
			set
			{
				iD.Value = value;
			}
		}

		#endregion
		
		public string Code
		{
			get
			{
				return code.Value;
			}
			set
			{
				code.Value = value;
			}
		}

		public string Description
		{
			get
			{
				return description.Value;
			}
			set
			{
				description.Value = value;
			}
		}

		public int Points
		{
			get
			{
				return points.Value;
			}
			set
			{
				points.Value = value;
			}
		}

		public bool Active
		{
			get
			{
				return active.Value;
			}
			set
			{
				active.Value = value;
			}
		}

		public bool System
		{
			get
			{
				return system.Value;
			}
			set
			{
				system.Value = value;
			}
		}

		public bool IncludeInRegister
		{
			get
			{
				return includeInRegister.Value;
			}
			set
			{
				includeInRegister.Value = value;
			}
		}

		public EntityStatusEnum Status
		{
			get 
			{
				return m_Status;
			}
			set 
			{
				m_Status = value;
			}
		}

		public int DisplayOrder
		{
			get
			{
				return DisplayTypeOrder.Value;
			}
			set
			{
				DisplayTypeOrder.Value = value;
			}
		}

		/// <summary>
		/// Has no setter. It changes only through Populate, Assign or UsedAttribute.
		/// </summary>
		public bool Used
		{
			get
			{
				return used.Value;
			}
		}

		#region IIDEntity Members

		public IntegerAttribute IDAttribute
		{
			get
			{
				return iD;
			}			
		}

		#endregion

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

		public IntegerAttribute PointsAttribute
		{
			get
			{
				return points;
			}
		}

		public BoolAttribute ActiveAttribute
		{
			get
			{
				return active;
			}
		}

		public BoolAttribute SystemAttribute
		{
			get
			{
				return system;
			}
		}

		public BoolAttribute IncludeInRegisterAttribute
		{
			get
			{
				return includeInRegister;
			}
		}

		public IntegerAttribute DisplayOrderAttribute
		{
			get
			{
				return DisplayTypeOrder;
			}
		}

		public BoolAttribute UsedAttribute
		{
			get
			{
				return used;
			}
		}

		#region Implementation of IAttribute
		/// <summary>
		/// Also resets the status, so after this call a New or Deleted entry reads as Unchanged and
		/// the list's GetSaveXMLContent skips it.
		/// </summary>
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
			m_Status = EntityStatusEnum.Unchanged;
		}

		public bool Valid()
		{
			return AbstractAttribute.Valid(this, ValidationErrors);
		}

		/// <summary>
		/// The status counts on its own. For example, an entry marked Deleted whose attributes were
		/// never edited still returns true.
		/// </summary>
		public bool Changed()
		{
			bool isSelfChanged = false;
			if(m_Status != EntityStatusEnum.Unchanged)
			{
				isSelfChanged = true;
			}
			return AbstractAttribute.Changed(this) || isSelfChanged;
		}

		/// <summary>
		/// The status becomes Unchanged whatever it was before, so an undone New entry afterwards
		/// looks like a loaded one.
		/// </summary>
		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
			m_Status = EntityStatusEnum.Unchanged;
		}
		#endregion

		/// <summary>
		/// Appends to a shared parameter so a list can batch many entries into one XML document.
		/// The system and used values are not written.
		/// </summary>
		public void GetSaveXML(DatabaseXMLParameter xmlParameter)
		{
			// The eight values must stay in the same order as the eight names in
			// GetXMLColumnNames. The status is written as its byte value under "status".
			xmlParameter.AppendData(iD,code,description,points,active,DisplayTypeOrder, includeInRegister, (byte)m_Status);
		}
		public string GetSaveXML()
		{
			DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();
			xmlParameter.AppendData(iD,code,description,points,active,DisplayTypeOrder, includeInRegister, (byte)m_Status);
			return xmlParameter.XMLContent(GetXMLColumnNames());
		}
		/// <summary>
		/// Gives the column names for the XML output. Position i names the i-th value passed to
		/// AppendData.
		/// </summary>
		public static string[] GetXMLColumnNames()
		{
			return new string[]{"id","code","description","points","active","displayorder", "include_in_register", "status"};
		}

		/// <summary>
		/// Copies values and IsNull flags. ReadOnly and Required are copied only for code and
		/// points, system is not copied, and the status is taken from the source.
		/// </summary>
		public void Assign(AchievementType achievementType)
		{
			this.iD.Value = achievementType.iD.Value;
			this.code.IsNull = achievementType.code.IsNull;
			this.code.ReadOnly = achievementType.code.ReadOnly;
			this.code.Required = achievementType.code.Required;
			this.code.Value = achievementType.code.Value;
			this.description.Value = achievementType.description.Value;
			this.description.IsNull = achievementType.description.IsNull;
			this.active.Value = achievementType.active.Value;
			this.active.IsNull = achievementType.active.IsNull;
			this.m_Status = achievementType.Status;
			this.DisplayTypeOrder.IsNull = achievementType.DisplayTypeOrder.IsNull;
			this.DisplayTypeOrder.Value = achievementType.DisplayTypeOrder.Value;
			this.points.IsNull = achievementType.points.IsNull;
			this.points.ReadOnly = achievementType.points.ReadOnly;
			this.points.Required = achievementType.points.Required;
			this.points.Value = achievementType.points.Value;
			this.used.Value = achievementType.used.Value;
			this.used.IsNull = achievementType.used.IsNull;			
			this.includeInRegister.Value = achievementType.includeInRegister.Value;
			this.includeInRegister.IsNull = achievementType.includeInRegister.IsNull;
		}
	}
}
