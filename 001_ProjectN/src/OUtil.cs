/*
 * Static helpers shared across the client: null-tolerant GameObject activation, random
 * permutations, the server base URL, fail-reason and time formatting, and platform detection. The
 * methods share no state, and ServerUrl reads BuildPrefs on every call, so it follows a change to
 * GameServer.
 */
using System;

using UnityEngine;

using Galnovik;
using Extension;
using ProjectN.Builder;
using ProjectN.Client;
using ProjectN.Client.Network;
using ProjectN.Game;
using ProjectN.GameAction;
using ProjectN.Packet.Request;
using ProjectN.Session;
using ProjectN.Window;
using Random = UnityEngine.Random;

namespace ProjectN
{
	public static class OUtil
	{
		public static void SetActiveSelf(GameObject go, bool state)
		{
			if (go != null) {
				go.SetActive(state);
			}
		}

		public static bool GetActive(GameObject go)
		{
			// Unity's bool conversion is false for null or destroyed objects, and
			// activeInHierarchy is also false when any parent is inactive.
			return (go && go.activeInHierarchy);
		}

		/// <summary>
		/// Fills 0 to length-1 and shuffles it in place; a length of 0 gives an empty array.
		/// </summary>
		public static int[] GenerateRandomPermutation(int length)
		{
			int[] result = new int[length];
			for (int i = 0; i < length; ++i)
				result[i] = i;

			result.Shuffle(1);
			return result;
		}

		public static string ServerUrl
		{
			get
			{
				// Any server value not listed in the switch yields an empty string.
				string serverUrl = string.Empty;
				switch (MonoSingleton<BuildPrefs>.Instance.GameServer)
				{
					case BuildPrefs.Servers.Dev:
						serverUrl = "http://n.studio.example/dev/Request.ashx/";
						break;
					case BuildPrefs.Servers.Gamma:
						serverUrl = "http://n.studio.example/gamma/Request.ashx/";
						break;
					case BuildPrefs.Servers.Local:
						serverUrl = "http://localhost:48677/p1/Request.ashx/";
						break;
					case BuildPrefs.Servers.Alpha:
						serverUrl = "http://n.studio.example/alpha/Request.ashx/";
						break;
					case BuildPrefs.Servers.Production:
						serverUrl = "http://g1.studio.example/p1/Request.ashx/";
						break;
					case BuildPrefs.Servers.Philippines:
						serverUrl = "http://pn.studio.example/n/Request.ashx/";
						break;
				}
				return serverUrl;
			}
		}

		public static void OpenQuitPopup()
		{
			MonoSingleton<WindowManager>.Instance.Open<QuitWindow>();
		}

		public static string ConvertFailReason2Text(StageLogic.FailReasons reason)
		{
			string reasonString = string.Empty;

			// Score and Time share one text, and any unlisted reason returns an empty string.
			switch (reason) {
			case StageLogic.FailReasons.Score:
			case StageLogic.FailReasons.Time:
				reasonString = "점수가 모자라요";
				break;
			case StageLogic.FailReasons.Mouse:
				reasonString = "쥐를 더 잡아야 해요";
				break;
			case StageLogic.FailReasons.Bomb:
				reasonString = "폭탄이 터졌어요";
				break;
			case StageLogic.FailReasons.Jelly:
				reasonString = "젤리가 남았어요";
				break;
			case StageLogic.FailReasons.NoDrag:
				reasonString = "더 이상 진행할 수 없어요";
				break;
			case StageLogic.FailReasons.Collect:
				reasonString = "곰돌이를 더 구출해야 해요";
				break;
			}

			return reasonString;
		}

		public static Consts.OS UnityPlatformToOSType()
		{
			// The editor is checked first, so it reports PLAYER whatever the build target.
			if (Application.isEditor) {
				return Consts.OS.PLAYER;
			}

			if (Application.platform == RuntimePlatform.Android) {
				return Consts.OS.ANDROID;
			}
			
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return Consts.OS.IOS;
			}
			
			Debug.Log("cannot detect platform. use player");
			return Consts.OS.PLAYER;
		}

		/// <summary>
		/// Example: 3725 gives sec 5, then 62 minutes gives min 2 and hour 1, so "1:02:05". Hours
		/// are not wrapped into days, so 90000 gives "25:00:00".
		/// </summary>
		public static string Time2HHMMSS(int time_s)
		{
			int sec = time_s % 60;
			time_s = time_s / 60;
			int min = time_s % 60;
			time_s = time_s / 60;
			int hour = time_s;
			
			return string.Format("{0}:{1:D2}:{2:D2}", hour, min, sec);
		}

		public static string Time2LastUnit(int time_s)
		{
			// Thresholds are inclusive, so a value equal to Consts.MM still uses the first label;
			// later labels use integer division and truncate.
			if (time_s <= Consts.MM)
				return L10n._("{0}초", new object[] { time_s });
			if (time_s <= Consts.HH)
				return L10n._("{0}분", new object[] { time_s / Consts.MM });
			if (time_s <= Consts.DD)
				return L10n._("{0}시간", new object[] { time_s / Consts.HH });
			return L10n._("{0}일", new object[] { time_s / Consts.DD });
		}

		public static void OpenMarketLink()
		{
			cNative.OpenMarketLink(MonoSingleton<BuildPrefs>.Instance.bundleIdentifier);
		}
	}
}
