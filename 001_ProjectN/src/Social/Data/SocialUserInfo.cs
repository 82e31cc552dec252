namespace Social.Data
{
	/// <summary>
	/// The signed-in player's own profile, as the social platform reports it.
	/// </summary>
	public class SocialUserInfo
	{
		public string Uid;
		public string Token;
		public string Name;
		public string ImageUrl;
		public bool MessageBlocked;
	}

	/// <summary>
	/// A friend on the social platform who plays the game.
	/// </summary>
	public class SocialFriendInfo
	{
		public string Uid;
		public string Name;
		public string Nickname;
		public string ImageUrl;
		public bool MessageBlocked;
	}

	/// <summary>
	/// A friend who does not play yet (a candidate for invites); SupportedDevice tells whether the
	/// game can run on the friend's device.
	/// </summary>
	public class SocialNonAppFriendInfo : SocialFriendInfo
	{
		public bool SupportedDevice;
	}
}
