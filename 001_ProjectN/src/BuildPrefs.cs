using UnityEngine;

namespace ProjectN.Builder
{
	/// <summary>
	/// Build settings of the client: which game server it talks to, bundle id and version, and the
	/// social, billing and push platforms it starts with.
	/// </summary>
	public class BuildPrefs : MonoSingleton<BuildPrefs>
	{
		public enum Servers
		{
			Dev,
			Gamma,
			Local,
			Alpha,
			Production,
			Philippines,
		}

		// Local is this machine's game server (OUtil.ServerUrl).
		public Servers GameServer = Servers.Local;

		public string bundleIdentifier = "com.studio.example.projectn";
		public int BundleVersionCode = 1;
		public string BundleVersion = "1.0.0";

		public Consts.SOCIAL Social = Consts.SOCIAL.FACEBOOK;
		public Galnovik.Billing.InAppBilling.Platforms BillingPlatform = Galnovik.Billing.InAppBilling.Platforms.GooglePlay;
		public string GcmSenderId = "000000000000";
	}
}
