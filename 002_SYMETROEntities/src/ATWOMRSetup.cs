/*
 * Holds the OMR setup settings read from the first row of a table: two flags, three codes and a
 * session-code entity attribute. The constructor creates the attributes, binds them from the row,
 * and only then builds the AttributesCollection over this object, which the change-flag, undo and
 * Changed methods iterate. Valid accepts the setup only when the absence OMR process code is
 * non-blank and found among the cached session codes.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for ATWOMRSetup.
	/// </summary>
	public class ATWOMRSetup : SYMETRO.Entities.IValidateable
	{
		InformationDomainEnum m_InformationDomain;

		BoolAttribute m_AllowGlobalMark;
		BoolAttribute m_AllowAutomaticResolution;
		StringAttribute m_GlobalMark;
		StringAttribute m_AbsenceOMRProcessCode;
		StringAttribute m_CodeLateBeforeOMR;
		EntityAttribute m_AttendanceCodes;

		AttributesCollection attributes;

		public ATWOMRSetup(DataTable dtOMRSetup, InformationDomainEnum informationDomain)
		{
			m_InformationDomain = informationDomain;
			createAttributes();
			// Only the first row is read; an empty table makes Rows[0] throw
			// IndexOutOfRangeException, and extra rows are ignored.
			Populate(dtOMRSetup.Rows[0]);
			// Built last, so the collection is created over attributes that already exist and hold
			// the loaded values.
			attributes = new AttributesCollection(this);

		}

		private void createAttributes()
		{
			m_AllowGlobalMark = new BoolAttribute(m_InformationDomain);
			m_AllowAutomaticResolution = new BoolAttribute(m_InformationDomain);
			m_GlobalMark = new StringAttribute(m_InformationDomain);
			m_AbsenceOMRProcessCode = new StringAttribute(m_InformationDomain);
			m_CodeLateBeforeOMR = new StringAttribute(m_InformationDomain);

			AttendanceCache cache = AttendanceCache.Instance;
			// The attribute gets a reference to the cache's GetSessionCodes method rather than a
			// loaded collection.
			m_AttendanceCodes = new EntityAttribute(m_InformationDomain, new AbstractCollectionReference(cache.GetSessionCodes));

		}

		private void Populate(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			SqlBinding.BindAttribute(row, "AllowGlobalMark", this.m_AllowGlobalMark);
			SqlBinding.BindAttribute(row, "AllowAutomaticResolution", this.m_AllowAutomaticResolution);
			SqlBinding.BindAttribute(row, "GlobalMark", this.m_GlobalMark);
			SqlBinding.BindAttribute(row, "AbsenceOMRProcessCode", this.m_AbsenceOMRProcessCode);
			SqlBinding.BindAttribute(row, "CodeLateBeforeOMR", this.m_CodeLateBeforeOMR);


			SqlBinding.BindAttribute(row, "CodeLateBeforeOMR", this.m_AttendanceCodes);

		}

		public BoolAttribute AllowGlobalMarkAttribute
		{
			get{return m_AllowGlobalMark;}
		}

		public BoolAttribute AllowAutomaticResolutionAttribute
		{
			get{return m_AllowAutomaticResolution;}
		}

		public StringAttribute GlobalMarkAttribute
		{
			get{return m_GlobalMark;}
		}
		public StringAttribute AbsenceOMRProcessCodeAttribute
		{
			get{return m_AbsenceOMRProcessCode;}
		}
		public StringAttribute CodeLateBeforeOMRAttribute
		{
			get{return m_CodeLateBeforeOMR;}
		}
		public EntityAttribute AttendanceCodesEntityAttribute
		{
			get{return m_AttendanceCodes;}
		}
	
		public bool AllowGlobalMark
		{
			get{return m_AllowGlobalMark.Value;}
			set{m_AllowGlobalMark.Value = value;}
		}

		public bool AllowAutomaticResolution
		{
			get{return m_AllowAutomaticResolution.Value;}
			set{m_AllowAutomaticResolution.Value = value;}
		}
				
		public string GlobalMark
		{
			get{return m_GlobalMark.Value;}
			set{m_GlobalMark.Value = value;}
		}

		public string AbsenceOMRProcessCode
		{
			get{return m_AbsenceOMRProcessCode.Value;}
			set{m_AbsenceOMRProcessCode.Value = value;}
		}

		public string CodeLateBeforeOMR
		{
			get{return m_CodeLateBeforeOMR.Value;}
			set{m_CodeLateBeforeOMR.Value = value;}
		}

		public SessionCodes ATWSessionCodes
		{
			get
			{
				// The as cast yields null when the attribute's value is not a SessionCodes
				// instance.
				return AttendanceCodesEntityAttribute.Value as SessionCodes;
				
			}
		}
		
		#region IValidateable Interface
		/// <summary>
		/// Implementation of the IValidateable.ClearChangeFlags method.
		/// </summary>
		public virtual void ClearChangeFlags()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.ClearChangeFlag();
			}
		}

		/// <summary>
		/// Implementation of the IValidateable.UndoChanges method.
		/// </summary>
		public virtual void UndoChanges()
		{
			foreach (AbstractAttribute attribute in attributes)
			{
				attribute.UndoChanges();
			}
		}
		public bool Changed()
		{
			bool changed = false;

			foreach (AbstractAttribute attribute in attributes)
			{
				// Because || short-circuits, once one attribute reports a change the remaining
				// Changed calls are skipped; the result is true if any attribute changed.
				changed = changed || attribute.Changed();
			}

			return changed;
		}
		#endregion IValidateable

		public bool Valid()
		{
			bool Valid = false;

			// && short-circuits, so a blank code never reaches the cache: for example "  " trims
			// to empty and Valid returns false, while a code such as "L" is valid only if the
			// cached session codes contain it.
			Valid = (!(AbsenceOMRProcessCode.Trim() == "") &&
								AttendanceCache.Instance.SessionCodes.ExistsCode(AbsenceOMRProcessCode));

			return Valid;	
		}
	}
}
