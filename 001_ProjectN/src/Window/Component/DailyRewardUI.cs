using UnityEngine;

using ProjectN.GameData;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// One day of the daily reward board: the reward and, once taken, its stamp (OkSpr).
	/// </summary>
	public class DailyRewardUI : MonoBehaviour
	{
		public UILabel dayLbl;
		public UISprite icon;
		public UILabel countLbl;
		public UISprite OkSpr;

		public void Setup(Reward reward, int index, bool alreadyTaken)
		{
			OOO.Set(this.dayLbl, index + 1);
			OOO.Set(this.icon, reward.Image);
			OOO.Set(this.countLbl, "x " + reward.Count);
			OOO.Active(this.OkSpr, alreadyTaken);
		}
	}
}
