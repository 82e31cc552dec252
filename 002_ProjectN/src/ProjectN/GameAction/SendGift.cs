/*
 * Social actions that send a message to another user: a gift, a gift request, a heart and a heart
 * request. Each Run builds the message with a Request factory from the sender's Uid and the
 * session's ActionTime, and appends it through Domain.MessageBroker addressed to the target's Uid
 * on the sender's own social network. Apart from SendGift, Try calls Counter.Test and Run calls
 * Counter.Mark, each returning the matching error when the counter answers false.
 */
using ProjectN.State.SubState.Data;


namespace ProjectN.GameAction
{
    public class SendGift : BaseAction
    {
        protected string TargetUserId = null;
        /// <summary>
        /// Cast to Consts.ITEM_TYPE when sending, so 1 means COIN and 0 HEART.
        /// </summary>
        protected int GiftType;

        public SendGift(string targetUserId, int giftType)
            : base(targetUserId, giftType)
        {
            this.TargetUserId = targetUserId;
            this.GiftType = giftType;
        }

        public override ERROR_CODE Try()
        {
            // No Counter limit applies to gifts, so Run always reaches the send.
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            // Unlike CreateGiftHeart, no count is passed here.
            var sendMessage = Request.CreateGift(this.SessionContext.UserState.SocialInfo.Uid,
                                                    (Consts.ITEM_TYPE)GiftType,
                                                    this.SessionContext.ActionTime
                                                    );
            
            // The recipient shares the sender's Social value; only the Uid differs.
            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=TargetUserId
                                                            }
                                                        , sendMessage);
            return ERROR_CODE.SUCCESS;
        }
    }


    /// <summary>
    /// Asks a friend for a gift, limited per target by the GIFT_REQUEST counter.
    /// </summary>
    public class SendGiftRequest : BaseAction
    {
        /// <summary>
        /// Serves as the per-target Counter key as well as the recipient Uid.
        /// </summary>
        protected string TargetUserId = null;

        public SendGiftRequest(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            // Keyed by the GIFT_REQUEST type and the target, so the limit is tracked per friend.
            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.GIFT_REQUEST, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_GIFT_REQ;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            // Run does not call Try; Mark's own answer gates the send, and a false stops before
            // any message is built.
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.GIFT_REQUEST, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_GIFT_REQ;

            // A request carries no item or count, only the sender and time.
            var sendMessage = Request.CreateGiftRequest(this.SessionContext.UserState.SocialInfo.Uid, this.SessionContext.ActionTime);

            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=TargetUserId
                                                            }
                                                        , sendMessage);

            return ERROR_CODE.SUCCESS;
        }
    }



    /// <summary>
    /// Sends one heart, subject to a daily total and a per-friend limit, and raises the sender's
    /// friendship point with that friend.
    /// </summary>
    public class SendHeart : BaseAction
    {
        protected string TargetUserId = null;

        public SendHeart(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = SessionContext.UserState.Counter;

            // The day-wide counter takes no target and is checked first, so hitting the daily cap
            // reports MARK_SEND_MESSAGE_EXCEED_HEART even if this friend is also limited.
            bool result = counter.Test(SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_HEART;

            result = counter.Test(SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_USER;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            // Marks follow the same order as Try: the day total, then this friend.
            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_HEART;

            result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_USER;

            // The same message AcceptHeartReq sends when answering a heart request.
            var sendMessage = Request.CreateGiftHeart(this.SessionContext.UserState.SocialInfo.Uid, this.SessionContext.ActionTime, 1);

            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=TargetUserId
                                                            }
                                                        , sendMessage);

            //우정포인트 증가시키고
            var userState = this.SessionContext.UserState;
            // The first heart to a friend creates an entry of 1; each later one adds 1, so a third
            // heart leaves 3.
            if (!userState.FriendshipPoint.ContainsKey(TargetUserId))
                userState.FriendshipPoint.Add(TargetUserId, 1);
            else
                userState.FriendshipPoint[TargetUserId]++;

            return ERROR_CODE.SUCCESS;
        }
    }

    /// <summary>
    /// Asks a friend for a heart, limited per friend by HEART_REQUEST_FRIENDS; unlike SendHeart
    /// there is no daily total and no friendship point.
    /// </summary>
    public class SendHeartRequest : BaseAction
    {
        protected string TargetUserId = null;

        public SendHeartRequest(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_REQUEST_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_REQ;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            // Same per-friend key pattern as the gift request: the counter type plus TargetUserId.
            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_REQUEST_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_REQ;

            // Carries only the sender and time, like the gift request.
            var sendMessage = Request.CreateRequestHeart(this.SessionContext.UserState.SocialInfo.Uid, this.SessionContext.ActionTime);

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
