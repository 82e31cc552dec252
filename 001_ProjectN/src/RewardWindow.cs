/*
 * Shows a reward passed as args[0]: a localised sentence with the item name and count, the item's
 * icon, and an "x N" count label.
 */
using UnityEngine;
using ProjectN.GameData;
using ProjectN.Helper;
using Galnovik;

namespace ProjectN
{
    namespace Window
    {
        public class RewardWindow : Window
        {
            public UILabel comment;
            public UILabel rewardCount;
            public UISprite rewardIcon;

            public override void Show(params System.Object[] args)
            {
                base.Show(args);

                Reward reward = (Reward)args[0];

                Setup(reward);
            }

            private void Setup(Reward reward)
            {
                // A null reward returns early and leaves every label as it was after the previous
                // Show.
                if (reward == null)
                {
                    return;
                }

                OOO.Set(comment, Galnovik.L10n.Format("{0} {1}개를 획득했어요!", ProjectN.Helper.WindowHelper.GetItemNameL10n(reward.ItemType), reward.Count));
                OOO.Set(rewardIcon, ProjectN.Helper.WindowHelper.GetRewardIcon(reward.ItemType));
                // For example, Count 5 gives "x 5".
                OOO.Set(rewardCount, "x " + reward.Count);
            }
        }
    }
}
