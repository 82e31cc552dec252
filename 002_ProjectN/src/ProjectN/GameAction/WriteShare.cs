/*
 * Records a share against the SHARE_DAY counter. Try tests it at the action time and Run marks it,
 * and each returns EXCEED_SHARE on failure. Nothing else is changed or rewarded.
 */
namespace ProjectN.GameAction
{
    /// <summary>
    /// Records a share of the game posted through the social platform.
    /// </summary>
    public class WriteShare : BaseAction
    {
        protected string TargetUserId = null;

        public WriteShare(string targetUserId)
            : base(targetUserId)
        {
            this.TargetUserId = targetUserId;
        }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            // Only the daily counter is consulted, so shares to different targets all draw on one
            // daily limit.
            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.SHARE_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_SHARE;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.SHARE_DAY);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_SHARE;

            return ERROR_CODE.SUCCESS;
        }
    }
}
