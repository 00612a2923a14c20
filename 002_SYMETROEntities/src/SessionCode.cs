/*
 * Represents one attendance code and its settings: the code text, descriptions, statistical and
 * physical meanings, special purpose, edit and status flags, external code and description, and
 * the effective and statistical-comment date ranges. An instance comes from a database row, from a
 * code and description for a new entry that receives a temporary negative ID, or as a copy of
 * another instance. Editing goes through Assign and the attribute properties, and Changed,
 * ClearChangeFlag and UndoChanges all work over the same subset of attributes. CompareTo orders
 * codes through GetCodeOrder.
 */
using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	public class SessionCode : IIDCodeDescriptionEntity, IComparable
	{
		private IntegerAttribute					codeID;
		private StringAttribute						code;
		private StringAttribute						codeDescription;
		private StringAttribute						statisticalDescription;
		private BoolAttribute						editDescr;
		private BoolAttribute						editStatMap;
		private BoolAttribute						editPhysMap;
		private BoolAttribute						active;
		private BoolAttribute						statutory;
		private StringAttribute						externalCode;
		private StringAttribute						externalDescription;
		private BoolAttribute						isAvailableCode;
		private BoolAttribute						isStatCommentRequired;
		private DateTimeAttribute					statCommentStartDate;
		private DateTimeAttribute					statCommentEndDate;
		private DateTimeAttribute					effectiveStartDate;
		private DateTimeAttribute					effectiveToDate;
		/// <summary>
		/// Shared across all instances; it starts at zero and only moves downward.
		/// </summary>
		private static int							lastNewID = 0;
		/// <summary>
		/// Decrements before returning, so the first call returns -1 and the next returns -2. This
		/// keeps temporary IDs negative and distinct from each other.
		/// </summary>
		private static int							nextNewID
		{
			get {return --lastNewID;}
		}

		/// <summary>
		/// These three attributes are created by field initializers, so every constructor has them
		/// before its body runs. They always use the CodeMaintenance domain, whatever domain is
		/// passed in, and take their choices from the AttendanceCache lists.
		/// </summary>
		private EntityAttribute						statisticalMeaning	= new EntityAttribute(InformationDomainEnum.CodeMaintenance, new AbstractCollectionReference(AttendanceCache.GetStatisticalMeanings));
		private EntityAttribute						physicalMeaning		= new EntityAttribute(InformationDomainEnum.CodeMaintenance, new AbstractCollectionReference(AttendanceCache.GetPhysicalMeanings));
		private EntityAttribute						specialPurpose		= new EntityAttribute(InformationDomainEnum.CodeMaintenance, new AbstractCollectionReference(AttendanceCache.GetSpecialPurposes));

		/// <summary>
		/// Loads a stored code. A null row is rejected before any attribute exists; after
		/// createAttributes, each column is bound to its attribute.
		/// </summary>
		public SessionCode(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw(new ArgumentNullException("row"));

			createAttributes(informationDomain);

			SqlBinding.BindAttribute(row, "att_code_id",		codeID);
			SqlBinding.BindAttribute(row, "code",				code);
			SqlBinding.BindAttribute(row, "description",		codeDescription);
			SqlBinding.BindAttribute(row, "stat_description",	statisticalDescription);
			// The stat_description column feeds both the plain statistical description and the
			// statistical meaning entity attribute.
			SqlBinding.BindAttribute(row, "stat_description",	statisticalMeaning);
			SqlBinding.BindAttribute(row, "phys_description",	physicalMeaning);
			SqlBinding.BindAttribute(row, "edit_desc",			editDescr);
			SqlBinding.BindAttribute(row, "edit_stat_map",		editStatMap);
			SqlBinding.BindAttribute(row, "edit_phys_map",		editPhysMap);
			SqlBinding.BindAttribute(row, "active",				active);
			SqlBinding.BindAttribute(row, "statutory",			statutory);
			SqlBinding.BindAttribute(row, "special_purpose_id",	specialPurpose);
			SqlBinding.BindAttribute(row, "external_code",		externalCode);
			SqlBinding.BindAttribute(row, "external_description",externalDescription);
			SqlBinding.BindAttribute(row, "is_available_code",	isAvailableCode);
            SqlBinding.BindAttribute(row, "effective_from_date",effectiveStartDate);
            SqlBinding.BindAttribute(row, "effective_to_date",	effectiveToDate);
			SqlBinding.BindAttribute(row, "is_stat_comment_required", isStatCommentRequired); 
            SqlBinding.BindAttribute(row, "stat_comment_start_date",   statCommentStartDate);
            SqlBinding.BindAttribute(row, "stat_comment_end_date",  statCommentEndDate);
		}

		/// <summary>
		/// Creates a new, unsaved code. The same text goes into both the code and the external
		/// code, and the same description into both description attributes. The code starts active,
		/// available and not statutory.
		/// </summary>
		public SessionCode(string code, string description, InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);

			// A temporary negative ID from nextNewID.
			codeID.Value			= SessionCode.nextNewID;
			externalCode.Value		= code;
			externalDescription.Value = description;
			this.code.Value			= code;
			codeDescription.Value	= description;
			this.Statutory			= false;
			this.Active				= true;
			this.isAvailableCode.Value = true;
			// The effective dates are parsed from fixed literals, so a new code gets a fixed range
			// rather than one based on the current date.
			this.effectiveStartDate.Value = DateTime.Parse("1900-01-01");
			this.effectiveToDate.Value = DateTime.Parse("2079-01-01");
		}

		/// <summary>
		/// Copy constructor: it builds fresh attributes and copies every value, including the ID,
		/// the code and all dates, so the copy shares no attribute objects with the source.
		/// </summary>
		public SessionCode(SessionCode code, InformationDomainEnum informationDomain)
		{
			createAttributes(informationDomain);

			this.codeID.Value			= code.codeID.Value;
			this.code.Value				= code.code.Value;
			this.codeDescription.Value	= code.codeDescription.Value;
			this.statisticalDescription.Value = code.statisticalDescription.Value;
			this.statisticalMeaning.Value =  code.statisticalMeaning.Value;
			this.physicalMeaning.Value	= code.physicalMeaning.Value;
			this.editDescr.Value		= code.editDescr.Value;
			this.editPhysMap.Value		= code.editPhysMap.Value;
			this.editStatMap.Value		= code.editStatMap.Value;
			this.active.Value			= code.active.Value;
			this.statutory.Value		= code.statutory.Value;
			this.specialPurpose.Value	= code.specialPurpose.Value;
			this.externalCode.Value		= code.externalCode.Value;
			this.externalDescription.Value= code.externalDescription.Value;
			this.isAvailableCode.Value	= code.isAvailableCode.Value;
			this.effectiveStartDate.Value	= code.effectiveStartDate.Value;
			this.effectiveToDate.Value	= code.effectiveToDate.Value;
			this.isStatCommentRequired.Value = code.isStatCommentRequired.Value;
			this.statCommentStartDate.Value = code.statCommentStartDate.Value;
			this.statCommentEndDate.Value = code.statCommentEndDate.Value;
		}

		/// <summary>
		/// Creates every attribute except the three entity attributes, which come from field
		/// initializers. It must run before any binding or value assignment, which is why each
		/// constructor calls it first.
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			codeID					= new IntegerAttribute(1, informationDomain);
			code					= new StringAttribute (1, 10, informationDomain);
			codeDescription			= new StringAttribute(1, 200, informationDomain);
			statisticalDescription	= new StringAttribute(1, 50, informationDomain);
			editDescr				= new BoolAttribute(informationDomain);
			editStatMap				= new BoolAttribute(informationDomain);
			editPhysMap				= new BoolAttribute(informationDomain);
			active					= new BoolAttribute(informationDomain);
			statutory				= new BoolAttribute(informationDomain);
			externalCode			= new StringAttribute(1, 10, informationDomain);
			externalDescription		= new StringAttribute(1, 200, informationDomain);
			isAvailableCode			= new BoolAttribute(informationDomain);
			effectiveStartDate			= new DateTimeAttribute(informationDomain);
			effectiveToDate				= new DateTimeAttribute(informationDomain);
			isStatCommentRequired	= new BoolAttribute(informationDomain);
			statCommentStartDate		= new DateTimeAttribute(informationDomain);
			statCommentEndDate			= new DateTimeAttribute(informationDomain);
		}

		public IntegerAttribute CodeIDAttribute
		{
			get{return codeID;}
		}
		
		public StringAttribute CodeAttribute
		{
			get{return code;}
		}

		public StringAttribute StatisticalDescriptionAttribute
		{
			get{return statisticalDescription;}
		}

		public string StatisticalDescription
		{
			get{return statisticalDescription.Value;}
		}		

		public EntityAttribute StatisticalMeaningAttribute
		{
			get{return statisticalMeaning;}
		}

		/// <summary>
		/// Returns null when the stored value is not a StatisticalMeaning; PhysicalMeaning and
		/// SpecialPurpose use the same as-cast pattern.
		/// </summary>
		public StatisticalMeaning StatisticalMeaning
		{
			get { return this.statisticalMeaning.Value as StatisticalMeaning;}
			set { this.statisticalMeaning.Value = value;}
		}

		public EntityAttribute PhysicalMeaningAttribute
		{
			get{return physicalMeaning;}
		}

		public PhysicalMeaning PhysicalMeaning
		{
			get { return this.physicalMeaning.Value as PhysicalMeaning;}
			set { this.physicalMeaning.Value = value;}
		}

		public EntityAttribute SpecialPurposeAttribute
		{
			get{return specialPurpose;}
		}

		public SpecialPurpose SpecialPurpose
		{
			get { return this.specialPurpose.Value as SpecialPurpose;}
			set { this.specialPurpose.Value = value;}
		}

		/// <summary>
		/// Built from the attribute's ToString, whereas the explicit IIDCodeDescriptionEntity.Code
		/// returns the attribute's Value.
		/// </summary>
		public string Code
		{
			get{return code.ToString();}
		}
		
		public StringAttribute CodeDescriptionAttribute
		{
			get{return codeDescription;}
		}

		public BoolAttribute ActiveAttribute
		{
			get{return active;}
		}

		public BoolAttribute IsAvailableCodeAttribute
		{
			get{return isAvailableCode;}
		}

		public BoolAttribute IsStatCommentRequiredAttribute
		{
			get{return isStatCommentRequired;}
		}

		public bool Active
		{
			get{return active.Value;}
			set{active.Value = value;}
		}

		public bool IsAvailableCode
		{
			get{return isAvailableCode.Value;}
			set{isAvailableCode.Value = value;}
		}
		
		public bool IsStatCommentRequired
		{
			get{return isStatCommentRequired.Value;}
			set{isStatCommentRequired.Value = value;}
		}
		
		public BoolAttribute EditDescrAttribute
		{
			get{return editDescr;}
		}
		
		public bool EditDescr
		{
			get{return editDescr.Value;}
			set{editDescr.Value = value;}
		}

		public BoolAttribute EditPhysMapAttribute
		{
			get{return editPhysMap;}
		}
		
		public bool EditPhysMap
		{
			get{return editPhysMap.Value;}
			set{editPhysMap.Value = value;}
		}

		public BoolAttribute EditStatMapAttribute
		{
			get{return editStatMap;}
		}
		
		public bool EditStatMap
		{
			get{return editStatMap.Value;}
			set{editStatMap.Value = value;}
		}

		public BoolAttribute StatutoryAttribute
		{
			get{return statutory;}
		}
		
		public bool Statutory
		{
			get{return statutory.Value;}
			set{statutory.Value = value;}
		}

		public StringAttribute ExternalCodeAttribute
		{
			get{return externalCode;}
		}
		
		public string ExternalCode
		{
			get{return externalCode.ToString();}
		}
		
		public StringAttribute ExternalDescriptionAttribute
		{
			get{return externalDescription;}
		}
		
		public DateTimeAttribute EffectiveStartDateAttribute
		{
			get{return effectiveStartDate;}
		}
		
		public DateTimeAttribute EffectiveToDateAttribute
		{
			get{return effectiveToDate;}
		}

		public DateTimeAttribute StatCommentStartDateAttribute
		{
			get{return statCommentStartDate;}
		}
		
		public DateTimeAttribute StatCommentEndDateAttribute
		{
			get{return statCommentEndDate;}
		}

		/// <summary>
		/// Copies the editable settings from another code and leaves this code's ID, code text,
		/// external code and effective dates untouched. The statistical description is taken from
		/// the source's statistical meaning entity rather than from its own description attribute,
		/// so the source needs a statistical meaning set.
		/// </summary>
		public void Assign(SessionCode code)
		{
			this.codeDescription.Value		= code.codeDescription.Value;
			this.statisticalDescription.Value = code.StatisticalMeaningAttribute.Value.Description;
			this.statisticalMeaning.Value	= code.statisticalMeaning.Value;
			this.physicalMeaning.Value		= code.physicalMeaning.Value;
			this.editDescr.Value			= code.editDescr.Value;
			this.editPhysMap.Value			= code.editPhysMap.Value;
			this.editStatMap.Value			= code.editStatMap.Value;
			this.active.Value				= code.active.Value;
			this.statutory.Value			= code.statutory.Value;
			this.specialPurpose.Value		= code.specialPurpose.Value;
			this.externalDescription.Value	= code.externalDescription.Value;
			this.isAvailableCode.Value		= code.isAvailableCode.Value;
			this.isStatCommentRequired.Value = code.isStatCommentRequired.Value;
			this.statCommentStartDate.Value = code.statCommentStartDate.Value;
			this.statCommentEndDate.Value = code.statCommentEndDate.Value;
		}
		/// <summary>
		/// The display text is the code and the description separated by a space; for example, code
		/// "L" with description "Late" gives "L Late".
		/// </summary>
		public override string ToString()
		{
			return code.Value + " " + codeDescription.Value;
		}

		/// <summary>
		/// True if any of twelve tracked attributes reports a change. The code, ID, external code,
		/// effective dates and statistical comment settings are not checked, so edits to those
		/// alone leave this false.
		/// </summary>
		public virtual bool Changed()
		{
			bool			retVal = false;

			if ((this.codeDescription.Changed()) ||
				(this.statisticalDescription.Changed()) ||
				(this.statisticalMeaning.Changed()) ||
				(this.physicalMeaning.Changed()) ||
				(this.editDescr.Changed()) ||
				(this.editPhysMap.Changed()) ||
				(this.editStatMap.Changed()) ||
				(this.active.Changed()) ||
				(this.specialPurpose.Changed()) ||
				(this.statutory.Changed()) ||
				(this.externalDescription.Changed()) ||
				(this.isAvailableCode.Changed()))
			{
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Clears the change flags of the same twelve attributes that Changed checks; the three
		/// lists have to stay in step when a field is added.
		/// </summary>
		public virtual void ClearChangeFlag()
		{
			this.codeDescription.ClearChangeFlag();
			this.statisticalDescription.ClearChangeFlag();
			this.statisticalMeaning.ClearChangeFlag();
			this.physicalMeaning.ClearChangeFlag();
			this.editDescr.ClearChangeFlag();
			this.editPhysMap.ClearChangeFlag();
			this.editStatMap.ClearChangeFlag();
			this.active.ClearChangeFlag();
			this.specialPurpose.ClearChangeFlag();
			this.statutory.ClearChangeFlag();
			this.externalDescription.ClearChangeFlag();
			this.isAvailableCode.ClearChangeFlag();
		}

		/// <summary>
		/// Reverts the same twelve attributes; the untracked fields keep their current values.
		/// </summary>
		public virtual void UndoChanges()
		{
			this.codeDescription.UndoChanges();
			this.statisticalDescription.UndoChanges();
			this.statisticalMeaning.UndoChanges();
			this.physicalMeaning.UndoChanges();
			this.editDescr.UndoChanges();
			this.editPhysMap.UndoChanges();
			this.editStatMap.UndoChanges();
			this.active.UndoChanges();
			this.specialPurpose.UndoChanges();
			this.statutory.UndoChanges();
			this.externalDescription.UndoChanges();
			this.isAvailableCode.UndoChanges();
		}

		public int ID
		{
			get{return codeID.Value;}
		}

		/// <summary>
		/// Reading returns the code description. The setter discards the value, so the description
		/// changes only through CodeDescriptionAttribute or Assign.
		/// </summary>
		public string Description
		{
			get
			{
				return codeDescription.Value;
			}
			set
			{
			}
		}

		#region IIDCodeDescriptionEntity Members

		/**
		  * Interface member - provides access to the code value of this SessionCode object
		  */
		string IIDCodeDescriptionEntity.Code
		{
			// Returns the attribute's Value directly, unlike the public Code property, which uses
			// ToString.
			get{return this.code.Value;}
		}

		#endregion

		#region IComparable Members

		/**
		  * IComparable member 
		  */
		public int CompareTo(object obj)
		{

			// A null argument goes to Comparer.Default, which ranks any object above null and so
			// returns 1. Otherwise the result is the difference of the two code orders: "/"
			// against any other code gives 0 - 1 = -1, while two codes that are not "/" give 0 and
			// count as equal.
			int result;
			SessionCode inCode = obj as SessionCode;
			if (obj == null)
				result = Comparer.Default.Compare(this, obj);
			else
			{
				result = GetCodeOrder(this.Code) - GetCodeOrder(inCode.Code);
			}

			return result;
		}

		/**
		  * Private method to determine the relevant code order, used in the computation of the CompareTo method
		  * Given a code returns a value that reflects how that code should be ordered
		  */
		private int GetCodeOrder(string code)
		{
		    // Maps "/" to 0 and every other code, including the backslash case, to 1, so only "/"
		    // sorts ahead of the rest.
		    int ret = 0;
			switch(code) 
			{ 
				case "/": 
					ret = 0; 
					break; 
				case @"\": 
					ret = 1; 
					break; 
				default: 
					ret = 1; 
					break; 
			} 
			return ret; 
		}

		#endregion 
	}
}
