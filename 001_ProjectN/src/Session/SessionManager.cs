using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProjectN.Client.Network.Struct;
using ProjectN.Packet;
using ProjectN.Session;
using ProjectN.SessionContext;
using ProjectN.State.SubState;
using Social.Data;

namespace ProjectN
{
	/// <summary>
	/// The client's session: the shared ClientSessionContext every action copies, and what must
	/// survive a restart (access token, actions not yet acknowledged by the server, guest id),
	/// kept in PlayerPrefs. The Renew* calls copy what the social platform and the server report
	/// into the session.
	/// </summary>
	public class SessionManager
	{
		const string TOKEN_KEY = "session_token";
		const string ACTIONS_KEY = "session_actions";
		const string GUEST_ID_KEY = "session_guest_id";

		public static readonly SessionManager Instance = new SessionManager();

		public static ClientSessionContext Session { get; private set; }

		static SessionManager()
		{
			// Actions reach Domain.MessageBroker (heart push, messages to friends); on the client
			// the server delivers messages, so the broker sends nothing itself.
			if (Domain.MessageBroker == null)
				Domain.Init(new BaseMessageBroker());

			Session = new ClientSessionContext()
			{
				FriendStates = new Dictionary<string, ClientFriendState>(),
				NonFriendStates = new Dictionary<string, ClientNonFriendState>(),
				SocialUserData = new SocialUserState(),
			};
		}

		#region PlayerPrefs
		public void SaveTokenAndActions(string accessToken, List<ActionWithCallbackWrapper> actions)
		{
			// Only the wrapper's wire members are kept; the action object and callback live only
			// in this run.
			List<ActionWrapper> saved = actions.Select(a => new ActionWrapper()
				{ ActionName = a.ActionName, Args = a.Args, ExecuteTime = a.ExecuteTime, ActionId = a.ActionId }).ToList();

			PlayerPrefs.SetString(TOKEN_KEY, accessToken ?? string.Empty);
			PlayerPrefs.SetString(ACTIONS_KEY, LanneRo.Convert.JsonConverter.ToJSON(saved));
			PlayerPrefs.Save();
		}

		public string RestoreToken()
		{
			return PlayerPrefs.GetString(TOKEN_KEY, string.Empty);
		}

		public List<ActionWrapper> RestoreActions()
		{
			string json = PlayerPrefs.GetString(ACTIONS_KEY, string.Empty);
			if (string.IsNullOrEmpty(json))
				return new List<ActionWrapper>();
			return LanneRo.Convert.JsonConverter.ToObject<List<ActionWrapper>>(json);
		}

		public string GetGuestID()
		{
			return PlayerPrefs.GetString(GUEST_ID_KEY, string.Empty);
		}

		public void SaveGuestID(string guestId)
		{
			PlayerPrefs.SetString(GUEST_ID_KEY, guestId ?? string.Empty);
			PlayerPrefs.Save();
		}
		#endregion

		#region Renew
		public void RenewUserState(SocialUserInfo userInfo)
		{
			Session.SocialUserData.Renew(userInfo.Uid, userInfo.Token, userInfo.Name, userInfo.ImageUrl, userInfo.MessageBlocked);
		}

		/// <summary>
		/// The friend list is rebuilt from the platform's list; a friend becomes valid only when
		/// the server reports it (RenewServerFriendState).
		/// </summary>
		public void RenewSocialFriendState(List<SocialFriendInfo> friends)
		{
			var friendStates = new Dictionary<string, ClientFriendState>();
			foreach (SocialFriendInfo friend in friends)
			{
				var state = new ClientFriendState(friend.Uid);
				state.Renew(friend.Name, friend.Nickname, friend.ImageUrl, friend.MessageBlocked);
				friendStates[friend.Uid] = state;
			}
			Session.FriendStates = friendStates;
		}

		public void RenewNonFriendState(List<SocialNonAppFriendInfo> friends)
		{
			var nonFriendStates = new Dictionary<string, ClientNonFriendState>();
			foreach (SocialNonAppFriendInfo friend in friends)
			{
				var state = new ClientNonFriendState(friend.Uid);
				state.Renew(friend.Name, friend.Nickname, friend.ImageUrl, friend.MessageBlocked);
				state.Renew(friend.SupportedDevice);
				nonFriendStates[friend.Uid] = state;
			}
			Session.NonFriendStates = nonFriendStates;
		}

		public void RenewServerFriendState(List<FriendState> friendStates)
		{
			if (friendStates == null)
				return;
			foreach (FriendState friendState in friendStates)
			{
				ClientFriendState state;
				if (Session.FriendStates.TryGetValue(friendState.Uid, out state))
					state.Renew(friendState.CurrentStage, friendState.MessageBlocked);
			}
		}
		#endregion
	}
}
