using System;
using System.Data;


namespace SYMETRO.Entities
{
	/// <summary>
	///	This class holds all the necessary information of a register event instance that corresponds to a Teaching Group
	///	</summary>
	///	<remarks>	
	///	<b>Note:</b>The integrity of the data is maintained at the business logic layer. Only the methods exposed by the
	///	class <see cref="GroupRegEventInstance"/> can be used to obtain objects of the <see cref="GroupRegEventInstance"/> in a 
	///	consistent state.
	///	</remarks>
	///	<seealso cref="RegisterEventInstance"/><seealso cref="GroupRegEventInstances"/>
	///	<seealso cref="RegisterEventManager"/>
	public class GroupRegEventInstance : RegisterEventInstance
	{
		/// <summary>
		/// BaseGroupID has no setter, but the value can still be changed through the object
		/// returned by BaseGroupIDAttribute.
		/// </summary>
		private IntegerAttribute base_group_id;

		/// <summary>
		///	Constructs a new <see cref="GroupRegEventInstance"/> object.
		///	</summary>
		/// <param name="row">A data row that encapsulates a record in the database</param>
		///	<param name="informationDomain">Which information domain (School Suite or current School SYMETRO system).</param>
		///	<remarks> 
		///	This constructor can be used to construct a <see cref="GroupRegEventInstance"/> object from a <see cref="DataRow"/>
		///	</remarks>
		///	<exception cref="System.ArgumentNullException">The <paramref name="row"/> is <b>null</b></exception>
		public GroupRegEventInstance(DataRow row, InformationDomainEnum informationDomain)
			: base (row, informationDomain)
		{
			// Check parameter
			if (row == null)
			{
				// The base constructor runs first with the same row, so this guard is reached only
				// if the base accepts a null row.
				throw new ArgumentNullException("row");
			}

			this.base_group_id = new IntegerAttribute(1, informationDomain);

			// Only base_group_id is bound here; every other field comes from the
			// RegisterEventInstance base.
			SqlBinding.BindAttribute(row, "base_group_id", this.base_group_id);
		}

		/// <summary>
		/// Gets the Base Group ID attribute of the group.
		/// </summary>
		public IntegerAttribute BaseGroupIDAttribute
		{
			get { return base_group_id; }
		}

		/// <summary>
		/// The Base Group ID of the group.
		/// </summary>
		public int BaseGroupID
		{
			get { return base_group_id.Value; }
		}
	}
}
