/*
 * Links a person to a report card and its associated template code, loaded from a data row. The
 * parameterless constructor uses the ServerOnly information domain, while the other constructors
 * take the domain from the caller. A collection fills itself from a table and finds a link by
 * person id.
 */
using System;

namespace SYMETRO.Entities
{
	#region Using Statements
	using System;
	using System.Data;
	using System.Collections;
	#endregion
	
	public class AttendeeReportCardLink
	{
		private IntegerAttribute personId;				// INT - PersonID
		private IntegerAttribute reportCardId;			// INT - ReportCardID
		private StringAttribute m_TemplateCode;			// NVARCHAR - TemplateCode

		public AttendeeReportCardLink()
		{
			createAttributes(InformationDomainEnum.ServerOnly);
		}

		public AttendeeReportCardLink(InformationDomainEnum infoDomain)
		{
			createAttributes(infoDomain);
		}

		public AttendeeReportCardLink(DataRow row, InformationDomainEnum infoDomain)
		{
			createAttributes(infoDomain);
			// Attributes are created first in every constructor, so populate always binds into
			// existing objects.
			populate(row);
		}

		/// <summary>
		/// Called by each constructor before any binding, so the three fields are set even when no
		/// row is given.
		/// </summary>
		private void createAttributes(InformationDomainEnum infoDomain)
		{
			personId = new IntegerAttribute(1, infoDomain);
			reportCardId = new IntegerAttribute(infoDomain);
			m_TemplateCode = new StringAttribute(infoDomain);
		}

		private void populate(DataRow row)
		{
			// The column names here must match the row's columns exactly for the values to load.
			SqlBinding.BindAttribute(row, "PersonID", personId);
			SqlBinding.BindAttribute(row, "ReportCardID", reportCardId);
			SqlBinding.BindAttribute(row, "AssociatedTemplateCode", m_TemplateCode);
		}

		public IntegerAttribute PersonIdAttribute
		{
			get {return this.personId;}
		}

		public IntegerAttribute ReportCardIdAttribute
		{
			get {return reportCardId;}
		}

		public StringAttribute ReportCardTemplateCodeAttribute
		{
			get {return this.m_TemplateCode;}
		}

		public int PersonID
		{
			get {return this.personId.Value;}
		}

		public int ReportCardID
		{
			get {return this.reportCardId.Value;}
		}

		public string ReportCardTemplateCode
		{
			get {return this.m_TemplateCode.Value;}
		}
	}
	
	public class AttendeeReportCardLinks : CollectionBase
	{
		#region Constructors
		// normal constructor
		public AttendeeReportCardLinks() {}

		// constructor for system to call prior to report generation
		public AttendeeReportCardLinks(DataTable table, InformationDomainEnum domain)
		{
			this.Populate(table, domain);
		}
		#endregion

		/// <summary>
		/// Appends a link for each row, keeping earlier entries, and a null table throws.
		/// </summary>
		public void Populate(DataTable table, InformationDomainEnum domain)
		{
			if (table == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in table.Rows)
			{
				InnerList.Add(new AttendeeReportCardLink(row, domain));
			}
		}

		/// <summary>
		/// Casts the stored object back on read, and an index out of range throws as ArrayList
		/// does.
		/// </summary>
		public AttendeeReportCardLink this[int index] 
		{
			get {return (AttendeeReportCardLink)InnerList[index];}
		}

		/// <summary>
		/// Linear scan that returns the first link for the person; later duplicates are never
		/// reached, and null means the person has no link.
		/// </summary>
		public AttendeeReportCardLink AttendeeReportCardLink(int personID)
		{
			foreach (AttendeeReportCardLink rcl in InnerList)
			{
				if (rcl.PersonID == personID)
				{
					return rcl;
				}
			}
			return null;
		}

	}
}
