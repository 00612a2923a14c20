/*
 * Extends a period read from one data row with the period's number and name, its teacher and how
 * many marks are missing in it. The base class receives the row first, then this constructor
 * creates its own four attributes and binds them from named columns. Each value is exposed both as
 * its attribute object and as a typed property that reads or writes that attribute's Value.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A period register with its count of missing marks.
	/// </summary>
	public class MissingMarkRegister : ATWPeriod
	{
		private IntegerAttribute periodNumber;
		private StringAttribute periodName;
		private IntegerAttribute missingMarksCount;
        private StringAttribute teacherName;


		public MissingMarkRegister(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			// Throws for a null row before this class creates any of its attributes.
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}
			this.periodNumber = new IntegerAttribute(0, informationDomain);
			this.periodName = new StringAttribute(1, 20, informationDomain);
			this.missingMarksCount = new IntegerAttribute(0, informationDomain);
            this.teacherName = new StringAttribute(1,50,informationDomain);
			this.Populate(row);
		}
		/// <summary>
		/// Called once from the constructor, after the attributes exist, since binding writes into
		/// them.
		/// </summary>
		private void Populate(DataRow row)
		{
			SqlBinding.BindAttribute(row, "period_number", this.periodNumber);
			SqlBinding.BindAttribute(row, "period_name", this.periodName);
			SqlBinding.BindAttribute(row, "missing_marks_count", this.missingMarksCount);
            SqlBinding.BindAttribute(row, "teacher_name", this.teacherName);
		}
		public IntegerAttribute PeriodNumberAttribute
		{
			get
			{
				return this.periodNumber;
			}
		}
		public StringAttribute PeriodNameAttribute
		{
			get
			{
				return this.periodName;
			}
		}
		public IntegerAttribute MissingMarksCountAttribute
		{
			get
			{
				return this.missingMarksCount;
			}
		}
        public StringAttribute TeacherNameAttribute
        {
            get
            {
                return this.teacherName;
            }
        }

		/// <summary>
		/// The typed properties share the attribute objects, so a value set here is what the
		/// attribute accessors return.
		/// </summary>
		public int PeriodNumber
		{
			get
			{
				return periodNumber.Value;
			}
			set
			{
				this.periodNumber.Value = value;
			}
		}
		public string PeriodName
		{
			get
			{
				return periodName.Value;
			}
			set
			{
				this.periodName.Value = value;
			}
		}
		public int MissingMarksCount
		{
			get
			{
				return missingMarksCount.Value;
			}
			set
			{
				this.missingMarksCount.Value = value;
			}
		}
        public string TeacherName
        {
            get
            {
                return teacherName.Value;
            }
            set
            {
                teacherName.Value = value;
            }
        }



	}

	
}
