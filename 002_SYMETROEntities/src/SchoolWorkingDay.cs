/*
 * Working-day counts for one year group in an academic year, held as term 1 and term 2 totals
 * alongside ids and a year description. An instance is built empty, from explicit values or from a
 * data row; each path then marks the id, academic year, year and description attributes read-only
 * and sets display labels. Change tracking comes from the attribute helpers: loading from a row
 * clears change flags, and GenerateSaveXML uses them to move the status from UNCHANGED to CHANGED
 * before writing the four saved values in the column order GetSaveColumnNames gives.
 */
using System.Data;
using System.Data.SqlClient;

using EntityDataSetMapper;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF 2404
    /// This denotes, for a given academic year, how many working days exist, in total in a year and in the
    /// first and second term
    /// </summary>
    [DataDictionary("")]
    public class SchoolWorkingDay : EntityDataSetMapper.IGetAttributes
    {

        [DataDictionary("")]
        private IntegerAttribute iD = new IntegerAttribute(InformationDomainEnum.UNKNOWN_DOMAIN);

        [DataDictionary("")]
        private IntegerAttribute academicYearId = new IntegerAttribute(InformationDomainEnum.UNKNOWN_DOMAIN);

        [DataDictionary("")]
        private IntegerAttribute yearID = new IntegerAttribute(InformationDomainEnum.UNKNOWN_DOMAIN);

        [DataDictionary("")]
        private StringAttribute yearDescription = new StringAttribute(InformationDomainEnum.UNKNOWN_DOMAIN);

        /// <summary>
        /// The two term counts carry the bounds 0 and 366, which the id and description attributes
        /// do not.
        /// </summary>
        [DataDictionary("")]
        private IntegerAttribute firstTerm = new IntegerAttribute(0, 366,
                                                                  InformationDomainEnum.UNKNOWN_DOMAIN);

        [DataDictionary("")]
        private IntegerAttribute secondTerm = new IntegerAttribute(0, 366,
                                                                   InformationDomainEnum.UNKNOWN_DOMAIN);


        public SchoolWorkingDay()
        {
            ReadOnly();
            setDescriptions();
        }

        public SchoolWorkingDay(
                int iD, int academicYearId, int yearID,
                string yearDesc, int firstTerm, int secondTerm)
        {
            // Values are assigned before ReadOnly runs, so the identifying attributes are filled
            // first and only then flagged read-only.
            this.ID = iD;
            this.AcademicYearId = academicYearId;
            this.YearID = yearID;
            this.YearDescription = yearDesc;
            this.FirstTerm = firstTerm;
            this.SecondTerm = secondTerm;
            // Marks a value-built instance as NEW rather than the field's UNCHANGED default, so
            // GenerateSaveXML leaves it NEW.
            this.status = EntityStatusEnum.NEW;

            ReadOnly();
            setDescriptions();
        }

        public SchoolWorkingDay(DataRow dataRowValue)
        {
            Populate(dataRowValue);

            ReadOnly();
            setDescriptions();
        }

        public void Populate(DataRow dataRow)
        {
            //Populate the attribute with the information extracted from. 
            SqlBinding.BindAttribute(dataRow, "Working_day_Id", this.iD);
            SqlBinding.BindAttribute(dataRow, "Academic_Year_Id", this.academicYearId);
            SqlBinding.BindAttribute(dataRow, "Year_ID", this.yearID);
            SqlBinding.BindAttribute(dataRow, "Year_Description", this.yearDescription);
            SqlBinding.BindAttribute(dataRow, "Term1_working_days", this.firstTerm);
            SqlBinding.BindAttribute(dataRow, "Term2_working_days", this.secondTerm);

            // Clears change flags after binding so values just loaded from the row do not count as
            // changes when Changed or GenerateSaveXML is called.
            this.ClearChangeFlags();
        }

        /// <summary>
        /// Labels go on the description and the two term attributes only; the ids get none.
        /// </summary>
        private void setDescriptions()
        {
            yearDescription.Description = "Year";
            firstTerm.Description = "Term 1";
            secondTerm.Description = "Term 2";
        }


        /// <summary>
        /// Starts as UNCHANGED for the empty and row constructors; the value constructor overrides
        /// it with NEW.
        /// </summary>
        [DataDictionary("")]
        private EntityStatusEnum status = EntityStatusEnum.UNCHANGED;

        public EntityStatusEnum Status
        {
            get { return status; }
            set { status = value; }
        }

        public int ID
        {
            get { return this.iD.Value; }
            set { this.iD.Value = value; }
        }

        public int AcademicYearId
        {
            get { return this.academicYearId.Value; }
            set { this.academicYearId.Value = value; }
        }

        public int YearID
        {
            get { return this.yearID.Value; }
            set { this.yearID.Value = value; }
        }

        public string YearDescription
        {
            get { return this.yearDescription.Value; }
            set { this.yearDescription.Value = value; }
        }

        public int FirstTerm
        {
            get { return this.firstTerm.Value; }
            set { this.firstTerm.Value = value; }
        }

        public int SecondTerm
        {
            get { return this.secondTerm.Value; }
            set { this.secondTerm.Value = value; }
        }

        public IntegerAttribute IDAttribute
        {
            get { return this.iD; }
        }

        public IntegerAttribute AcademicYearIdAttribute
        {
            get { return this.academicYearId; }
        }

        public IntegerAttribute YearIDAttribute
        {
            get { return this.yearID; }
        }

        public StringAttribute YearDescriptionAttribute
        {
            get { return this.yearDescription; }
        }

        public IntegerAttribute FirstTermAttribute
        {
            get { return this.firstTerm; }
        }

        public IntegerAttribute SecondTermAttribute
        {
            get { return this.secondTerm; }
        }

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

        public void GenerateSaveXML(DatabaseXMLParameter xmlParameter)
        {
            // Only UNCHANGED is promoted; NEW or CHANGED stays as it is, and an instance with no
            // edits stays UNCHANGED.
            if ((status == EntityStatusEnum.UNCHANGED) && Changed())
                status = EntityStatusEnum.CHANGED;

            // The four attributes are appended in the same order as GetSaveColumnNames lists its
            // columns: academic year id, year id, term 1, term 2; the id and description are not
            // written.
            xmlParameter.AppendData(
                    this.academicYearId,
                    this.yearID,
                    this.firstTerm,
                    this.secondTerm);
        }

        public static string[] GetSaveColumnNames()
        {
            string[] columnNames = {	"acadyear_event_instance_id",
                                           "year_id",
                                           "Term1_working_days",
                                           "Term2_working_days" };

            return columnNames;
        }

        /// <summary>
        /// Shared by every instance; each read of nextNewId decrements it first and returns the
        /// result, so successive reads give -1, -2, -3.
        /// </summary>
        static int lastNewId = 0;
        private static int nextNewId
        {
            get
            {
                return --lastNewId;
            }
        }

        /// <summary>
        /// Lists only the description and the two term counts, the attributes that carry display
        /// labels from setDescriptions.
        /// </summary>
        public AbstractAttribute[] Attributes()
        {
            return new AbstractAttribute[]{
                                              YearDescriptionAttribute,FirstTermAttribute,SecondTermAttribute
                                          };
        }

        /// <summary>
        /// Method defines the data as read only.
        /// </summary>
        protected void ReadOnly()
        {
            // Only these four are flagged; the two term counts stay editable.
            this.iD.ReadOnly = true;
            this.academicYearId.ReadOnly = true;
            this.yearID.ReadOnly = true;
            this.yearDescription.ReadOnly = true;
        }
    }
}
