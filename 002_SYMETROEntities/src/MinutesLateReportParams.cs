/*
 * Carries report options for a minutes-late report: whether sessions or lessons are included and a
 * subjects string. ToXML turns a subject selection into the XML list parameter the database
 * expects, with three columns: ID, code and description. createAttributes extends the base
 * attribute set with the three option attributes.
 */
using System.Collections;

namespace SYMETRO.Entities
{
	public class MinutesLateReportParams : ATWReportParams
	{
		private BoolAttribute _sessions;
		private BoolAttribute _lessons;
		private StringAttribute _subjects;
        private ClassSubjects classSubjects;

		public MinutesLateReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		/// <summary>
		/// Only a lessons-only report uses the selection; any other combination sends the single
		/// "All" entry. An entry with ID 0 stands for all subjects: for a selection of IDs 5, 0, 7
		/// the output holds 5 and then "All", and 7 is never read. An empty selection yields a list
		/// with no entries.
		/// </summary>
		public string ToXML(ArrayList subjectsSelected)
		{
			ClassSubject subject;
			DatabaseXMLParameter listOfSubjectsSelected = new DatabaseXMLParameter();
			if (this.Lessons && !this.Sessions)
			{
				foreach (object obj in (ArrayList)subjectsSelected)
				{
					subject = new ClassSubject();
					subject = (ClassSubject)obj;
					if (subject.IDAttribute.Value == 0) {
						listOfSubjectsSelected.AppendData("0", "All", "All");
						break;
					} else {
						listOfSubjectsSelected.AppendData(subject.IDAttribute.Value, subject.CodeAttribute.Value, subject.DescriptionAttribute.Value);
					}
				}
				return listOfSubjectsSelected.XMLContent("subject_code_id", "subject_code", "description");
			}
			else return this.DefaultSubject();

		}

		/// <summary>
		/// Gives one "All" row with ID 0 and the same column names as ToXML, so both paths produce
		/// the same shape.
		/// </summary>
		private string DefaultSubject()
		{
			DatabaseXMLParameter subject = new DatabaseXMLParameter();
			subject.AppendData(0, "All","All");
			return subject.XMLContent("subject_code_id","subject_code", "description");
		}

		public BoolAttribute SessionsAttribute { get { return this._sessions; } }
		public BoolAttribute LessonAttribute { get { return this._lessons; } }
		public StringAttribute SubjectAttribute { get { return this._subjects; } }
        public ClassSubjects ClassSubjects
        {
            get { return this.classSubjects; }
            set { this.classSubjects = value; }
        }

		public bool Sessions { get { return this._sessions.Value; } set { this._sessions.Value = value;}}
		public bool Lessons { get { return this._lessons.Value; } set { this._lessons.Value = value;}} 
		public string Subjects { get { return this._subjects.Value ; } set  { this._subjects.Value = value;} }

		/// <summary>
		/// The base attributes are created first, then the sessions and lessons flags and the
		/// subjects string.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			base.createAttributes(informationDomain);  
			this._sessions = new BoolAttribute(informationDomain);
			this._lessons = new BoolAttribute(informationDomain);
			this._subjects = new StringAttribute(0, 30, informationDomain);
		}

	}
}
