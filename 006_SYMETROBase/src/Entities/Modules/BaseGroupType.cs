namespace SYMETRO.Entities
{
	/// <summary>
	/// The type of a base group, such as registration group or year group.
	/// </summary>
	public class BaseGroupType
	{
		private readonly BaseGroupTypeEnum type;

		public BaseGroupType(BaseGroupTypeEnum type)
		{
			this.type = type;
		}

		public BaseGroupTypeEnum Type
		{
			get { return type; }
		}
	}
}
