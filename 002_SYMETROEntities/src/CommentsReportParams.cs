/*
 * Report parameters for comments, adding session choices and a teacher selection to the
 * ATWReportParams set.
 */
namespace SYMETRO.Entities
{
	public class CommentsReportParams : ATWReportParams
	{
		private BoolAttribute _sessions;
		private BoolAttribute _sessionsandlessons;
		private IntegerAttribute teacher_id;
		/// <summary>
		/// Not created here; stays null until a caller assigns Teachers.
		/// </summary>
		private PersonSummaryCollection teachers;

		public CommentsReportParams(InformationDomainEnum informationDomain) : base(informationDomain)
		{
		}

		/// <summary>
		/// Builds the extra attributes after the inherited ones; the constructor body is empty, so
		/// these fields are only assigned here.
		/// </summary>
		protected override void createAttributes(InformationDomainEnum informationDomain)
		{
			// Create the attributes for Attendance
			base.createAttributes(informationDomain);
			this._sessions = new BoolAttribute(informationDomain);
			this._sessionsandlessons = new BoolAttribute(informationDomain);
			this.teacher_id = new IntegerAttribute(0,informationDomain);
		}

		public bool Sessions
		{
			get {return this._sessions.Value;}
			set {this._sessions.Value=value;}
		}

		public bool SessionsandLessons
		{
			get {return this._sessionsandlessons.Value;}
			set {this._sessionsandlessons.Value = value;}
		}

		public int TeacherID
		{
			get {return this.teacher_id.Value;}
			set {this.teacher_id.Value = value;}
		}
		
		public PersonSummaryCollection Teachers
		{
			get {return this.teachers;}
			set {this.teachers = value;}
		}
		
		public BoolAttribute SessionsAttribute
		{
			get {return this._sessions;}
		}

		public BoolAttribute SessionsandLessonsAttribute
		{
			get {return this._sessionsandlessons;}
		}

		public IntegerAttribute TeacherIDAttribute
		{
			get {return this.teacher_id;}
		}

	}
}
