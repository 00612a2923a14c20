using System;
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
	/// <summary>
	///	Represents a summary of attendance marks.
	/// </summary>
	public class AttendanceSummary
	{
		/// <summary>
		/// One line of a mark summary: a description, a mark count and a percentage. Values come
		/// only from the row, since the value properties have no setters.
		/// </summary>
		private StringAttribute description;
		private IntegerAttribute markCount;
		private DoubleAttribute percent;

		/// <summary>
		/// The readonly attribute that maps to the "description" column in the row.
		/// </summary>
		public StringAttribute DescriptionAttribute
		{
			get
			{
				return this.description;
			}
		}

		/// <summary>
		/// The readonly attribute that maps to the  "mark_count" column in the database.
		/// </summary>
		public IntegerAttribute MarkCountAttribute
		{
			get
			{
				return this.markCount;
			}
		}

		/// <summary>
		/// The readonly attribute that maps to the "percent" column in the database.
		/// </summary>
		public DoubleAttribute PercentAttribute
		{
			get
			{
				return percent;
			}
		}

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="row"> The DataRow that is mapped to this instance</param>
		/// <param name="informationDomain"> The information domain </param>
		public AttendanceSummary(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			// The description attribute is created with bounds 1 and 32. The percent attribute is
			// created with bounds 0 and 100.
			description = new StringAttribute (1,32,informationDomain);
			markCount = new IntegerAttribute (0, informationDomain);
			percent = new DoubleAttribute (0d, 100, informationDomain);

			//Bind the appropriate columns in the DataRow to the corresponding attributes.
			SqlBinding.BindAttribute(row, "description", description);
			SqlBinding.BindAttribute(row, "mark_count", markCount);
			SqlBinding.BindAttribute(row, "percent", percent);
		}

		/// <summary>
		/// Gets the Description
		/// </summary>
		public string Description
		{
			get
			{
				return this.description.Value;
			}
		}

		/// <summary>
		/// Gets the markCount
		/// </summary>
		public int MarkCount
		{
			get
			{
				return this.markCount.Value;
			}
		}

		/// <summary>
		/// Gets the percent
		/// </summary>
		public double Percent
		{
			get
			{
				return this.percent.Value;
			}
		}
	}

	/// <summary>
	/// A collection of summaries.
	/// </summary>
	public class AttendanceSummarys  : ListAttribute
	{
		/// <summary>
		/// Kept so that every summary created in Populate uses the collection's domain.
		/// </summary>
		private InformationDomainEnum informationDomain;

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="informationDomain"> The information domain </param>
		public AttendanceSummarys(InformationDomainEnum informationDomain) : base (informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		/// <summary>
		/// Populates the collection with the DataRows in the DataTable object.
		/// </summary>
		/// <param name="data"> The DataTable object that holds the summary data.</param>
		public void Populate(DataTable data)
		{
			// Populate appends to whatever is already held, so calling it twice adds each row
			// twice. An empty table adds nothing.
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			foreach (DataRow row in data.Rows)
			{
				this.Add(new AttendanceSummary(row, informationDomain));
			}
		}

		/// <summary>
		/// Adds an AttendanceSummary object to the collection.
		/// </summary>
		/// <param name="instance"> The AttendanceSummary object to be added </param>
		public void Add(AttendanceSummary instance)
		{
			// Null entries are refused, so every stored item is a real summary.
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			this.Value.Add(instance);
		}
		/// <summary>
		/// Gets the Count
		/// </summary>
		public int Count
		{
			get
			{
				return this.Value.Count;
			}
		}
		/// <summary>
		/// Gets the AttendanceSummary object at the specifed index position
		/// </summary>
		/// <param name="index"> The desired index position</param>
		public AttendanceSummary this[int index]
		{
			get
			{
				return (AttendanceSummary)this.Value[index];
			}
		}

		/// <summary>
		/// Supplies the ArrayList behind Value, which Add, Count and the indexer all use.
		/// </summary>
		protected override IList createEmptyList()
		{
			return new ArrayList();
		}
	}
}
