/*
 * One list row type serves gift, heart and unlock requests to a friend. The request type given to
 * Setup decides which send OnRequest runs and which cooldown the button follows. Setup caches the
 * friend's name and UID, loads the picture with a stale-URL guard and sets the button. While a
 * request cannot be sent yet, a coroutine shows the remaining wait on the disabled button every
 * second, then re-checks.
 */
using Galnovik;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Session;
using UnityEngine;


namespace ProjectN.Window.Component
{
	public class RequestItem : ScrollListItem
	{
		public	UITexture	Picture;
		public	UILabel		Name;
		public	OUIButton	Button;
		public 	OUILabel	ButtonLbl;

		/// <summary>
		/// The friend's fields are cached so the popup and send callbacks do not need the friend
		/// state object.
		/// </summary>
		protected	string			lastUrl;
		protected	Consts.MESSAGE_TYPE	requestType;
		protected	string			friendUID;
		protected	string			friendName;


		public	void	Setup(ClientFriendState friendState, Consts.MESSAGE_TYPE requestType)
		{
			this.friendName	= friendState.Name;
			this.friendUID	= friendState.UID;
			this.requestType = requestType;

			OOO.Set(Name, friendState.Name);
			lastUrl	= friendState.ImageUrl;

			OOO.Set(Picture, null);
			OOO.Load(friendState.ImageUrl, delegate(string resUrl, Texture2D resTex)
			{
				if(lastUrl == resUrl)
				{
					OOO.Set(Picture, resTex);
					OOO.TweenAlpha(Picture, 0f, 1.0f, 1.0f);
				}
			});

			UpdateState();
		}


		public	void	UpdateState()
		{
			// Cancels a running countdown before re-checking, so only one loop ever drives the
			// label.
			StopAllCoroutines();
			var canSend	= LogicHelper.CanSendMessage(requestType, friendUID);
			
			if(canSend)
			{
				OOO.Set(ButtonLbl, "요청하기");
				OOO.Enable(Button, true);
			}
			else
			{
				StartCoroutine(UpdateStateRemainTime());
			}
		}

		/// <summary>
		/// Each second shows the time left for this request type and friend. At zero or below it
		/// calls UpdateState and stops.
		/// </summary>
		System.Collections.IEnumerator UpdateStateRemainTime()
		{
			while(true)
			{
				var	second	= LogicHelper.GetSendMessageLeftTimeSeconds(requestType, friendUID);
				if(second > 0)
				{
					OOO.Set(ButtonLbl, OUtil.Time2HHMMSS(second));
					OOO.Enable(Button,false);
					yield return new WaitForSeconds(1.0f);
				}
				else
				{
					UpdateState();
					break;
				}
			}
		}

		public	void	RequestHeart()
		{
			// Nothing is sent unless the user confirms. The button is refreshed after the reply,
			// even on failure.
			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 하트를 요청 하시겠어요?",friendName), delegate(bool ok)
			{
				if(ok)
				{
					LogicHelper.RunSendHeartReq(friendUID, delegate(bool res) 
					{
						if(res)
						{
							WindowManager.Instance.Toast.AddMessage(L10n._("{0} 님에게 하트를 요청했어요.",friendName));
						}
						UpdateState();
					});
				}
			});
		}

		/// <summary>
		/// The send uses the user's LastUnlockIndex as read at confirm time, and the popup gets a
		/// custom confirm caption.
		/// </summary>
		void	RequestUnlock()
		{
			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 열쇠를 요청 하시겠어요?",friendName), "보내기", delegate(bool ok)
			{
				if(ok)
				{
					var lastIndex = SessionManager.Session.UserState.Episode.LastUnlockIndex;
					LogicHelper.SendUnlock(friendUID,lastIndex, delegate(bool res) 
					{
						if(res)
						{
							WindowManager.Instance.Toast.AddMessage(L10n._("{0} 님에게 열쇠를 요청했어요.",friendName));
						}

						UpdateState();
					});
				}
			});
		}

		void	RequestGift()
		{
			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 선물을 요청 하시겠어요?",friendName), delegate(bool ok)
			{
				if(ok)
				{
					// The toast appears only when the request succeeds.
					LogicHelper.RunSendGiftRequest(friendUID, delegate(bool res) 
					{ 
						if(res)
						{
							WindowManager.Instance.Toast.AddMessage(L10n._("{0} 님에게 선물을 요청했어요.",friendName));
						}
						UpdateState();
					});
				}
			});
		}

		public	void	OnRequest()
		{
			// Request types other than these three do nothing on press.
			switch (requestType)
			{
				case Consts.MESSAGE_TYPE.GIFT_REQUEST:	RequestGift();		break;
				case Consts.MESSAGE_TYPE.HEART_REQUEST:	RequestHeart();		break;
				case Consts.MESSAGE_TYPE.UNLOCK_REQUEST:	RequestUnlock();	break;
			}
		}
	}
}
