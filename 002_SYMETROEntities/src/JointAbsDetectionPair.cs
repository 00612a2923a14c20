using System.Data;
using System;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Represents a pair of students : leader student and follower student (ATWAttendee).
	/// </summary>
	public class JointAbsDetectionPair : ATWAttendee
	{		
		#region Constructor
		/// <summary>
		/// Represents a Joint Absence Detection Pair.
		/// </summary>
		/// <param name="row">
		/// Row of data containging joint absence detection pair data.
		/// </param>
    /// <param name="informationDomain">
    /// The information domain.
    /// </param>
		public JointAbsDetectionPair(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			if (row == null)
			{
				throw new ArgumentNullException ("row");
			}

			// Attributes must exist before they are bound.
			CreateAttributes (informationDomain);
			BindAttributes (row);
		}
		#endregion

		#region Methods
		private void CreateAttributes(InformationDomainEnum infoDomain)
		{
			leaderId = new IntegerAttribute(infoDomain);
			followerId = new IntegerAttribute(infoDomain);
			sessionInCommon = new IntegerAttribute(infoDomain);
			primaryOrder = new StringAttribute(infoDomain);
			isHeaderRow = new IntegerAttribute(infoDomain);
			sessionStart = new StringAttribute(infoDomain);
			dateOrder = new DateTimeAttribute(infoDomain);
			followerMark = new StringAttribute(infoDomain);
			leaderMark = new StringAttribute(infoDomain);
		}

		private void BindAttributes(DataRow row)
		{
			// follower_id is bound twice, so the student ID of this pair is the follower's, and
			// FollowerId returns the same value.
			SqlBinding.BindAttribute(row, "follower_id", StudentIDAttribute);
			SqlBinding.BindAttribute(row, "leader_id", leaderId);
			SqlBinding.BindAttribute(row, "follower_id", followerId);
			SqlBinding.BindAttribute(row, "sessions_in_common", sessionInCommon);
			SqlBinding.BindAttribute(row, "is_header_row", isHeaderRow);
			SqlBinding.BindAttribute(row, "session_start", sessionStart);
			SqlBinding.BindAttribute(row, "date_order", dateOrder);
			SqlBinding.BindAttribute(row, "follower_mark", followerMark);
			SqlBinding.BindAttribute(row, "leader_mark", leaderMark);
		}
		#endregion

		#region Attributes
		private IntegerAttribute leaderId;
		private IntegerAttribute followerId;
		private IntegerAttribute sessionInCommon;
		private StringAttribute	primaryOrder;
		private IntegerAttribute isHeaderRow;
		private StringAttribute sessionStart;
		private DateTimeAttribute dateOrder;
		private StringAttribute followerMark;
		private StringAttribute leaderMark;
		#endregion

		#region Properties
		public int LeaderId
		{
			get
			{
				return leaderId.Value;
			}
		}

		public int FollowerId
		{
			get
			{
				return followerId.Value;
			}
		}

		public int SessionsInCommon
		{
			get
			{
				return sessionInCommon.Value;
			}
		}

		public string PrimaryOrder
		{
			get
			{
				return primaryOrder.Value;
			}
		}

		public bool IsHeaderRow
		{
			get
			{
				// Only the value 1 marks a header row; 0 or any other value counts as a detail
				// row.
				if(isHeaderRow.Value != 1)
				{
					return false;
				}
				return true;
			}
		}

		public string SessionStart
		{
			get
			{
				return sessionStart.Value;
			}
		}

		public DateTime DateOrder
		{
			get
			{
				return dateOrder.Value;
			}
		}

		public string FollowerMark
		{
			get
			{
				return followerMark.Value;
			}
		}

		public string LeaderMark
		{
			get
			{
				return leaderMark.Value;
			}
		}
		#endregion

  /// <summary>
  /// Builds a string array out of the attributes of this ATS Student
  /// so that it can be used to display student 
  /// in a list-view control.
  /// </summary>
  public string[] BuildListViewItem()
  {
    string[] item = 
    {
      ChosenListName,
      CurrentRegistrationGroup,
      SessionsInCommon.ToString()
    };

    return item;     
  } // BuildListViewItem()
 }
}
