using ProjectN;

namespace Social
{
	/// <summary>
	/// Holds the social bridge of the platform the build names (BuildPrefs.Social) and whether the
	/// player is in guest mode.
	/// </summary>
	public class SocialHandler : MonoSingleton<SocialHandler>
	{
		Consts.SOCIAL socialType;

		public ISocialBridge SocialBridge { get; private set; }

		public bool IsGuestMode { get; set; }

		public Consts.SOCIAL SocialType
		{
			get { return IsGuestMode ? Consts.SOCIAL.GUEST : socialType; }
		}

		public void Init(Consts.SOCIAL social)
		{
			this.socialType = social;
			this.SocialBridge = new AccountSocialBridge(social);
		}
	}
}
