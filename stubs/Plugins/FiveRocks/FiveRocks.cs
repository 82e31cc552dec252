// Stand-in for the FiveRocks analytics SDK: the user and the events handed to it are logged; nothing is sent
// anywhere.
using UnityEngine;

namespace FiveRocks
{
	public static class FiveRocksAnalytics
	{
		public static void SetUserId(string userId)
		{
			Debug.Log("[fiverocks] user " + userId);
		}

		public static void TrackEvent(string category, string name, string parameter, long value)
		{
			Debug.Log("[fiverocks] " + category + "/" + name + " " + parameter + " " + value);
		}
	}
}
