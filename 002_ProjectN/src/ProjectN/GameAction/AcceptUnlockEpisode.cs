using ProjectN.State.SubState.Data;

namespace ProjectN.GameAction
{
    /// <summary>
    /// Answers a friend's unlock request: sends the key (an unlock response for the episode) back
    /// to the sender and removes the request.
    /// </summary>
    public class AcceptUnlockEpisode : AcceptMessage
    {
        protected int EpisodeId;

        public AcceptUnlockEpisode(int messageId, int episodeId)
            : base(messageId)
        {
            this.Args = new object[] { messageId, episodeId };
            this.EpisodeId = episodeId;
        }

        public override ERROR_CODE Run()
        {
            var result = this.Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            var recvRequest = this.SessionContext.UserState.Messages[this.MessageId];

            var sendMessage = Request.CreateUnlockResponse(this.SessionContext.UserState.SocialInfo.Uid, EpisodeId, this.SessionContext.ActionTime);
            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=recvRequest.From
                                                            }
                                                        , sendMessage);

            return base.Run();
        }
    }
}
