/*
 * Describes one column of a lesson mark grid: its ID, its period column name and its band text,
 * which groups columns under a heading such as a day name. The grid reads the name through
 * Attributes and the band through BandingAttribute.
 */
namespace SYMETRO.Entities 
{
	using System;

	public class StudentLessonMarkColumn : IGridColumnBandAttributes
	{
		#region Fields
		IntegerAttribute ID;
		StringAttribute	periodColumnName;
		System.DayOfWeek dayOfWeek;
		StringAttribute bandText;
		InformationDomainEnum informationDomain;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Every other constructor chains here, so the ID, the name and an empty band attribute
		/// always exist.
		/// </summary>
		public StudentLessonMarkColumn(int columnID, string columnName, InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
			this.ID = new IntegerAttribute(0, this.informationDomain);
			this.ID.Value = columnID;
			this.periodColumnName = new StringAttribute(0, 10	, this.informationDomain);
			this.periodColumnName.Value = columnName;
			this.bandText = new StringAttribute(true,this.informationDomain);
		}
		/// <summary>
		/// The band text is the enum name of the day; DayOfWeek.Monday gives "Monday".
		/// </summary>
		public StudentLessonMarkColumn(int columnID, string columnName, InformationDomainEnum informationDomain, System.DayOfWeek dayOfWeek) : this (columnID, columnName, informationDomain)
		{
			this.dayOfWeek = dayOfWeek;
			this.bandText.Value = this.dayOfWeek.ToString();
		}
		/// <summary>
		/// The band text is given directly, and the day of week stays at its default, Sunday.
		/// </summary>
		public StudentLessonMarkColumn(int columnID, string columnText, string bandText, InformationDomainEnum informationDomain):this(columnID, columnText, informationDomain)
		{
			this.bandText.Value = bandText;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Changing the day here does not update the band text set in the constructor.
		/// </summary>
		public System.DayOfWeek DayOfWeek
		{
			get {return this.dayOfWeek;}
			set {this.dayOfWeek = value;}
		}

		#region Attribute Properties
		public StringAttribute PeriodColumnNameAttribute
		{
			get {return this.periodColumnName;}
		}

		public string PeriodColumnName
		{
			get {return this.periodColumnName.Value;}
			set {this.periodColumnName.Value = value;}
		}
		
		public StringAttribute DayOfWeekNameAttribute
		{
			get {return this.bandText;}
		}

		public string DayOfWeekName
		{
			get {return this.bandText.Value;}
		}
		#endregion Attribute Properties
		#endregion Properties

		#region IGridAttributes Members

		/// <summary>
		/// Returns a new array on each call, holding only the period column name.
		/// </summary>
		public AbstractAttribute[] Attributes
		{
			get
			{
				return new AbstractAttribute[] {this.PeriodColumnNameAttribute };
			}
		}

		/// <summary>
		/// Always returns an empty array, so no attribute is offered for visibility changes.
		/// </summary>
		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get
			{
				return new AbstractAttribute[0];
			}
		}

		public IntegerAttribute IDAttribute
		{
			get{return this.ID;}
		}
		#endregion

		#region IGridColumnBandAttributes Members

		/// <summary>
		/// Same object as DayOfWeekNameAttribute.
		/// </summary>
		public StringAttribute BandingAttribute
		{
			get
			{
				return this.bandText;
			}
		}

		#endregion
	}
}
