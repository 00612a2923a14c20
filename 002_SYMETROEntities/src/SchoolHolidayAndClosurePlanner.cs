/*
 * One period's totals for school holidays and closures, read from a data row: governance text,
 * pupils on roll, teaching days, teacher training days, exceptional closure days and holidays. The
 * constructor creates each attribute in the given domain and binds it from its column; everything
 * after that is read-only, exposed both as attribute objects and as plain values.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// UF2315
    /// Holds a collection of school holiday and closure totals for a given period (month, year etc)
    /// </summary>
    public class SchoolHolidayAndClosurePlanner : HomeSchoolBasic
    {
        private StringAttribute governance;
        private IntegerAttribute totalOnRollPupils;
        private IntegerAttribute totalTeachingDays;
        private IntegerAttribute totalTeachingTrainingDays;
        private IntegerAttribute totalExceptionalCircumstances;
        private IntegerAttribute totalHolidays;

        public SchoolHolidayAndClosurePlanner(DataRow row, InformationDomainEnum informationDomain)
            : base(row)
        {
            // The base constructor has already received row by the time this check runs, so it
            // guards only the attribute work below.
            if (row == null)
                throw (new ArgumentNullException("row"));

            // Each attribute object is created here so the binding step below has an object to
            // fill from the row.
            governance = new StringAttribute(informationDomain);
            totalOnRollPupils = new IntegerAttribute(informationDomain);
            totalTeachingDays = new IntegerAttribute(informationDomain);
            totalTeachingTrainingDays = new IntegerAttribute(informationDomain);
            totalHolidays = new IntegerAttribute(informationDomain);
            totalExceptionalCircumstances = new IntegerAttribute(informationDomain);

            // Column names differ from property names in places: teacher_training_days feeds
            // TotalTeachingTrainingDays, holidays feeds TotalHolidays and exceptional_days feeds
            // TotalExceptionalCircumstances.
            SqlBinding.BindAttribute(row, "governance", governance);
            SqlBinding.BindAttribute(row, "total_teaching_days", totalTeachingDays);
            SqlBinding.BindAttribute(row, "teacher_training_days", totalTeachingTrainingDays);
            SqlBinding.BindAttribute(row, "holidays", totalHolidays);
            SqlBinding.BindAttribute(row, "exceptional_days", totalExceptionalCircumstances);
            SqlBinding.BindAttribute(row, "total_on_roll_pupils", totalOnRollPupils);
        }

        public StringAttribute GovernanceAttribute
        {
            get
            {
                return this.governance;
            }
        }

        public IntegerAttribute TotalOnRollPupilsAttribute
        {
            get
            {
                return this.totalOnRollPupils;
            }
        }

        public IntegerAttribute TotalTeachingDaysAttribute
        {
            get
            {
                return this.totalTeachingDays;
            }
        }

        public IntegerAttribute TotalTeachingTrainingDaysAttribute
        {
            get
            {
                return this.totalTeachingTrainingDays;
            }
        }

        public IntegerAttribute TotalExceptionalCircumstancesAttribute
        {
            get
            {
                return this.totalExceptionalCircumstances;
            }
        }

        public IntegerAttribute TotalHolidaysAttribute
        {
            get
            {
                return this.totalHolidays;
            }
        }

        /// <summary>
        /// The plain properties have no setters, so after construction values can change only
        /// through the attribute objects returned above.
        /// </summary>
        public string Governance
        {
            get
            {
                return governance.Value;
            }
        }

        /// <summary>
        /// Each integer total comes straight from its attribute's Value with no arithmetic; nothing
        /// here adds holidays and closures together, for instance.
        /// </summary>
        public int TotalOnRollPupils
        {
            get
            {
                return totalOnRollPupils.Value;
            }
        }

        public int TotalTeachingDays
        {
            get
            {
                return totalTeachingDays.Value;
            }
        }

        public int TotalTeachingTrainingDays
        {
            get
            {
                return totalTeachingTrainingDays.Value;
            }
        }

        public int TotalExceptionalCircumstances
        {
            get
            {
                return totalExceptionalCircumstances.Value;
            }
        }

        public int TotalHolidays
        {
            get
            {
                return totalHolidays.Value;
            }
        }

    }
}
