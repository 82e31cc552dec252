/*
 * In-stage window that holds the top and bottom bars. Show only positions those bars;
 * BeginAnimation slides them in from 300 units outside, and EndAnimation slides them back out.
 * Close and OnMenu both open PauseWindow, but only while the stage is playing, and Close first
 * dismisses an open boost instead. When the app is paused during play, PauseWindow opens
 * immediately unless one already exists.
 */
using Holoville.HOTween;
using ProjectN.Game;
using UnityEngine;

namespace ProjectN.Window
{
    public class GameWindow : Window
    {
        public Transform Top;
        public Transform Bottom;
        public Component.InboostUI BoostUI;
        public StageTopBar TopBar;
        
        /// <summary>
        /// Unity calls this on both pause and resume; only a pause during play acts, and the Get
        /// check keeps a second PauseWindow from stacking.
        /// </summary>
        void OnApplicationPause(bool pauseStatus) {
            StageState state = StageController.Instance.State;
            bool isPlaying = state.IsPlaying;
            if (isPlaying == false) {                
                return;
            }

            if (pauseStatus) {
                var window = WindowManager.Instance.Get<PauseWindow>();
                if (window == null) {
                    WindowManager.Instance.OpenImmediate<PauseWindow>();
                }
            }
        }

        public override void Show(params object[] args)
        {
            WindowGadget.RepositionTopBottom (Top, Bottom);
        }

        public override void Close()
        {
            // An open boost takes priority: the first Close only dismisses it, and a later Close
            // can then pause.
            if (BoostUI.CurBoost != null)
            {
                BoostUI.OnBoostClose();
                return;
            }

            StageState state = StageController.Instance.State;
            if (!state.IsPlaying)
            {
                return;
            }

            WindowManager.Instance.Open<PauseWindow>();
        }

        public void BeginAnimation()
        {
            // From with relative offsets: each bar starts 300 units beyond its set position and
            // eases back to it.
            HOTween.From(Top, 0.6f, new TweenParms().Prop("localPosition", new Vector3(0, 300), true).Ease(EaseType.EaseOutBack));
            HOTween.From(Bottom, 0.6f, new TweenParms().Prop("localPosition", new Vector3(0, -300), true).Ease(EaseType.EaseOutBack));
        }

        public void EndAnimation()
        {
            HOTween.To(Top, tweenTime_s, new TweenParms().Prop("localPosition", new Vector3(0, 300), true).Ease(EaseType.EaseInBack));
            HOTween.To(Bottom, tweenTime_s, new TweenParms().Prop("localPosition", new Vector3(0, -300), true).Ease(EaseType.EaseInBack));
        }

        public void OnMenu()
        {
            StageState state = StageController.Instance.State;
            if (!state.IsPlaying)
            {
                return;
            }

            WindowManager.Instance.Open<PauseWindow>();
        }
    }
}
