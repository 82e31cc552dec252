/*
 * Extends the shared session context with friend, non-friend and social login state. ShallowCopy
 * gives a new context that shares these dictionaries and objects with the original.
 */
using System.Collections.Generic;

namespace ProjectN.Session
{
	public class ClientSessionContext : ProjectN.SessionContext.BaseSessionContext
	{
		public Dictionary<string, ClientFriendState> FriendStates { get; set; }
		public Dictionary<string, ClientNonFriendState> NonFriendStates { get; set; }
		public SocialUserState SocialUserData; //SNS 로그인 정보

		public ClientSessionContext() : base()
		{
		}

		public ClientSessionContext ShallowCopy()
		{
			return MemberwiseClone() as ClientSessionContext;
		}
	}
}
