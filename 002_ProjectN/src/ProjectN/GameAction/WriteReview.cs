/*
 * Grants the review reward, guarded by the REVIEW counter. Try only tests that counter at the
 * action time. Run marks it and pays Consts.WriteReviewRewardDiamond cash only when the mark
 * succeeds.
 */
namespace ProjectN.GameAction
{
    /// <summary>
    /// Rewards writing a store review once per account with Consts.WriteReviewRewardDiamond cash.
    /// </summary>
    public class WriteReview : BaseAction
    {
        public WriteReview()
        { }

        public override ERROR_CODE Try()
        {
            var counter = this.SessionContext.UserState.Counter;

            bool result = counter.Test(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.REVIEW);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_REVIEW;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var counter = this.SessionContext.UserState.Counter;

            // Run does not call Try; a failed Mark alone returns the same EXCEED_REVIEW error and
            // no cash is given.
            bool result = counter.Mark(this.SessionContext.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.REVIEW);

            if (result == false)
                return ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_REVIEW;

            this.SessionContext.UserState.RewardItem(Consts.ITEM_TYPE.CASH, Consts.WriteReviewRewardDiamond);

            return ERROR_CODE.SUCCESS;
        }
    }
}
