using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// A tier: a division of the school, such as a site, that groups and registers belong to.
	/// </summary>
	public class Tier : AbstractGroup
	{
		/// <summary>
		/// Reads the columns BaseGroupID, Code, Description and ShortName.
		/// </summary>
		public Tier(DataRow row) : base(new BaseGroupType(BaseGroupTypeEnum.Other), row)
		{
		}
	}
}
