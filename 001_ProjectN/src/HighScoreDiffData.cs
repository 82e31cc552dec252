/*
 * Holds the two scores and the friend UID compared in a high-score result; HighScoreWindow.Show
 * expects one as its first argument.
 */
using static ProjectN.Consts;
using Galnovik;
using ProjectN;
using ProjectN.Helper;
using UnityEngine;

public class HighScoreDiffData
{
	public HighScoreDiffData(int userScore, int friendScore, string friendUID)
	{
		UserScore = userScore;
		FriendScore = friendScore;
		FriendUID = friendUID;
	}

	public int UserScore;
	public int FriendScore;
	public string FriendUID;
}
