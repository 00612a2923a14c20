/*
 * Tests the SYMETRO entity classes against in-memory DataTable rows: DetentionType's change
 * tracking and undo, its validation rules and its save XML, and a BullyingModes collection looked
 * up by ID and by code.
 */
using System;
using System.Data;
using SYMETRO.Entities;
using Xunit;

namespace Tests
{
	public class EntityTests
	{
		/// <summary>
		/// Builds one detention type row where ID and recurrence are int, the time columns
		/// DateTime, Active bool and the rest string. Recurrence is DBNull so the tests can check a
		/// null attribute.
		/// </summary>
		private static DataRow detentionTypeRow()
		{
			var table = new DataTable();
			foreach (string column in new[] { "ID", "Code", "Description", "start_time", "end_time", "Active", "recurrence" })
				table.Columns.Add(column, column.EndsWith("time") ? typeof(DateTime) : column == "Active" ? typeof(bool) : column == "ID" || column == "recurrence" ? typeof(int) : typeof(string));
			return table.Rows.Add(4, "AFT", "After school", new DateTime(2026, 12, 14, 15, 30, 0), new DateTime(2026, 12, 14, 16, 30, 0), true, DBNull.Value);
		}

		[Fact]
		public void AChangedAttributeIsFlaggedAndUndoneToItsLoadedValue()
		{
			var detentionType = new DetentionType(detentionTypeRow());
			Assert.False(detentionType.Changed());

			detentionType.Description = "Friday detention";
			Assert.True(detentionType.Changed());
			Assert.Equal("After school", detentionType.DescriptionAttribute.PreviousValue);

			detentionType.UndoChanges();
			Assert.False(detentionType.Changed());
			Assert.Equal("After school", detentionType.Description);
			// The DBNull recurrence still reads as null after the undo.
			Assert.True(detentionType.RecurrenceAttribute.IsNull);
		}

		[Fact]
		public void ValidationChecksRequiredValuesLimitsAndTheEndTimeRule()
		{
			var detentionType = new DetentionType(detentionTypeRow());
			Assert.True(detentionType.Valid());

			detentionType.EndTime = detentionType.StartTime;
			Assert.False(detentionType.Valid());
			Assert.Equal("End Time should be greater than Start Time", ((ValidationError)Assert.Single(detentionType.ValidationErrors)).Message);

			detentionType.UndoChanges();
			// An eleven-character code is expected to fail validation.
			detentionType.Code = "ABCDEFGHIJK";
			Assert.False(detentionType.Valid());

			var newType = new DetentionType();
			Assert.False(newType.Valid());
			// A new, empty DetentionType is expected to report exactly two errors.
			Assert.Equal(2, newType.ValidationErrors.Count);
		}

		[Fact]
		public void ALookupCollectionIsBuiltFromRows()
		{
			var table = new DataTable();
			table.Columns.Add("id", typeof(int));
			table.Columns.Add("code", typeof(string));
			table.Columns.Add("description", typeof(string));
			table.Columns.Add("active", typeof(bool));
			table.Rows.Add(1, "PHY", "Physical", true);
			table.Rows.Add(2, "VRB", "Verbal", false);

			var modes = new BullyingModes(table);
			Assert.Equal(2, modes.Count);
			Assert.Equal("Verbal", modes.ItemByID(2).Description);
			Assert.Equal(1, modes.ItemByCode("PHY").ID);
			// An ID that is not in the table gives null.
			Assert.Null(modes.ItemByID(3));
		}

		[Fact]
		public void AnEntityBuildsItsSaveXmlWithTheColumnNames()
		{
			var detentionType = new DetentionType(detentionTypeRow());
			detentionType.Description = "Friday <late>";
			// The expected XML shows that the saved attribute names differ from the row's columns
			// (ID becomes lookup_value_id), text is escaped, times are ISO 8601 and booleans are 1
			// or 0. Two flags absent from the row appear as 0.
			Assert.Equal("<data><row lookup_value_id=\"4\" code=\"AFT\" description=\"Friday &lt;late&gt;\" start_time=\"2026-12-14T15:30:00\" end_time=\"2026-12-14T16:30:00\" active=\"1\" include_holidays=\"0\" restrict_user_groups=\"0\" /></data>",
				detentionType.GetSaveXML());
		}
	}
}
