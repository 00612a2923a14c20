/*
 * Adds meal-list report options to the shared report parameters: meal types, a summary switch, a
 * sort order and a session. Most options are attributes created in the constructor, but Session
 * stores a TTSessions value directly in a plain field. ToXML builds the database XML parameter
 * from the SelectedStudentMealTypes list, with one code-and-description row per type.
 */
using System;

namespace SYMETRO.Entities
{
    using SYMETRO.Entities.DinnerMoney;
    using System.Collections.Generic;

    /// <summary>
	/// Summary description for MealListParams.
	/// </summary>
	public class MealListParams : ATWReportParams
	{
		#region Attribute Declarations
		private StringAttribute  m_MealTypesXml;
		private BoolAttribute  m_MealListSummary;
		private StringAttribute m_SortOrder;
		/// <summary>
		/// This is a plain field, not an attribute; it holds its type's default until Session is
		/// set.
		/// </summary>
		private TTSessions m_SessionType;
		private StringAttribute m_Session;
		#endregion

        public List<StudentMealType> SelectedStudentMealTypes
        {
            // Returns the live list, so callers fill or clear it in place, and ToXML reads
            // whatever it holds when it is called.
            get { return this.m_selectedStudentMealTypes; }
        }

        private List<StudentMealType> m_selectedStudentMealTypes = new List<StudentMealType>();

		public MealListParams( InformationDomainEnum informationDomain ):base(informationDomain) 
		{
			m_MealTypesXml = new StringAttribute(informationDomain);
			m_MealListSummary = new BoolAttribute(informationDomain);
			m_SortOrder = new StringAttribute(informationDomain);
			m_Session = new StringAttribute(informationDomain);
		}

		#region Attributes
		public StringAttribute MealTypesXMLAttribute
		{
			get {return m_MealTypesXml;}
		}
		public BoolAttribute MealListSummaryAttribute
		{
			get {return m_MealListSummary;}
		}
		public StringAttribute SortOrderAttribute
		{
			get {return m_SortOrder;}
		}
		#endregion

		#region Properties
		public string MealTypesXml
		{
			get {return m_MealTypesXml.Value;}
			set {m_MealTypesXml.Value=value;}
		}

		public bool MealListSummary
		{
			get {return m_MealListSummary.Value;}
			set {m_MealListSummary.Value=value;}
		}
		public string SortOrder
		{
			get {return m_SortOrder.Value;}
			set {m_SortOrder.Value=value;}
		}
		public TTSessions Session
		{
			get {return m_SessionType;}
			set {m_SessionType = value;}
		}
		/// <summary>
		/// Backed by the m_Session string attribute, which is separate from the field behind
		/// Session.
		/// </summary>
		public string SessionType
		{
			get {return m_Session.Value;}
			set {m_Session.Value=value;}
		}
		#endregion

		#region Xml generation
		/// <summary>
		/// MealTypesXml is not read here. An empty selection appends no rows. The column names
		/// passed to XMLContent follow the order of the two values appended for each type.
		/// </summary>
		public string ToXML()
		{
			DatabaseXMLParameter parameter = new DatabaseXMLParameter();

            foreach (StudentMealType mealType in this.m_selectedStudentMealTypes)
            {
                parameter.AppendData(new object[] { mealType.CodeAttribute.Value, mealType.DescriptionAttribute.Value });
            }

            return parameter.XMLContent(new string[] { "code", "Description" });
		}
		#endregion
	}
}
