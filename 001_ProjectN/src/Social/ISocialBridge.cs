using System;
using System.Collections.Generic;
using Social.Data;

namespace Social
{
	/// <summary>
	/// One social platform's sign-in and messaging. Each call answers through the matching
	/// callback, which the caller sets before the call (a bridge may answer at once).
	/// </summary>
	public interface ISocialBridge
	{
		Action<bool> LoginCallback { get; set; }
		Action<bool, SocialUserInfo> GetMyInfoCallback { get; set; }
		Action<bool, List<SocialFriendInfo>, List<SocialNonAppFriendInfo>> GetFriendsCallback { get; set; }
		Action<bool, int> SendMessageCallback { get; set; }

		bool IsValidSession();
		void Login();
		void Logout();
		void GetMyInfo();
		void GetFriends();
		void SendMessage(string uid, string text);
	}
}
