/*
 * Holds one row of attendance totals for a group: pupil counts, authorised and unauthorised
 * counts, missing marks, possible sessions, the parent group ID, the group name and gender. Each
 * value lives in an attribute object. The plain properties read and write that attribute's Value,
 * while the ...Attribute properties hand out the attribute itself. The attributes are created only
 * inside Populate, which builds them for the given information domain and then fills them from a
 * DataRow, so Populate must run before any property is used.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for SchoolProspectusAnalysis.
	/// </summary>
	public class SchoolProspectusAnalysis
	{
		/// <summary>
		/// Backing attributes; each stays null until createAttributes runs from Populate.
		/// </summary>
		private IntegerAttribute		m_TotalPupilCount;
		private IntegerAttribute		m_TotalAuthPupil;
		private IntegerAttribute		m_TotalUnauthPupil;
		private IntegerAttribute		m_TotalPossibleSessions;
		private IntegerAttribute		m_TotalAuthCount;
		private IntegerAttribute		m_TotalUnauthCount;
		private IntegerAttribute		m_MissingMarkCount;
		private IntegerAttribute		m_BaseGroupID;
		private StringAttribute			m_Description;
		private StringAttribute			m_Gender;

		/// <summary>
		/// Reads and writes go straight through the attribute, so using this or any other value
		/// property before Populate dereferences a null field.
		/// </summary>
		public int TotalPupilCount
		{
			get { return m_TotalPupilCount.Value;  }
			set { m_TotalPupilCount.Value = value; }
		}

		public int TotalAuthPupil
		{
			get { return m_TotalAuthPupil.Value;  }
			set { m_TotalAuthPupil.Value = value; }
		}

		public int TotalUnauthPupil
		{
			get { return m_TotalUnauthPupil.Value;  }
			set { m_TotalUnauthPupil.Value = value; }
		}

		public int TotalPossibleSessions
		{
			get { return m_TotalPossibleSessions.Value;  }
			set { m_TotalPossibleSessions.Value = value; }
		}

		public int TotalAuthCount
		{
			get { return m_TotalAuthCount.Value;  }
			set { m_TotalAuthCount.Value = value; }
		}

		public int TotalUnauthCount
		{
			get { return m_TotalUnauthCount.Value;  }
			set { m_TotalUnauthCount.Value = value; }
		}

		public int MissingMarkCount
		{
			get { return m_MissingMarkCount.Value;  }
			set { m_MissingMarkCount.Value = value; }
		}

		public int BaseGroupID
		{
			get { return m_BaseGroupID.Value;  }
			set { m_BaseGroupID.Value = value; }
		}

		public string Description
		{
			get { return m_Description.Value;  }
			set { m_Description.Value = value; }
		}

		public string Gender
		{
			get { return m_Gender.Value;  }
			set { m_Gender.Value = value; }
		}

		/// <summary>
		/// The attribute accessors expose the attribute objects themselves, for callers that need
		/// more than the plain value; before Populate they return null.
		/// </summary>
		public IntegerAttribute TotalPupilCountAttribute
		{
			get { return m_TotalPupilCount; }
		}

		public IntegerAttribute TotalAuthPupilAttribute
		{
			get { return m_TotalAuthPupil; }
		}

		public IntegerAttribute TotalUnauthPupilAttribute
		{
			get { return m_TotalUnauthPupil; }
		}

		public IntegerAttribute TotalPossibleSessionsAttribute
		{
			get { return m_TotalPossibleSessions; }
		}

		public IntegerAttribute TotalAuthCountAttribute
		{
			get { return m_TotalAuthCount; }
		}

		public IntegerAttribute TotalUnauthCountAttribute
		{
			get { return m_TotalUnauthCount; }
		}

		public IntegerAttribute MissingMarkCountAttribute
		{
			get { return m_MissingMarkCount; }
		}

		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return m_BaseGroupID; }
		}

		public StringAttribute DescriptionAttribute
		{
			get { return m_Description; }
		}

		public StringAttribute GenderAttribute
		{
			get { return m_Gender; }
		}

		public SchoolProspectusAnalysis()
		{
		}

		/// <summary>
		/// Replaces every backing attribute with a fresh one for the given domain, so each Populate
		/// call starts from new attributes instead of reusing earlier ones. All eight integer
		/// attributes take the same constructor arguments; Description and Gender take narrower
		/// string arguments.
		/// </summary>
		private void createAttributes(InformationDomainEnum informationDomain)
		{
			m_TotalPupilCount		= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_TotalAuthPupil		= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_TotalUnauthPupil		= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_TotalPossibleSessions	= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_TotalAuthCount		= new IntegerAttribute(0, int.MaxValue, informationDomain); 
			m_TotalUnauthCount		= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_MissingMarkCount		= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_BaseGroupID			= new IntegerAttribute(0, int.MaxValue, informationDomain);
			m_Description			= new StringAttribute (0, 50, informationDomain);
			m_Gender				= new StringAttribute (0, 1, informationDomain);
		}

		/// <summary>
		/// Fills this analysis from one result row. The null check comes first, so a bad call fails
		/// before any attribute is created.
		/// </summary>
		public void Populate(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
				throw new ArgumentNullException("row");

			createAttributes(informationDomain);

			// Column names differ from the property names: parent_group_id feeds BaseGroupID,
			// TotalStudents feeds TotalPupilCount, Missing feeds MissingMarkCount, Possible feeds
			// TotalPossibleSessions and group_name feeds Description.
			SqlBinding.BindAttribute(row, "parent_group_id", m_BaseGroupID);
			SqlBinding.BindAttribute(row, "TotalStudents",m_TotalPupilCount);
			SqlBinding.BindAttribute(row, "AuthStudentCount", m_TotalAuthPupil);
			SqlBinding.BindAttribute(row, "AuthCount", m_TotalAuthCount);
			SqlBinding.BindAttribute(row, "UnAuthStudentCount", m_TotalUnauthPupil);
			SqlBinding.BindAttribute(row, "UnAuthCount", m_TotalUnauthCount);
			SqlBinding.BindAttribute(row, "Missing", m_MissingMarkCount);
			SqlBinding.BindAttribute(row, "Possible", m_TotalPossibleSessions);
			SqlBinding.BindAttribute(row, "group_name", m_Description);
			SqlBinding.BindAttribute(row, "gender", m_Gender);
		}
	}
}
