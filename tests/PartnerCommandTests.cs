using System;
using System.IO;
using ThirdPartyCommands;
using ThirdPartyCommands.Infrastructure;
using Xunit;

namespace Tests
{
	public class PartnerCommandTests
	{
		[Fact]
		public void EncryptPasswordUppercasesPadsRotatesAndXors()
		{
			Assert.Equal("oW31A3OL10EYZ3Z2EDLc3CMy", Encrypt64.EncryptPassword("Partner123"));
			Assert.Equal("KQ19ASvrf27DSHnMDUB7Kc8t", Encrypt64.EncryptPassword("abcdefghijklmnopqrstuvwxyz"));
		}

		[Fact]
		public void LoginCannotExecuteWithoutAUserAndPassword()
		{
			Assert.False(new PartnerLogin(new SymetroConnectionBuilder("127.0.0.1", "SYMETRO", false, "", "", 0)).CanExecute());
			Assert.True(new PartnerLogin(new SymetroConnectionBuilder("127.0.0.1", "SYMETRO", false, "u", "p", 0)).CanExecute());
		}
	
		[Fact]
		public void AssessmentResultsAreSavedOnlyWhenTheyMatchTheEmbeddedSchema()
		{
			using (var standIn = new StandIn("extract"))
			{
				var command = new AssessmentResultsSaveCommand(standIn.ServerName, "SYMETRO", false, "symetro_partner", "partner123");
				Assert.Null(command.ExecuteCommand("<assignments><assignment person_id=\"x\" aspect_id=\"1\" result=\"5\" /></assignments>"));
				Assert.Null(command.ExecuteCommand("<assignments>"));
				Assert.False(File.Exists(Path.Combine(standIn.DataFolder, "journal.txt")));

				string results = "<assignments><assignment person_id=\"101\" aspect_id=\"1\" result=\"5\" /></assignments>";
				Assert.Equal("1", command.ExecuteCommand(results).DocumentElement.GetAttribute("saved"));
				Assert.Contains("symetro.tpa_pix_create_update_results @xmlAssignments='" + results + "'", standIn.Journal);
			}
		}
	}
}
