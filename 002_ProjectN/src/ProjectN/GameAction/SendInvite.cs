using ProjectN.GameData;

namespace ProjectN.GameAction
{
    /// <summary>
    /// Records an invite sent through the social platform to a friend who does not play; the
    /// invite count earns the Invite table's milestone rewards.
    /// </summary>
    public class SendInvite : BaseAction
    {
        protected string TargetUserId = null;

        public SendInvite(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.INVITE_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_INVITE;

            result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.INVITE_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_INVITE_USER;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.INVITE_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_INVITE;

            result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.INVITE_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_INVITE_USER;

            //초대 횟수 보상
            var userState = this.SessionContext.UserState;
            userState.InviteCount++;

            Reward reward = Invite.Instance.GetReward(userState.InviteCount);
            if (reward != null)
                userState.RewardItem(reward.ItemType, reward.Count);

            return ERROR_CODE.SUCCESS;
        }
    }
}
