using UnityEngine;
using Consts=ProjectN.Consts;
using ProjectN;
using Session= ProjectN.Session;
using GameData=ProjectN.GameData;
using L10n=Galnovik.L10n;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// 선물하기 리스트 아이템
	/// </summary>
	public class SendGiftItem : ScrollListItem
	{
		/// <summary>
		/// 캐릭터 섬네일
		/// </summary>
		[SerializeField]
		public	UITexture		picture;
		/// <summary>
		/// 이름
		/// </summary>
		[SerializeField]
		public	UILabel			Name;
		/// <summary>
		/// 선물 보내기 버튼
		/// </summary>
		[SerializeField]
		public	OUIButton		Button;
		/// <summary>
		/// 선물 보내기 버튼 텍스트
		/// </summary>
		[SerializeField]
		public	UILabel			ButtonText;

		/// <summary>
		/// 친구 정보
		/// </summary>
		private	Session.ClientBaseFriendState	state;
		/// <summary>
		/// 선물할 아이템 정보
		/// </summary>
		private	GameData.Shop.GiftInfo			GiftInfo;

		/// <summary>
		/// 가장 최근에 로드 완료된 이미지의 URL
		/// 즉 누구의 URL로 로드한건지 체크하기 위한 용도로 사용
		/// </summary>
		protected string lastUrl;

		public void Setup(Session.ClientFriendState state, GameData.Shop.GiftInfo giftInfo)
		{
			this.state	= state;
			GiftInfo	= giftInfo;

			// Remember which URL this row asked for; a recycled row may be set up again for
			// another friend before the load finishes.
			lastUrl	= state.ImageUrl;
			
			Name.Set(state.Name);	
			picture.Set(null);
			OOO.Load(lastUrl, (resUrl, resTex) =>
			{
				// Only apply the texture if this row still wants the same URL, so a late load for
				// an earlier friend cannot overwrite the current picture.
				if (lastUrl == resUrl)
				{
					picture.Set(resTex);
					picture.TweenAlpha(0.0f, 1.0f, 1.0f);
				}
			});
		}

		public void OnSendGift()
		{
			// The store purchase must succeed before the gift is sent; a failed or cancelled
			// purchase stops here without sending.
			Helper.LogicHelper.BuyProduct(GiftInfo.SKU, false, (buyOk) =>
				{
					if (buyOk == false)
						return;

                    Helper.LogicHelper.RunSendGift(state.UID, GiftInfo.ItemType, (res) =>
                    {
						// On failure nothing is shown; the player only gets a popup and sound when
						// the send succeeds.
						if (res)
						{
                            string message = L10n._("{0} 님에게 선물을 보냈습니다.", state.Name);
                            WindowManager.Instance.OpenYesPopup(message);
                            OOO.PlaySound(SoundType.ui_success);
						}
                    });
				});
		}
	}
}
