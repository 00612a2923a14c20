/*
 * Checks the extractor's ini reading against the sample SYMETRO.ini copied beside the test
 * binaries: the install folder, case-insensitive section and key lookup, and the caller's default
 * for an absent key, section or file.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
	public class ExtractorTests
	{
		[Fact]
		public void ReadSYMETROIniReturnsTheInstallFolderOfTheSampleIni()
		{
			string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYMETRO.ini");
			Assert.Equal(".", SYMETROExtractorLibAdvance.Controller.Instance.ReadSYMETROIni(ini));
		}

		[Fact]
		public void IniReadFallsBackToTheDefaultForAMissingKeyOrSection()
		{
			string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYMETRO.ini");
			var file = new SYMETRO.Utilities.INIFile(ini);
			// A lower-case section and an upper-case key still find the Database server, so
			// lookups ignore case.
			Assert.Equal("127.0.0.1,14330", file.Read("database", "SERVER", "none"));
			Assert.Equal("none", file.Read("Setup", "Server", "none"));
			Assert.Equal("none", new SYMETRO.Utilities.INIFile(ini + ".missing").Read("Setup", "SYMETRODirectory", "none"));
		}
	}
}
