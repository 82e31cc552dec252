// Stand-in for the FiveRocks analytics SDK: events handed to it are recorded in Events and logged;
// nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace FiveRocks
{
	public static class FiveRocksAnalytics
	{
		public class Event
		{
			public string Category;
			public string Name;
			public string Parameter;
			public long Value;
		}

		public static readonly List<Event> Events = new List<Event>();
		public static string UserId { get; private set; }

		public static void SetUserId(string userId)
		{
			UserId = userId;
			Debug.Log("[fiverocks] user " + userId);
		}

		public static void TrackEvent(string category, string name, string parameter, long value)
		{
			Events.Add(new Event { Category = category, Name = name, Parameter = parameter, Value = value });
			Debug.Log("[fiverocks] " + category + "/" + name + " " + parameter + " " + value);
		}
	}
}
