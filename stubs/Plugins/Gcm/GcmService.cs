// Stand-in for the GCM push service (Google Cloud Messaging) behind Galnovik.Util.Gcm.GcmHelper:
// registering a device gives a registration id made from the sender id; nothing is delivered.
// Registrations are logged.
using UnityEngine;

namespace Galnovik.Util.Gcm
{
	public static class GcmService
	{
		static int registrations;

		public static string Register(string senderId)
		{
			registrations++;
			string registrationId = "gcm-" + senderId + "-" + registrations;
			Debug.Log("[gcm] registered " + registrationId);
			return registrationId;
		}
	}
}
