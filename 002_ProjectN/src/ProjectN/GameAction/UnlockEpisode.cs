/*
 * Unlocks an episode through the user's EpisodeState. Try asks Episode for the error code of
 * unlocking EpisodeId, and Run calls DoUnlockEpisode only when that code is SUCCESS.
 */
namespace ProjectN.GameAction
{
    /// <summary>
    /// Opens the episode gate at once (after buying "unlock_episode").
    /// </summary>
    public class UnlockEpisode : BaseAction
    {
        protected int EpisodeId;

        public UnlockEpisode(int episodeId)
            : base(episodeId)
        {
            EpisodeId = episodeId;
        }

        public override ERROR_CODE Try()
        {
            return SessionContext.UserState.Episode.GetErrorCodeForUnlockEpisode(EpisodeId);
        }

        public override ERROR_CODE Run()
        {
            // Run repeats the check itself, so calling Run without Try cannot unlock an episode
            // the check would refuse.
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            SessionContext.UserState.Episode.DoUnlockEpisode(EpisodeId);

            return ERROR_CODE.SUCCESS;
        }
    }
}
