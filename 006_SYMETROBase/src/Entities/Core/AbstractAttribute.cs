using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Base of the entity attributes: one value with its null state, the value and null state it
	/// had when the change flag was last cleared, the change flag, and the rules (Required,
	/// limits, ValidationDelegate) that Valid checks.
	/// </summary>
	public abstract class AbstractAttribute
	{
		protected object value;
		protected bool isNull = true;
		protected object previousValue;
		protected bool previousIsNull = true;
		protected bool changed;

		private InformationDomainEnum informationDomain;
		private bool required;
		private bool readOnly;
		private bool visible = true;
		private string description = string.Empty;
		private string validationFailureDescription;

		public event Valid ValidationDelegate;
		public event AttributeValueChangedHandler AttributeValueChanged;

		protected AbstractAttribute(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		#region Value and change tracking

		/// <summary>
		/// The value, or null while the attribute is null. Setting null makes the attribute null.
		/// </summary>
		public object Value
		{
			get { return isNull ? null : value; }
			set { setValue(value); }
		}

		/// <summary>
		/// Stores a new value. A value equal to the current one changes nothing; any other raises
		/// the change flag and AttributeValueChanged.
		/// </summary>
		protected void setValue(object newValue)
		{
			bool newIsNull = newValue == null;
			if (newIsNull == isNull && (isNull || Equals(value, newValue)))
				return;
			value = newValue;
			isNull = newIsNull;
			changed = true;
			if (AttributeValueChanged != null)
				AttributeValueChanged(this, new AttributeValueChangedEventArgs());
		}

		/// <summary>
		/// The value as text; empty while the attribute is null.
		/// </summary>
		public override string ToString()
		{
			return isNull ? string.Empty : Convert.ToString(value);
		}

		/// <summary>
		/// Gives the attribute a value that also counts as its unchanged baseline.
		/// </summary>
		protected void initialValue(object initial)
		{
			value = previousValue = initial;
			isNull = previousIsNull = initial == null;
		}

		/// <summary>
		/// Stores a value read from the database, converted to the attribute's own type.
		/// </summary>
		internal virtual void bind(object databaseValue)
		{
			setValue(databaseValue);
		}

		/// <summary>
		/// Setting true clears the value; setting false gives a null attribute its default value.
		/// </summary>
		public bool IsNull
		{
			get { return isNull; }
			set
			{
				if (value)
					setValue(null);
				else if (isNull)
					setValue(DefaultValue);
			}
		}

		/// <summary>
		/// The value a null attribute reads as through the typed Value of a subclass.
		/// </summary>
		protected virtual object DefaultValue
		{
			get { return null; }
		}

		public bool PreviousIsNull
		{
			get { return previousIsNull; }
		}

		public virtual bool Changed()
		{
			return changed;
		}

		/// <summary>
		/// Makes the current value the baseline that Changed and UndoChanges refer to.
		/// </summary>
		public virtual void ClearChangeFlag()
		{
			previousValue = value;
			previousIsNull = isNull;
			changed = false;
		}

		/// <summary>
		/// Restores the value and null state of the baseline and clears the change flag.
		/// </summary>
		public virtual void UndoChanges()
		{
			value = previousValue;
			isNull = previousIsNull;
			changed = false;
		}

		/// <summary>
		/// Takes the value of another attribute; with withChangeState also its baseline and
		/// change flag.
		/// </summary>
		internal virtual void cloneFrom(AbstractAttribute other, bool withChangeState)
		{
			setValue(other.isNull ? null : other.value);
			if (withChangeState)
			{
				previousValue = other.previousValue;
				previousIsNull = other.previousIsNull;
				changed = other.changed;
			}
		}

		#endregion

		#region Rules

		public InformationDomainEnum InformationDomain
		{
			get { return informationDomain; }
			set { informationDomain = value; }
		}

		public bool Required
		{
			get { return required; }
			set { required = value; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// The message of the last failed check; a ValidationDelegate may set it before returning
		/// false.
		/// </summary>
		public string ValidationFailureDescription
		{
			get { return validationFailureDescription; }
			set { validationFailureDescription = value; }
		}

		/// <summary>
		/// True when the attribute passes the checks that validate applies.
		/// </summary>
		public virtual bool Valid()
		{
			return validate(description, string.Empty, new ValidationErrors());
		}

		/// <summary>
		/// Checks the attribute: a required attribute must not be null, a value must lie inside the
		/// limits, and every ValidationDelegate must return true. Each failure adds one error
		/// naming the attribute; a failed ValidationDelegate adds ValidationFailureDescription.
		/// </summary>
		internal virtual bool validate(string name, string entity, ValidationErrors errors)
		{
			bool valid = true;
			if (isNull)
			{
				if (required)
				{
					validationFailureDescription = name + " is required";
					errors.Add(new ValidationError(validationFailureDescription, entity, this));
					valid = false;
				}
			}
			else
			{
				string failure = checkLimits();
				if (failure != null)
				{
					validationFailureDescription = name + " " + failure;
					errors.Add(new ValidationError(validationFailureDescription, entity, this));
					valid = false;
				}
			}
			if (ValidationDelegate != null)
			{
				foreach (Valid rule in ValidationDelegate.GetInvocationList())
				{
					int reported = errors.Count;
					if (!rule())
					{
						// A rule that added its own error to these errors is not reported twice.
						if (errors.Count == reported)
							errors.Add(new ValidationError(validationFailureDescription, entity, this));
						valid = false;
					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Returns why a non-null value breaks the limits, or null when it keeps them.
		/// </summary>
		protected virtual string checkLimits()
		{
			return null;
		}

		#endregion

		#region Entity walks

		/// <summary>
		/// True when any attribute field of the entity has changed.
		/// </summary>
		public static bool Changed(object entity)
		{
			return new AttributesCollection(entity).Changed();
		}

		/// <summary>
		/// Clears the change flag of every attribute field of the entity.
		/// </summary>
		public static void ClearChangeFlags(object entity)
		{
			new AttributesCollection(entity).ClearChangeFlags();
		}

		/// <summary>
		/// Undoes the changes of every attribute field of the entity.
		/// </summary>
		public static void UndoChanges(object entity)
		{
			new AttributesCollection(entity).UndoChanges();
		}

		/// <summary>
		/// Validates every attribute field of the entity, adding one error per failed check, named
		/// after the field. True when no check failed.
		/// </summary>
		public static bool Valid(object entity, ValidationErrors errors)
		{
			return new AttributesCollection(entity).Valid(errors);
		}

		/// <summary>
		/// True when every attribute field of the entity passes its checks.
		/// </summary>
		public static bool Valid(object entity)
		{
			return Valid(entity, new ValidationErrors());
		}

		#endregion
	}
}
