namespace SYMETRO.Entities
{
	/// <summary>
	/// The information domains of a pupil's behaviour data.
	/// </summary>
	public static class StudentBehaviourPrivileges
	{
		/// <summary>
		/// The behaviour type of a pupil's behaviour record.
		/// </summary>
		public const InformationDomainEnum BehaviourTypeId = InformationDomainEnum.StudentBehaviour;
	}
}
