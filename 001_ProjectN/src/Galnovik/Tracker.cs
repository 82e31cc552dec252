/*
 * Every method but Init and UseBoosts sends one TrackEvent with fixed names, a text such as a
 * level or sku, and a number that is 1 except for score and continue counts. socialType, set by
 * Init, is the text of social, payment and item events and stays empty until Init runs.
 */
using System.Collections.Generic;
using FiveRocks;
using ProjectN.Game;
using ProjectN.Session;

namespace Galnovik
{
	/// <summary>
	/// Game analytics: each call becomes one event for the analytics SDK (FiveRocks), tagged with
	/// the social platform and account given by Init after login.
	/// </summary>
	public static class Tracker
	{
		static string socialType = string.Empty;

		public static void Init(ClientSessionContext session, string social)
		{
			socialType = social;
			// The user id is set only when session, user state and social info all exist;
			// otherwise only socialType changes.
			if (session != null && session.UserState != null && session.UserState.SocialInfo != null)
				FiveRocksAnalytics.SetUserId(session.UserState.SocialInfo.Uid);
		}

		public static void SocialType(string social)
		{
			// Takes the platform as a parameter, so it can be sent before Init has set socialType.
			FiveRocksAnalytics.TrackEvent("Login", "SocialType", social, 1);
		}

		public static void SocialAction(string action)
		{
			FiveRocksAnalytics.TrackEvent("Social", action, socialType, 1);
		}

		public static void UnlockWorld(int episode)
		{
			FiveRocksAnalytics.TrackEvent("Game", "UnlockWorld", episode.ToString(), 1);
		}

		public static void GameStart(int level)
		{
			FiveRocksAnalytics.TrackEvent("Game", "GameStart", level.ToString(), 1);
		}

		public static void UseBoosts(int level, List<string> boosts)
		{
			// One Boost event per entry; an empty list sends nothing.
			foreach (string boost in boosts)
				UseBoost(level, boost);
		}

		public static void UseBoost(int level, string boost)
		{
			FiveRocksAnalytics.TrackEvent("Boost", boost, level.ToString(), 1);
		}

		public static void GameFinish(StageState state, bool success)
		{
			// Clear and fail share the level text; the number is the stage score.
			FiveRocksAnalytics.TrackEvent("Game", success ? "GameClear" : "GameFail", state.level.ToString(), state.score);
		}

		public static void GameContinue(StageState state)
		{
			// The number is the state's continue count.
			FiveRocksAnalytics.TrackEvent("Game", "GameContinue", state.level.ToString(), state.numContinue);
		}

		public static void Payment(string sku)
		{
			FiveRocksAnalytics.TrackEvent("Payment", sku, socialType, 1);
		}

		public static void BuyItem(string sku)
		{
			FiveRocksAnalytics.TrackEvent("BuyItem", sku, socialType, 1);
		}
	}
}
