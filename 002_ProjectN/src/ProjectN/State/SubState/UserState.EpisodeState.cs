/*
 * Tracks episode progress: per-stage score and star maps, the current stage, and LastUnlockIndex,
 * which picks the UnlockCondition entry marking the first stage still closed. AddHelpUnlock
 * collects friends' help per episode. The help that fills an episode's list calls DoUnlockEpisode,
 * which advances LastUnlockIndex and CurrentStage only when GetErrorCodeForUnlockEpisode reports
 * success. The score, star and UnlockHelped dictionaries must be set before any getter or setter
 * here is used.
 */
using System.Collections.Generic;
using LanneRo;
using LanneRo.Convert;

namespace ProjectN.State.SubState
{
	public class EpisodeState
	{
		public Dictionary<int, UnlockHelp> UnlockHelped
		{
			get;
			set;
		}

		public readonly int[] UnlockCondition;

		public Dictionary<int, int> score
		{
			get;
			set;
		}

		public Dictionary<int, int> star
		{
			get;
			set;
		}

		[JsonDefaultValue( -1 )]
		public int LastSeenStage { get; set; }

		/// <summary>
		/// 현재 플레이 하고 있는 스테이지.
		/// </summary>
		public int CurrentStage
		{
			get;
			set;
		}

		public int LastUnlockIndex
		{
			get;
			set;
		}

		public int LastOpenedUnlockPopupIndex
		{
			get;
			set;
		}

		public EpisodeState()
		{
			UnlockCondition = new int[] { 40, 55, 70, 85, 100, 115 };
		}

		/// <summary>
		/// With LastUnlockIndex 0, stages 0 to 39 give true and stage 40 gives false; once the
		/// index passes the end of UnlockCondition, every stage gives false.
		/// </summary>
		public bool IsStageUnlock( int stage )
		{
			bool withinLastUnlockEpisode = LastUnlockIndex < UnlockCondition.Length;
			return withinLastUnlockEpisode && UnlockCondition[ LastUnlockIndex ] > stage;
		}

		public bool IsCurrentUnlockIndex( int index )
		{
			return LastUnlockIndex == index;
		}

		/// <summary>
		/// 현재 플레이 할수 있는 스테이지의 갯수를 반환합니다.
		/// </summary>
		/// <returns></returns>
		public int PlayableStages()
		{
			bool withinLastUnlockEpisode = LastUnlockIndex < UnlockCondition.Length;
			if ( withinLastUnlockEpisode )
				return UnlockCondition[ LastUnlockIndex ];

			return 0;
		}

		public int GetScore( int stage )
		{
			int v = 0;
			score.TryGetValue( stage, out v );
			return v;
		}

		public void SetScore( int stage, int value )
		{
			score[ stage ] = value;
		}

		public int GetStar( int stage )
		{
			int v = 0;
			star.TryGetValue( stage, out v );
			return v;
		}

		public void SetStar( int stage, int value )
		{
			star[ stage ] = value;
		}

		/// <summary>
		/// 해금을 도와줘
		/// </summary>
		/// <returns>False if already sent</returns>
		/// <param name="uid">in uid.</param>
		public bool AddHelpUnlock( int episodeID, string uid )
		{
			UnlockHelp target;
			if ( !UnlockHelped.TryGetValue( episodeID, out target ) )
				target = UnlockHelped[ episodeID ] = new UnlockHelp();

			if ( target.fromUID.Count >= UnlockHelp.MaxHelpCount )
				return false;

			// A uid already in the list is refused, so one player counts once per episode.
			if ( target.fromUID.FindIndex( delegate( string x ) {
				return x == uid;
			} ) != -1 )
				return false;

			target.fromUID.Add( uid );

			// Only the help that brings the list to exactly MaxHelpCount triggers the unlock
			// attempt. Its result is ignored, so if the checks fail the list stays full and later
			// calls return false.
			if ( target.fromUID.Count == UnlockHelp.MaxHelpCount )
				DoUnlockEpisode( episodeID );

			return true;
		}

		public GameAction.BaseAction.ERROR_CODE GetErrorCodeForUnlockEpisode( int episodeID )
		{
			if ( !IsCurrentUnlockIndex( episodeID ) )
				return GameAction.BaseAction.ERROR_CODE.UNLOCK_EPISODE_MISMATCH_CURRENT_EPISODE;

			// Requires CurrentStage to sit on the last stage before the boundary, e.g. index 0
			// needs CurrentStage 39, and that stage must also have a positive score.
			if ( UnlockCondition[ LastUnlockIndex ] != (CurrentStage + 1) )
				return GameAction.BaseAction.ERROR_CODE.UNLOCK_EPISODE_NOT_ENOUGH_STAGE;

			if ( !IsClearedStage( CurrentStage ) )
				return GameAction.BaseAction.ERROR_CODE.UNLOCK_EPISODE_NOT_ENOUGH_STAGE;

			return GameAction.BaseAction.ERROR_CODE.SUCCESS;
		}

		public bool CanUnlockEpisode( int episodeID )
		{
			return GetErrorCodeForUnlockEpisode( episodeID ) == GameAction.BaseAction.ERROR_CODE.SUCCESS;
		}

		public bool DoUnlockEpisode( int episodeID )
		{
			if ( !CanUnlockEpisode( episodeID ) )
				return false;

			// From index 0 with CurrentStage 39 this gives index 1 and stage 40, so PlayableStages
			// rises from 40 to 55.
			LastUnlockIndex = episodeID + 1;
			CurrentStage += 1;
			return true;
		}

		public List<string> GetHelpUnlock( int episodeID )
		{
			UnlockHelp target;
			if ( UnlockHelped.TryGetValue( episodeID, out target ) )
				return target.fromUID;

			return null;
		}

		public bool IsClearedStage( int stageID )
		{
			return (GetScore( stageID ) > 0);
		}
	}
}
