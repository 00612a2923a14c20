using System;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	/// An attribute whose value is a list of entities. The list counts as changed when items were
	/// added or removed since the change flag was last cleared; subclasses add the changes of the
	/// items themselves.
	/// </summary>
	public class ListAttribute : AbstractAttribute, IComparer, IComparable
	{
		private IList list;
		private ArrayList baseline = new ArrayList();

		public ListAttribute(InformationDomainEnum informationDomain) : base(informationDomain)
		{
			list = createEmptyList();
			isNull = previousIsNull = false;
		}

		/// <summary>
		/// The list the attribute starts with.
		/// </summary>
		protected virtual IList createEmptyList()
		{
			return new ArrayList();
		}

		/// <summary>
		/// The items, as an ArrayList (a wrapper when createEmptyList gave another IList).
		/// </summary>
		public new ArrayList Value
		{
			get { return list as ArrayList ?? ArrayList.Adapter(list); }
		}

		/// <summary>
		/// True when the items differ from those held when the flag was last cleared.
		/// </summary>
		protected virtual bool isChanged()
		{
			if (list.Count != baseline.Count)
				return true;
			for (int i = 0; i < list.Count; i++)
			{
				if (!ReferenceEquals(list[i], baseline[i]))
					return true;
			}
			return false;
		}

		public override bool Changed()
		{
			return isChanged();
		}

		public override void ClearChangeFlag()
		{
			baseline = new ArrayList(list);
		}

		/// <summary>
		/// Puts back the items held when the flag was last cleared.
		/// </summary>
		public override void UndoChanges()
		{
			list.Clear();
			foreach (object item in baseline)
				list.Add(item);
		}

		/// <summary>
		/// Orders two items: by their own CompareTo when they have one, else by the values of the
		/// attributes they hand out through IGetAttributes, first attribute first.
		/// </summary>
		public virtual int Compare(object x, object y)
		{
			EntityDataSetMapper.IGetAttributes a = x as EntityDataSetMapper.IGetAttributes;
			EntityDataSetMapper.IGetAttributes b = y as EntityDataSetMapper.IGetAttributes;
			if (x is IComparable || a == null || b == null)
				return Comparer.Default.Compare(x, y);
			AbstractAttribute[] first = a.Attributes();
			AbstractAttribute[] second = b.Attributes();
			for (int i = 0; i < first.Length && i < second.Length; i++)
			{
				int result = Comparer.Default.Compare(first[i].Value, second[i].Value);
				if (result != 0)
					return result;
			}
			return 0;
		}

		/// <summary>
		/// Orders lists by their number of items.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			return list.Count.CompareTo(((ListAttribute)obj).list.Count);
		}

		/// <summary>
		/// A required list must not be empty; subclasses add the checks of their items.
		/// </summary>
		public override bool Valid()
		{
			return !Required || list.Count > 0;
		}

		/// <summary>
		/// Reports a failed Valid as one error carrying ValidationFailureDescription.
		/// </summary>
		internal override bool validate(string name, string entity, ValidationErrors errors)
		{
			if (Valid())
				return true;
			errors.Add(new ValidationError(ValidationFailureDescription ?? name + " is not valid", entity, this));
			return false;
		}
	}
}
