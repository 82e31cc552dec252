// Stand-in for the GCM push service (Google Cloud Messaging) behind Galnovik.Util.Gcm.GcmHelper:
// registering a device gives a registration id made from the sender id; nothing is delivered.
// Registrations are recorded and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Galnovik.Util.Gcm
{
	public static class GcmService
	{
		public static readonly List<string> Registrations = new List<string>();

		public static string Register(string senderId)
		{
			string registrationId = "gcm-" + senderId + "-" + (Registrations.Count + 1);
			Registrations.Add(registrationId);
			Debug.Log("[gcm] registered " + registrationId);
			return registrationId;
		}
	}
}
