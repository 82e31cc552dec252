/*
 * Daily reward claim flagged to run on the server: Try refreshes the daily state and checks
 * eligibility, and Run records the payment date and grants the item for the current reward index.
 */
using ProjectN.GameData;

namespace ProjectN.GameAction
{
    public class DailyReward : BaseAction
    {
        public DailyReward()
        {
            
        }

        public override bool RunOnServer { get { return true; } }

        public override ERROR_CODE Try()
        {
            // Update is called before CanReward so the check sees refreshed state.
            this.SessionContext.UserState.DailyReward.Update();

            if (!this.SessionContext.UserState.DailyReward.CanReward())
                return ERROR_CODE.INVALIDATE_REWARD_DATE;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = this.Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            var rewardIndex = this.SessionContext.UserState.DailyReward.GetRewardIndex();

            Reward reward = DailyRewardData.Instance.GetReward(rewardIndex);
            // A missing table entry fails here, before the payment date is recorded or any item is
            // granted.
            if (reward == null)
                return ERROR_CODE.INVALIDATE_REWARD_DATA;

            var userState = this.SessionContext.UserState;
            userState.DailyReward.AddRewardPaymentDate();
            userState.RewardItem(reward.ItemType, reward.Count);

            return ERROR_CODE.SUCCESS;
        }
    }
}
