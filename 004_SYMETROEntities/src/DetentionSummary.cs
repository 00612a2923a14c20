/*
 * Represents one detention read from a query result: its type, date, start time, location, year
 * group, supervising staff, recorder and number of detainees. Each value is held in a typed
 * attribute, and change and validity state is queried through AbstractAttribute. A
 * DetentionSummary is filled from a DataRow, after which change flags are cleared. Given a
 * separate student table, it also gathers the rows for its own ID into a PersonSummaryCollection.
 * DetentionSummarys is a list attribute that builds one DetentionSummary per row, optionally
 * passing the shared student table to each.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary Description for DetentionSummary.
	/// </summary>
	public class DetentionSummary : IIDEntity
	{

		#region Constructor

		/// <summary>
		/// Simple Constructor
		/// </summary>
		public DetentionSummary()
		{
		}
	
		public DetentionSummary(DataRow dataRow, DataColumnCollection dataColumns)
		{
			Populate(dataRow, dataColumns);
		}

		/// <summary>
		/// Chains to the row constructor first so ID is bound before the filter uses it. RowFilter
		/// is set on the student table's DefaultView, which is shared by everything using that
		/// table, and it stays set afterwards. ToTable then copies only the matching rows, so "id =
		/// 42" keeps the students of detention 42.
		/// </summary>
		public DetentionSummary(DataRow dataRow, DataColumnCollection dataColumns, DataTable dataTableStudents) : this(dataRow, dataColumns)
		{			
			DataView dataView = dataTableStudents.DefaultView;
			dataView.RowFilter = "id = " + this.ID.ToString();
			var filteredData = dataView.ToTable();
			DetentionStudents = new PersonSummaryCollection(filteredData);
		}
		#endregion

		#region Protected Members
		/// <summary>
		/// These attribute fields are the store behind the plain properties below; the attribute
		/// properties hand callers the attribute objects themselves.
		/// </summary>
		protected IntegerAttribute iD = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		protected IntegerAttribute academicyeariD = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		protected IntegerAttribute typeiD = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		protected IntegerAttribute yearGroupiD = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		protected IntegerAttribute locationiD = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute type = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute yearGroup = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute location = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		protected DateAttribute detentionDate = new DateAttribute(InformationDomainEnum.StudentBehaviour);
		protected StringAttribute academicyear = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute code = new StringAttribute(1, 10, InformationDomainEnum.StudentBehaviour);
		protected StringAttribute detentionStaffFullName = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		protected DateTimeAttribute startTime = new DateTimeAttribute(InformationDomainEnum.StudentBehaviour);
		protected IntegerAttribute numOfDetainees = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		private readonly StringAttribute recordedBy = new StringAttribute(1, 100, InformationDomainEnum.StudentBehaviour);
		private readonly IntegerAttribute recordedByPersonId = new IntegerAttribute(1, InformationDomainEnum.StudentBehaviour);
		#endregion

		#region Public Members
		public int ID { get { return iD.Value; } set { iD.Value = value; } }
		public int AcademicYearID { get { return academicyeariD.Value; } set { academicyeariD.Value = value; } }
		public string RecordedBy { get { return recordedBy.Value; } set { recordedBy.Value = value; } }
		public int RecordedByPersonId { get { return recordedByPersonId.Value; } set { recordedByPersonId.Value = value; } }
		public int DetentionTypeID { get { return typeiD.Value; } set { typeiD.Value = value; } }
		public DateTime DetentionDate { get { return detentionDate.Value; } set { detentionDate.Value = value; } }
		public int LocationID { get { return locationiD.Value; } set { locationiD.Value = value; } }
		public string Code { get { return code.Value; } set { code.Value = value; } }
		/// <summary>
		/// Description and Code share the code attribute, so writing either changes both.
		/// </summary>
		public string Description { get { return code.Value; } set { code.Value = value; } }
		public string DetentionType { get { return type.Value; } set { type.Value = value; } }
		public string Location { get { return location.Value; } set { location.Value = value; } }
		public string AcademicYear { get { return academicyear.Value; } set { academicyear.Value = value; } }
		public string YearGroup { get { return yearGroup.Value; } set { yearGroup.Value = value; } }
		public DateTime DetentionStartTime { get { return startTime.Value; } set { startTime.Value = value; } }
		public int NumOfDetainees { get { return numOfDetainees.Value; } set { numOfDetainees.Value = value; } }
		public string DetentionStaffFullName { get { return detentionStaffFullName.Value; } set { detentionStaffFullName.Value = value;} }
		/// <summary>
		/// Set only by the constructor that takes a student table; otherwise it stays null.
		/// </summary>
		public PersonSummaryCollection DetentionStudents { get; private set; }

		public IntegerAttribute IDAttribute { get { return this.iD; } }
		/// <summary>
		/// Exposes typeiD, the attribute bound from detention_type_id.
		/// </summary>
		public IntegerAttribute DetentionIDAttribute { get { return this.typeiD; } }
		public IntegerAttribute AcademicYearIDAttribute { get { return this.academicyeariD; } }
		public IntegerAttribute LocationIDAttribute { get { return this.locationiD; } }
		public DateAttribute DetentionDateAttribute { get { return this.detentionDate; } }
		public StringAttribute CodeAttribute { get { return this.code; } }
		public StringAttribute RecordedByAttribute { get { return this.recordedBy; } }
		public IntegerAttribute RecordedByPersonIdAttribute { get { return this.recordedByPersonId; } }

		public StringAttribute DescriptionAttribute { get { return this.code; } }
		public StringAttribute AcademicYearAttribute { get { return this.academicyear; } }
		public StringAttribute DetentionStaffFullNameAttribute { get { return this.detentionStaffFullName; } }
		public IntegerAttribute NumOfDetaineesAttribute { get { return this.numOfDetainees; } }
		public DateTimeAttribute DetentionStartTimeAttribute { get { return this.startTime; } }

		/// <summary>
		/// Populates attributes from a datarow
		/// </summary>
		/// <param name="dataRow">Source data row</param>
		/// <param name="dataColumns">schema for dataRow</param>
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			// Properties
			SqlBinding.BindAttribute(dataRow, "detention_id", iD);
			// Each column is bound by name into its attribute. Academic year and code are not read
			// here, so they keep their initial values unless set through properties.
			SqlBinding.BindAttribute(dataRow, "detention_type_id", typeiD);
			SqlBinding.BindAttribute(dataRow, "detention_type_description", type);
			SqlBinding.BindAttribute(dataRow, "detention_date", detentionDate);
			SqlBinding.BindAttribute(dataRow, "location_id", locationiD);
			SqlBinding.BindAttribute(dataRow, "detention_location_description", location);
			SqlBinding.BindAttribute(dataRow, "year_group_id", yearGroupiD);
			SqlBinding.BindAttribute(dataRow, "year_group_description", yearGroup);
			SqlBinding.BindAttribute(dataRow, "staff_fullname", detentionStaffFullName);
			SqlBinding.BindAttribute(dataRow, "start_time", startTime);
			SqlBinding.BindAttribute(dataRow, "num_of_detainees", numOfDetainees);
			SqlBinding.BindAttribute(dataRow, "recorded_by", recordedBy);
			SqlBinding.BindAttribute(dataRow, "recorded_by_person_id", recordedByPersonId);			
			// Runs after all bindings so the just-loaded values are marked as unchanged.
			ClearChangeFlags();
		}

		/// <summary>
		/// These four members hand the whole entity to AbstractAttribute's static helpers, which
		/// act on its attributes as a group.
		/// </summary>
		public void ClearChangeFlags()
		{
			AbstractAttribute.ClearChangeFlags(this);
		}

		public bool Valid()
		{
			return AbstractAttribute.Valid(this);
		}

		public bool Changed()
		{
			return AbstractAttribute.Changed(this);
		}

		public void UndoChanges()
		{
			AbstractAttribute.UndoChanges(this);
		}
		#endregion
	}

	public class DetentionSummarys : ListAttribute
	{
		/// <summary>
		/// Supplies the ArrayList used as the backing list, which Add reaches through base.Value.
		/// </summary>
		protected override System.Collections.IList createEmptyList()
		{
			return new System.Collections.ArrayList();
		}

		#region Constructor

		/// <summary>
		/// Passes the enum's default value as the list's information domain, unlike the
		/// StudentBehaviour domain used by each DetentionSummary field.
		/// </summary>
		public DetentionSummarys() : base(new InformationDomainEnum())
		{
		}
		#endregion

		#region Public Methods
		public DetentionSummarys(DataRowCollection rows, DataColumnCollection cols) : base(new InformationDomainEnum())
		{
			Populate(rows, cols);
		}

		/// <summary>
		/// Appends one summary built from a single row.
		/// </summary>
		public void Populate(DataRow dataRow, DataColumnCollection dataColumns)
		{
			this.Add(new DetentionSummary(dataRow, dataColumns));
		}

		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns)
		{
			for (int i=0; i < dataRows.Count; i++)
			{
				DataRow dataRow = dataRows[i];
				this.Add(new DetentionSummary(dataRow, dataColumns));
			}
		}

		/// <summary>
		/// Every detention gets the same student table. Each construction resets that table's
		/// DefaultView filter to its own ID, so the filter left behind is that of the last row.
		/// </summary>
		public void Populate(DataRowCollection dataRows, DataColumnCollection dataColumns, DataTable dataTableStudents)
		{
			for (int i=0; i < dataRows.Count; i++)
			{
				DataRow dataRow = dataRows[i];
				this.Add(new DetentionSummary(dataRow, dataColumns, dataTableStudents));
			}
		}

		/// <summary>
		/// Stores into the list held in the base Value, with no duplicate check.
		/// </summary>
		public void Add(DetentionSummary instance)
		{
			base.Value.Add(instance);
		}
		#endregion

	}
}
