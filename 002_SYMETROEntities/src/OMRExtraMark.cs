/*
 * Holds one mark read from a scanned sheet, located by sheet, row and column, with the week,
 * session number and mark bound from a data row. The pupil's ID and name are not bound from the
 * row; callers fill them in later, and a change to the person ID is what makes the item count as
 * changed. Attributes supplies the values shown as columns, and ToXML appends the item's values to
 * an XML parameter in the order named by GetIDXMLColumnNames.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A mark read from a scanned sheet.
	/// </summary>
	public class OMRExtraMark : EntityDataSetMapper.IGetAttributes
	{
		private IntegerAttribute	sheetID;
		private IntegerAttribute	rowNumber;
		private IntegerAttribute	columnNumber;
		private IntegerAttribute	attWeekID;
		private StringAttribute		sessionDate;
		private IntegerAttribute	sessionNumber;
		private StringAttribute		mark;
		private StringAttribute		studentName;
		/// <summary>
		/// Not read from the row; Changed and ToXML depend only on this attribute's change state.
		/// </summary>
		private IntegerAttribute    personID;

		public OMRExtraMark(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}
			this.sheetID            = new IntegerAttribute(informationDomain);
			this.rowNumber			= new IntegerAttribute(informationDomain);
			this.columnNumber		= new IntegerAttribute(informationDomain);
			this.attWeekID			= new IntegerAttribute(informationDomain);
			this.sessionDate		= new StringAttribute(informationDomain);
			this.sessionNumber		= new IntegerAttribute(informationDomain);
			this.mark				= new StringAttribute(1, 1, informationDomain);
			this.personID           = new IntegerAttribute(informationDomain);
			// studentName and personID are created here but not bound below.
			this.studentName		= new StringAttribute(informationDomain);

			SqlBinding.BindAttribute(row, "sheetID", sheetID);
			SqlBinding.BindAttribute(row, "row_number", rowNumber);
			SqlBinding.BindAttribute(row, "column_number", columnNumber);
			SqlBinding.BindAttribute(row, "att_week_id", attWeekID);
			SqlBinding.BindAttribute(row, "SessionDate", sessionDate);
			SqlBinding.BindAttribute(row, "session_number", sessionNumber);
			SqlBinding.BindAttribute(row, "mark", mark);

			// Descriptions are set only for the six attributes that Attributes returns.
			this.sheetID.Description		= "Sheet";
			this.rowNumber.Description		= "Line";
			this.columnNumber.Description	= "Column";
			this.sessionDate.Description	= "Session";
			this.mark.Description			= "Mark";
			this.studentName.Description	= "Student Name";
		}

		public IntegerAttribute SheetIDAttribute 
		{
			get 
			{
				return this.sheetID;
			}
		}
		public IntegerAttribute RowNumberAttribute 
		{
			get 
			{
				return this.rowNumber;
			}
		}
		public IntegerAttribute ColumnNumberAttribute 
		{
			get 
			{
				return this.columnNumber;
			}
		}
		public IntegerAttribute AttWeekIDAttribute 
		{
			get 
			{
				return this.attWeekID;
			}
		}
		public StringAttribute SessionDateAttribute 
		{
			get 
			{
				return this.sessionDate;
			}
		}
		public IntegerAttribute sessionNumberAttribute
		{
			get 
			{
				return this.sessionNumber;
			}
		}
		public StringAttribute MarkAttribute 
		{
			get 
			{
				return this.mark;
			}
		}
		public StringAttribute StudentNameAttribute 
		{
			get 
			{
				return this.studentName;
			}
		}
        public IntegerAttribute PersonIDAttribute
        {
            get { return this.personID; }
        }


		/// <summary>
		/// These typed properties are read-only except StudentName and PersonID, the two values not
		/// taken from the row.
		/// </summary>
		public int SheetID 
		{
			get 
			{
				return this.sheetID.Value;
			}
		}
		public int RowNumber 
		{
			get 
			{
				return this.rowNumber.Value;
			}
		}
		public int ColumnNumber 
		{
			get 
			{
				return this.columnNumber.Value;
			}
		}
		public int AttWeekID 
		{
			get 
			{
				return this.attWeekID.Value;
			}
		}
		public string SessionDate 
		{
			get 
			{
				return this.sessionDate.Value;
			}
		}
		public int SessionNumber
		{
			get 
			{
				return this.sessionNumber.Value;
			}
		}
		public string Mark 
		{
			get 
			{
				return this.mark.Value;
			}
		}
		public string StudentName
		{
			get 
			{
				return this.studentName.Value;
			}
			set 
			{
				this.studentName.Value = value;
			}
		}
        /// <summary>
        /// Writing here is what Changed and ToXML look at.
        /// </summary>
        public int PersonID
        {
            get { return personID.Value; }
            set { personID.Value = value; }
        }

		/// <summary>
		/// Returns the six described attributes; week, session number and person ID are left out.
		/// </summary>
		public AbstractAttribute[] Attributes()
		{
			return new AbstractAttribute[]{
											  this.SheetIDAttribute,
											  this.RowNumberAttribute,
											  this.ColumnNumberAttribute,
											  this.SessionDateAttribute,
											  this.MarkAttribute,
											  this.StudentNameAttribute
										  };
		}
        /// <summary>
        /// Adds nothing unless the person ID was changed after binding.
        /// </summary>
        public void ToXML(DatabaseXMLParameter xmlParameter)
        {
            if (!this.personID.Changed())
            {
                return;
            }
            // Entry order must match GetIDXMLColumnNames: sheet, person, row, column, week,
            // session number, mark.
            Object[] data = 
            {
                                 this.sheetID,
                                 this.personID,
                                 this.rowNumber,
                                 this.columnNumber,
                                 this.attWeekID,
                                 this.sessionNumber,
                                 this.mark,
                                 null
                             };
            xmlParameter.AppendData(data);
        }

        // Extended stored procedures require xml as an ntext datatype. 
        // The name on the columns are defined in the xml schema.
        public static string[] GetIDXMLColumnNames()
        {
            return new string[]
                       {
                           "SheetID",
                           "PersonID",
                           "Row",
                           "Col",
                           "AttWeekID",
                           "SessionNumber",
                           "Mark"
                       };
        }

        /// <summary>
        /// Only the person ID counts; editing StudentName alone leaves the item unchanged.
        /// </summary>
        public bool Changed()
        {
            return this.personID.Changed();
        }
	}
}
