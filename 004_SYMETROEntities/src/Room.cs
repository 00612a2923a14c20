using System;
using System.Data;
using System.Xml;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{

	public class Room : ICloneable
	{
		private AttributesCollection attributes;

		private IntegerAttribute id = new IntegerAttribute(InformationDomainEnum.AllDomains);
		/// <summary>
		/// Code holds 1 to 10 characters and name holds 1 to 32.
		/// </summary>
		private StringAttribute code = new StringAttribute(1, 10, InformationDomainEnum.AllDomains);
		private StringAttribute name = new StringAttribute(1, 32, InformationDomainEnum.AllDomains);

		private RoomState state;
		
		public Room() 
		{
			// Built around this room; ClearChangeFlag, UndoChanges and Assign iterate over it.
			attributes = new AttributesCollection(this);
			state = RoomState.New;
		}
		
		public Room(DataRow row)
			: this()
		{
			SqlBinding.BindAttribute(row, "room_id", id);
			SqlBinding.BindAttribute(row, "room_code", code);
			SqlBinding.BindAttribute(row, "room_name", name);
			ClearChangeFlag();
		}

		#region Attribute change flags
		public virtual void ClearChangeFlag() 
		{
			foreach(AbstractAttribute attribute in Attributes) 
			{
				attribute.ClearChangeFlag();
			}
			state = RoomState.Unchanged;
		}

		public virtual void Assign(Room room) 
		{
			// Copies the values, then takes room.State, which is derived, so a source whose
			// attributes changed passes on Updated.
			Attributes.CloneValues(room.Attributes, true);
			state = room.State;
		}
		#endregion

		#region Attributes
		public IntegerAttribute IDAttribute 
		{
			get 
			{ 
				return id; 
			}
		}

		public StringAttribute CodeAttribute 
		{
			get 
			{ 
				return code; 
			}
		}

		public StringAttribute NameAttribute 
		{
			get 
			{ 
				return name; 
			}
		}
		#endregion	

		#region Properties
		public int ID 
		{
			get 
			{ 
				return id.Value; 
			}
			set 
			{ 
				id.Value = value; 
			}
		}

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

		public string Name 
		{
			get 
			{ 
				return name.Value; 
			}
			set 
			{ 
				name.Value = value; 
			}
		}

		public AttributesCollection Attributes 
		{
			get 
			{ 
				return attributes; 
			}
		}

		public virtual RoomState State 
		{
			get 
			{
				// An explicit New, Updated or Deleted wins; only an Unchanged room is checked for
				// edited attributes.
				if(RoomState.Unchanged != state) 
					return state;
						
				foreach(AbstractAttribute attribute in Attributes) 
				{
					if(attribute.Changed())
						return RoomState.Updated;
				}
				return state;
			}
			set
			{
				// Setting Updated on a New room is ignored, so it keeps writing "I" in ToXml.
				// Deleted goes through the overridable Delete.
				if(value == RoomState.Updated && State == RoomState.New)
				{
					return;
				}
				else if (value == RoomState.Deleted)
				{
					Delete();
					return;
				}
				
				state = value;
			}
		}
		#endregion

		protected virtual string StateToString()
		{
			switch(State) 
			{
				case RoomState.Deleted: 
					return "D";
				case RoomState.New: 
					return "I";
				case RoomState.Updated: 
					return "U";
				// Unchanged maps to empty status text.
				default:
					return "";
			}
		}

		public virtual XmlElement ToXml(SYMETROXmlDocument document) 
		{
			XmlElement root = document.CreateElement("room");

			XmlElement element = null;
			element = document.CreateElement("status");
			element.InnerText = StateToString();
			root.AppendChild(element);
			
			// The attribute overload of CreateElement may return null, and such elements are left
			// out.
			element = document.CreateElement("room_id", IDAttribute);
			if(element != null) 
				root.AppendChild(element);
			element = document.CreateElement("code", CodeAttribute);
			if(element != null) 
				root.AppendChild(element);
			element = document.CreateElement("name", NameAttribute);
			if(element != null) 
				root.AppendChild(element);
			
			return root;
		}

		public virtual ValidationErrors Validate() 
		{
			ValidationErrors errors = new ValidationErrors() ;
			AbstractAttribute.Valid(this, errors) ;
			return errors;
		}

		public virtual void Delete()
		{
			state = RoomState.Deleted;
		}
		
		public virtual bool Changed() 
		{
			return State != RoomState.Unchanged;
		}
		
		public virtual bool Valid() 
		{
			return Validate().Count == 0;
		}

		public virtual void UndoChanges() 
		{
			foreach(AbstractAttribute attribute in attributes) 
			{
				attribute.UndoChanges();
			}
			// Resets through the State setter, which accepts Unchanged from any state.
			State = RoomState.Unchanged;
		}

		public object Clone() 
		{
			// Creates the runtime type, so a subclass clones to itself; that type needs a public
			// parameterless constructor.
			Room target = Activator.CreateInstance(GetType()) as Room;
			target.Assign(this);
			return target;
		}
	}	
}
