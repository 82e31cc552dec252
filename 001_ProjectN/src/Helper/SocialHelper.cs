/*
 * Answers name, picture and friend-list queries from the current session's friend and non-friend
 * states. The uid, the user name and both sorted lists are cached in static fields on first use.
 * ResetFriendListCache, which LoginHelper.GameLogin calls, clears them all, so the next read
 * reflects the new session.
 */
using System.Linq;
using System.Collections.Generic;
using Galnovik;
using ProjectN;
using ProjectN.Session;

namespace ProjectN.Helper
{
	public static class SocialHelper
	{
		private const string EMPTY_NAME = "익명의 친구";
		
		/// <summary>
		/// Cached on first read until the next game login clears it (ResetFriendListCache).
		/// </summary>
		public static string UserUid
		{
			get {
				if (cachedUid == null) {
					cachedUid = SessionManager.Session.UserState.SocialInfo.Uid;
				}
				return cachedUid;
			}
		}
		
		public static string UserName
		{
			get {
				// Cached the same way as UserUid, but taken from the social profile rather than
				// the server's user state.
				if (cachedUserName == null) {
					cachedUserName = SessionManager.Session.SocialUserData.Name;
				}
				return cachedUserName;
			}
		}
		
		public static string GetFriendName(ClientBaseFriendState friendState) 
		{
			if (friendState == null) {
				return L10n._(EMPTY_NAME);
			}
			
			// A non-empty Nickname wins, otherwise Name is used; an empty result falls back to the
			// localized default.
			string name = string.IsNullOrEmpty(friendState.Nickname) ? friendState.Name : friendState.Nickname;
			if (name == string.Empty) {
				name = L10n._(EMPTY_NAME);
			}
			return name;
		}
		
		public static string GetFriendName(string uid) 
		{
			// The player's own uid is answered from the cached user name, without a friend-table
			// lookup.
			if (UserUid == uid) {
				return UserName;
			} 
			return GetFriendName(GetBaseFriendData(uid));
		}
		
		public static string GetFriendImageUrl(string uid) 
		{
			ClientBaseFriendState friendState = GetBaseFriendData(uid);
			if (friendState == null) {
				return string.Empty;
			}
			return friendState.ImageUrl;
		}
		
		public static ClientBaseFriendState GetBaseFriendData(string uid) 
		{
			var session = SessionManager.Session;
			if (session == null)
				return null;
			
			ClientFriendState friendState = null;
			// Friends are checked before non-friends, so a uid present in both tables returns the
			// friend entry.
			if (session.FriendStates.TryGetValue(uid, out friendState)) {
				return friendState;
			}
			
			ClientNonFriendState nonFriendState = null;
			if (session.NonFriendStates.TryGetValue(uid, out nonFriendState)) {
				return nonFriendState;
			}
			
			return null;
		}
		
		public static ClientFriendState GetFriendData(string uid) 
		{
			var session = SessionManager.Session;
			if (session == null)
				return null;
			
			ClientFriendState friendState = null;
			session.FriendStates.TryGetValue(uid, out friendState);
			return friendState;
		}
		
		private static List<ClientFriendState> friendList = null;
		private static List<ClientNonFriendState> nonFriendList = null;
		
		public static List<ClientFriendState> GetFriendList() 
		{
			if (friendList == null) {
				// Only valid friends are cached, ordered by Name.
				friendList = SessionManager.Session.FriendStates.Values.Where(x => true == x.IsValid).OrderBy(x => x.Name).ToList();
			}

			// A fresh copy is returned on each call, so callers can change the list without
			// altering the cache.
			return friendList.ToList();
		}
		
		public static List<ClientNonFriendState> GetNonFriendList() 
		{
			if (nonFriendList == null) {
				nonFriendList = SessionManager.Session.NonFriendStates.Values.OrderBy(x => x.Name).ToList();
			}
			
			return nonFriendList.ToList();
		}
		
		public static void ResetFriendListCache() 
		{
			friendList = null;
			nonFriendList = null;
			cachedUid = null;
			cachedUserName = null;
		}
		
		#region ZUI 관련
		
		private static string cachedUid = null;
		private static string cachedUserName = null;
		
		public static bool IsSocialLogined {
			get {
				return SessionManager.Session.SocialUserData.IsLogined;
			}
		}
		
		#endregion
	}
}
