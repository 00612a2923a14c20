namespace SYMETRO.Processes
{
	/// <summary>
	/// The bits of a user's student column preference, one per optional column.
	/// </summary>
	public enum StudentColumnOption
	{
		AdmissionNumber = 0x01,
		CurYearGroup = 0x02,
		Gender = 0x04,
		DateOfBirth = 0x08,
		SEN = 0x10,
		Behaviour = 0x20,
		GiftedTalented = 0x40,
		Achievement = 0x80,
		QuickNote = 0x100,
		Boarder = 0x200,
		MedicalCondition = 0x400,
		Interventions = 0x1000
	}
}
