/*
 * Client-side records of other users, each keyed by an id fixed at construction. The base keeps
 * profile data refreshed by Renew; the friend record adds stage progress and a server-side block
 * flag, and the non-friend record adds a device-support flag. MessageBlocked is true if either
 * block flag is set.
 */
namespace ProjectN.Session
{
	public class ClientBaseFriendState
	{
		public string UID;
		public string Name;
		public string Nickname;
		public string ImageUrl;
		public bool SocialMessageBlocked;
		public bool ServerMessageBlocked;

		public ClientBaseFriendState(string uid)
		{
			this.UID = uid;
		}

		public bool MessageBlocked { get { return this.SocialMessageBlocked || this.ServerMessageBlocked; } }

		public void Renew(string name, string nickname, string imageUrl, bool socialMessageBlocked)
		{
			this.Name = name;
			this.Nickname = nickname;
			this.ImageUrl = imageUrl;
			this.SocialMessageBlocked = socialMessageBlocked;
		}
	}

	public class ClientFriendState : ClientBaseFriendState
	{
		public int CurrentStage;
		public bool IsValid;

		public ClientFriendState(string uid) : base(uid)
		{
			this.IsValid = false;
		}

		/// <summary>
		/// Only this overload sets IsValid, so a friend stays invalid until its server data
		/// arrives; the base Renew leaves it untouched.
		/// </summary>
		public void Renew(int currentStage, bool messageBlock)
		{
			this.CurrentStage = currentStage;
			this.IsValid = true;
			this.ServerMessageBlocked = messageBlock;
		}
	}

	public class ClientNonFriendState : ClientBaseFriendState
	{ 
		public bool SupportedDevice;

		public ClientNonFriendState(string uid) : base(uid)
		{
		}

		public void Renew(bool supportedDevice)
		{
			this.SupportedDevice = supportedDevice;

		}
	}	
}
