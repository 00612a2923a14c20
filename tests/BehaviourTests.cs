/*
 * Exercises the behaviour entities end to end: each test fills the static caches through Caches,
 * builds an entity or list from small DataTables and DataSets made by the Table and DataSet
 * helpers, changes it, checks its validation messages, compares its save XML string by string and
 * undoes the change. The caches are static and shared by every test, so Caches runs first in each
 * test and must run before any entity is constructed. The tables are read by position, so the
 * order of tables inside each DataSet helper matters as much as their columns. EntityStatusEnum is
 * taken through the behaviour extern alias, and every other entity type comes from the plain
 * namespace import.
 */
extern alias behaviour;

using System;
using System.Data;
using System.Linq;
using SYMETRO.Entities;
using Xunit;
using EntityStatusEnum = behaviour::SYMETRO.Entities.EntityStatusEnum;

namespace Tests
{
	/// <summary>
	/// The behaviour jobs of 004 through their own classes, on small DataSets built here the way a
	/// host hands them in (the caches filled first, as the host fills them).
	/// </summary>
	public class BehaviourTests
	{
		/// <summary>
		/// Event date used throughout. It falls inside the academic-year row that Caches loads,
		/// which the yearly points, intervention and report-card checks compare against.
		/// </summary>
		private static readonly DateTime Incident = new DateTime(2026, 12, 1);
		/// <summary>
		/// Read from the machine clock when the class is first used, so the future-date rules trip
		/// whatever day the tests run.
		/// </summary>
		private static readonly DateTime Tomorrow = DateTime.Today.AddDays(1);
		/// <summary>
		/// Table splits this on spaces into four columns, so each lookup row takes four values. For
		/// example, Table(Lookup, 1, "PUN", "Punctuality", true, 2, "HWK", "Homework", true) makes
		/// two rows.
		/// </summary>
		private const string Lookup = "id code description active";
		/// <summary>
		/// Appended after a trailing space to other column lists. For example, "link_id behaviourid
		/// points " + Person gives seven columns, so each such row needs seven values.
		/// </summary>
		private const string Person = "ID Surname Forename TitleID";

		#region The jobs

		[Fact]
		public void TheBehaviourCacheServesTheLookupsItIsHanded()
		{
			// Every test starts here because the entities read their lookups, the current user and
			// the school from these static caches.
			Caches();
			Assert.True(BehaviourCache.Initialised);
			// The expected order BUL, DIS, LAT is not the row order of BehaviourTypeTable (DIS,
			// BUL, LAT); it matches the display_order values 1, 2 and 3.
			Assert.Equal(new[] { "BUL", "DIS", "LAT" }, BehaviourCache.BehaviourTypes.Value.Cast<BehaviourType>().Select(type => type.Code));
			// DIS and LAT have include_in_register set in BehaviourTypeTable, so at least one
			// active type counts for the register.
			Assert.True(BehaviourCache.ActiveBehaviourTypesForRegisterExist());
			Assert.True(BehaviourCache.ActiveAchievementTypesExist());
			// The only achievement type, EFF, is active but has include_in_register false, so the
			// register check for achievements finds none.
			Assert.False(BehaviourCache.ActiveAchievementTypesForRegisterExist());
			// The expected default is NOR, the attendance row with id 1.
			Assert.Equal("NOR", BehaviourCache.DefaultDetentionAttendanceValue.Code);
			Assert.Equal(63, BehaviourCache.DetentionTimes.Item("15:30").ID);
			Assert.Equal("Fri", BehaviourCache.DaysOfWeek.ItemByID(6).Code);
			// The user row names person_id 204, and the person table passed to BehaviourCache
			// holds the row for 204 that this summary is built from.
			Assert.Equal("Helen Hughes", BehaviourCache.CurrentUserPersonSummary.ChosenFullName);
			Assert.Equal("AFT", BehaviourCache.DetentionTypesForCurrentUser.Item(0).Code);
			// Nothing in Caches fills this member, so it stays null.
			Assert.Null(BehaviourCache.InstantiateSendBehaviourAlertMessages);
		}

		[Fact]
		public void AnIncidentTracksAChangeBuildsItsSaveXmlAndUndoesIt()
		{
			Caches();
			// IncidentSet is read by position. Its first table is an empty placeholder, and the
			// incident, links, reviews and bullying modes follow in the order the constructor
			// expects.
			NegativeBehaviour incident = new NegativeBehaviour(IncidentSet());
			// The subject is the event date in day/month/year form, a separator, and the type's
			// description.
			Assert.Equal("01/12/2026 | Bullying", incident.GetBehaviourMessageSubject());
			// A freshly loaded incident counts as unchanged until a property is set.
			Assert.False(incident.Changed());

			// DIS is not a bullying type in the student cache (is_bullying_type false). That is
			// why the bullying-mode XML further down marks every mode as deleted.
			incident.BehaviourType = (NegBehaviourType)StudentCache.GetNegBehaviourTypes().ItemByCode("DIS");
			// Pupil 1004 is not linked yet, so GetStudent adds a new link for that pupil rather
			// than returning an existing one. That link gets the negative temporary ID checked
			// below.
			BehaviourStudentLink dan = incident.StudentLinks.GetStudent(1004, 5001);
			incident.StudentLinks[0].Followup = true;
			incident.Followup_Date = new DateTime(2026, 12, 8);
			incident.ReferredToAttribute.Assign(incident.StaffLinks[0].PersonSummary);
			// The incident is invalid only through the new link, whose missing eventPoints message
			// sits on the link's own ValidationErrors.
			Assert.False(incident.Valid());
			Assert.Equal("eventPoints is required", dan.ValidationErrors.Item(0).Message);
			// Giving the new link points clears its only error, so the whole incident becomes
			// valid.
			dan.EventPoints = 1;
			Assert.True(incident.Valid());
			// New links carry a negative temporary ID until a save assigns a real one. The
			// expected XML below is formatted with that ID because its exact value is not fixed.
			Assert.True(dan.ID < 0);
			// Any change to the incident or its links moves EntryStatus from its loaded state to
			// Updated.
			Assert.Equal(EntityStatusEnum.Updated, incident.EntryStatus);

			DatabaseXMLParameter xml = new DatabaseXMLParameter();
			incident.GetSaveXMLContent(true, xml);
			// followup_date and referred_to_person_id appear because they were set above. The
			// referred person 205 comes from the incident's staff link, and eventPoints 3 is the
			// incident's own value from IncidentTable.
			Assert.Equal("<data><row id=\"5001\" type=\"1\" locationSubject=\"1\" eventDate=\"2026-12-01T00:00:00\" eventTime=\"1\" comments=\"Threw a pencil case.\" status=\"1\" posEvent=\"F\" eventPoints=\"3\" deleted=\"F\" eventInstance=\"7001\" classGroup=\"130\" bullyingMode=\"1\" recorded_by_person_id=\"204\" followup_date=\"2026-12-08T00:00:00\" referred_to_person_id=\"205\" /></data>",
				xml.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));
			xml = new DatabaseXMLParameter();
			incident.StudentLinks.GetSaveXMLContent(xml);
			// Existing links keep their actioned_by_person_id attribute, but the new link (status
			// 1) is written without it. The eventPoints of 1 on the new row comes from the
			// assignment above.
			Assert.Equal(string.Format("<data><row linkId=\"6101\" id=\"5001\" studentId=\"1001\" eventPoints=\"3\" deleteDetention=\"0\" status=\"0\" followup=\"1\" actioned_by_person_id=\"0\" /><row linkId=\"6102\" id=\"5001\" studentId=\"1002\" eventPoints=\"0\" deleteDetention=\"0\" status=\"3\" followup=\"0\" actioned_by_person_id=\"0\" /><row linkId=\"{0}\" id=\"5001\" studentId=\"1004\" eventPoints=\"1\" deleteDetention=\"0\" status=\"1\" followup=\"0\" /></data>", dan.ID),
				xml.XMLContent(BehaviourStudentLink.GetStudentLinkXMLColumnNames()));
			// Disruption is not a bullying type, so every bullying mode of the incident is deleted.
			xml = new DatabaseXMLParameter();
			incident.GetSaveXMLContentForBullyingModes(xml);
			// One row per loaded mode (ids 1 and 2 of BullyingModeTable), both written with status
			// 2.
			Assert.Equal("<data><row behaviour_id=\"5001\" bullying_mode_id=\"1\" status=\"2\" /><row behaviour_id=\"5001\" bullying_mode_id=\"2\" status=\"2\" /></data>",
				xml.XMLContent(BullyingMode.GetBullyingModesXMLColumnsNames()));
			// The log text joins the follow-up, the referral and the message. It names the staff
			// member referred to, the same person 205 assigned above.
			Assert.Equal("Follow Up Created. Referred To Tom Jones. Message sent to Tom Jones.", incident.FollowupLogOutcome());

			// UndoChanges restores the loaded type and drops the link added for pupil 1004,
			// leaving the two loaded links.
			incident.UndoChanges();
			Assert.False(incident.Changed());
			Assert.Equal("Bullying", incident.BehaviourType.Description);
			Assert.Equal(2, incident.StudentLinks.Value.Count);

			// saved links taken off the incident are sent as deleted
			incident.StaffLinks.Remove(incident.StaffLinks[0]);
			// StudentLinks[1] is link 6102, the second link loaded.
			incident.StudentLinks.Remove(incident.StudentLinks[1]);
			xml = new DatabaseXMLParameter();
			incident.StaffLinks.GetSaveXMLContent(xml);
			// A removed link that was already saved is still written, now with status 2, so the
			// save can delete it.
			Assert.Equal("<data><row linkId=\"6001\" id=\"5001\" personId=\"205\" roleId=\"1\" status=\"2\" /></data>", xml.XMLContent(BehaviourStaffLink.GetStaffLinkXMLColumnNames()));
			xml = new DatabaseXMLParameter();
			incident.StudentLinks.GetSaveXMLContent(xml);
			// Only the tail is checked: the first link is unchanged, and the removed link 6102 now
			// carries status 2 instead of the status it was loaded with.
			Assert.EndsWith("<row linkId=\"6102\" id=\"5001\" studentId=\"1002\" eventPoints=\"0\" deleteDetention=\"0\" status=\"2\" followup=\"0\" actioned_by_person_id=\"0\" /></data>", xml.XMLContent(BehaviourStudentLink.GetStudentLinkXMLColumnNames()));
		}

		[Fact]
		public void AchievementsAddUpTheirPointsAndSaveNewAndRemovedOnes()
		{
			Caches();
			// Each achievement takes five values in AchievementTable's column order: id, pupil,
			// date, type and points.
			PositiveBehaviours achievements = new PositiveBehaviours(AchievementTable(
				5101, 1002, new DateTime(2026, 12, 2), 2, 2,
				5102, 1001, new DateTime(2026, 11, 27), 1, 1,
				5103, 1001, new DateTime(2026, 8, 20), 1, 4));
			BehaviourStudentLinks links = new BehaviourStudentLinks { BehaviourType = true };
			// The links carry the points. They are matched to achievements by the behaviourid
			// column when LoadStudentLink runs.
			links.Load(Table("link_id behaviourid points " + Person, 6301, 5101, 2, 1002, "Brown", "Ben", null, 6302, 5102, 1, 1001, "Adams", "Amy", null, 6303, 5103, 4, 1001, "Adams", "Amy", null));
			achievements.LoadStudentLink(links);
			// The total is the sum of the link points: 2 + 1 + 4 = 7.
			Assert.Equal(7, achievements.GetBehaviourPoints());
			// For pupil 1001 only achievement 5102 (1 point) lies between the two dates passed.
			// Achievement 5103 (4 points) is dated before the start, so the result is 1.
			Assert.Equal(1, achievements.GetBehaviourPointsYearly(1001, new DateTime(2026, 9, 1), new DateTime(2027, 8, 31)));

			PositiveBehaviour effort = new PositiveBehaviour(1002);
			effort.BehaviourType = (PosBehaviourType)StudentCache.GetPosBehaviourTypes().ItemByCode("EFF");
			effort.EventDate = Incident;
			achievements.Add(effort);
			// IndexOf takes an achievement ID and returns its position, which the indexer then
			// uses.
			achievements.Remove(achievements[achievements.IndexOf(5103)]);
			Assert.True(effort.ID < 0);
			Assert.True(achievements.Valid());

			DatabaseXMLParameter xml = new DatabaseXMLParameter();
			achievements.GetSaveAchievementXMLContent(true, xml);
			// Only the new and the removed achievements are written, and unchanged 5101 and 5102
			// are left out. The removed one carries just its id and deleted="T", while the new one
			// has posEvent T and zero eventInstance and classGroup because no lesson was set.
			Assert.Equal(string.Format("<data><row id=\"{0}\" type=\"1\" eventDate=\"2026-12-01T00:00:00\" posEvent=\"T\" deleted=\"F\" eventInstance=\"0\" classGroup=\"0\" recorded_by_person_id=\"204\" /><row id=\"5103\" deleted=\"T\" /></data>", effort.ID),
				xml.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));

			achievements.UndoChanges();
			// Undo removes the added achievement and restores 5103, so the IDs come back in their
			// loaded order.
			Assert.Equal(new[] { 5101, 5102, 5103 }, achievements.Cast<Behaviour>().Select(achievement => achievement.ID));
			Assert.False(achievements.Changed());
		}

		[Fact]
		public void APupilsOverviewCountsPointsAndTakesBackARemovedIncident()
		{
			Caches();
			// PupilSet is read by position, from the person row through to the temp-to-real ID
			// table at its end.
			StudentBehaviour pupil = new StudentBehaviour(PupilSet());
			Assert.Equal("Amy Adams", pupil.PersonSummary.ChosenFullName);
			// The isCurrent column holds "T", which the test expects to read as true.
			Assert.True(pupil.IsCurrent);
			// The negative count is the sum of the incident link points: 3 for incident 5001 plus
			// 1 for incident 5002 gives 4.
			Assert.Equal(4, pupil.NegativeCountAttribute.Value);
			Assert.Equal(1, pupil.PositiveCount);
			NegativeBehaviour incident = (NegativeBehaviour)pupil.NegativeBehaviours[pupil.NegativeBehaviours.IndexOf(5001)];
			Assert.Single(incident.StudentLinks.Value);
			Assert.Single(incident.StaffLinks);
			Assert.Single(incident.Reviews.Value);
			Assert.Equal(2, incident.BullyingModeCollection.Count);
			Assert.Single(pupil.Detentions.Value);
			Assert.Equal(8501, pupil.ReportCards.GetItemAt(0).ReportCardId);
			// The mapping comes from the last table of PupilSet, where temporary ID -7 maps to the
			// real ID 5001.
			Assert.Equal(5001, pupil.NegativeTempIDMapping[-7]);
			Assert.False(pupil.Changed());

			// This Remove overload takes the position returned by IndexOf, not the ID itself.
			pupil.NegativeBehaviours.Remove(pupil.NegativeBehaviours.IndexOf(5002));
			// Removing an incident does not change the count until UpdateBehaviourPoints
			// recomputes it: 4 - 1 = 3.
			pupil.UpdateBehaviourPoints();
			Assert.Equal(3, pupil.NegativeCountAttribute.Value);
			Assert.True(pupil.Changed());
			Assert.True(pupil.Valid());
			DatabaseXMLParameter xml = new DatabaseXMLParameter();
			pupil.NegativeBehaviours.GetSaveXMLContent(true, xml);
			// Only the removed incident is written, as id plus deleted="T". The unchanged incident
			// 5001 is left out.
			Assert.Equal("<data><row id=\"5002\" deleted=\"T\" /></data>", xml.XMLContent(Behaviour.GetBehaviourXMLColumnsNames()));

			// Undo restores incident 5002, so both incidents and the unchanged state are back.
			pupil.UndoChanges();
			Assert.Equal(2, pupil.NegativeBehaviours.Count);
			Assert.False(pupil.Changed());
		}

		[Fact]
		public void ADetentionTakesPupilsRecordsAttendanceAndBuildsItsSaveXml()
		{
			Caches();
			Detention detention = new Detention();
			// Populate reads the tables by position. The detention row comes first and the user
			// groups of its type come last.
			detention.Populate(DetentionSet().Tables);
			Assert.Equal("After school", detention.DetentionType.Description);
			// The user groups come from the last table of DetentionSet.
			Assert.Equal("Teachers", detention.DetentionType.DetentionTypeUserGroups.Item(0).Description);
			Assert.False(detention.Changed());

			DetentionLinkedStudent ben = DetentionLinkedStudents.NewLinkedStudent();
			ben.ID = 1002;
			ben.DetentionID = 8001;
			ben.Status = EntityStatusEnum.New;
			ben.ReasonForDetention = (NegBehaviourType)StudentCache.GetNegBehaviourTypes().ItemByCode("DIS");
			detention.DetentionStudents.Add(ben);
			// The link ID becomes a negative temporary value once the pupil is added to the list.
			Assert.True(ben.DetentionLinkID < 0);
			// With no attendance set, the new pupil takes the cache's default attendance, NOR.
			Assert.Equal("NOR", ben.AttendedFlag.Code);
			Assert.True(detention.DetentionStudents.Contains(1001));
			// The test expects the list to hold the duplicate-pupil message after Contains runs
			// for pupil 1001, who is already linked.
			Assert.Equal("This student already exist in the list", detention.DetentionStudents.ValidationErrors.Item(0).Message);
			DetentionLinkedStudent amy = detention.DetentionStudents.GetStudent(1001);
			// The update passes a copy of the existing link with new values: did-not-attend (NAT,
			// id 3 in the attendance lookup), a reason and a flag to attend the next session.
			detention.DetentionStudents.UpdateLinkedStudent(amy, new DetentionLinkedStudent(amy) { AttendedFlag = (DetentionAttendance)BehaviourCache.DetentionAttendances.ItemByCode("NAT"), ReasonForNonAttendance = "Off sick", AttendNextSession = true });
			detention.DetentionActivities.Delete(detention.DetentionActivities.GetActivity(9101));
			Assert.Equal(EntityStatusEnum.Updated, detention.Status);
			// Changing a linked pupil or activity moves the detention's status to Updated, and all
			// of these changes still validate.
			Assert.True(detention.Valid());

			// The updated pupil's row keeps the behaviour, staff and incident-date attributes it
			// was loaded with. The new pupil's row has status 1, attendance 1 (NOR) and behaviour
			// type 1 (DIS) but no behaviour_id, staff_id or incident_date.
			Assert.Equal(string.Format("<data><row detention_student_link_id=\"9001\" detention_id=\"8001\" student_id=\"1001\" attended=\"3\" behaviour_type_id=\"2\" reason_for_non_attendance=\"Off sick\" attend_next_detention_session=\"1\" behaviour_id=\"5001\" staff_id=\"0\" createBehaviourLink=\"0\" status=\"0\" incident_date=\"2026-12-01T00:00:00\" /><row detention_student_link_id=\"{0}\" detention_id=\"8001\" student_id=\"1002\" attended=\"1\" behaviour_type_id=\"1\" reason_for_non_attendance=\"\" attend_next_detention_session=\"0\" createBehaviourLink=\"0\" status=\"1\" /></data>", ben.DetentionLinkID),
				detention.DetentionStudents.GetLinkedOthersSaveXMLContent());
			// The deleted activity is written with only its link ID and status 2.
			Assert.Equal("<data><row activity_link_id=\"9101\" status=\"2\" /></data>", detention.DetentionActivities.GetLinkedOthersSaveXMLContent());

			// A session of the recurring type takes its times and place from the type.
			Detention session = new Detention();
			// The time of day given here is dropped: the XML writes the date at midnight and takes
			// start, end and location 401 from the detention type.
			session.DetentionDate = new DateTime(2026, 12, 11, 9, 0, 0);
			DatabaseXMLParameter xml = new DatabaseXMLParameter();
			session.GetRecurringSaveXML(xml, detention.DetentionType);
			Assert.Equal("<data><row detention_type_id=\"2\" detention_date=\"2026-12-11T00:00:00\" staff_id=\"0\" start_time=\"1900-01-01T15:30:00\" end_time=\"1900-01-01T16:30:00\" location_id=\"401\" optimum_num_of_attendees=\"0\" is_fixed_optimum_num_of_attendees=\"0\" /></data>",
				xml.XMLContent(Detention.GetXMLColumnNames()));

			detention.UndoChanges();
			// Undo removes the added pupil, leaving the single loaded link.
			Assert.Single(detention.DetentionStudents.Value);
		}

		[Fact]
		public void ADetentionTypeLoadsItsUserGroupsAndSavesAChangedDay()
		{
			Caches();
			DetentionType type = new DetentionType();
			// The type is read from the first table, the second is an empty one-column table kept
			// only for its position, and the user groups come from the third.
			type.Populate(DataSet(DetentionTypeTable(), Table("x"), Table("BaseGroupID Code Description ShortName", 301, "TCH", "Teachers", "Teachers", 302, "HOY", "Heads of year", "HoY")).Tables);
			Assert.Equal(new[] { "TCH", "HOY" }, type.DetentionTypeUserGroups.DetentionTypeUserGroupList().Cast<DetentionTypeUserGroup>().Select(group => group.Code));
			// frequency_id 1 in DetentionTypeTable matches row 1 of the frequency lookup, WK,
			// whose description is Weekly.
			Assert.Equal("Weekly", type.Frequency.Description);
			Assert.False(type.Changed());

			// Thursday has day id 5 in the cache, which the XML below writes as day_of_week_id.
			type.Day = BehaviourCache.DaysOfWeek.Item("Thu");
			type.MaxGroupSize = 12;
			// All columns are written, not only the changed ones. Location, frequency and times
			// still hold their loaded values.
			Assert.Equal("<data><row lookup_value_id=\"2\" code=\"AFT\" description=\"After school\" location_id=\"401\" max_group_size=\"12\" frequency_id=\"1\" start_time=\"1900-01-01T15:30:00\" end_time=\"1900-01-01T16:30:00\" day_of_week_id=\"5\" active=\"1\" include_holidays=\"0\" restrict_user_groups=\"1\" /></data>",
				type.GetSaveXML());

			Detentions types = new Detentions(DetentionTypeTable().Rows);
			// The list built from raw rows resolves day id 6 through the cache to Friday.
			Assert.Equal("Friday", ((DetentionType)types.Value[0]).Day.Description);
		}

		[Fact]
		public void AnInterventionIsRecordedByTheUserTodayAndSavedWithTheChangedOnes()
		{
			Caches();
			// Each intervention is given as three values (id, date, type), which InterventionTable
			// expands to six columns.
			BehaviourInterventions interventions = new BehaviourInterventions(InformationDomainEnum.BehaviourEntity, InterventionTable(
				7601, new DateTime(2026, 10, 5), 1,
				7602, new DateTime(2026, 12, 7), 2));
			BehaviourIntervention intervention = new BehaviourIntervention(1001);
			// A new intervention starts with a negative temporary ID and New status, recorded by
			// the current user's person 204 on today's date.
			Assert.True(intervention.InterventionID < 0);
			Assert.Equal(EntityStatusEnum.New, intervention.Status);
			Assert.Equal(204, intervention.RecordedBy.PersonID);
			Assert.Equal(DateTime.Today, intervention.RecordedDate);

			intervention.InterventionDate = new DateTime(2026, 12, 10);
			intervention.InterventionTypeAttribute.Value = BehaviourCache.InterventionTypes.ItemByCode("MEN");
			interventions.Add(intervention);
			interventions.ItemByID(7601).Comments = "Weekly mentoring";
			// After sorting, the latest intervention date comes first: the new one, then 7602,
			// then 7601.
			interventions.Sort();
			Assert.Equal(new[] { intervention.InterventionID, 7602, 7601 }, interventions.Value.Cast<BehaviourIntervention>().Select(item => item.InterventionID));
			// Setting Comments on 7601 marks only that item as changed, and 7602 stays unchanged.
			Assert.True(interventions.ItemByID(7601).Changed());
			Assert.False(interventions.ItemByID(7602).Changed());
			Assert.True(interventions.Valid());

			// Only the new row (status 1) and the changed row 7601 (status 0) are written.
			// Unchanged 7602 is left out, and recorded_on for the new row is today's date.
			Assert.Equal(string.Format("<data><row intervention_id=\"{0}\" intervention_type_id=\"1\" student_id=\"1001\" intervention_date=\"2026-12-10T00:00:00\" recorded_by_person_id=\"204\" recorded_on=\"{1:yyyy-MM-dd}T00:00:00\" status=\"1\" /><row intervention_id=\"7601\" intervention_type_id=\"1\" student_id=\"1001\" intervention_date=\"2026-10-05T00:00:00\" comments=\"Weekly mentoring\" recorded_by_person_id=\"204\" recorded_on=\"2026-10-05T00:00:00\" status=\"0\" /></data>", intervention.InterventionID, DateTime.Today),
				interventions.GetInterventionSaveXMLContent());
		}

		[Fact]
		public void AReviewMeetingIsPlannedAtTheSchoolAndSavedWithItsParticipants()
		{
			Caches();
			// The arguments are a student link ID and a pupil. The new review takes its venue from
			// the school name in Cache, its status from the SEN cache's PLND row, its organiser
			// from the current user and today's date.
			BehaviourReview planned = new BehaviourReview(6102, 1002);
			Assert.True(planned.ReviewID < 0);
			Assert.Equal("Northshire Academy", planned.Venue);
			Assert.Equal("PLND", planned.ReviewStatus.Code);
			Assert.Equal(204, planned.Organiser.PersonID);
			Assert.Equal(DateTime.Today, planned.ReviewDateTime);

			BehaviourReviews reviews = new BehaviourReviews(InformationDomainEnum.SchoolBehaviour);
			// 5001 is the behaviour the reviews belong to, and ReviewTable holds one review for
			// link 6101.
			reviews.Populate(5001, ReviewTable());
			// The review is looked up by its student link ID, not its review ID 7501.
			BehaviourReview review = reviews.ItemByLinkID(6101);
			// a document attached before the review's own documents are loaded stays attached
			Document minutes = new Document(Table("document_id summary", 9101, "Meeting minutes").Rows[0]);
			review.Documents.Add(minutes);
			// The three tables are read in order: person participants, agency participants and
			// documents. The documents table here is empty.
			review.PopulateFurther(DataSet(
				Table(Person + " attended link_type", 3001, "Adams", "Sarah", "Mrs", true, "Mother"),
				Table("id attended link_type agency_name", 3101, false, "Agency", "Northshire Youth Service"),
				Table("document_id")));
			// A person participant is named forename then surname, and an agency participant by
			// its agency_name.
			Assert.Equal(new[] { "Sarah Adams", "Northshire Youth Service" }, review.ReviewParticipants.Value.Cast<IBehaviourReviewParticipant>().Select(participant => participant.Name));
			Assert.Same(minutes, review.Documents.Cast<Document>().Single());
			Assert.False(review.Changed());
			IBehaviourReviewParticipant agency = review.ReviewParticipants.Item(1);
			// Marking a participant deleted hides it from Contains, but ExistsWithSameRole below
			// still returns that same object.
			agency.Status = BehaviourReviewParticipantStatus.Deleted;
			Assert.False(review.ReviewParticipants.Contains(agency));
			Assert.Same(agency, review.ReviewParticipants.ExistsWithSameRole(agency));
			review.Status = BehaviourReviewSaveStatus.Deleted;
			planned.Status = BehaviourReviewSaveStatus.New;
			// Reviews are added with an explicit save status: the loaded review is set to Deleted
			// and the planned one to New.
			reviews.Add(planned);

			// The deleted review is written as review_id plus status 2. The new review is written
			// in full with status 1 and its negative temporary ID.
			Assert.Equal(string.Format("<data><row review_id=\"7501\" status=\"2\" /><row review_id=\"{0}\" student_link_id=\"6102\" student_id=\"1002\" review_status_id=\"1\" review_date=\"{1:yyyy-MM-dd}T00:00:00\" venue=\"Northshire Academy\" organiser_id=\"204\" status=\"1\" /></data>", planned.ReviewID, DateTime.Today),
				reviews.GetReviewsSaveXMLContent());
			// The test expects the unchanged person participant with status -1 and the deleted
			// agency participant with status 2.
			Assert.Equal("<data><row id=\"3001\" review_id=\"7501\" attended=\"1\" link_type=\"Mother\" status=\"-1\" /><row id=\"3101\" review_id=\"7501\" attended=\"0\" link_type=\"Agency\" status=\"2\" /></data>",
				reviews.GetReviewParticipantsSaveXMLContent());
		}

		[Fact]
		public void AReportCardOrdersItsTargetsAndLinksNewOnesToEveryLesson()
		{
			Caches();
			// ReportCardSet is read by position: lessons, card, targets, target-to-lesson links,
			// card lessons and linked incidents.
			ReportCard card = new ReportCard(ReportCardSet());
			Assert.Equal("Amy Adams", card.StudentSummary.ChosenFullName);
			// Lesson 7011 has two targets in the target-to-lesson table (8601 and 8602).
			Assert.Equal(2, card.ReportClasses.GetClassForEvent(7011).Targets.Count);
			Assert.False(card.Changed());

			// New targets take the next temporary ids: -2, -3, ...
			ReportCardTarget homework = ReportCardTarget.CreateNewTarget();
			// The extra target made here only proves the step and is never used. The two IDs
			// differ by exactly one.
			Assert.Equal(homework.TargetID - 1, ReportCardTarget.CreateNewTarget().TargetID);
			homework.TargetType = (TargetType)BehaviourCache.TargetTypes.ItemByCode("HWK");
			card.Targets.AddTarget(homework);
			// The loaded targets hold priorities 1 and 2, so the added target takes 3.
			Assert.Equal(3, homework.Priority);
			ReportCardTargets added = new ReportCardTargets();
			added.Add(homework);
			// AddNewTargets links each new target to every lesson of the card, so lesson 7012 goes
			// from 2 targets to 3.
			card.AddNewTargets(added);
			Assert.Equal(3, card.ReportClasses.GetClassForEvent(7012).Targets.Count);
			// The test expects 1 back when priority 2 is moved with the flag set to true.
			Assert.Equal(1, card.Targets.ChangePriority(2, true));
			// 8602 is the loaded target of type 3 (LIS).
			card.Targets.RemoveTarget(card.Targets.GetTargetById(8602));
			ReportCardTargets active = card.Targets.ActiveTargets();
			active.Sort();
			Assert.Equal(new[] { "PUN", "HWK" }, active.Value.Cast<ReportCardTarget>().Select(target => target.TargetType.Code));
			// After the removal, the active targets hold priorities 1 and 2 with no gap.
			Assert.Equal(new[] { 1, 2 }, active.Value.Cast<ReportCardTarget>().Select(target => target.Priority));
			card.ReportClasses.Sort();
			// Sorting puts the later lesson, 7012, before 7011.
			Assert.Equal(new[] { 7012, 7011 }, card.ReportClasses.Value.Cast<ReportCardClass>().Select(item => item.EventClass.ID));
			Assert.True(card.Valid());

			// The removed target is written with status 2, the unchanged target 8601 with status
			// 0, and the new target with status 1 and no report_card_id.
			Assert.Equal(string.Format("<data><row target_id=\"8601\" report_card_id=\"8501\" target_type_id=\"1\" priority=\"1\" status=\"0\" /><row target_id=\"8602\" report_card_id=\"8501\" target_type_id=\"3\" priority=\"1\" status=\"2\" /><row target_id=\"{0}\" target_type_id=\"2\" priority=\"2\" status=\"1\" /></data>", homework.TargetID),
				card.Targets.GetSaveXML());
			// One row per lesson links the new target to both lessons, with target_achieved 0.
			Assert.Equal(string.Format("<data><row target_id=\"{0}\" event_instance_id=\"7011\" target_achieved=\"0\" /><row target_id=\"{0}\" event_instance_id=\"7012\" target_achieved=\"0\" /></data>", homework.TargetID),
				card.TargetClasses.GetSaveXML());
			Assert.Equal("<data><row report_card_id=\"8501\" person_id=\"1001\" behaviour_type_id=\"1\" start_date=\"2026-11-30T00:00:00\" end_date=\"2026-12-11T00:00:00\" active=\"1\" template_id=\"1\" comments_included=\"1\" initials_included=\"1\" /></data>",
				card.GetSaveXML());

			card.UndoChanges();
			// Undo brings back the loaded targets with their original priorities 1 and 2 and
			// clears every change.
			Assert.Equal(new[] { 1, 2 }, card.Targets.Value.Cast<ReportCardTarget>().Select(target => target.Priority));
			Assert.False(card.Targets.Changed());
		}

		[Fact]
		public void ReportCardTemplatesKeepInUseOnesAndSaveTheChangedOnes()
		{
			Caches();
			ReportCardTemplates templates = TemplatesSet();
			// Template 1 owns target rows 11 and 12 in the target table passed to TemplatesSet.
			Assert.Equal(2, templates.Item(0).TargetsAttribute.Value.Count);
			Assert.Equal("Maths", templates.Item(1).SubjectsAttribute.Item(0).SubjectDescription);
			Assert.False(templates.Changed());

			// Template 1 has current_future_report_cards_present true, so Delete refuses it.
			// Template 2 has it false, so the second call succeeds.
			Assert.False(templates.Delete(templates.Item(0)));
			Assert.True(templates.Delete(templates.Item(1)));
			ReportCardTemplate weekly = new ReportCardTemplate();
			weekly.Code = "WRC";
			weekly.Description = "Weekly card";
			ReportCardTarget punctuality = ReportCardTarget.CreateNewTarget();
			punctuality.TargetType = (TargetType)BehaviourCache.TargetTypes.ItemByCode("PUN");
			weekly.TargetsAttribute.AddTarget(punctuality);
			templates.Add(weekly);
			// A template added to the list gets a negative temporary ID.
			Assert.True(weekly.ID < 0);
			Assert.True(templates.Valid());

			// The deleted template is written with status 2 and the new one with status 1.
			// Template 1 is unchanged and left out.
			Assert.Equal(string.Format("<data><row template_id=\"2\" description=\"Maths card\" targets_included=\"1\" comments_included=\"0\" initials_included=\"1\" saved_by_person_id=\"204\" active=\"1\" status=\"2\" code=\"MRC\" /><row template_id=\"{0}\" description=\"Weekly card\" targets_included=\"1\" comments_included=\"1\" initials_included=\"1\" saved_by_person_id=\"204\" active=\"1\" status=\"1\" code=\"WRC\" /></data>", weekly.ID),
				templates.GetSaveXML());
			// Template 2's target row is written with status 3, and the new template's target row
			// with status 1.
			Assert.Equal(string.Format("<data><row template_id=\"2\" target_type_id=\"2\" status=\"3\" /><row template_id=\"{0}\" target_type_id=\"1\" status=\"1\" /></data>", weekly.ID),
				templates.GetTemplateTargetsXML());

			templates.UndoChanges();
			// Undo drops the added template and restores the deleted one, leaving the two loaded
			// templates.
			Assert.Equal(2, templates.Value.Count);
			Assert.False(templates.Changed());
		}

		[Fact]
		public void TypeSetupAddsAndDeletesTypesAndClosesTheDisplayOrder()
		{
			Caches();
			// Each call to BehaviourTypeTable builds a fresh table, so rows and columns come from
			// two separate tables of the same shape.
			BehaviourTypes types = new BehaviourTypes(BehaviourTypeTable().Rows, BehaviourTypeTable().Columns);
			// Sorting by display order gives BUL (1), DIS (2) and LAT (3), so Value[0] below is
			// BUL.
			types.Sort();
			BehaviourType swearing = new BehaviourType();
			swearing.Code = "SWR";
			swearing.Description = "Swearing";
			// The last display order is 3, so the new type starts at 4.
			swearing.DisplayOrder = types.GetLastDisplayOrder() + 1;
			Assert.True(types.UniqueBehaviourTypeValue(swearing));
			types.Add(swearing);
			types.DeleteBehaviourType((BehaviourType)types.Value[0]);
			// The deleted BUL keeps its 1. The remaining types close up to 1, 2 and 3, so DIS goes
			// 2→1, LAT 3→2 and the new type 4→3.
			Assert.Equal(new[] { 1, 1, 2, 3 }, types.Value.Cast<BehaviourType>().Select(type => type.DisplayOrder));
			Assert.True(types.Changed());

			// The deleted row is written with status 2, the renumbered rows with status 0, and the
			// new row with status 1, no id and only the columns it has. Its points of 1 is not set
			// by the test.
			Assert.Equal("<data><row id=\"2\" code=\"BUL\" description=\"Bullying\" points=\"5\" active=\"1\" displayorder=\"1\" include_in_register=\"0\" status=\"2\" indicates_bullying=\"1\" /><row id=\"1\" code=\"DIS\" description=\"Disruption\" points=\"2\" active=\"1\" displayorder=\"1\" include_in_register=\"1\" status=\"0\" indicates_bullying=\"0\" /><row id=\"3\" code=\"LAT\" description=\"Lateness\" points=\"1\" active=\"0\" displayorder=\"2\" include_in_register=\"1\" status=\"0\" indicates_bullying=\"0\" /><row code=\"SWR\" description=\"Swearing\" points=\"1\" active=\"1\" displayorder=\"3\" status=\"1\" /></data>",
				types.GetSaveXMLContent());

			// The type comes from the cache, so changing it and undoing it both act on the shared
			// cached object.
			InterventionType mentoring = (InterventionType)BehaviourCache.InterventionTypes.ItemByCode("MEN");
			mentoring.Active = false;
			Assert.Equal("<data><row lookup_value_id=\"1\" code=\"MEN\" description=\"Mentoring\" active=\"0\" /></data>", mentoring.GetSaveXML());
			mentoring.UndoChanges();
			Assert.False(mentoring.Changed());
		}

		[Fact]
		public void ThePeriodPickerMergesTheCurrentPeriodAndSpansTheDay()
		{
			Caches();
			BehaviourBrowsePeriods browse = new BehaviourBrowsePeriods();
			// One browsed lesson, 7001, running to 9:50, with class 7A/Ma1 and group 130.
			browse.Populate(Table("event_instance_id event_description Class base_group_id event_instance_event_start event_instance_event_end session_or_lesson",
				7001, "P1", "7A/Ma1", 130, new DateTime(2026, 12, 1, 9, 0, 0), new DateTime(2026, 12, 1, 9, 50, 0), "Lesson"), InformationDomainEnum.SchoolBehaviour);
			BehaviourATWPeriods periods = new BehaviourATWPeriods();
			// Of the four period rows, the test expects three periods: the session, the browsed
			// lesson object itself in place of row 7001, and covering lesson 7003. Row 7002 has no
			// group and does not appear.
			periods.Populate(PeriodTable(), browse[0], InformationDomainEnum.SchoolBehaviour);
			Assert.Equal(3, periods.Count);
			Assert.Same(browse[0], periods[1]);
			// Merging moves the browsed lesson's end from 9:50 to 10:00, the end of period 7001.
			Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), browse[0].EndDateTime);
			// The day spans from the start of the first row (8:45) to the end of the last row
			// (15:00).
			Assert.Equal(new DateTime(2026, 12, 1, 8, 45, 0), periods.FirstPeriodStart);
			Assert.Equal(new DateTime(2026, 12, 1, 15, 0, 0), periods.LastPeriodEnd);
			// The event code sets the kind: AttSession reads as Session and TTPeriod as Lesson.
			Assert.Equal(new[] { BehaviourPeriodEventType.Session, BehaviourPeriodEventType.Lesson, BehaviourPeriodEventType.Lesson }, Enumerable.Range(0, 3).Select(i => periods[i].EventType).ToArray());
			// The last period's event_type_code is COV, which maps to the covering activity type.
			Assert.Equal(TimeLineEventTypeEnum.COVERING, periods[2].EventActivityType);
			Assert.Single(periods.ClassesForEvent(7003));

			ClassGroup classGroup = new ClassGroup(browse[0]);
			Assert.Equal("7A/Ma1", classGroup.Description);
			// The class group takes ID 130 and the description 7A/Ma1 from the browsed lesson.
			// Looking that ID up in the class list gives the longer description.
			Assert.Equal("7A Maths", new BehaviourClasses(Table("class_id code description", 130, "7A/Ma1", "7A Maths")).ItemByID(classGroup.ID).Description);
		}

		[Fact]
		public void ARoomKnowsItsStateAndWritesItselfAsXml()
		{
			Caches();
			GroupRoom room = new GroupRoom(Table("room_id room_code room_name base_group_id", 401, "R12", "Room 12", 130).Rows[0]);
			// A room read from a row starts Unchanged, and a change of name moves it to Updated.
			Assert.Equal(RoomState.Unchanged, room.State);
			room.Name = "Science lab";
			Assert.Equal(RoomState.Updated, room.State);
			GroupRoom copy = (GroupRoom)room.Clone();
			Assert.Equal(130, copy.BaseGroupID);
			// The clone keeps both the base group and the current state.
			Assert.Equal(RoomState.Updated, copy.State);
			Room added = new Room();
			added.State = RoomState.Updated;
			// A room that was never saved stays New even when Updated is assigned.
			Assert.Equal(RoomState.New, added.State);

			SYMETROXmlDocument document = new SYMETROXmlDocument();
			// Elements are written in the order status, id, code, name, base group, with U for the
			// updated state.
			Assert.Equal("<room><status>U</status><room_id>401</room_id><code>R12</code><name>Science lab</name><base_group_id>130</base_group_id></room>", room.ToXml(document).OuterXml);
			room.UndoChanges();
			Assert.Equal("Room 12", room.Name);
			Assert.False(room.Changed());
			room.Delete();
			// After Delete the status element holds D.
			Assert.Equal("D", room.ToXml(document)["status"].InnerText);
		}

		#endregion

		#region The rules

		[Fact]
		public void AnIncidentRefusesAMissingTypeFutureDatesAnIncompleteFollowUpAndDuplicates()
		{
			Caches();
			// Each case starts from a fresh valid incident, so only the errors of that case show.
			NegativeBehaviour incident = NewIncident();
			incident.BehaviourTypeAttribute.IsNull = true;
			Assert.Equal(new[] { "Behaviour type is required" }, Errors(incident));

			incident = NewIncident();
			incident.EventDate = Tomorrow;
			incident.OutcomeRecordDate = Tomorrow.AddDays(-2);
			// Both date rules fire together, in this order: the future event date, then a recorded
			// date two days before it.
			Assert.Equal(new[] { "Event date can not be a future date", "Recorded on cannot be earlier than the event date" }, Errors(incident));

			incident = NewIncident();
			incident.StudentLinks.GetStudent(1001, incident.ID).Followup = true;
			// Ticking follow-up on a link requires a follow-up date and a referred-to staff member
			// on the incident.
			Assert.Equal(new[] { "Follow Up Date is required.", "Please select Referred To staff." }, Errors(incident));
			incident.Followup_Date = Incident.AddDays(-1);
			incident.ReferredToAttribute.Assign(BehaviourCache.CurrentUserPersonSummary);
			// With both given, the date one day before the event still fails the rule that it must
			// not come first.
			Assert.Equal(new[] { "Follow Up Date should be on or after event date." }, Errors(incident));

			// A pupil linked twice, a link with no pupil and one with no staff; each link keeps its
			// own messages.
			incident = NewIncident();
			incident.StudentLinks.GetStudent(1001, incident.ID).EventPoints = 2;
			BehaviourStudentLink twice = new BehaviourStudentLink(false) { BehaviourId = incident.ID };
			twice.StudentSummary.ID = 1001;
			incident.StudentLinks.Add(twice);
			BehaviourStudentLink nobody = new BehaviourStudentLink(false) { EventPoints = 1 };
			incident.StudentLinks.Add(nobody);
			incident.StaffLinks.Add(new BehaviourStaffLink());
			incident.Comments = new string('x', 501);
			// At incident level only the comment length (501 > 500) and the duplicate pupil are
			// reported. The per-link messages stay on each link, as the following assertions show.
			Assert.Equal(new[] { "comments must be between 0 and 500 characters long", "The student has been already linked to the same Behaviour" }, Errors(incident));
			Assert.Equal("eventPoints is required", twice.ValidationErrors.Item(0).Message);
			Assert.Equal(" Please select an student", nobody.ValidationErrors.Item(0).Message);
			Assert.Equal(" Please select an staff", incident.StaffLinks[0].ValidationErrors.Item(0).Message);

			// With the first argument false and a date one day before the event, both the date
			// rule and the missing action rule fire.
			Assert.Equal(new[] { "Action Date can not be earlier than the Event Date", "Please select the Action Taken before selecting the Action Taken Date." },
				incident.OutcomeValidate(false, new DateAttribute { Value = Incident.AddDays(-1) }).Cast<ValidationError>().Select(error => error.Message));
		}

		[Fact]
		public void AnAchievementNamesItsOwnTypeAndAwardInItsMessages()
		{
			Caches();
			PositiveBehaviour achievement = new PositiveBehaviour(1001);
			achievement.EventDate = Incident;
			// An achievement's messages name the achievement type, not the behaviour type.
			Assert.Equal(new[] { "Achievement type is required" }, Errors(achievement));
			achievement.BehaviourType = (PosBehaviourType)StudentCache.GetPosBehaviourTypes().ItemByCode("EFF");
			achievement.EventPoints = 1000;
			// 1000 is just over the allowed maximum of 999.
			Assert.Equal(new[] { "eventPoints must be between 0 and 999" }, Errors(achievement));
			// With false, the date is accepted but the award is missing. With true and a date one
			// day early, only the date rule fires.
			Assert.Equal(new[] { "Please select the Award before selecting the Award Date." },
				achievement.OutcomeValidate(false, new DateAttribute { Value = Incident }).Cast<ValidationError>().Select(error => error.Message));
			Assert.Equal(new[] { "Award Date can not be earlier than the Event Date" },
				achievement.OutcomeValidate(true, new DateAttribute { Value = Incident.AddDays(-1) }).Cast<ValidationError>().Select(error => error.Message));
		}

		[Fact]
		public void ADetentionRefusesHalfGivenOrReversedTimesAndFutureDates()
		{
			Caches();
			Detention detention = new Detention();
			Assert.False(detention.Valid());
			// A new detention lacks its date, location ID and location name, reported in that
			// order.
			Assert.Equal(new[] { "detentionDate is required", "locationID is required", "locationName is required" }, detention.ValidationErrors.Cast<ValidationError>().Select(error => error.Message));

			detention.DetentionDate = Incident;
			detention.DetentionLocationID = 401;
			detention.DetentionLocationName = "Room 12";
			detention.StartTime = new DateTime(2026, 12, 1, 15, 30, 0);
			// A start time without an end time asks for the end time.
			Assert.Equal(new[] { "Please enter the end time for the detention" }, Errors(detention));
			detention.StartTimeAttribute.IsNull = true;
			detention.EndTime = new DateTime(2026, 12, 1, 15, 30, 0);
			// An end time without a start time asks for the start time.
			Assert.Equal(new[] { "Please enter the start time for the detention" }, Errors(detention));
			detention.StartTime = detention.EndTime;
			detention.DetentionRecordedDate = Tomorrow;
			// Equal start and end times fail because the end must be strictly later. The future
			// recorded date adds a second error.
			Assert.Equal(new[] { "End Time should be greater than Start Time", "Recorded on cannot be later than the System date" }, Errors(detention));

			DetentionLinkedStudent pupil = DetentionLinkedStudents.NewLinkedStudent();
			pupil.IncidentDate = Tomorrow;
			Assert.False(pupil.Valid());
			// A new linked pupil lacks a reason, and its future incident date adds a second error.
			Assert.Equal(new[] { "reasonForDetention is required", "Incident date cannot be a future date." }, pupil.ValidationErrors.Cast<ValidationError>().Select(error => error.Message));
			// Attendance is judged by code: ATT counts as attended and NAT as not attended.
			Assert.True(DetentionAttendance.HasAttended("ATT") && DetentionAttendance.HasNotAttended("NAT") && !DetentionAttendance.HasAttended("NAT"));
		}

		[Fact]
		public void ADetentionTypeAsksForTheOtherTimeWhenOnlyOneIsGiven()
		{
			Caches();
			DetentionType type = new DetentionType(DetentionTypeTable().Rows[0]);
			// The type is invalid when only its start time is given.
			type.EndTimeAttribute.IsNull = true;
			Assert.False(type.Valid());
			Assert.Equal("Please enter End Time for the detention", type.ValidationErrors.Item(0).Message);

			type.UndoChanges();
			type.StartTimeAttribute.IsNull = true;
			// With both times null the type is valid. The test expects it to fail again after
			// assignEndTimeDelegate(true), now asking for the start time.
			Assert.True(type.Valid());
			type.assignEndTimeDelegate(true);
			Assert.False(type.Valid());
			Assert.Equal("Please enter data in Start time", type.ValidationErrors.Item(0).Message);
		}

		[Fact]
		public void AnInterventionNeedsATypeADateInTheYearAndNoFutureRecordedDate()
		{
			Caches();
			BehaviourIntervention intervention = new BehaviourIntervention(1001);
			Assert.False(intervention.Valid());
			// A new intervention lacks its date and type, named by field in the messages.
			Assert.Equal(new[] { "m_Date is required", "m_InterventionType is required" }, intervention.ValidationErrors.Cast<ValidationError>().Select(error => error.Message));

			intervention.InterventionTypeAttribute.Value = BehaviourCache.InterventionTypes.ItemByCode("MEN");
			// This date is after the academic year's end that Caches loads, so the range rule
			// fires.
			intervention.InterventionDate = new DateTime(2027, 9, 1);
			intervention.RecordedDate = Tomorrow;
			Assert.False(intervention.Valid());
			// Only the start is checked because the message goes on to state the range.
			Assert.StartsWith("m_Date must be between ", intervention.ValidationErrors.Item(0).Message);
			Assert.Equal("Recorded on cannot be later than the System date", intervention.ValidationErrors.Item(1).Message);
			intervention.RecordedOnAttribute.IsNull = true;
			Assert.False(intervention.Valid());
			// Clearing the recorded date swaps the future-date message for the required one at the
			// same position.
			Assert.Equal("Recorded on is required", intervention.ValidationErrors.Item(1).Message);

			// The list checks only the interventions dated inside the academic year.
			BehaviourInterventions interventions = new BehaviourInterventions(InformationDomainEnum.BehaviourEntity);
			interventions.Add(intervention);
			// The list passes while the intervention lies outside the academic year. Moved inside
			// it, the list fails on the intervention's own errors, here the missing recorded date.
			Assert.True(interventions.Valid());
			intervention.InterventionDate = new DateTime(2026, 12, 10);
			Assert.False(interventions.Valid());
		}

		[Fact]
		public void AReviewNeedsAnOrganiserAndAShortEnoughVenue()
		{
			Caches();
			BehaviourReview review = new BehaviourReview(6101, 1001);
			// An empty PersonSummary counts as no organiser.
			review.Organiser = new PersonSummary();
			// 201 characters is one over the venue limit of 200.
			review.Venue = new string('v', 201);
			Assert.False(review.Valid());
			Assert.Equal(new[] { "m_Venue must be between 0 and 200 characters long", "Organiser is required." }, review.ValidationErrors.Cast<ValidationError>().Select(error => error.Message));
		}

		[Fact]
		public void AReportCardNeedsAPupilDatesInTheYearAndDistinctTargets()
		{
			Caches();
			ReportCard card = new ReportCard(ReportCardSet());
			card.StartDate = new DateTime(2026, 12, 10);
			card.EndDate = new DateTime(2026, 12, 9);
			Assert.False(card.Valid());
			// Only the date order fails, since the card's other data is still valid.
			Assert.Equal(new[] { "End Date should be greater than the start date" }, card.Errors.Cast<ValidationError>().Select(error => error.Message));
			card.DateofAdmission = new DateTime(2026, 12, 11);
			card.EndDate = new DateTime(2027, 9, 1);
			Assert.False(card.Valid());
			// An admission date after the start and an end past the academic year give two errors.
			Assert.Equal(new[] { "Start Date cannot be before the admission date", "End Date should be in the current academic year" }, card.Errors.Cast<ValidationError>().Select(error => error.Message));

			// The targets and the pupil are checked with the card's own rules.
			ReportCardTarget again = ReportCardTarget.CreateNewTarget();
			again.TargetType = (TargetType)BehaviourCache.TargetTypes.ItemByCode("PUN");
			card.Targets.AddTarget(again);
			card.AssignStudent(new StudentSummary());
			Assert.False(card.Valid());
			// The earlier date errors remain. An empty StudentSummary adds the student error, and
			// a second PUN target adds the duplicate error naming the type's description.
			Assert.Equal(new[] { "Start Date cannot be before the admission date", "End Date should be in the current academic year", "Please select a Student", "The same target Punctuality has been assigned to the report card more than once" },
				card.Errors.Cast<ValidationError>().Select(error => error.Message));
		}

		[Fact]
		public void TemplatesNeedUniqueCodesAndDescriptionsAndAnInUseOneIsNotDeleted()
		{
			Caches();
			ReportCardTemplates templates = TemplatesSet();
			ReportCardTemplate copy = new ReportCardTemplate();
			copy.Code = "NEW";
			// The trailing space is ignored: the message reports the description trimmed and as a
			// duplicate of template 2.
			copy.Description = "Maths card ";
			templates.Add(copy);
			Assert.False(templates.Valid());
			Assert.Equal("Description and Code should be unique. Description 'Maths card' is duplicated", templates.Errors.Item(0).Message);
			copy.Description = "Daily card copy";
			copy.Code = "DRC";
			Assert.False(templates.Valid());
			Assert.Equal("Description and Code should be unique. Code 'DRC' is duplicated", templates.Errors.Item(0).Message);
			// The list accepts the lower-case code, but UniqueReportCardTemplateValue still
			// reports a clash with DRC.
			copy.Code = "drc";
			Assert.True(templates.Valid());
			Assert.False(templates.UniqueReportCardTemplateValue(copy));
			copy.Code = "LONG";
			// The test expects the template's own rules to refuse the code LONG.
			Assert.False(copy.Valid());

			templates.Item(0).Status = EntityStatusEnum.Deleted;
			Assert.False(templates.CanTemplatesBeDeleted());
			// Marking a template in use as deleted makes CanTemplatesBeDeleted fail, with a
			// message naming that template.
			Assert.Equal("Daily card template can't be deleted as it is in use.", templates.Errors.Item(0).Message);
		}

		[Fact]
		public void ATypeNeedsAShortCodeADescriptionPointsBelowAHundredAndAUniqueName()
		{
			Caches();
			BehaviourType type = new BehaviourType();
			type.Code = "SWEARING AT";
			type.Points = 100;
			Assert.False(type.Valid());
			// The missing description, the 11-character code and 100 points (over the 99 limit)
			// are all reported, in that order.
			Assert.Equal(new[] { "description is required", "code must be between 1 and 10 characters long", "points must be between 0 and 99" }, type.ValidationErrors.Cast<ValidationError>().Select(error => error.Message));

			BehaviourTypes types = new BehaviourTypes(BehaviourTypeTable().Rows, BehaviourTypeTable().Columns);
			type.Code = "bul";
			type.Description = "Name calling";
			// "bul" clashes with the existing BUL regardless of case. Once BUL (Value[1] in the
			// unsorted list) is deleted, the same values pass.
			Assert.False(types.UniqueBehaviourTypeValue(type));
			types.DeleteBehaviourType((BehaviourType)types.Value[1]);
			Assert.True(types.UniqueBehaviourTypeValue(type));
			// A blank intervention type fails its own validation.
			Assert.False(new InterventionType().Valid());
		}

		[Fact]
		public void APeriodOfAnUnknownKindIsRefusedAndARoomChecksItsLengths()
		{
			Caches();
			BehaviourATWPeriods periods = new BehaviourATWPeriods();
			periods.Populate(Table("event_instance_id event_code", 1, "Assembly"), InformationDomainEnum.SchoolBehaviour);
			// Assembly is not a known event code, so reading EventType throws instead of returning
			// a value.
			Assert.Equal("Unrecognized event type.", Assert.Throws<InvalidOperationException>(() => periods[0].EventType).Message);

			Room room = new Room();
			room.Code = "SCIENCELAB1";
			room.Name = "";
			// An 11-character code exceeds 10, and an empty name is below the minimum of 1.
			Assert.Equal(new[] { "code must be between 1 and 10 characters long", "name must be between 1 and 32 characters long" }, room.Validate().Cast<ValidationError>().Select(error => error.Message));
		}

		#endregion

		#region Data

		/// <summary>
		/// Fills what 004 reads of the framework (the user, the school, the pupil lookups, the
		/// review statuses) and the behaviour lookups, as a host hands them in.
		/// </summary>
		private static void Caches()
		{
			// Tables are read by position: user, school, settings, processes and permissions. The
			// last three are empty.
			Cache.Populate(DataSet(
				Table("user_id person_id login signature", 4, 204, "behaviour", 9004),
				Table("school_name region", "Northshire Academy", "England"),
				Table("setting_name setting_value"),
				Table("process_name available visible"),
				Table("information_domain view_permitted")).Tables);
			// Order matters here too. The first table carries an extra is_bullying_type column,
			// and the academic-year row comes near the end.
			StudentCache.Populate(DataSet(
				Table(Lookup + " is_bullying_type", 1, "DIS", "Disruption", true, false, 2, "BUL", "Bullying", true, true, 3, "LAT", "Lateness", true, false),
				Table(Lookup, 1, "EFF", "Good effort", true, 2, "HLP", "Helping others", true),
				Table(Lookup, 1, "AM", "Morning", true),
				Table(Lookup, 1, "OPEN", "Open", true),
				Table(Lookup, 1, "CLS", "Classroom", true),
				Table(Lookup, 1, "MA", "Maths", true),
				Table(Lookup, 1, "DET", "Detention", true),
				Table(Lookup, 1, "CRT", "Certificate", true),
				Table("event_instance_id start_date end_date", 10, new DateTime(2026, 9, 1), new DateTime(2027, 8, 31)),
				Table("key text")).Tables);
			// The SEN cache takes a single table, whose PLND row gives new reviews their status.
			SENCache.Populate(Table(Lookup, 1, "PLND", "Planned", true));
			// Each table goes to a fixed position. DetentionTypeTable is called twice so that each
			// position gets its own table object.
			BehaviourCache.Populate(DataSet(
				DetentionTypeTable(),
				Table(Lookup, 1, "LIN", "Lines", true),
				Table(Lookup, 1, "WIT", "Witness", true),
				Table(Lookup, 1, "PHN", "Phone call", true),
				Table(Lookup, 1, "WK", "Weekly", true),
				Table(Lookup, 1, "LES", "Lesson", true),
				Table(Lookup, 1, "NOR", "Not recorded", true, 2, "ATT", "Attended", true, 3, "NAT", "Did not attend", true),
				Table(Lookup, 1, "PUN", "Punctuality", true, 2, "HWK", "Homework", true, 3, "LIS", "Listens", true),
				Table(Lookup, 1, "INS", "Instigator", true),
				BehaviourTypeTable(),
				Table("lookup_value_id code description points active display_order include_in_register", 1, "EFF", "Good effort", 1, true, 1, false),
				Table(Lookup, 1, "PHY", "Physical", true, 2, "VRB", "Verbal", true),
				Table(Person, 204, "Hughes", "Helen", "Mrs"),
				Table("intervention_type_id code description active", 1, "MEN", "Mentoring", true, 2, "CNS", "Counselling", true),
				Table(Lookup, 1, "LS", "In a lesson", true),
				Table("BaseGroupID Code Description ShortName", 301, "TCH", "Teachers", "Teachers"),
				Table("BaseGroupID Code Description ShortName", 301, "TCH", "Teachers", "Teachers"),
				DetentionTypeTable()));
		}

		/// <summary>
		/// Times are carried on a fixed base day, so only their time of day counts. The
		/// day_of_week_id of 6 reads as Friday.
		/// </summary>
		private static DataTable DetentionTypeTable()
		{
			return Table("ID Code Description location_id frequency_id start_time end_time day_of_week_id Active restrict_user_groups",
				2, "AFT", "After school", 401, 1, new DateTime(1900, 1, 1, 15, 30, 0), new DateTime(1900, 1, 1, 16, 30, 0), 6, true, true);
		}

		/// <summary>
		/// Row order differs from display order: BUL is first by display order but second by row.
		/// </summary>
		private static DataTable BehaviourTypeTable()
		{
			return Table("lookup_value_id code description points active display_order include_in_register indicates_bullying",
				1, "DIS", "Disruption", 2, true, 2, true, false,
				2, "BUL", "Bullying", 5, true, 1, false, true,
				3, "LAT", "Lateness", 1, false, 3, true, false);
		}

		/// <summary>
		/// Incident rows: id, pupil, date, type, points; the lesson, class and recorder are those of
		/// the first incident, and nobody is referred to (ID is the referred-to person).
		/// </summary>
		private static DataTable IncidentTable(params object[] incidents)
		{
			// Each incident gives five values and gets twelve more, making the seventeen columns.
			// The first incident carries the lesson 7001, class 130, comment and mode, and later
			// incidents only carry staff 204, with nulls elsewhere.
			return Table("id student_id event_date type_id event_points event_time_id status_id location_subject_id bullying_mode_id comments event_instance_id base_group_id staff_id " + Person,
				Enumerable.Range(0, incidents.Length / 5).SelectMany(i => incidents.Skip(i * 5).Take(5).Concat(i == 0
					? new object[] { 1, 1, 1, 1, "Threw a pencil case.", 7001, 130, 204, null, null, null, null }
					: new object[] { 1, 1, 1, null, null, null, null, 204, null, null, null, null })).ToArray());
		}

		private static DataTable AchievementTable(params object[] achievements)
		{
			return Table("id student_id event_date type_id event_points", achievements);
		}

		private static DataTable StaffLinkTable(int behaviourId)
		{
			// One staff link, 6001, with role 1 and person 205, attached to the given behaviour
			// ID.
			return Table("link_id id role_id " + Person, 6001, behaviourId, 1, 205, "Jones", "Tom", "Mr");
		}

		private static DataTable ReviewTable()
		{
			return Table("review_id behaviour_id student_link_id student_id review_status_id review_date venue " + Person,
				7501, 5001, 6101, 1001, 1, new DateTime(2026, 12, 3), "Head of year office", 204, "Hughes", "Helen", "Mrs");
		}

		private static DataTable BullyingModeTable()
		{
			// Two bullying modes, ids 1 and 2, both on incident 5001.
			return Table("behaviour_id id", 5001, 1, 5001, 2);
		}

		/// <summary>
		/// An incident as NegativeBehaviour(DataSet) reads it: Amy threw Ben's pencil case.
		/// </summary>
		private static DataSet IncidentSet()
		{
			// The first table is an empty placeholder that only holds its position. The remaining
			// tables follow in the order the NegativeBehaviour constructor reads them.
			return DataSet(
				Table("x"),
				IncidentTable(5001, 1001, Incident, 2, 3),
				StaffLinkTable(5001),
				Table("link_id behaviourid points " + Person, 6101, 5001, 3, 1001, "Adams", "Amy", null, 6102, 5001, 0, 1002, "Brown", "Ben", null),
				Table("entity_id id points", 5001, 2, 3),
				Table("followup_log_id behaviour_id"),
				ReviewTable(),
				Table("document_id"),
				BullyingModeTable());
		}

		/// <summary>
		/// Amy's behaviour as StudentBehaviour(DataSet) reads it: the bullying incident and a
		/// lateness, an achievement, a detention, a report card and the id the save gave the
		/// incident.
		/// </summary>
		private static DataSet PupilSet()
		{
			// Several of the tables are empty and only hold their positions. The last table maps
			// temporary ID -7 to the saved incident 5001.
			return DataSet(
				Table(Person + " isCurrent", 1001, "Adams", "Amy", null, "T"),
				AchievementTable(5102, 1001, new DateTime(2026, 11, 27), 1, 1),
				IncidentTable(5001, 1001, Incident, 2, 3, 5002, 1001, new DateTime(2026, 11, 25), 3, 1),
				Table("link_id id"),
				StaffLinkTable(5001),
				Table("link_id behaviourid points " + Person, 6302, 5102, 1, 1001, "Adams", "Amy", null),
				Table("link_id behaviourid points " + Person, 6101, 5001, 3, 1001, "Adams", "Amy", null, 6103, 5002, 1, 1001, "Adams", "Amy", null),
				Table("detention_student_link_id detention_id student_id behaviour_type_id", 9001, 8001, 1001, 2),
				Table("report_card_id behaviour_type_id start_date end_date", 8501, 1, new DateTime(2026, 11, 30), new DateTime(2026, 12, 11)),
				Table("entity_id id points", 5102, 1, 1),
				Table("entity_id id points", 5001, 2, 3, 5002, 3, 1),
				Table("followup_log_id behaviour_id"),
				ReviewTable(),
				InterventionTable(),
				Table("award_date award_type points_threshold description"),
				BullyingModeTable(),
				Table("type temp_id real_id", "B", -7, 5001));
		}

		/// <summary>
		/// Amy's interventions: id, date (also the day recorded) and type, recorded by Mrs Hughes.
		/// </summary>
		private static DataTable InterventionTable(params object[] interventions)
		{
			// Each group of three becomes one six-value row. For example, 7601, a date and type 1
			// becomes 7601, 1001, the date, 1, the date again and 204.
			return Table("intervention_id student_id intervention_date intervention_type_id recorded_on staff_id",
				Enumerable.Range(0, interventions.Length / 3).SelectMany(i => new[] { interventions[i * 3], 1001, interventions[i * 3 + 1], interventions[i * 3 + 2], interventions[i * 3 + 1], 204 }).ToArray());
		}

		/// <summary>
		/// A detention session as Detention.Populate reads it: Amy in the after-school detention.
		/// </summary>
		private static DataSet DetentionSet()
		{
			// Five tables in order: the detention, its pupils, activities, documents, staff and
			// the type's user groups.
			return DataSet(
				Table("detention_id detention_type_id detention_date start_time end_time location_id location_name",
					8001, 2, new DateTime(2026, 12, 4), new DateTime(2026, 12, 4, 15, 30, 0), new DateTime(2026, 12, 4, 16, 30, 0), 401, "Room 12"),
				Table("detention_student_link_id detention_id student_id behaviour_type_id behaviour_id attended_type_id eventdate Surname Forename",
					9001, 8001, 1001, 2, 5001, 1, Incident, "Adams", "Amy"),
				Table("activity_link_id detention_id detention_activity_id", 9101, 8001, 1),
				Table("document_id"),
				StaffLinkTable(8001),
				Table("BaseGroupID Code Description ShortName", 301, "TCH", "Teachers", "Teachers"));
		}

		/// <summary>
		/// Amy's daily report card: a lesson on Monday and one on Tuesday, punctuality and listening
		/// as targets.
		/// </summary>
		private static DataSet ReportCardSet()
		{
			// Targets 8601 and 8602 are each linked to both lessons, giving four rows in the
			// fourth table.
			return DataSet(
				Table("event_instance_id description event_start event_end", 7011, "P1", new DateTime(2026, 11, 30, 9, 0, 0), new DateTime(2026, 11, 30, 10, 0, 0),
					7012, "P1", new DateTime(2026, 12, 1, 9, 0, 0), new DateTime(2026, 12, 1, 10, 0, 0)),
				Table("report_card_id behaviour_type_id start_date end_date active date_of_admission template_id " + Person,
					8501, 1, new DateTime(2026, 11, 30), new DateTime(2026, 12, 11), true, new DateTime(2026, 9, 1), 1, 1001, "Adams", "Amy", null),
				Table("target_id report_card_id target_type_id priority", 8601, 8501, 1, 1, 8602, 8501, 3, 2),
				Table("target_id event_instance_id target_achieved", 8601, 7011, true, 8602, 7011, false, 8601, 7012, true, 8602, 7012, true),
				Table("report_card_id event_instance_id description event_start", 8501, 7011, "P1", new DateTime(2026, 11, 30, 9, 0, 0),
					8501, 7012, "P1", new DateTime(2026, 12, 1, 9, 0, 0)),
				Table("ID Type report_card_id behaviour_student_link_id subject recorded_by", 5001, "Bullying", 8501, 6101, "Maths", "Helen Hughes"));
		}

		private static ReportCardTemplates TemplatesSet()
		{
			// Template 1 has report cards present, so it counts as in use. Template 2 does not,
			// and it owns target 21 and the Maths subject.
			return new ReportCardTemplates(
				Table("template_id description code comments_included targets_included initials_included active current_future_report_cards_present",
					1, "Daily card", "DRC", true, true, true, true, true,
					2, "Maths card", "MRC", false, true, true, true, false).Rows,
				Table("template_id target_id target_type_id priority", 1, 11, 1, 1, 1, 12, 3, 2, 2, 21, 2, 1),
				Table("template_id subject_id subject_description", 2, 1, "Maths"));
		}

		private static DataTable PeriodTable()
		{
			// Four rows: a session, two timetabled periods (the second with no group) and a
			// covering period, told apart by event_code and event_type_code.
			return Table("event_instance_id event_desc base_group_id base_group_desc event_start event_end event_code event_type_code",
				6901, "AM", 110, "7A", new DateTime(2026, 12, 1, 8, 45, 0), new DateTime(2026, 12, 1, 9, 0, 0), "AttSession", "SCH",
				7001, "P1", 130, "7A/Ma1", new DateTime(2026, 12, 1, 9, 0, 0), new DateTime(2026, 12, 1, 10, 0, 0), "TTPeriod", "SCH",
				7002, "P2", null, null, new DateTime(2026, 12, 1, 10, 0, 0), new DateTime(2026, 12, 1, 11, 0, 0), "TTPeriod", "SCH",
				7003, "P5", 131, "7A/En1", new DateTime(2026, 12, 1, 14, 0, 0), new DateTime(2026, 12, 1, 15, 0, 0), "TTPeriod", "COV");
		}

		/// <summary>
		/// A valid new incident: Amy's disruption today-or-earlier, open, with no pupils linked.
		/// </summary>
		private static NegativeBehaviour NewIncident()
		{
			// The incident is built with pupil 1001, type DIS, the shared event date and the OPEN
			// status.
			NegativeBehaviour incident = new NegativeBehaviour(1001);
			incident.BehaviourType = (NegBehaviourType)StudentCache.GetNegBehaviourTypes().ItemByCode("DIS");
			incident.EventDate = Incident;
			incident.Status = (EventStatus)StudentCache.GetEventStatuss().ItemByCode("OPEN");
			new NegativeBehaviours().Add(incident);
			return incident;
		}

		private static string[] Errors(Behaviour behaviour)
		{
			// The result of Valid is not used; the messages are read from ValidationErrors
			// afterwards.
			behaviour.Valid();
			return behaviour.ValidationErrors.Cast<ValidationError>().Select(error => error.Message).ToArray();
		}

		private static string[] Errors(Detention detention)
		{
			detention.Valid();
			return detention.ValidationErrors.Cast<ValidationError>().Select(error => error.Message).ToArray();
		}

		private static DataSet DataSet(params DataTable[] tables)
		{
			// A DataTable can belong to only one DataSet, which is why every helper builds new
			// tables on each call rather than sharing one instance.
			DataSet dataSet = new DataSet();
			foreach (DataTable table in tables)
			{
				// Tables are named t0, t1 and so on in the order added, so names never repeat
				// within a set.
				table.TableName = "t" + dataSet.Tables.Count;
				dataSet.Tables.Add(table);
			}
			return dataSet;
		}

		/// <summary>
		/// A table with the columns named and the values given row after row; a column takes the
		/// type of its first value that is not null (string when there is none), and null is DBNull.
		/// </summary>
		private static DataTable Table(string columns, params object[] values)
		{
			// Columns must be separated by single spaces. "x" or "document_id" gives a one-column
			// table.
			string[] names = columns.Split(' ');
			DataTable table = new DataTable();
			for (int i = 0; i < names.Length; i++)
			{
				// Values at positions i, i + n, i + 2n and so on belong to column i. The first
				// non-null one fixes its type, so 1 gives Int32, true gives Boolean and a date
				// gives DateTime, and a column of nulls becomes string.
				object first = values.Where((value, index) => index % names.Length == i && value != null).FirstOrDefault();
				table.Columns.Add(names[i], first == null ? typeof(string) : first.GetType());
			}
			// Values are taken n at a time as rows, with null turned into DBNull. With no values
			// the table has columns but no rows.
			for (int i = 0; i < values.Length; i += names.Length)
				table.Rows.Add(values.Skip(i).Take(names.Length).Select(value => value ?? DBNull.Value).ToArray());
			return table;
		}

		#endregion
	}
}
