// Stand-in for the game-services plug-in (achievements and leaderboards): signing in works for the
// account the Player names (Social.AccountSocialBridge.AccountName), like the sign-in stand-in;
// the UIs are not shown and a stage end's score is logged.
using System;
using ProjectN.Game;
using UnityEngine;

public static class SocialGameServices
{
	static bool loggedIn;

	public static bool IsLoggedIn()
	{
		return loggedIn;
	}

	public static void LoginAsync(Action<bool> callback)
	{
		loggedIn = !string.IsNullOrEmpty(Social.AccountSocialBridge.AccountName);
		if (callback != null)
			callback(loggedIn);
	}

	public static void Logout()
	{
		loggedIn = false;
	}

	public static void ShowAchievementsUI()
	{
		Debug.Log("[game services] achievements");
	}

	public static void ShowLeaderboardUI()
	{
		Debug.Log("[game services] leaderboard");
	}

	public static void OnStageEnd(StageState state)
	{
		if (!loggedIn)
			return;
		Debug.Log("[game services] stage " + state.level + " score " + state.score);
	}
}
