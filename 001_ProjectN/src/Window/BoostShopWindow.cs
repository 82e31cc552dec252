/*
 * Window offering a single boost item for purchase. Show receives an item type and a completion
 * action. Setup fills the name, image, description and store price from boost and shop data and
 * remembers the SKU and type; for boosts with an in-game flag it also starts a once-per-second
 * countdown label. OnBuy buys by that SKU and, on success, runs the completion action and closes.
 */
using UnityEngine;
using System.Collections;

using Session = ProjectN.Session;
using Consts = ProjectN.Consts;
using UI = ProjectN.Window;
using GameData = ProjectN.GameData;
using Helper = ProjectN.Helper;
using Galnovik;

namespace ProjectN.Window
{
	public class BoostShopWindow : Window
	{
		[SerializeField] public OUILabel title;
		[SerializeField] public UISprite BoostPriceType;
		[SerializeField] public UILabel	BoostRewardCount;
		[SerializeField] public UILabel BoostPrice;
		[SerializeField] public UILabel	boostCooltime;
		[SerializeField] public OUILabel BoostComment;
		[SerializeField] public UISprite BoostImage;

		protected System.Action Callback;

		protected string sku = string.Empty;
		protected Consts.ITEM_TYPE type = Consts.ITEM_TYPE.NONE;

		public override void Show(params object[] args)
		{
			base.Show(args);

			Consts.ITEM_TYPE type = (Consts.ITEM_TYPE)args[0];
			System.Action action = (System.Action)args[1];

			// Setup resets Callback to its null argument, so the action must be assigned after
			// this call.
			Setup(type, null);

			this.Callback = action;
		}

		public override void Hide(params object[] args)
		{
			base.Hide(args);
			this.Callback = null;
		}

		private void Setup(Consts.ITEM_TYPE type, System.Action onComplete)
		{
			var info = GameData.BoostData.Instance.GetBoost(type);
			if (info != null)
			{
				this.title.Set(info.name);
				this.BoostImage.Set(info.image);
				this.BoostComment.Set(info.comment);
				this.boostCooltime.Active(info.ingame);
			}

			var shopInfo = GameData.Shop.Instance.GetInfo(info.sku);
			if (shopInfo != null)
			{
				this.BoostPriceType.Set(Helper.WindowHelper.GetButtonIcon(shopInfo.ConsumeItemType));
				this.BoostPrice.Set(shopInfo.ConsumeCount);
				// The reward count gets an X prefix, so 3 becomes "X3".
				this.BoostRewardCount.Set("X" + shopInfo.RewardCount);
			}

			this.sku = info.sku;
			this.type = info.type;
			this.Callback = onComplete;

			// Only boosts with the in-game flag get the countdown; for others the cooldown label
			// stays hidden by the Active call above.
			if (info.ingame)
			{
				StartCoroutine(UpdateBoostRemainTime());
			}
		}
		
		private IEnumerator UpdateBoostRemainTime()
		{
		    while (true)
		    {
				// The remaining time is read from the session on every tick rather than counted
				// locally.
				var boost = SessionManager.Session.UserState.Boost.GetBoost(this.type);
				if (boost != null)
				{
					string text = L10n._("재충전까지 {0} 남음", OUtil.Time2HHMMSS(boost.remainTimeSeconds));
					this.boostCooltime.Set(text);
				}

				yield return new WaitForSeconds(1.0f);
			}
		}

		public void OnBuy()
		{
			Helper.LogicHelper.BuyItem(this.sku, (result) =>
				{
					// On a failed purchase the window stays open and the action is not run.
					if (result)
					{
						if (Callback != null)
							Callback();

						this.Close();
					}
				});
		}
	}
}
