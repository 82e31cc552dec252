/*
 * Drives the top bar: coins, cash, hearts, the heart timer, and buttons that open shops, social
 * screens and debug windows. Start reads the session's UserState once and then subscribes to
 * WindowModel values, so later changes redraw the labels. Once a second, Update pushes the heart
 * count and timer back into those same WindowModel values, and the subscriptions pass them on to
 * UpdateHeartInfo. cHeart and cHeartTime keep the last value of each, so either callback can
 * redraw both. The mail badge compares the newest message time with a PlayerPrefs value that
 * MailboxWindow writes when it opens.
 */
using static ProjectN.Consts;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Galnovik;
using ProjectN;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.State;
using Social;
using UnityEngine;

namespace ProjectN.Window
{
    public class HUDWindow : Window
    {
		public UILabel HeartLabel;
        public UILabel CoinLabel;
        public UILabel CashLbl;
		public UILabel HeartAddTimeLabel;
		public UISprite MessageNewIcon;
		
		/// <summary>
		/// The next realtime second at which Update does its work; 0 lets the first Update run at
		/// once.
		/// </summary>
		float nextUpdateTime_s = 0;
		/// <summary>
		/// Public because the coin tween in Start animates it by the field name "cCoin"; renaming
		/// the field breaks that tween, and the label shows this in-between value rather than the
		/// final total.
		/// </summary>
		public int cCoin;
		int cHeart;
		int cHeartTime;
		/// <summary>
		/// Starts true in Awake. Update clears it once the free-heart period runs out or the event
		/// is disabled. No shown code sets it back, so after that the HUD stays in normal heart
		/// mode.
		/// </summary>
		bool isHeartFreeEvent = false;

        //*================================================================================
        protected override void Awake()
        {
            base.Awake();
			isHeartFreeEvent = true;
		}

        //*================================================================================
        void Start()
		{
			UserState userState = SessionManager.Session.UserState;
			
			cCoin = userState.Coin;
			cHeart = userState.Heart;
			cHeartTime = userState.HeartModifiedTime;
			
			// "#,##0" groups thousands, e.g. 12345 shows as 12,345.
			OOO.Set(CoinLabel, cCoin.ToString("#,##0"));
			OOO.Set(HeartLabel, userState.Heart);
			OOO.Set(CashLbl, userState.Cash);
			
			//====================================================================================================
			WindowModel.Coin.SetValue(cCoin);
			// Each coin change tweens cCoin toward the new value over 0.5 seconds and redraws the
			// label on every step, so the number counts instead of jumping.
			WindowModel.Coin.OnChange += (x) =>
			{
				HOTween.To(this, 0.5f, new TweenParms()
				   .Prop("cCoin", x)
				   .OnUpdate(() => OOO.Set(CoinLabel, cCoin.ToString("#,##0")))
				);
			};
			
			WindowModel.Cash.OnChange += (x) =>
			{
				OOO.Set(CashLbl, x);
			};

			// Heart and timer changes each store their own half and then redraw both, because the
			// label text depends on the pair.
			WindowModel.Heart.OnChange += (x) =>
			{
				cHeart = x;
				UpdateHeartInfo(cHeart, cHeartTime);
			};

			WindowModel.HeartTime.OnChange += (x) =>
			{
				cHeartTime = x;
				UpdateHeartInfo(cHeart, cHeartTime);
			};
			
			WindowModel.MessageCount.OnChange += (count) =>
			{
				RefreshMailBoxNewIcon();
			};
			// Called once directly so the badge is right before any MessageCount change arrives.
			RefreshMailBoxNewIcon();
		}
		
		public override void Show(params object[] args)
		{
			base.Show ();
		}
		
		//*================================================================================
		public void Update()
		{
			// Limits the body to once per second of real time, which keeps running while the
			// game's time scale is changed.
			if(nextUpdateTime_s > Time.realtimeSinceStartup)
			{
				return;
			}
			
			nextUpdateTime_s = Time.realtimeSinceStartup + 1;


			if(isHeartFreeEvent){
				var userState = SessionManager.Session.UserState;
				// Remaining free-heart time, counted from CreateAt plus HH against the current
				// timestamp; it turns negative once that point has passed.
				int mHeartTime = userState.CreateAt + HH - Timestamp.ToTimestamp(true);
				if(mHeartTime >= 0 && userState.EnableFreeHeartEvent){
					WindowModel.HeartTime.SetValue(mHeartTime);
				}else{
					isHeartFreeEvent = false;
				}
			}else{
				UserState userState = SessionManager.Session.UserState;
				// Below the maximum, the timer shows the time to the next refill; at the maximum
				// it is pinned to the full HeartRefillInterval.
				if(userState.Heart < userState.MaxHeart)
				{
					int leftTime = userState.CalculateNextHeartRefill();
					WindowModel.Heart.SetValue(userState.Heart);
					WindowModel.HeartTime.SetValue(leftTime);
				}
				else
				{
					WindowModel.Heart.SetValue(userState.Heart);
					WindowModel.HeartTime.SetValue(HeartRefillInterval);
				}
			}
		}
		
		/// <summary>
		/// Draws the count and the timer from the pair passed in; isHeartFreeEvent picks the mode
		/// first, then the count decides.
		/// </summary>
		public void UpdateHeartInfo(int mHeart, int mHeartTime)
		{
			if(isHeartFreeEvent){
				OOO.Set(HeartLabel, "∞");
				OOO.Set(HeartAddTimeLabel, OUtil.Time2HHMMSS(mHeartTime));
			}else if (mHeart >= 5)
			{
				// A count of 5 or more shows "max" in place of the countdown.
				OOO.Set(HeartLabel, "x" + mHeart);
				OOO.Set(HeartAddTimeLabel, "max");
			}
			else
			{
				// Negative times clamp to 0 and the rest prints as minutes:seconds, e.g. 125 gives
				// "2:05" and -3 gives "0:00".
				mHeartTime = Mathf.Max(mHeartTime, 0);
				string strTime = string.Format("{0}:{1:D2}", mHeartTime / 60, mHeartTime % 60);
				OOO.Set(HeartLabel, "x" + mHeart);
				OOO.Set(HeartAddTimeLabel, strTime);
			}
		}
		
		//*================================================================================
		public void OnHeart()
		{
			MonoSingleton<WindowManager>.Instance.OpenShop(Consts.ITEM_TYPE.HEART);
		}

		//*================================================================================
		public void OnCoin()
		{
			MonoSingleton<WindowManager>.Instance.OpenShop(Consts.ITEM_TYPE.COIN);
		}

		//*================================================================================
		public void OnCash()
		{
			MonoSingleton<WindowManager>.Instance.OpenShop(Consts.ITEM_TYPE.CASH);
		}

		//*================================================================================
		public void OnFriends()
		{
			// Guests get GuestModeWindow1 instead of the friends list; OnInvite makes the same
			// choice.
			var social = MonoSingleton<SocialHandler>.Instance;
			
			if(social.IsGuestMode == true)
			{
				MonoSingleton<WindowManager>.Instance.Open<GuestModeWindow1>();
			}
			else
			{
				MonoSingleton<WindowManager>.Instance.Open<FriendsWindow>();
			}
		}

		//*================================================================================
		public void OnInvite()
		{
			var social = MonoSingleton<SocialHandler>.Instance;
			
			if(social.IsGuestMode == true)
			{
				MonoSingleton<WindowManager>.Instance.Open<GuestModeWindow1>();
			}
			else
			{
				MonoSingleton<WindowManager>.Instance.Open<InviteFriendsWindow>();
			}
		}

		//*================================================================================
		public void OnMessage()
		{
			MonoSingleton<WindowManager>.Instance.Open<MailboxWindow>();

			// Hides the badge at once. The PlayerPrefs value that MailboxWindow stores on opening
			// keeps it hidden on later refreshes until a newer message arrives.
			OOO.Active(MessageNewIcon,false);
		}

		//*================================================================================
		public void OnOption()
		{
			MonoSingleton<WindowManager>.Instance.Open<OptionWindow>();
		}

		//*================================================================================
		public void OnAchievement()
		{
			//이미로그인되어있으면
			if(SocialGameServices.IsLoggedIn())
			{
				SocialGameServices.ShowAchievementsUI();
			}
			else
			{
				// Achievements show only after a successful login; a failed login does nothing
				// more, and OnLeaderBoard follows the same pattern.
				SocialGameServices.LoginAsync( (success)=>{
					if(success)
						SocialGameServices.ShowAchievementsUI();
				});
			}
		}
		
		//*================================================================================
		public void OnLeaderBoard()
		{
			//리더보드용로그인
			if(SocialGameServices.IsLoggedIn()){
				SocialGameServices.ShowLeaderboardUI();
			}else{
				SocialGameServices.LoginAsync( (success)=>{
					if(success) SocialGameServices.ShowLeaderboardUI();
				});
			}
		}

		//*================================================================================
		public void OnHack()
		{
			MonoSingleton<WindowManager>.Instance.Open<HackWindow>();
		}
		
		//*================================================================================
		public void OnLog()
		{
			MonoSingleton<WindowManager>.Instance.Open<LogWindow>();
		}
		
		//*================================================================================
		public void OnToPlayerBtnClicked()
		{
			var windowManager = MonoSingleton<WindowManager>.Instance;
			var worldmap = windowManager.Get<WorldmapWindow>();
			worldmap.MoveScrollToUserPos();
		}
		
		public void RefreshMailBoxNewIcon()
		{
			bool isMessageNew = false;
			var lastMessageTime = LogicHelper.GetLastMessageTime_s();
			// The stored value defaults to -1 when it was never written. A last message time of -1
			// (no messages) therefore shows no badge, while any real time shows it until the
			// mailbox is opened.
			if(lastMessageTime > PlayerPrefs.GetInt("ghaldfjaefij123", -1))
				isMessageNew = true;
			OOO.Active(MessageNewIcon, isMessageNew);
		}
		
    }
}
