/*
 * In-stage pause window: Show pauses the stage and shows the sound settings, and the buttons
 * resume, restart or leave. Close is routed through OnResume, so any close of this window also
 * resumes play. Restart and leave call base.Close directly, so the stage ends without being
 * resumed first. With no moves made, leaving or restarting skips the confirmation.
 */
using UnityEngine;

using Galnovik;
using Galnovik.Sound;
using ProjectN.Game;

namespace ProjectN.Window
{
    public class PauseWindow : Window
    {
        public UISprite Background;
        public UIToggle SoundToggle;
        public UIToggle BGMToggle;

        public PauseWindow()
        {
        }

        public override void Show(params object[] args)
        {
            base.Show();

            var soundManager = MonoSingleton<SoundManager>.Instance;
            // These toggles are checked when the sound is off, the reverse of OptionWindow;
            // OnSound and OnBGM invert the value back.
            OOO.Set(SoundToggle, !soundManager.SoundOn);
            OOO.Set(BGMToggle, !soundManager.BgmOn);

            MonoSingleton<StageController>.Instance.PauseGame();
        }

		public override void Close()
		{
			// Any close of this window resumes the game.
			OnResume();
		}

        public void OnResume()
        {
			// Calls base.Close and not Close, since Close would call back into this method without
			// end.
			base.Close();

            MonoSingleton<StageController>.Instance.ResumeGame();
        }

        public void OnRestart()
        {
            var state = MonoSingleton<StageController>.Instance.State;
            // With a state and no moves made, the stage ends and the retry trigger fires with no
            // prompt; a null state takes the confirmation path.
            if (state != null && state.Moves == 0)
            {
                base.Close();
                MonoSingleton<StageController>.Instance.EndGame();
                MonoSingleton<WindowManager>.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.RetryStageClicked);
                return;
            }
            MonoSingleton<WindowManager>.Instance.OpenYesNoPopup("미션 진행 중이에요. 정말로 나가실 건가요?", (yes) =>
            {
                if (yes)
                {
                    // base.Close skips OnResume, so the game is not resumed just before EndGame.
                    base.Close();
                    MonoSingleton<StageController>.Instance.EndGame();
                    MonoSingleton<WindowManager>.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.RetryStageClicked);
                }
            });
        }

        public void OnBack()
        {
            var state = MonoSingleton<StageController>.Instance.State;
            // The same no-move shortcut as OnRestart, but it sends no retry trigger.
            if (state != null && state.Moves == 0)
            {
                base.Close();
                MonoSingleton<StageController>.Instance.EndGame();
                return;
            }

            var windowManager = MonoSingleton<WindowManager>.Instance;
            windowManager.OpenPopup(PopupWindow.PopupTypes.YesNo, "정말 나가실 건가요?", "확인", (yes) =>
            {
                if (yes)
                {
                    base.Close();
                    MonoSingleton<StageController>.Instance.EndGame();
                }
                else
                {
                    // Cancelling closes the pause window and resumes the game.
                    OnResume();
                }
            });
        }

        public void OnSound()
        {
            MonoSingleton<SoundManager>.Instance.SoundOn = !SoundToggle.value;
        }

        public void OnBGM()
        {
            MonoSingleton<SoundManager>.Instance.BgmOn = !BGMToggle.value;
        }
    }
}
