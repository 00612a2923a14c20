using System.Collections;
using System.Reflection;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The attributes of an entity with their names: either the attribute fields of the entity
	/// and its base classes (named after the fields, base class fields first), or attributes
	/// added one by one (named by their Description).
	/// </summary>
	public class AttributesCollection
	{
		private ArrayList attributes = new ArrayList();
		private ArrayList names = new ArrayList();
		private string entityName = string.Empty;

		public AttributesCollection()
		{
		}

		public AttributesCollection(object entity)
		{
			entityName = entity.GetType().Name;
			ArrayList hierarchy = new ArrayList();
			for (System.Type type = entity.GetType(); type != null && type != typeof(object); type = type.BaseType)
				hierarchy.Insert(0, type);
			foreach (System.Type type in hierarchy)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
					| BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(AbstractAttribute).IsAssignableFrom(field.FieldType))
						continue;
					AbstractAttribute attribute = (AbstractAttribute)field.GetValue(entity);
					if (attribute != null && attribute != entity)
					{
						attributes.Add(attribute);
						names.Add(field.Name);
					}
				}
			}
		}

		public int Count
		{
			get { return attributes.Count; }
		}

		public void Add(AbstractAttribute attribute)
		{
			attributes.Add(attribute);
			names.Add(attribute.Description);
		}

		public IEnumerator GetEnumerator()
		{
			return attributes.GetEnumerator();
		}

		/// <summary>
		/// The name the attribute has in this collection, or null when it is not in it.
		/// </summary>
		public string GetName(AbstractAttribute attribute)
		{
			int index = attributes.IndexOf(attribute);
			return index < 0 ? null : (string)names[index];
		}

		public bool Changed()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				if (attribute.Changed())
					return true;
			}
			return false;
		}

		public void ClearChangeFlags()
		{
			foreach (AbstractAttribute attribute in attributes)
				attribute.ClearChangeFlag();
		}

		public void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
				attribute.UndoChanges();
		}

		/// <summary>
		/// Validates every attribute, adding an error for each failed check. True when none failed.
		/// </summary>
		public bool Valid(ValidationErrors validationErrors)
		{
			bool valid = true;
			for (int i = 0; i < attributes.Count; i++)
				valid = ((AbstractAttribute)attributes[i]).validate((string)names[i], entityName, validationErrors) & valid;
			return valid;
		}

		/// <summary>
		/// Gives each attribute the value of the attribute at the same position in source; with
		/// withChangeState also its baseline and change flag.
		/// </summary>
		public void CloneValues(AttributesCollection source, bool withChangeState = false)
		{
			for (int i = 0; i < attributes.Count && i < source.attributes.Count; i++)
				((AbstractAttribute)attributes[i]).cloneFrom((AbstractAttribute)source.attributes[i], withChangeState);
		}
	}
}
