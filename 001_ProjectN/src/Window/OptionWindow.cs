/*
 * Settings window with sound and music toggles, language, account and version info, and buttons
 * for Google and Facebook linking, coupons, support mail and leaving the game. Show fills every
 * label from the current state. The two Update*Btn methods run again after each login change, so
 * the button text follows the new state. Facebook goes through SocialLoginToggle: with a session
 * it confirms, logs out and reloads the game, and without one it starts a background login.
 */
using UnityEngine;

using static ProjectN.Consts;
using Galnovik;
using Galnovik.Sound;
using ProjectN.Helper;
using ProjectN.State;
using System;
using ProjectN.Builder;
using Social;

namespace ProjectN.Window
{
    public class OptionWindow : Window
	{
		public UIToggle SoundToggle;
        public UIToggle BGMToggle;
        public UILabel VersionLbl;
		public UILabel LangaugeLbl;
		public UILabel UidLbl;
		public OUIButton GoogleBtn;
		public OUIButton FacebookBtn;
		
        public OptionWindow()
		{
		}

		public override void Show(params object[] args)
		{
			base.Show();

			var soundManager = MonoSingleton<SoundManager>.Instance;
			OOO.Set(SoundToggle, soundManager.SoundOn);
			OOO.Set(BGMToggle, soundManager.BgmOn);

			//====================================================================================================
			//* Account Information
            var social = MonoSingleton<SocialHandler>.Instance;
            // The member number shows only for non-guest accounts; guests get an empty label.
            if (social.SocialType != SOCIAL.GUEST)
            {
                var uid = SessionManager.Session.UserState.SocialInfo.Uid;
                OOO.Set(UidLbl, L10n.Format("회원 번호: {0}", uid));
            }
            else
                OOO.Set(UidLbl, string.Empty);

            //====================================================================================================
            //* Version Label
            var builderPrefs = MonoSingleton<BuildPrefs>.Instance;
            // The version text is the bundle version followed by the game server in brackets.
            var version = string.Format("{0} ({1})", builderPrefs.BundleVersion, builderPrefs.GameServer);
			var language = L10n.language;

			OOO.Set(VersionLbl, L10n.Format("현재 버전: {0}", version));
			OOO.Set(LangaugeLbl, L10n.Format("언어: {0}", language));

			UpdateGoogleBtn();
			UpdateFacebookBtn();
        }
        
        //*================================================================================
		protected void UpdateGoogleBtn()
		{
		    var isLoggedIn = SocialGameServices.IsLoggedIn();
		    OOO.Text(GoogleBtn, isLoggedIn ? "구글플러스 로그아웃" : "구글플러스 연결하기");
		}
		
        //*================================================================================
		protected void UpdateFacebookBtn()
		{
		    // The Facebook label follows the session state of the social bridge.
		    var isLoggedIn = MonoSingleton<SocialHandler>.Instance.SocialBridge.IsValidSession();
		    OOO.Text(FacebookBtn, isLoggedIn ? "페이스북 로그아웃" : "페이스북 연결하기");
		}

		//*================================================================================
		public void OnSound()
		{
			// Here the toggle is checked when sound is on; PauseWindow uses the reverse.
			MonoSingleton<SoundManager>.Instance.SoundOn = SoundToggle.value;
		}

		//*================================================================================
		public void OnBGM()
		{
			MonoSingleton<SoundManager>.Instance.BgmOn = BGMToggle.value;
		}
		
		//*================================================================================
		public void OnLocale()
		{
			MonoSingleton<WindowManager>.Instance.Open<LocaleWindow>();
		}
		
		//*================================================================================
		public void OnUnregister()
		{
			var windowManager = MonoSingleton<WindowManager>.Instance;
			// Unregister runs only after the player confirms.
			windowManager.OpenYesNoPopup("게임 탈퇴 시 기존 진행 상황이 모두 사라지게 됩니다. 게임을 정말 탈퇴하시겠습니까?",(result)=>{
				if(!result) return;
				LogicHelper.Unregister();
			});
		}
		
		//*================================================================================
		public void OnCoupon()
		{
			MonoSingleton<WindowManager>.Instance.Open<CouponWindow>();
		}

        //*================================================================================
		public void OnCustomerService()
		{
            var builderPrefs = MonoSingleton<BuildPrefs>.Instance;
            string version = builderPrefs.BundleVersion;

            var uid = SessionManager.Session.UserState.SocialInfo.Uid;

            // 메일 제목, 내용
            string to = "support@mail.example";
            string subject = "[DessertSage] Contact Us";
            // The body is a localized template filled with the user's UID and bundle version.
            string body =  L10n._("문의메일_템플릿:2", uid, version);

            cNative.SendEmail(to, subject, body);
		}
		
		//*================================================================================
		public void OnGoogle()
		{
			// A logout refreshes the label at once; a login refreshes it in the callback whether
			// or not it worked.
			if(SocialGameServices.IsLoggedIn())
			{
				SocialGameServices.Logout();
				UpdateGoogleBtn();
			}
			else
			{
				SocialGameServices.LoginAsync((success)=>{
					UpdateGoogleBtn();
				});
			}
		}
		
		//*================================================================================
		public void OnFacebook()
		{
			SocialLoginToggle(SOCIAL.FACEBOOK, (success)=>{
				UpdateFacebookBtn();
			});
		}
		
		internal void SocialLoginToggle(SOCIAL socialType, Action<bool> callback)
		{
		    var bridge = MonoSingleton<SocialHandler>.Instance.SocialBridge;
			// With no bridge the method returns without calling the callback, so the Facebook
			// label is not refreshed.
			if(bridge == null) return;

			if(bridge.IsValidSession())
			{
				// On confirm it logs out, reports success, then reloads the game; if the player
				// declines, nothing happens and the callback is not called.
				MonoSingleton<WindowManager>.Instance.OpenYesNoPopup("로그아웃 하시겠습니까?", (result)=>{
				    if (result)
				    {
				        LoginHelper.Logout(socialType);
				        if(callback != null) callback(true);
						MonoSingleton<GameManager>.Instance.Reload();
				    }
				});
			}
			else
			{
                // Without a session, the callback goes to the background login, which reports the
                // result.
                LoginHelper.StartInBackground(socialType, callback);
			}
		}
	}
}
