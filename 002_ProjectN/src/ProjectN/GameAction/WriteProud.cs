/*
 * Records a boast against two counters: a daily one (PROUD_DAY) and one that is given TargetUserId
 * (PROUD_FRIENDS). Try tests both at the action time without marking them and reports the first
 * that fails. Run marks them in the same order and also stops at the first failure, with a
 * distinct error for each counter.
 */
namespace ProjectN.GameAction
{
    /// <summary>
    /// Records a boast posted through the social platform, to a friend or (null) to the feed.
    /// </summary>
    public class WriteProud : BaseAction
    {
        protected string TargetUserId = null;

        public WriteProud(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            // The daily limit is checked first, so when both limits are reached the caller gets
            // EXCEED_PROUD rather than EXCEED_PROUD_USER.
            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.PROUD_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_PROUD;

            result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.PROUD_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_PROUD_USER;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.PROUD_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_PROUD;

            result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.PROUD_FRIENDS, TargetUserId);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_PROUD_USER;

            return ERROR_CODE.SUCCESS;
        }
    }
}
