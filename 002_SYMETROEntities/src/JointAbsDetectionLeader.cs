using System.Data;
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents a leader student in a joint absence detection pair.
	/// </summary>
	public class JointAbsDetectionLeader : ATWAttendee
	{
		#region Constructor
		/// <summary>
		/// Represents a leader student in a joint absence detection pair.
		/// </summary>
		/// <param name="row">
		/// Row of data containging joint absence detection pair leader data.
		/// </param>
    /// <param name="informationDomain">
    /// The information domain.
    /// </param>
		public JointAbsDetectionLeader(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException ("row");
			}

			// Attributes must be created before binding, or the binding would receive null
			// attributes.
			CreateAttributes (informationDomain);
			BindAttributes (row);
		}
		#endregion

		#region Methods
		private void CreateAttributes(InformationDomainEnum infoDomain)
		{
			absences = new IntegerAttribute(infoDomain);
			namesInCommon = new IntegerAttribute(infoDomain);
			sessionInCommon = new IntegerAttribute(infoDomain);
		}

		private void BindAttributes(DataRow row)
		{
			// Rebinds the student ID from the PersonID column after the base constructor has bound
			// the row.
			SqlBinding.BindAttribute(row, "PersonID", StudentIDAttribute);
			// Read from the columns absences, names_in_common and sessions_in_common.
			SqlBinding.BindAttribute(row, "absences", absences);
			SqlBinding.BindAttribute(row, "names_in_common", namesInCommon);
			SqlBinding.BindAttribute(row, "sessions_in_common", sessionInCommon);
		}
		#endregion

		#region Attributes
		private IntegerAttribute absences;
		private IntegerAttribute namesInCommon;
		private IntegerAttribute sessionInCommon;
		#endregion

		#region Properties
		public int Absences
		{
			get
			{
				return absences.Value;
			}
		}
		public int NamesInCommon
		{
			get
			{
				return namesInCommon.Value;
			}
		}
		public int SessionsInCommon
		{
			get
			{
				return sessionInCommon.Value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds a string array out of the attributes of this ATS Student
		/// so that it can be used to display student 
		/// in a list-view control.
		/// </summary>
		/// <returns>
		/// String array of attribute values.
		/// </returns>
		public string[] BuildListViewItem()
		{
			string[] item = 
				{
					ChosenListName,
					CurrentRegistrationGroup,
					Absences.ToString(),
					NamesInCommon.ToString(),
					SessionsInCommon.ToString()   
				};

			return item;     
		}

		/// <summary>
		/// Builds a string array out of the attributes of this ATS Student
		/// so that it can be used to display student item
		/// in a list-view header control.
		/// </summary>
		public string[] BuildListViewItemHeader()
		{
			// Header form: name, registration group, then the absences attribute's text followed
			// by the word "Absences".
			string[] item = 
				{
					ChosenListName,
					CurrentRegistrationGroup,
					string.Format ("{0} {1}", absences.ToString(), "Absences")  
				};

			return item;     
		}
		#endregion
	}
}
