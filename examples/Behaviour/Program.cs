/*
 * Runs a fixed chain of behaviour scenarios against DataSets read from XML files. Main first fills
 * the framework caches from those files. Each scenario after that builds an entity from its file,
 * changes it, prints Check results before and after the change, and prints the save XML the entity
 * produces. Later scenarios read the caches filled at start, so the Populate calls must come
 * first. Incident returns its entity and Review reuses it, so Incident must run before Review.
 */
using System;
using System.Data;
using System.IO;
using SYMETRO.Entities;

namespace BehaviourExample
{
	/// <summary>
	/// Does the part of the behaviour client that hosts 004: hands the entities the DataSets its
	/// database would return (read from the data files beside it), makes a change to each, checks
	/// it and prints the save XML each one builds.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// The folder the data files are read from; Main sets it before any Read call.
		/// </summary>
		private static string data;

		public static int Main(string[] args)
		{
			// The first argument, when given, names the data folder; otherwise it is a "data"
			// folder under the application's base directory.
			data = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

			// The framework's caches, filled the way sign-in fills them, then the behaviour lookups.
			Cache.Populate(Read("Cache").Tables);
			// StudentCache, DocManagementCache and GroupCache take the whole table collection,
			// SENCache only its first table, and BehaviourCache the DataSet itself.
			StudentCache.Populate(Read("StudentCache").Tables);
			SENCache.Populate(Read("SENCache").Tables[0]);
			DocManagementCache.Populate(Read("DocManagementCache").Tables);
			GroupCache.Populate(Read("GroupCache").Tables);
			BehaviourCache.Populate(Read("BehaviourCache"));

			// Each step prints its own heading, so the output follows this order. Incident's
			// result is kept because Review adds a second review to that same incident.
			Lookups();
			NegativeBehaviour incident = Incident();
			Achievement();
			Overview();
			Detention();
			DetentionTypeSetup();
			Interventions();
			Review(incident);
			ReportCard();
			Templates();
			TypeSetup();
			Pickers();
			Rooms();
			return 0;
		}

		/// <summary>
		/// The DataSet of one data file, read with its schema.
		/// </summary>
		private static DataSet Read(string name)
		{
			// A new DataSet on every call, so reading the same file twice gives two separate
			// copies; TypeSetup relies on this when it reads BehaviourCache again.
			DataSet dataSet = new DataSet();
			// ReadSchema applies the schema written inside the file, so the columns get their
			// declared types. For example, Read("Cache") with no argument opens data/Cache.xml
			// beside the executable.
			dataSet.ReadXml(Path.Combine(data, name + ".xml"), XmlReadMode.ReadSchema);
			return dataSet;
		}

		private static void Heading(string title)
		{
			// The blank line keeps each step's output apart from the previous step.
			Console.WriteLine();
			Console.WriteLine("== " + title);
		}

		private static void Check(string what, bool valid, ValidationErrors errors)
		{
			// The verdict comes from valid, but the messages come from errors. Callers pass
			// entity.Valid() first, and C# evaluates arguments left to right, so the errors are
			// read after validation has run.
			Console.WriteLine(what + ": " + (valid ? "valid" : "not valid"));
			foreach (ValidationError error in errors)
			{
				Console.WriteLine("  " + error.Message);
			}
		}

		private static void Save(string what, string xml)
		{
			Console.WriteLine(what + ": " + xml);
		}

		private static void Lookups()
		{
			Heading("Behaviour lookups");
			// Each code is added with a space in front, so two types A and B print as "...order: A
			// B".
			string types = "";
			foreach (BehaviourType type in BehaviourCache.BehaviourTypes.Value)
			{
				types += " " + type.Code;
			}
			Console.WriteLine("behaviour types by display order:" + types);
			Console.WriteLine("active behaviour types: " + BehaviourCache.ActiveBehaviourTypesExist() + ", for the register: " + BehaviourCache.ActiveBehaviourTypesForRegisterExist());
			Console.WriteLine("active achievement types: " + BehaviourCache.ActiveAchievementTypesExist() + ", for the register: " + BehaviourCache.ActiveAchievementTypesForRegisterExist());
			Console.WriteLine("detention attendance by default: " + BehaviourCache.DefaultDetentionAttendanceValue.Description);
			Console.WriteLine("days: " + BehaviourCache.DaysOfWeek.Count + ", detention times: " + BehaviourCache.DetentionTimes.Count + ", 15:30 is time " + BehaviourCache.DetentionTimes.Item("15:30").ID);
			Console.WriteLine("recorded by default by: " + BehaviourCache.CurrentUserPersonSummary.ChosenFullName);
		}

		private static NegativeBehaviour Incident()
		{
			Heading("Behaviour incident");
			// The incident is built from the whole NegativeBehaviour DataSet, and its message
			// subject, lesson text and message body are printed before any change. Line breaks in
			// the body are replaced with spaces to keep it on one line.
			NegativeBehaviour incident = new NegativeBehaviour(Read("NegativeBehaviour"));
			Console.WriteLine(incident.GetBehaviourMessageSubject() + " | " + incident.GetBehaviourLessonInformation());
			Console.WriteLine(incident.GetBehaviourMessageText(incident.StudentLinks).Replace("\n", " "));

			// Dan was involved too, and Amy is referred for following up.
			BehaviourStudentLink dan = incident.StudentLinks.GetStudent(1004, incident.ID);
			// These changes come before the first Check, so that check sees a pupil marked for
			// follow-up while the follow-up date, referral and comments are still unset.
			dan.EventPoints = 1;
			incident.StudentLinks[0].Followup = true;
			Check("incident with a follow-up", incident.Valid(), incident.ValidationErrors);
			incident.Followup_Date = new DateTime(2026, 12, 8);
			// The referral is copied from the first staff link's person summary with Assign, which
			// copies each field with its null state.
			incident.ReferredToAttribute.Assign(incident.StaffLinks[0].PersonSummary);
			incident.Followup_Comments = "Please speak to Amy's parents.";
			Check("incident", incident.Valid(), incident.ValidationErrors);
			// Amy's written statement is attached to it.
			Document statement = ((IDocumentLinkedEntity)incident).CreateNewDocument();
			statement.Summary = "Amy's statement";
			statement.AttachmentName = "statement.txt";
			incident.Documents.Add(statement);
			Check("incident with a document", incident.Valid(), incident.ValidationErrors);

			// Each part of the save uses its own DatabaseXMLParameter. The entity fills it, and
			// XMLContent turns it into XML using the column list of that part: behaviour, pupil
			// links, bullying modes or follow-up log.
			DatabaseXMLParameter behaviours = new DatabaseXMLParameter();
			incident.GetSaveXMLContent(true, behaviours);
			Save("incident", behaviours.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));
			DatabaseXMLParameter students = new DatabaseXMLParameter();
			incident.StudentLinks.GetSaveXMLContent(students);
			Save("pupils", students.XMLContent(BehaviourStudentLink.GetStudentLinkXMLColumnNames()));
			DatabaseXMLParameter modes = new DatabaseXMLParameter();
			incident.GetSaveXMLContentForBullyingModes(modes);
			Save("bullying modes", modes.XMLContent(BullyingMode.GetBullyingModesXMLColumnsNames()));
			DatabaseXMLParameter log = new DatabaseXMLParameter();
			incident.GenerateFollowupLogXML(log);
			Save("follow-up log", log.XMLContent(Behaviour.GetFollowupLogXMLColumnNames()));
			return incident;
		}

		private static void Achievement()
		{
			Heading("Achievement");
			PositiveBehaviour achievement = new PositiveBehaviour(Read("PositiveBehaviour"));
			Console.WriteLine(achievement.GetBehaviourMessageSubject() + " | " + achievement.StudentLinks[0].StudentSummary.ChosenFullName);
			// The achievement is first checked at 1000 points. It is then set to 3 on both the
			// achievement and its first pupil link, so the two values match for the second check.
			achievement.EventPoints = 1000;
			Check("achievement worth 1000 points", achievement.Valid(), achievement.ValidationErrors);
			achievement.EventPoints = 3;
			achievement.StudentLinks[0].EventPoints = 3;
			Check("achievement", achievement.Valid(), achievement.ValidationErrors);

			DatabaseXMLParameter achievements = new DatabaseXMLParameter();
			achievement.GetSaveXMLContent(true, achievements);
			Save("achievement", achievements.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));
			DatabaseXMLParameter students = new DatabaseXMLParameter();
			achievement.StudentLinks.GetSaveXMLContent(students);
			Save("pupils", students.XMLContent(BehaviourStudentLink.GetStudentLinkXMLColumnNames()));
		}

		private static void Overview()
		{
			Heading("A pupil's behaviour");
			StudentBehaviour pupil = new StudentBehaviour(Read("StudentBehaviour"));
			// Prints counts of incidents, achievements, detentions, report cards and
			// interventions, with the point totals that were read from the data.
			Console.WriteLine(pupil.PersonSummary.ChosenFullName + (pupil.IsCurrent ? " (on roll)" : "") + ": " + pupil.NegativeBehaviours.Count + " incidents, "
				+ pupil.NegativeCount + " points; " + pupil.PositiveBehaviours.Count + " achievements, " + pupil.PositiveCount + " points; "
				+ pupil.Detentions.Value.Count + " detention, " + pupil.ReportCards.Count + " report card, " + pupil.Interventions.Value.Count + " intervention");

			// The lateness was recorded against the wrong pupil.
			pupil.NegativeBehaviours.Remove(pupil.NegativeBehaviours.IndexOf(5002));
			// UpdateBehaviourPoints runs after the removal and before the negative count is read,
			// so the printed total comes after the removal.
			pupil.UpdateBehaviourPoints();
			Console.WriteLine("after removing the lateness: " + pupil.NegativeCountAttribute.Value + " incident points, changed: " + pupil.Changed());
			// A fresh, empty ValidationErrors is passed, so this prints only the verdict and no
			// messages.
			Check("pupil", pupil.Valid(), new ValidationErrors());
			DatabaseXMLParameter behaviours = new DatabaseXMLParameter();
			pupil.NegativeBehaviours.GetSaveXMLContent(true, behaviours);
			Save("incidents", behaviours.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));
		}

		private static void Detention()
		{
			Heading("Detention");
			// The parameterless constructor followed by Populate with the tables; the other
			// entities here take the DataSet in their constructor.
			Detention detention = new Detention();
			detention.Populate(Read("Detention").Tables);
			Console.WriteLine(detention.DetentionType.Description + " on " + detention.DetentionDate.ToString("dd/MM/yyyy") + " in " + detention.DetentionLocationName
				+ ": " + detention.DetentionStudents.Value.Count + " pupil, " + detention.DetentionActivities.Value.Count + " activity");

			// Ben joins the session; Amy did not come.
			DetentionLinkedStudent ben = DetentionLinkedStudents.NewLinkedStudent();
			// A new link gets the pupil ID 1002 and this detention's ID, and is marked New by hand
			// before it is added. Amy's existing link is marked Updated by hand after its changes.
			// The save XML is built later from these statuses.
			ben.ID = 1002;
			ben.DetentionID = detention.DetentionID;
			ben.Status = EntityStatusEnum.New;
			detention.DetentionStudents.Add(ben);
			DetentionLinkedStudent amy = detention.DetentionStudents.GetStudent(1001);
			// With as, a cached item that is not a DetentionAttendance gives null rather than an
			// exception.
			amy.AttendedFlag = BehaviourCache.DetentionAttendances.ItemByCode("NAT") as DetentionAttendance;
			amy.ReasonForNonAttendance = "Off sick";
			amy.Status = EntityStatusEnum.Updated;
			// The end time first equals the start time for one check, then is one hour after it
			// for the second. Ben's reason is also set before the second check.
			detention.EndTime = detention.StartTime;
			Check("detention", detention.Valid(), detention.ValidationErrors);
			detention.EndTime = detention.StartTime.AddHours(1);
			ben.ReasonForDetention = StudentCache.GetNegBehaviourTypes().ItemByCode("DIS") as NegBehaviourType;
			Check("detention", detention.Valid(), detention.ValidationErrors);

			Save("detention", detention.GetSaveXML());
			// The detention and its pupil links are saved as separate XML strings.
			Save("pupils", detention.DetentionStudents.GetLinkedOthersSaveXMLContent());
		}

		private static void DetentionTypeSetup()
		{
			Heading("Detention type setup");
			DetentionType type = new DetentionType();
			type.Populate(Read("DetentionType").Tables);
			Console.WriteLine(type.Description + ": " + type.Frequency.Description + " on " + type.Day.Description + " for " + type.YearGroup.Description
				+ ", user groups: " + type.DetentionTypeUserGroups.Count);
			type.assignEndTimeDelegate(true);
			// The start time is cleared through its attribute's null flag for the first check. It
			// is then set to 15:15 on 1 January 1900, with Thursday as the day, for the second
			// check.
			type.StartTimeAttribute.IsNull = true;
			Check("detention type without a start time", type.Valid(), type.ValidationErrors);
			type.StartTime = new DateTime(1900, 1, 1, 15, 15, 0);
			type.Day = BehaviourCache.DaysOfWeek.Item("Thu");
			Check("detention type", type.Valid(), type.ValidationErrors);
			Save("detention type", type.GetSaveXML());
		}

		private static void Interventions()
		{
			Heading("Intervention");
			BehaviourInterventions interventions = new BehaviourInterventions(InformationDomainEnum.BehaviourEntity, Read("BehaviourInterventions").Tables[0]);
			// The new intervention is for pupil 1001, the ID Detention uses for Amy. It is checked
			// empty first, then again once its date, type and comments are set.
			BehaviourIntervention intervention = new BehaviourIntervention(1001);
			Check("new intervention", intervention.Valid(), intervention.ValidationErrors);
			intervention.InterventionDate = new DateTime(2026, 12, 14);
			intervention.InterventionTypeAttribute.Value = BehaviourCache.InterventionTypes.ItemByCode("CNS");
			intervention.Comments = "Follow-up counselling session.";
			Check("intervention", intervention.Valid(), intervention.ValidationErrors);
			interventions.Add(intervention);
			// Sorted after the add, so the new intervention is listed in the collection's sort
			// order with the loaded ones.
			interventions.Sort();
			foreach (BehaviourIntervention item in interventions.Value)
			{
				Console.WriteLine(item.InterventionID + " " + item.InterventionDate.ToString("dd/MM/yyyy") + " " + item.InterventionTypeAttribute.Value.Description);
			}
			Save("interventions", interventions.GetInterventionSaveXMLContent());
		}

		private static void Review(NegativeBehaviour incident)
		{
			Heading("Behaviour review");
			// This needs the incident's data to include at least one review. PopulateFurther then
			// loads that review's participants from the BehaviourReview file.
			BehaviourReview review = incident.Reviews.Item(0);
			review.PopulateFurther(Read("BehaviourReview"));
			foreach (IBehaviourReviewParticipant participant in review.ReviewParticipants.Value)
			{
				Console.WriteLine(participant.Type + ": " + participant.Name + (participant.Attended ? ", attended" : ""));
			}
			// The second participant is marked as attended, and its status is set to Updated by
			// hand.
			review.ReviewParticipants.Item(1).Attended = true;
			review.ReviewParticipants.Item(1).Status = BehaviourReviewParticipantStatus.Updated;

			// A second meeting, for Ben's link, with nobody to organise it yet.
			BehaviourReview second = new BehaviourReview(incident.StudentLinks[1].ID, 1002);
			// The second review uses the ID of the incident's second pupil link, so the incident
			// needs at least two links. It is checked first with an empty organiser, then with the
			// current user's summary.
			second.Status = BehaviourReviewSaveStatus.New;
			second.Organiser = new PersonSummary();
			Check("review", second.Valid(), second.ValidationErrors);
			second.Organiser = BehaviourCache.CurrentUserPersonSummary;
			Check("review", second.Valid(), second.ValidationErrors);
			incident.Reviews.Add(second);
			Save("reviews", incident.Reviews.GetReviewsSaveXMLContent());
			Save("participants", incident.Reviews.GetReviewParticipantsSaveXMLContent());
		}

		private static void ReportCard()
		{
			Heading("Report card");
			ReportCard card = new ReportCard(Read("ReportCard"));
			Console.WriteLine(card.StudentSummary.ChosenFullName + ", " + card.BehaviourType.Description + ", " + card.StartDate.ToString("dd/MM/yyyy") + " to " + card.EndDate.ToString("dd/MM/yyyy")
				+ ": " + card.Targets.Value.Count + " targets, " + card.ReportClasses.Value.Count + " lessons, " + card.Behaviours.Value.Count + " incident");

			// A homework target goes to the top, and the card ends earlier than it starts.
			ReportCardTarget homework = ReportCardTarget.CreateNewTarget();
			homework.TargetType = BehaviourCache.TargetTypes.ItemByCode("HWK") as TargetType;
			// The same target object is added to the card's targets and also passed to
			// AddNewTargets inside a separate collection.
			card.Targets.AddTarget(homework);
			ReportCardTargets added = new ReportCardTargets();
			added.Add(homework);
			card.AddNewTargets(added);
			// Two priority changes in this order, then Sort before the listing, so the printed
			// priorities show their result.
			card.Targets.ChangePriority(3, true);
			card.Targets.ChangePriority(2, true);
			// Example: for a start of 1 December, the end is first 30 November, one day before the
			// start, then 12 December for the second check.
			card.EndDate = card.StartDate.AddDays(-1);
			Check("report card", card.Valid(), card.Errors);
			card.EndDate = card.StartDate.AddDays(11);
			Check("report card", card.Valid(), card.Errors);
			card.Targets.Sort();
			foreach (ReportCardTarget target in card.Targets.Value)
			{
				Console.WriteLine(target.Priority + " " + target.TargetType.Description + " (" + target.TargetID + ")");
			}
			Save("report card", card.GetSaveXML());
			Save("targets", card.Targets.GetSaveXML());
			Save("target lessons", card.TargetClasses.GetSaveXML());
		}

		private static void Templates()
		{
			Heading("Report card templates");
			DataSet dataSet = Read("ReportCardTemplates");
			ReportCardTemplates templates = new ReportCardTemplates(dataSet.Tables[0].Rows, dataSet.Tables[1], dataSet.Tables[2]);
			// Prints the result of Delete for the first loaded template next to its description.
			Console.WriteLine(templates.Item(0).Description + " can be deleted: " + templates.Delete(templates.Item(0)));

			ReportCardTemplate weekly = new ReportCardTemplate();
			// The whole collection is checked after the new template is added, once with code
			// "MRC" and once with "WRC".
			weekly.Code = "MRC";
			weekly.Description = "Weekly report card";
			ReportCardTarget punctuality = ReportCardTarget.CreateNewTarget();
			punctuality.TargetType = BehaviourCache.TargetTypes.ItemByCode("PUN") as TargetType;
			weekly.TargetsAttribute.AddTarget(punctuality);
			templates.Add(weekly);
			Check("templates", templates.Valid(), templates.Errors);
			weekly.Code = "WRC";
			Check("templates", templates.Valid(), templates.Errors);
			Save("templates", templates.GetSaveXML());
			Save("template targets", templates.GetTemplateTargetsXML());
		}

		private static void TypeSetup()
		{
			Heading("Type setup");
			// The setup lists are the rows the lookups are built from.
			DataSet lookups = Read("BehaviourCache");
			DataTable table = lookups.Tables["behaviour_types"];
			BehaviourTypes behaviourTypes = new BehaviourTypes(table.Rows, table.Columns);
			behaviourTypes.Sort();
			BehaviourType swearing = new BehaviourType();
			swearing.Code = "SWEARING AT";
			swearing.Description = "Swearing";
			// The new type gets the next display order after the sorted list's last one. For
			// example, if the last is 7, it gets 8.
			swearing.DisplayOrder = behaviourTypes.GetLastDisplayOrder() + 1;
			Check("new behaviour type", swearing.Valid(), swearing.ValidationErrors);
			swearing.Code = "dis";
			// The printed value is the negation of UniqueBehaviourTypeValue, so True means the
			// code "dis" is judged to be taken already.
			Console.WriteLine("code DIS taken: " + !behaviourTypes.UniqueBehaviourTypeValue(swearing));
			swearing.Code = "SWR";
			behaviourTypes.Add(swearing);
			// Before saving, the list has a new type with code "SWR" and a deletion of its first
			// entry.
			behaviourTypes.DeleteBehaviourType((BehaviourType)behaviourTypes.Value[0]);
			Save("behaviour types", behaviourTypes.GetSaveXMLContent());

			table = lookups.Tables["achievement_types"];
			AchievementTypes achievementTypes = new AchievementTypes(table.Rows, table.Columns);
			AchievementType effort = (AchievementType)achievementTypes.Value[0];
			effort.Points = 3;
			// The status is set to Updated by hand after the points change, before the save XML is
			// built.
			effort.Status = EntityStatusEnum.Updated;
			Save("achievement types", achievementTypes.GetSaveXMLContent());
			table = Read("BehaviourRoleTypes").Tables[0];
			BehaviourRoleTypes roleTypes = new BehaviourRoleTypes(table.Rows, table.Columns);
			roleTypes.DeleteBehaviourRoleType((BehaviourRoleType)roleTypes.Value[0]);
			Save("role types", roleTypes.GetSaveXMLContent());
			InterventionTypes interventionTypes = new InterventionTypes(lookups.Tables["intervention_types"].Rows);
			InterventionType mentoring = (InterventionType)interventionTypes.ItemByCode("MEN");
			mentoring.Active = false;
			// Only this intervention type's own save XML is printed, not the whole list's.
			Save("intervention type", mentoring.GetSaveXML());
		}

		private static void Pickers()
		{
			Heading("Period and class pickers");
			DataSet dataSet = Read("Periods");
			// The Periods DataSet holds four tables: table 0 feeds the timetable periods, 1 the
			// browse periods, 2 the lookup periods and 3 the classes. The browse periods are
			// filled first, because the timetable periods and the class group are built from
			// browse[0].
			BehaviourBrowsePeriods browse = new BehaviourBrowsePeriods();
			browse.Populate(dataSet.Tables[1], InformationDomainEnum.SchoolBehaviour);
			BehaviourATWPeriods periods = new BehaviourATWPeriods();
			periods.Populate(dataSet.Tables[0], browse[0], InformationDomainEnum.SchoolBehaviour);
			Console.WriteLine(periods.Count + " periods from " + periods.FirstPeriodStart.ToString("HH:mm") + " to " + periods.LastPeriodEnd.ToString("HH:mm"));
			for (int i = 0; i < periods.Count; i++)
			{
				Console.WriteLine(periods[i].EventDescription + " " + periods[i].Description + " " + periods[i].EventType + " " + periods[i].EventActivityType);
			}
			BehaviourLookupPeriods lookup = new BehaviourLookupPeriods();
			lookup.Populate(dataSet.Tables[2], InformationDomainEnum.SchoolBehaviour);
			Console.WriteLine("periods to pick from: " + lookup.Count + ", the first " + lookup[0].Description);
			ClassGroup classGroup = new ClassGroup(browse[0]);
			BehaviourClasses classes = new BehaviourClasses(dataSet.Tables[3]);
			// The class group is matched to the classes table by its ID.
			Console.WriteLine("class picked: " + classGroup.Description + ", " + classes.ItemByID(classGroup.ID).Description);
		}

		private static void Rooms()
		{
			Heading("Rooms");
			DataTable table = Read("Rooms").Tables[0];
			GroupRoom room = new GroupRoom(table.Rows[0]);
			// The first row becomes a GroupRoom and is renamed. The second becomes a Room and is
			// deleted. A third Room is created new.
			room.Name = "Room 12 (science block)";
			Console.WriteLine(room.Code + " " + room.State + ", valid: " + room.Valid());
			Room other = new Room(table.Rows[1]);
			other.Delete();
			Room added = new Room();
			added.Code = "R16";
			added.Name = "Room 16";
			SYMETROXmlDocument document = new SYMETROXmlDocument();
			document.AppendChild(document.CreateElement("rooms"));
			foreach (Room each in new Room[] { room, other, added })
			{
				// Each room is passed the document so its XML can be appended under the single
				// "rooms" root of that same document.
				document.DocumentElement.AppendChild(each.ToXml(document));
			}
			Save("rooms", document.OuterXml);
		}
	}
}
