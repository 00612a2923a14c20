/*
 * Column header entity for a week in the grid, built from a week number that serves as both the ID
 * and the displayed name. The interface members are explicit, so ID, Code and Description are
 * reachable only through an IIDCodeDescriptionEntity reference.
 */
namespace SYMETRO.Entities
{
	/// <summary>
	/// Correspondent Entity for Grid Display of weeks column header.
	/// </summary>
	public class WeekDisplay : IIDCodeDescriptionEntity
	{
		protected IntegerAttribute	weekDisplayID;
		protected StringAttribute	weekDisplayName;

		public WeekDisplay(int weeknumber,InformationDomainEnum informationDomain)
		{
			weekDisplayID = new IntegerAttribute(informationDomain);
			weekDisplayName = new StringAttribute(informationDomain);
			weekDisplayID.Value = weeknumber;
			// The name is the number as text, so week 2 displays "2".
			weekDisplayName.Value = weeknumber.ToString();
		}

		#region properties
		public IntegerAttribute WeekDisplayIDAttribute
		{
			get { return weekDisplayID; }
		}
		public StringAttribute NameAttribute
		{
			get { return weekDisplayName; }
		}
		#endregion
		#region IIDCodeDescriptionEntity memebers
		int IIDCodeDescriptionEntity.ID
		{
			get
			{
				return this.weekDisplayID.Value;
			}
		}

		/// <summary>
		/// The code and the ID carry the same number, once as text and once as int.
		/// </summary>
		string IIDCodeDescriptionEntity.Code
		{
			get
			{   
				return this.weekDisplayID.Value.ToString();
			}
		}

		string IIDCodeDescriptionEntity.Description
		{
			get
			{
				return this.weekDisplayName.Value;
			}
			//we never change the value.
			set{}
		}
		#endregion
		/// <summary>
		/// ToString returns the same text as Description.
		/// </summary>
		public override string ToString()
		{
			return weekDisplayName.Value;
		}
	}
}
