using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ThirdPartyCommands;
using Xunit;

namespace Tests
{
	public class ExtractTests
	{
		[Fact]
		public void TheExtractorWritesOneFilePerReadCommandFromTheDatabase()
		{
			using (var standIn = new StandIn("extract"))
			{
				string root = Path.Combine(standIn.DataFolder, "run");
				Directory.CreateDirectory(root);
				File.WriteAllText(Path.Combine(root, "SYMETRO.ini"), "[Setup]\nSYMETRODirectory=.\n[Database]\nServer=" + standIn.ServerName
					+ "\nDatabase=SYMETRO\n[Extract]\nUserName=symetro_partner\nPassword=partner123\nOutputFolder=extract\n");
				var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extractor.exe") + "\"")
				{
					WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true
				};
				// Both variables are set only for the child process. MONO_IOMAP=all asks Mono to
				// map Windows-style paths and letter case when the extractor touches files.
				start.EnvironmentVariables["SystemRoot"] = root;
				start.EnvironmentVariables["MONO_IOMAP"] = "all";
				string output;
				using (Process extractor = Process.Start(start))
				{
					// Standard output is read to its end before WaitForExit, so a full pipe cannot
					// stall the child while the test waits on it.
					output = extractor.StandardOutput.ReadToEnd();
					extractor.WaitForExit();
				}

				var series = new XmlDocument();
				series.Load(Path.Combine(root, "extract", "Exam_series.xml"));
				Assert.Equal("November 2026", series.SelectSingleNode("/series/exam_series/@description").Value);
				Assert.True(File.Exists(Path.Combine(root, "extract", "ExamsBrowseAllLevelsCommand.xml")));
				// A missing procedure gives no file for Exam_room and a line in the output, while
				// the other files checked above are still written.
				Assert.False(File.Exists(Path.Combine(root, "extract", "Exam_room.xml")));
				Assert.Contains("Exam_room failed: Could not find stored procedure 'symetro.GetXML_pix_exam_room'.", output);
				// The effective date is today at midnight, written with milliseconds.
				Assert.Contains("symetro.GetXML_pix_exam_series @effective_date='" + DateTime.Today.ToString("yyyy-MM-dd") + "T00:00:00.000' @user_id=501", standIn.Journal);
			}
		}

		[Fact]
		public void AWrongPartnerPasswordIsRefused()
		{
			using (var standIn = new StandIn("extract"))
			{
				var command = new Exam_series(standIn.ServerName, "SYMETRO", false, "symetro_partner", "wrong");
				Assert.Throws<ApplicationException>(() => command.ExecuteCommand(DateTime.Today));
			}
		}
	}
}
