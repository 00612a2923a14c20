using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// class for MarkAnalysis
	/// </summary>
	public class PersonMarkAnalysis : MarkAnalysis
	{
		#region Fields
		private IntegerAttribute person_id;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs Person MarkAnalysis from a System.Data.DataRow 
		/// </summary>
		/// <param name="row"> A System.Data.DataRow containing the person MarkAnalysis data.</param>
		public PersonMarkAnalysis(DataRow row, InformationDomainEnum informationDomain) : base (row, informationDomain)
		{
			// The base constructor has already run with this row by this point, so this check
			// guards only the binding below.
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			person_id = new IntegerAttribute(1, informationDomain);
			SqlBinding.BindAttribute(row, "person_id", person_id);
		}
		#endregion

		#region Properties

		/// <summary >
		/// Person ID.
		/// </summary>
		public Int32 PersonID
		{
			get { return this.person_id.Value; }
			set { this.person_id.Value = value; }
		}

		/// <summary >
		/// Person ID attribute.
		/// </summary>
		public IntegerAttribute PersonIDAttribute
		{
			get { return person_id; }
		}

		#endregion
	}
}
