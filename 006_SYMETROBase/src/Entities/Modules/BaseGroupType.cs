namespace SYMETRO.Entities
{
	/// <summary>
	/// The type of a base group, such as registration group or year group.
	/// </summary>
	public class BaseGroupType
	{
		public BaseGroupType(BaseGroupTypeEnum type)
		{
		}
	}
}
