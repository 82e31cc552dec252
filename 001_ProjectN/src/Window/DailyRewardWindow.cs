/*
 * Shows the daily reward calendar and claims today's reward. Show fills each DailyRewardUI slot
 * from DailyRewardData.Instance.RewardMap, marks slots below the user's RewardCount as claimed,
 * and then starts the DailyReward coroutine. That coroutine sets isLock and disables the close
 * button, then asks LogicHelper to run the claim. It waits until the user state no longer reports
 * CanReward, stamps the newest slot through UpdateItemsState, opens the reward window for that
 * slot and unlocks.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Window.Component;
using UnityEngine;

namespace ProjectN.Window
{
    public class DailyRewardWindow : Window
    {
        public DailyRewardUI[] items;
        public OUIButton closeBtn;

        /// <summary>
        /// While true, Close returns without closing; only the DailyReward coroutine sets and
        /// clears it.
        /// </summary>
        protected bool isLock;

        public override void Show(params object[] args)
        {
            base.Show();

            List<Reward> rewardList = DailyRewardData.Instance.RewardMap;
            int rewardCount = SessionManager.Session.UserState.DailyReward.RewardCount;

            int index = 0;
            foreach (Reward reward in rewardList)
            {
                DailyRewardUI ui = items[index];
                if (ui != null)
                {
                    // The slot index is also the day index: with RewardCount 3, slots 0 to 2 show
                    // as claimed and slot 3 onward as pending.
                    ui.Setup(reward, index, index < rewardCount);
                }

                index++;
            }

            StartCoroutine(DailyReward());
        }

        public override void Close()
        {
            if (isLock)
            {
                return;
            }

            base.Close();
        }

        IEnumerator DailyReward()
        {
            isLock = true;
            OOO.Enable(closeBtn, false);
            LogicHelper.RunDailyReward();

            yield return new WaitForSeconds(tweenTime_s);
            // DailyReward runs on the server, so the claim is in the state only once its answer
            // has come back.
            while (SessionManager.Session.UserState.DailyReward.CanReward())
            {
                yield return null;
            }
            UpdateItemsState();

            yield return new WaitForSeconds(1.0f);
            // The claim has already raised RewardCount, so the newest reward sits at RewardCount -
            // 1; a count of 4 after claiming opens reward 3.
            int index = SessionManager.Session.UserState.DailyReward.RewardCount - 1;
            Reward reward = DailyRewardData.Instance.GetReward(index);
            if (reward != null)
            {
                WindowManager.Instance.OpenReward(reward);
            }

            isLock = false;
            OOO.Enable(closeBtn, true);
        }

        public void UpdateItemsState()
        {
            int rewardCount = SessionManager.Session.UserState.DailyReward.RewardCount;
            int index = 0;
            foreach (DailyRewardUI ui in items)
            {
                OOO.Active(ui.OkSpr, index < rewardCount);
                index++;
            }

            UISprite okSpr = items[rewardCount - 1].OkSpr;
            // The newest stamp starts at double size and shrinks back to 1 over tweenTime_s, so it
            // looks stamped on.
            okSpr.transform.localScale = new Vector3(2f, 2f);
            HOTween.To(okSpr.transform, tweenTime_s, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCirc));

            OOO.PlaySound(SoundType.stamp);
        }
    }
}
