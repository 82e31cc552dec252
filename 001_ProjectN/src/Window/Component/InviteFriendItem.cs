/*
 * A list row for a user who is not yet a friend, with that user's name, picture and an invite
 * button. Setup clears the old picture and starts a download; lastUrl drops replies meant for an
 * earlier user of a recycled row. OnInvite checks eligibility (showing an error popup if needed),
 * asks for confirmation, then sends. On success it toasts, opens any reward for the new invite
 * count and updates the invite window's slider.
 */
using Galnovik;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Session;
using UnityEngine;

namespace ProjectN.Window.Component
{
	public class InviteFriendItem : ScrollListItem
	{
		public UITexture	picture;				
		public UILabel		Name;
		public OUILabel		ButtonText;				
		public OUIButton	Button;

		public	ClientNonFriendState	state;

		protected	string			lastUrl;


		public	void	Setup(ClientNonFriendState state)
		{
			this.state	= state;

			OOO.Set(Name, state.Name);
			lastUrl	= state.ImageUrl;

			OOO.Set(picture, null);
			OOO.Load(state.ImageUrl, delegate(string resUrl, Texture2D resTex)
			{
				if(lastUrl == resUrl)
				{
					OOO.Set(picture, resTex);
					OOO.TweenAlpha(picture, 0f, 1.0f, 1.0f);
				}
			});

			UpdateState();
		}


		public	void	UpdateState()
		{
			// The button is enabled only while an invite can still be sent, and its caption
			// changes to match.
			var	canSend	= LogicHelper.CanSendInvite(state);

			if(canSend)
			{
				OOO.Enable(Button, true);
				OOO.Set(ButtonText, "초대하기");
			}
			else
			{
				OOO.Enable(Button, false);
				OOO.Set(ButtonText, "초대완료");
			}
		}



		public	void	OnInvite()
		{
			if(!LogicHelper.CanSendInviteWithErrorPopup(state))
			{
				return;
			}
			
			var	fname	= state.Name;

			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 초대장을 보내시겠어요?",fname), delegate(bool ok)
			{
				if(ok)
				{
					LogicHelper.RunSendInvite(state, delegate(bool result) 
					{
						if(result)
						{
							WindowManager.Instance.Toast.AddMessage(L10n._("{0} 님에게 초대장이 전송되었어요.",fname));

							// The reward is looked up by the session's InviteCount after the send.
							// A null result means that count earns nothing.
							var	reward	= Invite.Instance.GetReward(SessionManager.Session.UserState.InviteCount);
							if(reward != null)
							{
								WindowManager.Instance.OpenReward(reward);
							}

							var	window	= WindowManager.Instance.Get<InviteFriendsWindow>();
							if(window)
							{
								window.UpdateSlider();
							}
						}
						
						// The button is re-evaluated whether the send succeeded or failed.
						UpdateState();
					});
				}
			});
		}
	}
}
