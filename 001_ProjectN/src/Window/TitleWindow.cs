/*
 * Runs the login screen. Show resets the session's social data, and it starts a Facebook login
 * right away when LoginHelper reports a valid social session. The LoginHelper callback maps each
 * login stage to a status text and a progress value. END starts resource loading, which
 * initialises the stages, windows and sound in sequence. After that the world map opens. Close is
 * replaced by the quit popup, so the title window cannot be dismissed normally.
 */
namespace ProjectN.Window
{
	#region ExternalNamespaces
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
    using System.Linq;

	using Session;
	using Social;
	using Game;
	using Helper;
	#endregion

	public class TitleWindow : Window
	{
		#region Variables
		/// <summary>
		/// Collected in Awake, including inactive children, so SetLoggingState can hide and show
		/// every button on the screen.
		/// </summary>
		protected List<OUIButton> buttonsList;
		
		public Transform State; 
		public OUILabel StateLbl;
		public UIWidget selectId;
		public UIProgressBar progress;
		#endregion

		#region MonoBehaviour Methods
		protected override void Awake()  
		{
			base.Awake();

            this.buttonsList = this.GetComponentsInChildren<OUIButton>(true).ToList();
        }
		#endregion

		#region Override Methods
		public override void Show(params object[] args)
		{
			base.Show();

			var session = SessionManager.Session;
			// Starts each title visit with empty social, friend and non-friend state, so that no
			// data is left over from an earlier session.
			session.SocialUserData = new SocialUserState(); 
			session.FriendStates = new Dictionary<string,ClientFriendState>();
			session.NonFriendStates = new Dictionary<string,ClientNonFriendState>();
			
			this.SetLoggingState(false);

			OOO.Set(this.progress, 0.0f);
			
			// 이미 로그인을 했다면
			if (LoginHelper.IsValidSocialSession() == true)
			{
				this.StartLogin(Consts.SOCIAL.FACEBOOK);
			}
		}

		public override void Close()
		{
			OUtil.OpenQuitPopup();
		}
        #endregion

        #region Private Methods
		private void StartLogin(ProjectN.Consts.SOCIAL socialType)
		{
			// 로그인 시도
			LoginHelper.Start(socialType, (result) =>
			{
			switch (result)
				{
				// BEGIN hides the buttons and shows the progress UI. Every failure state brings
				// the buttons back so the player can retry.
				case LoginHelper.State.BEGIN:   // 로그인 시도 중
					this.SetLoggingState(true);
					break;
					
				case LoginHelper.State.CANCEL:  // 취소
					this.SetLoggingState(false);
					MonoSingleton<WindowManager>.Instance.OpenYesPopup("로그인이 취소 되었어요.");
					break;

				case LoginHelper.State.CANCEL_VERSION_UPDATE_REQUIRED:  // 강제 업데이트 필요로 로그인 취소
					this.SetLoggingState(false);
					break;

				case LoginHelper.State.TIME_OUT: // timeout
					this.SetLoggingState(false);
					MonoSingleton<WindowManager>.Instance.OpenYesPopup("서버 연결이 원활하지 않아요.\n3G/4G/WIFI 연결을 확인해주세요.");
					break;

				case LoginHelper.State.SERVER_ERROR: // http error
					this.SetLoggingState(false);
					MonoSingleton<WindowManager>.Instance.OpenYesPopup("서버 연결이 원활하지 않아요.\n잠시 후 다시 시도해 보세요 (server error)");
					break;

				case LoginHelper.State.END:     // 끝
					this.StartLoadResource();
					break;					
				
				// The progress values rise 0.1, 0.2, 0.3 and 0.5 over the login stages.
				// LoadResource continues with 0.8 and then 1.
				case LoginHelper.State.GET_SOCIALINFO:  // FB로그인 State Success
					this.SetState(this.GetStateText(result), 0.1f);
					break;
				
				case LoginHelper.State.GET_USERINFO:    // FB정보 받아오는 중
					this.SetState(this.GetStateText(result), 0.2f);
					break;

				case LoginHelper.State.GET_FRIENDINFO:  // 친구정보 받아오기
					this.SetState(this.GetStateText(result), 0.3f);
					break;

				case LoginHelper.State.GET_SERVERINFO:  // 서버에 등록하기
					this.SetState(this.GetStateText(result), 0.5f);
					break;
				}
			});
		}		
		
		private void StartLoadResource()
		{
			StartCoroutine(this.LoadResource());
		}
		
		private IEnumerator LoadResource()
		{
			// Local Resource Load
			this.SetState("리소스 구성 중…", 0.8f);
			
			// Each initializer is awaited in turn, so the window and sound setup only start after
			// stage preload has finished.
			yield return StartCoroutine(StageController.Instance.Initialize());         // 스테이지 PreLoad
            yield return StartCoroutine(WindowManager.Instance.Initialize());           // 윈도우 PreLoad
            yield return StartCoroutine(global::Galnovik.Sound.SoundManager.Instance.Initialize());   // SoundManager 초기화

			this.SetState("로그인 성공!", 1);
			// The half-second pause leaves the completed bar and the success text on screen before
			// the transition.
			yield return new WaitForSeconds(0.5f);
            
            this.NextAction();
		}
		
		private void NextAction()
		{
            // 월드맵 화면 띄우기
            WindowManager windowManager = MonoSingleton<WindowManager>.Instance;

			windowManager.OpenTransition<WorldmapWindow>();
            windowManager.StartAfterLoginPopup();
		}
		
		private void SetState(string text, float percent)
		{
			OOO.Set(this.StateLbl, text);
			// Tweens the bar from its current value over tweenTime_s instead of jumping to the new
			// value.
			OOO.TweenValue(this.progress, percent, Window.tweenTime_s);
		}
		
		private void SetLoggingState(bool loggingIn)
		{
			this.buttonsList.ForEach(btn =>
			{
				OOO.Active(btn, !loggingIn);
			});

			// The buttons take the opposite state to the status label and progress bar, so only
			// one set is visible at a time. selectId is hidden in both states.
			OOO.Active(this.State, loggingIn);
			OOO.Active(this.progress, loggingIn);
			
			OOO.Active(this.selectId, false);
		}
		
		private string GetStateText(LoginHelper.State state)
		{
			// States without a case, such as BEGIN or END, give an empty string.
			string stat = string.Empty;
			
			switch(state)
			{
			case LoginHelper.State.GET_SOCIALINFO:
				stat = "페이스북 로그인 중…(1/3)";
				break;
				
			case LoginHelper.State.GET_USERINFO:
				stat = "페이스북 로그인 중…(2/3)";
				break;
				
			case LoginHelper.State.GET_FRIENDINFO:
				stat = "페이스북 로그인 중…(3/3)";
				break;
				
			case LoginHelper.State.GET_SERVERINFO:
				stat = "서버 연결 중…";
				break;
			}
			
			return stat;
		}
		#endregion

		#region Event Callbacks
		/// <summary>
		/// OnSocial and OnFacebook both start a Facebook login; only OnGuest uses the guest type.
		/// </summary>
		public void OnSocial()
		{
			this.StartLogin(Consts.SOCIAL.FACEBOOK);
		}

		public void OnFacebook()
		{
			this.StartLogin(Consts.SOCIAL.FACEBOOK);
		}

		public void OnGuest()
		{
			this.StartLogin(Consts.SOCIAL.GUEST);
		}
		#endregion
	}
}
