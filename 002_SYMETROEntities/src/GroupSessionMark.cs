using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	/// This class represents a mark summary by Group/Week/Session.
	/// </summary>
	/// <remarks>
	///	The integrity of the data is maintained at the business logic layer. Only the methods exposed
	///	by the class <see cref="GroupSessionMarkCollection" /> can be used to obtain objects of 
	///	the <see cref="GroupSessionMarkCollection" /> in a consistent state.
	///	</remarks>
	/// <seealso cref="GroupSessionMarkCollection" />
	public class GroupSessionMark
	{
		/// <summary>
		/// There is one value per weekday session plus separate AM and PM totals, all held as
		/// doubles.
		/// </summary>
		private IntegerAttribute m_Base_Group_ID;
		private DoubleAttribute m_Mon_AM;
		private DoubleAttribute m_Mon_PM;
		private DoubleAttribute m_Tue_AM;
		private DoubleAttribute m_Tue_PM;
		private DoubleAttribute m_Wed_AM;
		private DoubleAttribute m_Wed_PM;
		private DoubleAttribute m_Thu_AM;
		private DoubleAttribute m_Thu_PM;
		private DoubleAttribute m_Fri_AM;
		private DoubleAttribute m_Fri_PM;
		private DoubleAttribute m_Sat_AM;
		private DoubleAttribute m_Sat_PM;
		private DoubleAttribute m_Sun_AM;
		private DoubleAttribute m_Sun_PM;
		private DoubleAttribute m_Total_AM;
		private DoubleAttribute m_Total_PM;

		/// <summary>
		/// Gets or sets the base group ID for this grouping.
		/// </summary>
		/// <value>The base group ID.</value>
		public int BaseGroupID
		{
			get { return this.m_Base_Group_ID.Value; }
			set { this.m_Base_Group_ID.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Monday AM session.
		/// </summary>
		/// <value>The Monday AM attendances.</value>
		public double MonAM
		{
			// Each property reads and writes through the attribute returned by its matching
			// ...Attribute property, so the two views never diverge.
			get { return this.m_Mon_AM.Value; }
			set { this.m_Mon_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Monday PM session.
		/// </summary>
		/// <value>The Monday PM attendances.</value>
		public double MonPM
		{
			get { return this.m_Mon_PM.Value; }
			set { this.m_Mon_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Tuesday AM session.
		/// </summary>
		/// <value>The Tuesday AM attendances.</value>
		public double TueAM
		{
			get { return this.m_Tue_AM.Value; }
			set { this.m_Tue_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Tuesday PM session.
		/// </summary>
		/// <value>The Tuesday PM attendances.</value>
		public double TuePM
		{
			get { return this.m_Tue_PM.Value; }
			set { this.m_Tue_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Wednesday AM session.
		/// </summary>
		/// <value>The Wednesday AM attendances.</value>
		public double WedAM
		{
			get { return this.m_Wed_AM.Value; }
			set { this.m_Wed_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Wednesday PM session.
		/// </summary>
		/// <value>The Wednesday PM attendances.</value>
		public double WedPM
		{
			get { return this.m_Wed_PM.Value; }
			set { this.m_Wed_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Thursday AM session.
		/// </summary>
		/// <value>The Thursday AM attendances.</value>
		public double ThuAM
		{
			get { return this.m_Thu_AM.Value; }
			set { this.m_Thu_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Thursday PM session.
		/// </summary>
		/// <value>The Thursday PM attendances.</value>
		public double ThuPM
		{
			get { return this.m_Thu_PM.Value; }
			set { this.m_Thu_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Friday AM session.
		/// </summary>
		/// <value>The Friday AM attendances.</value>
		public double FriAM
		{
			get { return this.m_Fri_AM.Value; }
			set { this.m_Fri_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Friday PM session.
		/// </summary>
		/// <value>The Friday PM attendances.</value>
		public double FriPM
		{
			get { return this.m_Fri_PM.Value; }
			set { this.m_Fri_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Saturday AM session.
		/// </summary>
		/// <value>The Saturday AM attendances.</value>
		public double SatAM
		{
			get { return this.m_Sat_AM.Value; }
			set { this.m_Sat_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Saturday PM session.
		/// </summary>
		/// <value>The Saturday PM attendances.</value>
		public double SatPM
		{
			get { return this.m_Sat_PM.Value; }
			set { this.m_Sat_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Sunday AM session.
		/// </summary>
		/// <value>The Sunday AM attendances.</value>
		public double SunAM
		{
			get { return this.m_Sun_AM.Value; }
			set { this.m_Sun_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the attendances in the Sunday PM session.
		/// </summary>
		/// <value>The Sunday PM attendances.</value>
		public double SunPM
		{
			get { return this.m_Sun_PM.Value; }
			set { this.m_Sun_PM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the total number of attendances in the AM sessions.
		/// </summary>
		/// <value>The total number of attendances in the AM sessions.</value>
		public double TotalAM
		{
			// TotalAM is bound from its own "all_AM" column and set independently. Changing a day
			// value here never updates it, so the totals can disagree with the day values.
			get { return this.m_Total_AM.Value; }
			set { this.m_Total_AM.Value = value; }
		}

		/// <summary>
		/// Gets or sets the total number of attendances in the PM sessions.
		/// </summary>
		/// <value>The total number of attendances in the PM sessions.</value>
		public double TotalPM
		{
			// TotalPM comes from "all_PM" and, like TotalAM, is not recomputed from the day
			// values.
			get { return this.m_Total_PM.Value; }
			set { this.m_Total_PM.Value = value; }
		}

		/// <summary>
		/// Gets the Base Group ID attribute. This is a reference to the
		/// <c>IntegerAttribute</c> that stores the returned value.
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return this.m_Base_Group_ID; }
		}

		/// <summary>
		/// Gets the Monday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute MonAMAttribute
		{
			get { return this.m_Mon_AM; }
		}

		/// <summary>
		/// Gets the Monday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute MonPMAttribute
		{
			get { return this.m_Mon_PM; }
		}

		/// <summary>
		/// Gets the Tuesday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute TueAMAttribute
		{
			get { return this.m_Tue_AM; }
		}

		/// <summary>
		/// Gets the Tuesday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute TuePMAttribute
		{
			get { return this.m_Tue_PM; }
		}

		/// <summary>
		/// Gets the Wednesday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute WedAMAttribute
		{
			get { return this.m_Wed_AM; }
		}

		/// <summary>
		/// Gets the Wednesday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute WedPMAttribute
		{
			get { return this.m_Wed_PM; }
		}

		/// <summary>
		/// Gets the Thursday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute ThuAMAttribute
		{
			get { return this.m_Thu_AM; }
		}

		/// <summary>
		/// Gets the Thursday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute ThuPMAttribute
		{
			get { return this.m_Thu_PM; }
		}

		/// <summary>
		/// Gets the Friday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute FriAMAttribute
		{
			get { return this.m_Fri_AM; }
		}

		/// <summary>
		/// Gets the Friday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute FriPMAttribute
		{
			get { return this.m_Fri_PM; }
		}

		/// <summary>
		/// Gets the Saturday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute SatAMAttribute
		{
			get { return this.m_Sat_AM; }
		}

		/// <summary>
		/// Gets the Saturday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute SatPMAttribute
		{
			get { return this.m_Sat_PM; }
		}

		/// <summary>
		/// Gets the Sunday AM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute SunAMAttribute
		{
			get { return this.m_Sun_AM; }
		}

		/// <summary>
		/// Gets the Sunday PM attributes. This is a reference to the
		/// <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute SunPMAttribute
		{
			get { return this.m_Sun_PM; }
		}

		/// <summary>
		/// Gets the total number of attendances in the AM sessions attributes.
		///	This is a reference to the <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute TotalAMAttribute
		{
			get { return this.m_Total_AM; }
		}

		/// <summary>
		/// Gets the total number of attendances in the PM sessions attributes.
		/// This is a reference to the <c>DoubleAttribute</c> that stores the returned value.
		/// </summary>
		public DoubleAttribute TotalPMAttribute
		{
			get { return this.m_Total_PM; }
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="GroupSessionMark" />.
		/// </summary>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public GroupSessionMark( InformationDomainEnum informationDomain )
		{
			// With no row, every attribute keeps the value its constructor gives it.
			createAttributes( informationDomain );
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="GroupSessionMark" />.
		/// </summary>
		/// <param name="row">A <c>DataRow</c> containing at least all fields used in this class.</param>
		/// <param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		public GroupSessionMark( DataRow row, InformationDomainEnum informationDomain )
		{
			// Attributes are created before the row is checked, so a null row yields an object
			// with unbound attributes instead of an exception.
			createAttributes( informationDomain );

			if ( row != null )
			{
				// Day columns use a lower-case day prefix with an "_AM" or "_PM" suffix, while the
				// totals use "all_AM" and "all_PM".
				SqlBinding.BindAttribute( row, "base_group_id", this.m_Base_Group_ID );
				SqlBinding.BindAttribute( row, "mon_AM", this.m_Mon_AM );
				SqlBinding.BindAttribute( row, "mon_PM", this.m_Mon_PM );
				SqlBinding.BindAttribute( row, "tue_AM", this.m_Tue_AM );
				SqlBinding.BindAttribute( row, "tue_PM", this.m_Tue_PM );
				SqlBinding.BindAttribute( row, "wed_AM", this.m_Wed_AM );
				SqlBinding.BindAttribute( row, "wed_PM", this.m_Wed_PM );
				SqlBinding.BindAttribute( row, "thu_AM", this.m_Thu_AM );
				SqlBinding.BindAttribute( row, "thu_PM", this.m_Thu_PM );
				SqlBinding.BindAttribute( row, "fri_AM", this.m_Fri_AM );
				SqlBinding.BindAttribute( row, "fri_PM", this.m_Fri_PM );
				SqlBinding.BindAttribute( row, "sat_AM", this.m_Sat_AM );
				SqlBinding.BindAttribute( row, "sat_PM", this.m_Sat_PM );
				SqlBinding.BindAttribute( row, "sun_AM", this.m_Sun_AM );
				SqlBinding.BindAttribute( row, "sun_PM", this.m_Sun_PM );
				SqlBinding.BindAttribute( row, "all_AM", this.m_Total_AM );
				SqlBinding.BindAttribute( row, "all_PM", this.m_Total_PM );
			}
		}

		/// <summary>
		/// Both constructors call this method first, so every attribute exists before any property
		/// getter runs. Skipping it would make the getters throw NullReferenceException.
		/// </summary>
		private void createAttributes ( InformationDomainEnum informationDomain )
		{
			// Unlike the other group entities, this ID attribute is created with both 0 and
			// int.MaxValue as arguments.
			this.m_Base_Group_ID	= new IntegerAttribute( 0, int.MaxValue, informationDomain );
			this.m_Mon_AM			= new DoubleAttribute( informationDomain );
			this.m_Mon_PM			= new DoubleAttribute( informationDomain );
			this.m_Tue_AM			= new DoubleAttribute( informationDomain );
			this.m_Tue_PM			= new DoubleAttribute( informationDomain );
			this.m_Wed_AM			= new DoubleAttribute( informationDomain );
			this.m_Wed_PM			= new DoubleAttribute( informationDomain );
			this.m_Thu_AM			= new DoubleAttribute( informationDomain );
			this.m_Thu_PM			= new DoubleAttribute( informationDomain );
			this.m_Fri_AM			= new DoubleAttribute( informationDomain );
			this.m_Fri_PM			= new DoubleAttribute( informationDomain );
			this.m_Sat_AM			= new DoubleAttribute( informationDomain );
			this.m_Sat_PM			= new DoubleAttribute( informationDomain );
			this.m_Sun_AM			= new DoubleAttribute( informationDomain );
			this.m_Sun_PM			= new DoubleAttribute( informationDomain );
			this.m_Total_AM			= new DoubleAttribute( informationDomain );
			this.m_Total_PM			= new DoubleAttribute( informationDomain );
		}
	}
}
