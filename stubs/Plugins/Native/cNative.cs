// Stand-in for the native (Android/iOS) plug-in bridge cNative: market link, Kakao link and story,
// support mail. Nothing is opened; every call is recorded in Calls and logged.
using System.Collections.Generic;
using UnityEngine;

public static class cNative
{
	public static readonly List<string> Calls = new List<string>();

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("[native] " + call);
	}

	public static void OpenMarketLink(string bundleIdentifier)
	{
		Record("OpenMarketLink " + bundleIdentifier);
	}

	public static void KakaoLink()
	{
		Record("KakaoLink");
	}

	public static void KakaoStory()
	{
		Record("KakaoStory");
	}

	public static void SendEmail(string to, string subject, string body)
	{
		Record("SendEmail " + to + " " + subject + "\n" + body);
	}
}
