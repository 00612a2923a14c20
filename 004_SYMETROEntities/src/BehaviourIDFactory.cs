namespace SYMETRO.Entities
{
	/// <summary>
	/// This factory is being used to assign temproray id to records 
	/// add to the new behaviour screen in case of new records 
	/// is created.
	/// </summary>
	public class BehaviourIDFactory
	{
		private static int nextId = -1;

		public static int GetNextId()
		{
            // The counter is shared by all callers. It is decremented before returning, so the
            // first ID is -2. This is not thread safe.
            return nextId = nextId - 1;			
		}
	}
}
