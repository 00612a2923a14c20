using System;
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
	}
}
