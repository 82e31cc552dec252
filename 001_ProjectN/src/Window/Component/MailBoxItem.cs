/*
 * A mailbox row for one request, drawn either as a message or as a gift depending on the tab type
 * passed to Setup. Setup shows the sender, the elapsed time, captions from the message type and
 * the profile picture, and enables the button only if WindowModel.MessageStates has not marked the
 * request received. OnRecived accepts hearts, unlock requests and responses, or heart requests,
 * then marks the request received. OnRecivedGift and OnDeleteGift handle gift requests and gifts,
 * then re-apply the gift visuals through UpdateGiftButton.
 */
using Galnovik;
using ProjectN.Helper;
using UnityEngine;


namespace ProjectN.Window.Component
{
	public class MailBoxItem : ScrollListItem
	{
		public	UILabel		Name;
		public	OUILabel    Comment;
		public	UILabel		time;
		public	OUIButton	Button;
		public	OUILabel	ButtonText1;
		public	OUILabel	ButtonText2;
		public	OUIButton	DeleteBtn;
		public	OUILabel	DeletedLbl;
		public	UITexture	ProfilePicture;
		public	GameObject  Messages;
		public GameObject	Gifts;

		/// <summary>
		/// The request this row shows. The handlers return early while it is null.
		/// </summary>
		ProjectN.State.SubState.Data.Request source;
		protected	string			lastUrl;
		/// <summary>
		/// Chooses which visuals UpdateGiftButton applies.
		/// </summary>
		protected MailboxWindow.InternalMsgType MsgType;


		public	void	Setup(ProjectN.State.SubState.Data.Request source, MailboxWindow.InternalMsgType msgType)
		{
			this.source	= source;
			MsgType = msgType;

			var from			= source.From;
			var frnd			= SocialHelper.GetFriendData(from);
			var fname			= SocialHelper.GetFriendName(frnd);
			// A sender without friend data gets an empty URL. lastUrl later lets the download
			// callback ignore replies for an earlier request.
			var url				= lastUrl = frnd == null ? string.Empty : frnd.ImageUrl;
			// Seconds since the request was sent, clamped at 0. For example, now 1000 and At 940
			// give 60, while an At later than now gives 0.
			var elapsed         = Mathf.Max(Timestamp.ToTimestamp(true) - source.At, 0);

			OOO.Set(Name, L10n._("from {0}", fname));
			OOO.Set(time, L10n._("{0} 전", OUtil.Time2LastUnit(elapsed)));
			OOO.Enable(Button,!WindowModel.MessageStates.IsReceived(source));
			OOO.Set(ButtonText1,GetButtonText(source.MessageType));
			// Both button labels always receive the same caption.
			OOO.Set(ButtonText2, GetButtonText(source.MessageType));
			OOO.SetTextForce(Comment,GetCommentText(source.MessageType, source.ItemType));
			OOO.Active(Messages, msgType == MailboxWindow.InternalMsgType.Message);
			// Exactly one of the two groups is visible when msgType is Message or Gift.
			OOO.Active(Gifts, msgType == MailboxWindow.InternalMsgType.Gift);
			UpdateGiftButton();
			
			OOO.Load(url, delegate(string resUrl, Texture2D resTex)
			{
				if(lastUrl == resUrl)
				{
					OOO.Set(ProfilePicture, resTex);
					OOO.TweenAlpha(ProfilePicture, 0f, 1.0f, 1.0f);
				}
			});
		}

		/// <summary>
		/// On the gift tab, a received request hides the gift controls and shows the deleted label.
		/// The delete button appears only for gift requests. On other tabs the label is always
		/// hidden.
		/// </summary>
		private void UpdateGiftButton()
		{
			if(MsgType == MailboxWindow.InternalMsgType.Gift)	
			{
				var isReceived = WindowModel.MessageStates.IsReceived(source);
				OOO.Active(Gifts, !isReceived);
				OOO.Active(DeleteBtn , source.MessageType == Consts.MESSAGE_TYPE.GIFT_REQUEST);
				OOO.Active(DeletedLbl, isReceived);
			}
			else
			{
				OOO.Active(DeletedLbl, false);
			}
		}

		public	void	OnRecived()
		{
			if(source == null) return;

			// Only the friend's name is used by the cases below.
			var frndName	= SocialHelper.GetFriendName(source.From);
			var myName		= SocialHelper.UserName;

			switch (source.MessageType)
			{
				case Consts.MESSAGE_TYPE.HEART:
				{
					if (LogicHelper.AcceptMessage(source))
					{
						OOO.Enable(Button,false);

						// The follow-up heart is sent only if the user confirms. It is sent to the
						// request's sender with no completion callback.
						WindowManager.Instance.OpenYesNoPopup(
							"하트를 받았어요!\n친구에게 하트를 보내시겠어요?\n(메시지수신을 차단한 친구에게는 메시지가 전송되지 않습니다.)",
							delegate(bool result)
							{
								if (!result) return;
								LogicHelper.RunSendHeart(source.From, null);
							});
					}
				}
				break;
				
				case Consts.MESSAGE_TYPE.UNLOCK_REQUEST:
				{
					if (LogicHelper.AcceptUnlockEpisode(source))
					{
						OOO.Enable(Button,false);
						WindowManager.Instance.Toast.AddUnlock(L10n._("{0} 님에게 열쇠를 보냈어요.",frndName));
					}
				}
				break;

				case Consts.MESSAGE_TYPE.HEART_REQUEST:
				{
					if(LogicHelper.AcceptHeartMessage(source))
					{
						OOO.Enable(Button,false);
						WindowManager.Instance.Toast.AddHeart(L10n._("{0} 님의 요청에 하트를 보냈어요.",frndName));
					}
				}
				break;
				case Consts.MESSAGE_TYPE.UNLOCK_RESPONSE:
					// The unlock index is read before accepting so a change can be detected
					// afterwards.
					var lastUnlockIndex = SessionManager.Session.UserState.Episode.LastUnlockIndex;
					if(LogicHelper.AcceptMessage(source)) {
						OOO.Enable(Button, false);
						// The key that unlocks the episode opens the same popups as an unlock for cash.
						if(SessionManager.Session.UserState.Episode.LastUnlockIndex != lastUnlockIndex)
							WindowManager.Instance.EventQueue.SendEvent(WindowManager.WindowEvent.OpenUnlockPopup);
					}
					break;
			}

			// This runs after the switch for every message type, including types with no case and
			// cases whose accept call returned false.
			WindowModel.MessageStates.Receive(source);
		}


		public void OnRecivedGift()
		{
			if (source == null) return;

			switch (source.MessageType)
			{
				// Opening SendGiftWindow does not mark the request received, so the row stays
				// active.
				case Consts.MESSAGE_TYPE.GIFT_REQUEST:
				{
					var frnd = SocialHelper.GetFriendData(source.From);
					WindowManager.Instance.Open<SendGiftWindow>(frnd);
				}
					break;
				case Consts.MESSAGE_TYPE.GIFT :
				{
					if (LogicHelper.AcceptMessage(source))
					{
						var itemType = source.ItemType;
						var count = source.Count;
						WindowManager.Instance.OpenReward(itemType, count);
						// Only an accepted gift is marked received, after the reward popup opens.
						WindowModel.MessageStates.Receive(source);
					}
				}
					break;
			}
			UpdateGiftButton();
		}
		

		/// <summary>
		/// Only gift requests react. Accepting one marks it received, so UpdateGiftButton then
		/// shows the deleted label.
		/// </summary>
		public void OnDeleteGift()
		{
			if (source == null) return;

			switch (source.MessageType)
			{
				case Consts.MESSAGE_TYPE.GIFT_REQUEST:
				{
					if (LogicHelper.AcceptMessage(source))
					{
						WindowModel.MessageStates.Receive(source);
					}
				}
					break;
			}
			UpdateGiftButton();
		}

		/// <summary>
		/// Caption by message type. HEART and GIFT share one caption, the three request types share
		/// another, UNLOCK_RESPONSE has its own, and unknown types get an empty string.
		/// </summary>
		string	GetButtonText(Consts.MESSAGE_TYPE type)
		{
			switch(type) 
			{
				case Consts.MESSAGE_TYPE.HEART     : return "받기";
				case Consts.MESSAGE_TYPE.HEART_REQUEST : return "보내기";
				case Consts.MESSAGE_TYPE.UNLOCK_REQUEST   : return "보내기";
				case Consts.MESSAGE_TYPE.GIFT_REQUEST: return "보내기";
				case Consts.MESSAGE_TYPE.GIFT : return "받기";
				case Consts.MESSAGE_TYPE.UNLOCK_RESPONSE  : return "확인";
				default : return string.Empty;
			}
		}

		string	GetCommentText(Consts.MESSAGE_TYPE type, Consts.ITEM_TYPE itemType)
		{
			switch(type) 
			{
				case Consts.MESSAGE_TYPE.HEART : return L10n._("하트 1개 받으세요");
				case Consts.MESSAGE_TYPE.HEART_REQUEST : return L10n._("하트가 필요해요!");
				case Consts.MESSAGE_TYPE.UNLOCK_REQUEST   : return L10n._("열쇠를 보내주세요!");
				case Consts.MESSAGE_TYPE.UNLOCK_RESPONSE       : return L10n._("잠금이 해제되었어요");
				case Consts.MESSAGE_TYPE.GIFT_REQUEST: return L10n._("선물을 보내주세요!");
				// Only the GIFT text takes an argument, the localized name of the gifted item.
				case Consts.MESSAGE_TYPE.GIFT  : return L10n._("{0}이 도착했어요", WindowHelper.GetItemNameL10n(itemType));
				default : return string.Empty;
			}
		}
	}
}
