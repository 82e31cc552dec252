/*
 * Holds a friend's uid, current stage and message-blocked flag.
 */
namespace ProjectN.State.SubState
{
	public class FriendState
	{
		public string Uid { get; set; }
		public int CurrentStage { get; set; }
		//유저 차단: 2016-07-15
		public bool MessageBlocked { get; set; }
	}
}
