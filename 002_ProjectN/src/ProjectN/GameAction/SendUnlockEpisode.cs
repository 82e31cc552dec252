/*
 * Sends a friend a request to unlock an episode, limited by a cooltime counter that is given
 * TargetUserId. Try only tests the UNLOCK_REQUEST_FRIENDS counter at the action time. Run does not
 * call Try. It marks that counter instead and returns the same cooltime error when Mark fails.
 * Only after a successful mark does Run build the request and hand it to MessageBroker.
 */
using ProjectN.State.SubState.Data;

namespace ProjectN.GameAction
{
    /// <summary>
    /// Asks a friend for a key to open the episode gate; three friends' answers unlock it.
    /// </summary>
    public class SendUnlockEpisode : BaseAction
    {
        protected string TargetUserId = null;
        protected int EpisodeId;

        public SendUnlockEpisode(string targetUserId, int episodeId)
            : base(targetUserId, episodeId)
        {
            this.TargetUserId = targetUserId;
            this.EpisodeId = episodeId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            // The check uses ActionTime, the time stamped on the action, not the current clock, so
            // an action sent later is judged at the moment it was made.
            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.UNLOCK_REQUEST_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_UNLOCK_REQ;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.UNLOCK_REQUEST_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_UNLOCK_REQ;

            // The request names the sender by their own uid and carries the episode and the action
            // time.
            var sendMessage = Request.CreateUnlockRequest(this.SessionContext.UserState.SocialInfo.Uid, EpisodeId, this.SessionContext.ActionTime);

            // The receiver is addressed by TargetUserId under the sender's own social platform, so
            // the friend is looked up as if on the same platform.
            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=TargetUserId
                                                            }
                                                        , sendMessage);

            return ERROR_CODE.SUCCESS;
        }
    }
}
