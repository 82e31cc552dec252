namespace ProjectN.Window
{
    #region ExternalNamespaces
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using ProjectN.Helper;
    using ProjectN.State.SubState;
    using ProjectN.Window.Module;
    #endregion

    /// <summary>
    /// Entry point of the window framework. It registers every window type with the controller,
    /// opens and closes windows (queued, or at once with the Immediate forms), shows toasts, and
    /// answers the window events and triggers that the screens and stages send.
    /// Windows are created under this object's GameObject (the UI root).
    /// </summary>
    public class WindowManager : MonoSingleton<WindowManager>
    {
        #region Nested Types
        /// <summary>
        /// Buttons pressed in a window that a later step reads (the stage brain, the world map).
        /// </summary>
        public enum WindowTrigger
        {
            RetryStageClicked,
            NextStageStartClicked,
            StageContinueClicked,
        }

        /// <summary>
        /// Events handled by the manager on its next frame.
        /// </summary>
        public enum WindowEvent
        {
            OpenUnlockPopup,
            OnStageEnd_WorldmapReady,
        }

        public class WindowEventQueue
        {
            private HashSet<WindowTrigger> triggers = new HashSet<WindowTrigger>();
            private Queue<WindowEvent> events = new Queue<WindowEvent>();

            public void SendTrigger(WindowTrigger trigger)
            {
                this.triggers.Add(trigger);
            }

            /// <summary>
            /// With consume the trigger is taken away, so it is seen once.
            /// </summary>
            public bool IsTriggered(WindowTrigger trigger, bool consume)
            {
                bool triggered = this.triggers.Contains(trigger);
                if (triggered && consume)
                {
                    this.triggers.Remove(trigger);
                }
                return triggered;
            }

            public void SendEvent(WindowEvent windowEvent)
            {
                this.events.Enqueue(windowEvent);
            }

            public bool TryGetEvent(out WindowEvent windowEvent)
            {
                windowEvent = default(WindowEvent);
                if (this.events.Count == 0)
                {
                    return false;
                }
                windowEvent = this.events.Dequeue();
                return true;
            }
        }
        #endregion

        #region Variables
        private WindowContainer container;
        private WindowController controller;
        private bool initialized;
        #endregion

        #region Properties
        public ToastModule Toast { get; private set; }

        public WindowEventQueue EventQueue { get; private set; }
        #endregion

        #region MonoBehaviour Methods
        private void Awake()
        {
            this.container = new WindowContainer();
            this.EventQueue = new WindowEventQueue();
            this.controller = new WindowController(this, this.container, this.gameObject);
            this.Toast = new ToastModule(this, this.controller);

            // What the title and the login need; the rest comes with Initialize. The HUD is here
            // too, as every body window that opens places it.
            this.controller.SetupWindowData<HUDWindow>(false, LayerType.HUD, ShieldType.None, TweenType.None, false, false);
            this.controller.SetupBodyWindowData<TitleWindow>(false, false);
            this.controller.SetupPopupWindowData<PopupWindow>(false);
            this.controller.SetupPopupWindowData<QuitWindow>(false);
            this.controller.SetupPopupWindowData<AskOverwriteWindow>(false);
            this.controller.SetupPopupWindowData<GuestModeWindow1>(false);
            this.controller.SetupWindowData<LoadingWindow>(false, LayerType.Float, ShieldType.Shield, TweenType.None, false, true);
            this.controller.SetupWindowData<SwitchWindow>(false, LayerType.Float, ShieldType.None, TweenType.None, false, false);
            this.controller.SetupWindowData<ToastWindow>(false, LayerType.Float, ShieldType.None, TweenType.None, false, false);
        }

        private void Update()
        {
            // The device back key closes the top window once the queued actions are done.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.controller.ReserveClose();
            }

            this.controller.Update();

            WindowEvent windowEvent;
            while (this.EventQueue.TryGetEvent(out windowEvent))
            {
                switch (windowEvent)
                {
                    case WindowEvent.OpenUnlockPopup:
                        StartCoroutine(OnOpenUnlockPopup());
                        break;

                    case WindowEvent.OnStageEnd_WorldmapReady:
                        StartCoroutine(OnStageEnd_WorldmapReady());
                        break;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Registers the windows of the world map, the stage and the menus, a few a frame.
        /// </summary>
        public IEnumerator Initialize()
        {
            if (this.initialized)
            {
                yield break;
            }
            this.initialized = true;

            this.controller.SetupBodyWindowData<WorldmapWindow>(false, true);
            this.controller.SetupBodyWindowData<GameWindow>(false, false);
            this.controller.SetupBodyWindowData<StageMakerWindow>(true, false);
            yield return null;

            // Stage popups. The banners and the tutorial bubble move themselves; the bubble keeps
            // the board visible and free.
            this.controller.SetupPopupWindowData<StageInfoWindow>(false);
            this.controller.SetupPopupWindowData<GameInfoWindow>(false);
            this.controller.SetupPopupWindowData<BoostShopWindow>(false);
            this.controller.SetupPopupWindowData<PauseWindow>(false);
            this.controller.SetupWindowData<GameGoalWindow>(false, LayerType.Popup, ShieldType.Shield, TweenType.None, false, false);
            this.controller.SetupWindowData<GameResultBarWindow>(false, LayerType.Popup, ShieldType.Shield, TweenType.None, false, false);
            this.controller.SetupWindowData<TutorialWindow>(false, LayerType.Popup, ShieldType.None, TweenType.None, false, false);
            this.controller.SetupPopupWindowData<GameAskContinueWindow>(false);
            this.controller.SetupPopupWindowData<ResultWindow>(false);
            this.controller.SetupPopupWindowData<ResultFailWindow>(false);
            this.controller.SetupPopupWindowData<HighScoreWindow>(false);
            yield return null;

            // Shop and rewards.
            this.controller.SetupPopupWindowData<ShopWindow>(false);
            this.controller.SetupPopupWindowData<NotEnoughGoodsWindow>(false);
            this.controller.SetupPopupWindowData<RewardWindow>(false);
            this.controller.SetupPopupWindowData<DailyRewardWindow>(false);
            this.controller.SetupPopupWindowData<CouponWindow>(false);
            this.controller.SetupPopupWindowData<ReviewPopup>(false);
            yield return null;

            // Friends and messages.
            this.controller.SetupPopupWindowData<FriendsWindow>(false);
            this.controller.SetupPopupWindowData<FriendProfileWindow>(false);
            this.controller.SetupPopupWindowData<FriendHelpWindow>(false);
            this.controller.SetupPopupWindowData<SendGiftTargetSelectWindow>(false);
            this.controller.SetupPopupWindowData<SendGiftWindow>(false);
            this.controller.SetupPopupWindowData<GiftRequestNotifyWindow>(false);
            this.controller.SetupPopupWindowData<RequestWindow>(false);
            this.controller.SetupPopupWindowData<MailboxWindow>(false);
            this.controller.SetupPopupWindowData<InviteFriendsWindow>(false);
            this.controller.SetupPopupWindowData<GuestModeWindow2>(false);
            yield return null;

            // Episodes, options and the rest.
            this.controller.SetupPopupWindowData<UnlockWindow>(false);
            this.controller.SetupPopupWindowData<UnlockSuccessPopup>(false);
            this.controller.SetupPopupWindowData<EpisodeCompletePopup>(false);
            this.controller.SetupPopupWindowData<EpisodePridePopup>(false);
            this.controller.SetupPopupWindowData<PrideAndGetCoinPopup>(false);
            this.controller.SetupPopupWindowData<OptionWindow>(false);
            this.controller.SetupPopupWindowData<LocaleWindow>(false);
            this.controller.SetupPopupWindowData<EventWindow>(false);
            this.controller.SetupPopupWindowData<PolicyAgreementWindow>(false);
            this.controller.SetupPopupWindowData<HackWindow>(false);
            this.controller.SetupPopupWindowData<LogWindow>(false);
            yield return null;
        }

        /// <summary>
        /// Queues the open; the window is returned (when it is already made) before it shows.
        /// </summary>
        public T Open<T>(params object[] args) where T : Window
        {
            this.controller.AddOpenAction(typeof(T), args);
            return this.controller.GetWindow(typeof(T)) as T;
        }

        public void Open(System.Type type, params object[] args)
        {
            this.controller.AddOpenAction(type, args);
        }

        /// <summary>
        /// Opens at once, past the queue; the window is shown when this returns.
        /// </summary>
        public T OpenImmediate<T>(params object[] args) where T : Window
        {
            this.controller.Open(typeof(T), args);
            return this.controller.GetWindow(typeof(T)) as T;
        }

        public void Close<T>() where T : Window
        {
            this.controller.AddCloseAction(typeof(T));
        }

        public void Close(System.Type type)
        {
            this.controller.AddCloseAction(type);
        }

        public void CloseImmediate<T>() where T : Window
        {
            this.controller.Close(typeof(T));
        }

        /// <summary>
        /// The window of that type when it is open, else null.
        /// </summary>
        public T Get<T>() where T : Window
        {
            WindowData data = this.controller.GetWindowData(typeof(T));
            if (data == null || data.state != WindowStates.Open)
            {
                return null;
            }
            return data.window as T;
        }

        /// <summary>
        /// After delay_s, opens the window with args and waits until it has closed again.
        /// </summary>
        public IEnumerator waitForOpenCloseWindow<T>(float delay_s, params object[] args) where T : Window
        {
            yield return new WaitForSeconds(delay_s);

            WindowData data = this.controller.GetWindowData(typeof(T));
            if (data == null)
            {
                yield break;
            }

            yield return this.controller.Open(typeof(T), args);
            while (data.state != WindowStates.Close)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The popups after login, one after another: the terms, the daily reward, the notices,
        /// the newest gift request of a friend and, until the review is written, the review prompt.
        /// </summary>
        public void StartAfterLoginPopup()
        {
            StartCoroutine(AfterLoginPopup());
        }
        #endregion

        #region Coroutines
        private IEnumerator AfterLoginPopup()
        {
            if (!LogicHelper.IsCheckedEULA())
            {
                yield return waitForOpenCloseWindow<PolicyAgreementWindow>(0.5f);
            }

            if (LogicHelper.CanDailyReward())
            {
                yield return waitForOpenCloseWindow<DailyRewardWindow>(0.5f);
                // The reward notice it opens goes through the queue.
                while (this.controller.GetWindowData(typeof(RewardWindow)).state != WindowStates.Close)
                {
                    yield return null;
                }
            }

            if (WindowModel.NoticeUrls != null)
            {
                foreach (string url in WindowModel.NoticeUrls)
                {
                    yield return waitForOpenCloseWindow<EventWindow>(0.1f, url);
                }
            }

            var messages = SessionManager.Session.UserState.Messages;
            if (messages != null)
            {
                ProjectN.State.SubState.Data.Request newest = null;
                foreach (var message in messages.Values)
                {
                    if (message.MessageType == Consts.MESSAGE_TYPE.GIFT_REQUEST
                        && SocialHelper.GetFriendData(message.From) != null
                        && (newest == null || newest.At < message.At))
                    {
                        newest = message;
                    }
                }

                if (newest != null)
                {
                    yield return waitForOpenCloseWindow<GiftRequestNotifyWindow>(0.1f, newest);
                }
            }

            if (LogicHelper.CanWriteReview())
            {
                yield return waitForOpenCloseWindow<ReviewPopup>(0.1f);
            }
        }

        /// <summary>
        /// After an episode is unlocked: the helpers, then the episode's end with its hearts, then
        /// the boast to friends.
        /// </summary>
        private IEnumerator OnOpenUnlockPopup()
        {
            yield return waitForOpenCloseWindow<UnlockSuccessPopup>(0.1f);
            yield return EpisodeCompletePopups();

            WorldmapWindow worldmap = Get<WorldmapWindow>();
            if (worldmap != null)
            {
                worldmap.RefreshStageLockEnabledState();
            }
        }

        private IEnumerator EpisodeCompletePopups()
        {
            EpisodeState episode = SessionManager.Session.UserState.Episode;
            if (episode.LastOpenedUnlockPopupIndex == episode.LastUnlockIndex)
            {
                yield break;
            }

            yield return waitForOpenCloseWindow<EpisodeCompletePopup>(0.1f);
            if (!MonoSingleton<Social.SocialHandler>.Instance.IsGuestMode)
            {
                yield return waitForOpenCloseWindow<EpisodePridePopup>(0.1f);
            }
        }

        /// <summary>
        /// The world map is back after a stage: the boast when a friend's score was beaten, an
        /// episode end reached meanwhile, then the next stage or the same one again, as the result
        /// window asked.
        /// </summary>
        private IEnumerator OnStageEnd_WorldmapReady()
        {
            bool next = this.EventQueue.IsTriggered(WindowTrigger.NextStageStartClicked, true);
            bool retry = this.EventQueue.IsTriggered(WindowTrigger.RetryStageClicked, true);

            var checker = WindowModel.StageHighScoreChecker;
            if ((next || retry) && checker.HighScoreDataAvailable)
            {
                yield return waitForOpenCloseWindow<HighScoreWindow>(0.1f, checker.GetHighScoreDiffData());
            }

            yield return EpisodeCompletePopups();

            WorldmapWindow worldmap = Get<WorldmapWindow>();
            if (worldmap == null)
            {
                yield break;
            }

            worldmap.ButtonClickAvailable = true;
            if (next)
            {
                worldmap.ProcessNextButton();
            }
            else if (retry)
            {
                worldmap.ProcessRetryButton();
            }
        }
        #endregion
    }
}
