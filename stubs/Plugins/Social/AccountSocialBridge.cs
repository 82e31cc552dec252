// Stand-in for the social platform SDKs (Kakao, Facebook, Naver, Google) behind Social.ISocialBridge.
// It signs in as the account named by AccountName (the Player's --account NAME) from accounts.json:
// that account's profile, its friends who play (app friends) and those who don't (non-app friends).
// With no account named, or an unknown one, a login is refused as a user who cancels. The signed-in account is
// kept in PlayerPrefs until Logout (the game's logout and unregister), so a valid session logs in by itself.
// Messages are not delivered anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ProjectN;
using Social.Data;
using UnityEngine;

namespace Social
{
	public class AccountSocialBridge : ISocialBridge
	{
		public class Account
		{
			public string Uid;
			public string Name;
			public string Nickname;
			public string ImageUrl;
			public bool Plays;
			public bool MessageBlocked;
			public bool SupportedDevice = true;
			public List<string> Friends = new List<string>();
		}

		public class AccountsFile
		{
			public List<Account> Accounts = new List<Account>();
		}

		/// <summary>The account to sign in as (name or uid); null or empty: every login is cancelled.</summary>
		public static string AccountName { get; set; }

		public Action<bool> LoginCallback { get; set; }
		public Action<bool, SocialUserInfo> GetMyInfoCallback { get; set; }
		public Action<bool, List<SocialFriendInfo>, List<SocialNonAppFriendInfo>> GetFriendsCallback { get; set; }
		public Action<bool, int> SendMessageCallback { get; set; }

		const string SESSION_KEY = "social_session";

		readonly Consts.SOCIAL social;
		List<Account> accounts;

		// The session is kept on the device (the PlayerPrefs file) as an SDK keeps it: across scene loads and
		// restarts, until Logout.
		Account SignedIn
		{
			get
			{
				string uid = PlayerPrefs.GetString(SESSION_KEY, string.Empty);
				return uid == string.Empty ? null : Accounts().FirstOrDefault(a => a.Uid == uid);
			}
			set
			{
				PlayerPrefs.SetString(SESSION_KEY, value == null ? string.Empty : value.Uid);
				PlayerPrefs.Save();
			}
		}

		public AccountSocialBridge(Consts.SOCIAL social)
		{
			this.social = social;
		}

		public bool IsValidSession()
		{
			return SignedIn != null;
		}

		public void Login()
		{
			SignedIn = string.IsNullOrEmpty(AccountName) ? null : Accounts().FirstOrDefault(a =>
				string.Equals(a.Name, AccountName, StringComparison.OrdinalIgnoreCase) || a.Uid == AccountName);
			Debug.Log(SignedIn != null ? "[social] " + social + " signed in as " + SignedIn.Name : "[social] " + social + " login cancelled");
			if (LoginCallback != null)
				LoginCallback(SignedIn != null);
		}

		public void Logout()
		{
			SignedIn = null;
		}

		public void GetMyInfo()
		{
			if (SignedIn == null)
			{
				if (GetMyInfoCallback != null)
					GetMyInfoCallback(false, null);
				return;
			}
			var info = new SocialUserInfo
			{
				Uid = SignedIn.Uid,
				Token = social + "-token-" + SignedIn.Uid,
				Name = SignedIn.Name,
				ImageUrl = SignedIn.ImageUrl,
				MessageBlocked = SignedIn.MessageBlocked,
			};
			if (GetMyInfoCallback != null)
				GetMyInfoCallback(true, info);
		}

		public void GetFriends()
		{
			if (SignedIn == null)
			{
				if (GetFriendsCallback != null)
					GetFriendsCallback(false, null, null);
				return;
			}
			var appFriends = new List<SocialFriendInfo>();
			var nonAppFriends = new List<SocialNonAppFriendInfo>();
			foreach (Account friend in Friends())
			{
				if (friend.Plays)
				{
					appFriends.Add(new SocialFriendInfo { Uid = friend.Uid, Name = friend.Name, Nickname = friend.Nickname, ImageUrl = friend.ImageUrl, MessageBlocked = friend.MessageBlocked });
				}
				else
				{
					nonAppFriends.Add(new SocialNonAppFriendInfo { Uid = friend.Uid, Name = friend.Name, Nickname = friend.Nickname, ImageUrl = friend.ImageUrl, MessageBlocked = friend.MessageBlocked, SupportedDevice = friend.SupportedDevice });
				}
			}
			if (GetFriendsCallback != null)
				GetFriendsCallback(true, appFriends, nonAppFriends);
		}

		/// <summary>Succeeds for a friend of the signed-in account who does not block messages.</summary>
		public void SendMessage(string uid, string text)
		{
			Account friend = SignedIn == null ? null : Friends().FirstOrDefault(a => a.Uid == uid);
			bool sent = friend != null && !friend.MessageBlocked;
			if (SendMessageCallback != null)
				SendMessageCallback(sent, sent ? 0 : 1);
		}

		IEnumerable<Account> Friends()
		{
			return SignedIn.Friends.Select(uid => Accounts().FirstOrDefault(a => a.Uid == uid)).Where(a => a != null);
		}

		List<Account> Accounts()
		{
			if (accounts == null)
			{
				string path = FindAccountsFile();
				accounts = path != null && File.Exists(path)
					? JsonConvert.DeserializeObject<AccountsFile>(File.ReadAllText(path)).Accounts
					: new List<Account>();
			}
			return accounts;
		}

		// accounts.json beside the program, else in stubs/Plugins/Social of the folders enclosing the working and
		// program folders.
		static string FindAccountsFile()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "accounts.json");
			if (File.Exists(beside))
				return beside;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "stubs", "Plugins", "Social", "accounts.json");
					if (File.Exists(path))
						return path;
				}
			}
			return null;
		}
	}
}
