using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// A class used to contain the concise mark analysis object for the specified groups.
	/// </summary>
	public class GroupMarkAnalysis : MarkAnalysis
	{
		// Private properties to support Public properties
		private IntegerAttribute	baseGroupID;
		private StringAttribute		baseGroupName;
		private StringAttribute		m_Gender;
		private IntegerAttribute	personCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupMarkAnalysis"/> class that can be populated from the
		/// <see cref="DataRow"/> passed.
		/// </summary>
		/// <param name="row">The <c>DataRow</c> that is used to set up this object.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		/// <exception cref="ArgumentNullException"><paramref name="row"/> is <b>null</b>.</exception>
		public GroupMarkAnalysis (DataRow row,  InformationDomainEnum informationDomain) : base (row, informationDomain)
		{
			// Check parameter
			if (row == null)
			{
				// The base constructor has already received this row before this check runs, so
				// this guard only fires if the base accepts a null row.
				throw new ArgumentNullException("row");
			}

			// Every attribute is created before binding because each BindAttribute call fills the
			// instance it is handed.
			baseGroupID			= new IntegerAttribute(1, informationDomain);
			baseGroupName		= new StringAttribute(informationDomain);
			m_Gender			= new StringAttribute(informationDomain);
			personCount			= new IntegerAttribute(0, informationDomain);

			// The group name is read from the "description" column, not from a column named after
			// the property.
			SqlBinding.BindAttribute(row, "base_group_id", baseGroupID);
			SqlBinding.BindAttribute(row, "description", baseGroupName);
			SqlBinding.BindAttribute(row, "gender", m_Gender);
			SqlBinding.BindAttribute(row, "person_count", personCount);
		}

		/// <summary>
		/// Gets or sets the base group ID of the group in question.
		/// </summary>
		/// <value>The base group ID.</value>
		public int BaseGroupID
		{
			// The value properties and the ...Attribute properties share one attribute object, so
			// a value set here is seen through BaseGroupIDAttribute and the reverse.
			get { return baseGroupID.Value; }
			set { baseGroupID.Value = value; }
		}

		/// <summary>
		/// Gets the base group ID attribute. This is a reference to the
		/// <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return baseGroupID; }
		}

		/// <summary>
		/// The base group name for the group in question.
		/// </summary>
		public string    BaseGroupName
		{
			get { return baseGroupName.Value; }
			set { baseGroupName.Value = value;}
		}

		/// <summary>
		/// Gets the base group name attribute. This is a reference to the
		/// <c>StringAttribute</c> that stores the returned value.
		/// </summary>
		public StringAttribute BaseGroupNameAttribute
		{
			get { return baseGroupName; }
		}

		/// <summary>
		/// Gets or sets the <see cref="GroupMarkAnalysis.Gender" /> of the students this group analysis was
		/// derived from.
		/// </summary>
		/// <value>The Gender.</value>
		public string Gender
		{
			get { return m_Gender.Value; }
			set { m_Gender.Value = value; }
		}

		/// <summary>
		/// Gets the <see cref="GroupMarkAnalysis.Gender" /> attribute. This is a reference to the
		/// <c>StringAttribute</c> that stores the returned value.
		/// </summary>
		public StringAttribute GenderAttribute
		{
			get { return m_Gender; }
		}

		/// <summary>
		/// The number of students of the given base group.
		/// </summary>
		public int PersonCount
		{
			get { return personCount.Value; } 
			set { personCount.Value = value; }
		}

		/// <summary>
		/// Gets the PersonCount attribute. This is a reference to the
		/// <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute PersonCountAttribute
		{
			get { return personCount; }
		}
	}
}
