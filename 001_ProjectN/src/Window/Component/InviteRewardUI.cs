/*
 * Fills one reward-tier row with its invite count, the reward count prefixed by "x", and the
 * reward's sprite.
 */
using UnityEngine;

namespace ProjectN.Window.Component
{
	public class InviteRewardUI : MonoBehaviour
	{
		public	UILabel		InviteCount;
		public	UILabel		RewardCount;
		public	UISprite	RewardType;


		public	void	Setup(int inviteCount, GameData.Reward reward)
		{
			OOO.Set(InviteCount, Galnovik.L10n.Format("{0}명 초대", inviteCount));
			OOO.Set(RewardCount, "x" + reward.Count);
			OOO.Set(RewardType, reward.Image);
		}
	}
}
