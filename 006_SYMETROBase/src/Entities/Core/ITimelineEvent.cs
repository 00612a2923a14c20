namespace SYMETRO.Entities
{
	/// <summary>
	/// An event shown on a timeline, with its lines of information.
	/// </summary>
	public interface ITimelineEvent
	{
		string[] EventInformation { get; }
	}
}
