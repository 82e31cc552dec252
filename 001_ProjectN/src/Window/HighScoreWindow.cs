/*
 * Shows the result of passing a friend's score: both scores and pictures, a message naming the
 * friend, and either a boast button or a next button. Show takes a HighScoreDiffData as its first
 * argument, looks up the friend by its UID, and passes both to Setup. Setup prepares slide-in
 * tweens but pauses them. TweenFin starts them with a sound once the window's own open tween has
 * finished.
 */
using static ProjectN.Consts;
using Holoville.HOTween;
using Galnovik;
using ProjectN;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.State;
using ProjectN.Window.Component;
using UnityEngine;

namespace ProjectN.Window
{
    //*================================================================================
    //* Class: HighScoreWindow
    //*================================================================================
    public class HighScoreWindow : Window
    {
		public UILabel MessageLabel;
		public UserInfoItem friendInfo;
		public UserInfoItem userInfo;
		public OUIButton NextBtn;
		public OUIButton ProudBtn;
		
		/// <summary>
		/// Set in Show from the friend UID; Setup and the boast handler read it.
		/// </summary>
		private ClientFriendState friendSocialData;

		//*================================================================================
		public override void Show(params object[] args)
		{
			base.Show(args);

			// Throws when args is empty or its first element is of another type.
			HighScoreDiffData diffData = (HighScoreDiffData)args[0];

			friendSocialData = SocialHelper.GetFriendData(diffData.FriendUID);
			Setup(diffData);
		}

		//*================================================================================
		Tweener ani1, ani2;
		void Setup(HighScoreDiffData diffData)
		{
			//정보 입력
			string userProfileImageUrl = SessionManager.Session.SocialUserData.ImageUrl;

			OOO.Set(friendInfo, string.Empty, diffData.FriendScore, friendSocialData.ImageUrl);
			OOO.Set(userInfo, string.Empty,  diffData.UserScore, userProfileImageUrl);

			OOO.Set(MessageLabel, L10n.Format("{0} 님 보다 훨씬 더 잘하셨어요!", friendSocialData.Name));

			// Exactly one of the two buttons ends up active, chosen by whether a PROUD message may
			// still go to this friend.
			var canSend = LogicHelper.CanSendMessage(MESSAGE_TYPE.PROUD, friendSocialData.UID);

			// 이미 제한수를 넘긴 친구에게 자랑방패를 시도한 경우, '다음으로' 버튼 보여줌
			OOO.Active(NextBtn, !canSend);
			OOO.Active(ProudBtn, canSend);

			// tween
			ani1 = HOTween.From(userInfo.transform, tweenTime_s,
			                    "localPosition", new Vector3(0f, -150f, 0f), true);
			// From with relative true starts the user panel 150 units lower and slides it back to
			// its current place; pausing holds it at the start until TweenFin.
			ani1.Pause();
			
			// The friend panel mirrors this and starts 150 units higher.
			ani2 = HOTween.From(friendInfo.transform, tweenTime_s,
			                    "localPosition", new Vector3(0f, 150f, 0f), true);
			ani2.Pause();
		}

		//*================================================================================
		public override void TweenFin()
		{
			base.TweenFin();

			// Runs only after the window's open tween has finished, so both panels slide in on a
			// settled window.
			ani1.Play();
			ani2.Play();

			// eff
			OOO.PlaySound(SoundType.friend_pass);
		}

		//*================================================================================
		public void OnBoastButtonClicked()
		{
			//보낸 상대에게 나에 대한 정보로 자랑방패 보내기
			if(friendSocialData == null) return;
			// This check shows its own error popup when sending is not allowed, so the handler
			// just returns.
			if(!LogicHelper.CanSendMessageWithErrorPopup(MESSAGE_TYPE.PROUD, friendSocialData.UID)) return;
			
			LogicHelper.RunWriteProud(friendSocialData.UID, LogicHelper.ProudMsgType.HighScore, (result) =>{
				// The toast and the close happen only on success; on failure the window stays open
				// for another try or the next button.
				if(result)	{
					MonoSingleton<WindowManager>.Instance.Toast.AddMessage(L10n.Format("{0} 님에게 자랑 메세지를 보냈어요", friendSocialData.Name));
					Close();	
				}
			});
		}
		//*================================================================================
		public void OnNext()
		{
			Close();
		}
    }
}
