/*
 * A friend row whose button sends a PROUD message to that friend. Setup stores the friend, shows
 * the name, starts the picture download and sets the button. When sending is not allowed yet, a
 * coroutine shows the remaining wait on the disabled button each second. When the wait ends it
 * calls UpdateState again. After confirmation, OnSendButtonClicked writes an episode-clear message
 * and refreshes the button whatever the outcome.
 */
using Galnovik;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Session;
using UnityEngine;
using System.Collections;

namespace ProjectN.Window.Component
{
	public class PrideFriendItem : ScrollListItem
	{
		public UITexture ProfileTexture;
		public UILabel NameLabel;
		public OUILabel ButtonLabel;
		public OUIButton BottomButton;

		private ClientFriendState friendState;

		public void Setup(ClientFriendState friendState)
		{
			this.friendState = friendState;
			OOO.Set(NameLabel, friendState.Name);
			OOO.Load(friendState.ImageUrl, delegate(string resUrl, Texture2D resTex)
			{
				// The check uses the URL of the friend the row shows now, so a download for an
				// earlier friend of a recycled row is dropped.
				if (this.friendState.ImageUrl == resUrl)
				{
					OOO.Set(ProfileTexture, resTex);
					OOO.TweenAlpha(ProfileTexture, 0f, 1.0f, 1.0f);
				}
			});
			UpdateState();
		}


		private void UpdateState()
		{
			// Stops any countdown already running, so repeated calls never leave two loops
			// updating the label.
			StopAllCoroutines();
			var canSend	= LogicHelper.CanSendMessage(Consts.MESSAGE_TYPE.PROUD, friendState.UID);
			if (canSend)
			{
				OOO.Set(ButtonLabel, "자랑하기");
				OOO.Enable(BottomButton, true);
			}
			else
			{
				StartCoroutine(UpdateStateRemainTime());
			}
		}

		/// <summary>
		/// Each tick asks for the seconds left, shows them and keeps the button disabled. Once the
		/// value reaches zero or below, it hands control back to UpdateState, which re-checks
		/// CanSendMessage, and ends the loop.
		/// </summary>
		private IEnumerator UpdateStateRemainTime()
		{
			while (true)
			{
				var second =
					LogicHelper.GetSendMessageLeftTimeSeconds(Consts.MESSAGE_TYPE.PROUD, friendState.UID);
				if (second > 0)
				{
					OOO.Set(ButtonLabel, OUtil.Time2HHMMSS(second));
					OOO.Enable(BottomButton, false);
					yield return new WaitForSeconds(1.0f);
				}
				else
				{
					UpdateState();
					break;
				}
			}
		}

		public void OnSendButtonClicked()
		{	
			if (!LogicHelper.CanSendMessageWithErrorPopup(Consts.MESSAGE_TYPE.PROUD, friendState.UID))
			{
				return;
			}

			var fname = friendState.Name;

			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 자랑을 하시겠어요?", fname), delegate(bool ok)
			{
				if (!ok) return;
				
				// The message is always sent as the EpisodeClear kind.
				LogicHelper.RunWriteProud(friendState.UID, LogicHelper.ProudMsgType.EpisodeClear, delegate(bool res)
				{
					if (res)
					{
						WindowManager.Instance.Toast.AddMessage(L10n._("{0} 님에게 자랑했어요!", fname));
					}
					// The state refresh runs on failure too, so the button reflects the new
					// cooldown or the unchanged one.
					UpdateState();
				});
			});
		}
	}
}
