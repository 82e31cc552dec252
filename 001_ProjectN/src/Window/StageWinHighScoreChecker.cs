/*
 * Decides, after a stage is won, whether the new score passed a friend's score. OnStageStart
 * records the player's stored score for the level and asks for the friend ranking, caching it when
 * it arrives. OnStageEnd compares the final score against that cache. HighScoreDataAvailable and
 * GetHighScoreDiffData then expose the result. OnStageStart must be called for each stage before
 * OnStageEnd, since it clears the previous result.
 */
namespace ProjectN.Window
{
	using System.Collections.Generic;
	using ProjectN.State.SubState;
	using ProjectN.Window;
	using System.Linq;

	public class StageWinHighScoreChecker
	{
		private int prevScore = 0;
		private List<RankState> friendRankCache = null;

		private HighScoreDiffData diffData = null;

		public bool HighScoreDataAvailable
		{
			get { return diffData != null;  }

		}

		public HighScoreDiffData GetHighScoreDiffData()
		{
			return diffData;
		}

		public void OnStageStart(int Level)
		{
			friendRankCache = null;
			diffData = null;

			int playerScore = 0;
			// Without a stored score for this level, prevScore is 0.
			prevScore = 0;
			if(SessionManager.Session.UserState.Episode.score.TryGetValue(Level, out playerScore))
			{
				prevScore = playerScore;
			}

			ProjectN.Helper.LogicHelper.GetFriendsRank(Level, (ProjectN.GameAction.BaseAction.ERROR_CODE actionResult, ProjectN.GameAction.BaseAction action) =>
			{
				var friendAction = action as ProjectN.GameAction.FriendRank;
				if(friendAction != null) {
					// The cache is filled asynchronously; if OnStageEnd runs before this callback,
					// friendRankCache is still null and no diff is produced.
					friendRankCache = friendAction.GetFriendRankResult().Ranks;
				}
			});
		}

		public void OnStageEnd(int score)
		{
			// Only a new personal best can yield diff data; otherwise diffData keeps the null set
			// in OnStageStart.
			if(score > prevScore)
			{
				if(friendRankCache == null || friendRankCache.Count == 0)
				{
					return;
				}

				// Keeps friends with a positive score below the new score and at or above the old
				// one, highest first. With prevScore 100, score 500 and friend scores 600, 450,
				// 300 and 80, the candidates are 450 and 300.
				var friendRankCandidates =
					friendRankCache
						.Where(r => r.score > 0)
						.Where(r => r.score < score)
						.Where(r => !(r.score < prevScore))
						.OrderByDescending(r => r.score);

				// Only the top candidate is examined. If it is the player's own entry the result
				// is null; otherwise it becomes the diff against that friend.
				foreach(var oneCandidate in friendRankCandidates)
				{
					if(oneCandidate.uid == SessionManager.Session.UserState.SocialInfo.Uid)
					{
						diffData = null;
						break;
					}
					diffData = new HighScoreDiffData(score, oneCandidate.score, oneCandidate.uid);
					break;
				}
			}
		}
	}
}
