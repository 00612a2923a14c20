using SYMETRO.Entities;

namespace EntityDataSetMapper
{
	/// <summary>
	/// An entity that hands out its attributes, for example as the columns of a grid.
	/// </summary>
	public interface IGetAttributes
	{
		AbstractAttribute[] Attributes();
	}
}
