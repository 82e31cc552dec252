/*
 * Shop row for a giftable package, showing its name, its coin, cash and heart amounts, its store
 * price and its icon. OnSendGift starts the flow: it opens a friend picker, or a guest-mode window
 * when the player is a guest. A row built with SetupWithTarget is bound to one friend.
 * OnSendGiftTarget then buys the package and sends it to that friend; on success it closes the
 * gift windows and accepts that friend's pending gift requests.
 */
using UnityEngine;
using System.Linq;
using Session = ProjectN.Session;
using GameData = ProjectN.GameData;
using Helper = ProjectN.Helper;
using Galnovik;
using Consts = ProjectN.Consts;
using Social;

namespace ProjectN.Window.Component
{
	public class ShopGiftUI : MonoBehaviour
	{
        [SerializeField]
        public UISprite icon;
        [SerializeField]
        public OUILabel Name;
        [SerializeField]
        public UILabel Coin;
        [SerializeField]
        public UILabel Cash;
        [SerializeField]
        public UILabel Heart;

        [SerializeField]
        public UILabel PriceLbl;

		[SerializeField] public OUILabel	ToUserLbl;

		private GameData.Shop.GiftInfo GiftInfo;
		private Session.ClientFriendState state;

		public void Setup(GameData.Shop.GiftInfo giftInfo)
		{
			GiftInfo	= giftInfo;
			Name.Set(GiftInfo.Name);

			// "#,##0" adds group separators, so 12500 shows as 12,500.
			Coin.Set(GiftInfo.Coin.ToString("#,##0"));
			Cash.Set(GiftInfo.Cash.ToString("#,##0"));
			Heart.Set(GiftInfo.Heart.ToString("#,##0"));

			PriceLbl.Set(Galnovik.Billing.InAppBilling.GetPrice(giftInfo.SKU));

			icon.Set(Helper.WindowHelper.GetShopIcon(giftInfo.ItemType.ToString()));
		}

		public void SetupWithTarget(GameData.Shop.GiftInfo giftInfo, Session.ClientFriendState target)
		{
			Setup(giftInfo);

			// OnSendGiftTarget reads this friend, so it needs SetupWithTarget rather than plain
			// Setup.
			state = target;
			ToUserLbl.Set(L10n._("{0} 님에게", target.Name));
		}

        public void SetupNull()
        {
        }

		public void OnSendGift()
		{
			if (MonoSingleton<SocialHandler>.Instance.IsGuestMode)
			{
				MonoSingleton<WindowManager>.Instance.Open<GuestModeWindow1>();
			}
			else
			{
				MonoSingleton<WindowManager>.Instance.Open<SendGiftTargetSelectWindow>(GiftInfo);
			}
		}

		public void OnSendGiftTarget()
		{
			string friendName = state.Name;

			Helper.LogicHelper.BuyProduct(GiftInfo.SKU, false, (buyOk) =>
				{
					// A cancelled or failed purchase ends the flow before anything is sent.
					if (buyOk == false)
						return;

					Helper.LogicHelper.RunSendGift(state.UID, GiftInfo.ItemType, (res) =>
						{
							if (res)
							{
								string message = L10n._("{0} 님에게 선물을 보냈습니다.", friendName);
								WindowManager.Instance.OpenYesPopup(message, (resutt) =>
									{ 
										WindowManager.Instance.Close<SendGiftWindow>();
										WindowManager.Instance.Close<GiftRequestNotifyWindow>();
									});

								// 친구가 보낸 선물하기 요청도 이결로 자동으로 처리...
								var requestFromFriendToMe = SessionManager.Session.UserState.Messages.Values.ToList().Where((x) =>
									{
										return (x.MessageType == Consts.MESSAGE_TYPE.GIFT_REQUEST) && (x.From == state.UID);
									}).ToList();
								// The matching messages are gathered into a list first, so the
								// loop does not enumerate the Messages collection while it accepts
								// each one.
								foreach (var request in requestFromFriendToMe)
								{
									Helper.LogicHelper.AcceptMessage(request);
								}

								OOO.PlaySound(SoundType.ui_success);
							}
						});
				});
		}
	}
}
