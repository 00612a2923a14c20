/*
 * Teacher details for a timetabled event, bound from the person_id, surname, forename and title
 * columns of the event's own row. The attributes are readonly and are set once in the constructor.
 * DisplayName assembles a short name from whichever parts are present.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
    public class BehaviourEventTeacher
    {
        #region Attributes

        readonly IntegerAttribute       personID;
        readonly StringAttribute        surname;
        readonly StringAttribute        forename;
        readonly StringAttribute        title;

        #endregion Attributes

        #region Constructor

        public BehaviourEventTeacher(DataRow row, InformationDomainEnum informationDomain)
        {
            // Fails with ArgumentNullException before any attribute is built.
            if (row == null)
                throw new ArgumentNullException("row");

            this.personID = new IntegerAttribute(1, informationDomain);
            this.surname = new StringAttribute(1, 60, informationDomain);
            this.forename = new StringAttribute(1, 60, informationDomain);
            this.title = new StringAttribute(1, 10, informationDomain);

            // In BehaviourBrowsePeriod this reads the event's own row, so these person columns sit
            // beside the event columns there.
            SqlBinding.BindAttribute(row, "person_id", this.personID);
            SqlBinding.BindAttribute(row, "surname", this.surname);
            SqlBinding.BindAttribute(row, "forename", this.forename);
            SqlBinding.BindAttribute(row, "title", this.title);
        }

        #endregion Constructor

        #region Properties

        public IntegerAttribute PersonIDAttribute
        {
            get { return this.personID; }
        }

        public StringAttribute SurnameAttribute
        {
            get { return this.surname; }
        }

        public StringAttribute ForenameAttribute
        {
            get { return this.forename; }
        }

        public StringAttribute TitleAttribute
        {
            get { return this.title; }
        }

        #endregion Attributes

        #region Properties

        public int PersonID
        {
            get { return this.personID.Value; }
        }

        public string Surname
        {
            get { return this.surname.Value; }
        }

        public string Forename
        {
            get { return this.forename.Value; }
        }

        public string Title
        {
            get { return this.title.Value; }
        }

        /// <summary>
        /// Builds "Title. Initial Surname", skipping empty parts. For example, title "Dr", forename
        /// "Kim" and surname "Test" give "Dr. K Test". With no title the result is "K Test", and
        /// with only a title it is "Dr.".
        /// </summary>
        public string DisplayName
        {
            get
            {
                System.Text.StringBuilder display = new System.Text.StringBuilder();

                if (!string.IsNullOrEmpty(this.Title))
                {
                    display.AppendFormat("{0}.", this.Title);
                }

                if (!string.IsNullOrEmpty(this.Forename))
                {
                    // A space goes in only when something precedes it, so the result never starts
                    // with a space.
                    if (display.Length > 0)
                        display.Append(' ');
                    // Only the first character of the forename is used, with no trailing dot.
                    display.Append(this.Forename[0]);
                }

                if (!string.IsNullOrEmpty(this.Surname))
                {
                    if (display.Length > 0) display.Append(' ');
                    display.Append(this.Surname);
                }

                return display.ToString();
            }
        }

        #endregion Properties
    }
}
