namespace SYMETRO.Entities
{
	/// <summary>
	/// How a period is shown on a timeline.
	/// </summary>
	public enum TimeLineEventTypeEnum
	{
		Clash, NCC, Cover, Covered, Exam, Missing, Normal, ROTA, AvailableClass, DOUBLEBOOKED, NOTINLESSONS, ADDITIONAL, COVERING, NORMAL, ROTABLANK
	}
}
