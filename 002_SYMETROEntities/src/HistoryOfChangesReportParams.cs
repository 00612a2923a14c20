/*
 * Report parameters for a history-of-changes report, adding three flags to ATWReportParams; each
 * is held in a BoolAttribute and exposed both as a bool and as the attribute itself.
 */
using System;

using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Holds report parameters and 
	/// wraps report parameters in Attribute objects.
	///  Defines variables required to generate a History Of Changes Report.
	///  Inherits from ATWReportParams.
	/// </summary>
	public class HistoryOfChangesReportParams : ATWReportParams
	{
		private BoolAttribute sessions;
		private BoolAttribute sessionsandlessons;
		private BoolAttribute m_IncludeN;      
		public HistoryOfChangesReportParams(InformationDomainEnum informationDomain) : base (informationDomain) {}
		/// <summary>
		/// The three attributes exist only after this override runs, so the properties below would
		/// hit null before it. IncludeN starts true; the other two keep whatever the one-argument
		/// BoolAttribute constructor gives.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes (informationDomain);
			sessions = new BoolAttribute(informationDomain);
			sessionsandlessons = new BoolAttribute(informationDomain);
			m_IncludeN = new BoolAttribute(informationDomain);
			this.m_IncludeN.Value = true;
		}


		public bool Sessions
		{
			get { return sessions.Value; }
			set { sessions.Value = value; }
		}

		public bool SessionsandLessons
		{
			get
			{
				return sessionsandlessons.Value;
			}
			set
			{
				sessionsandlessons.Value = value;
			}
		}

		public bool IncludeN
		{
			get
			{
				return this.m_IncludeN.Value;
			}
			set
			{
				this.m_IncludeN.Value = value;
			}
		}
		

		public BoolAttribute SessionsAttribute
		{
			get { return sessions; }
		}

		public BoolAttribute SessionsandLessonsAttribute
		{
			get{ return sessionsandlessons; }
		}

		public BoolAttribute IncludeNAttribute
		{
			get
			{
				return m_IncludeN;
			}
		}

	}

}
