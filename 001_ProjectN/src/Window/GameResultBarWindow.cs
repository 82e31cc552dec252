/*
 * Stage result banner that slides in from above, waits, then slides down and closes. Show reads
 * success from the first argument, hides the bar and touch area, and starts Begin. Begin sets the
 * clear or fail image, text and sound, and tweens Target to the center. It then waits for a touch
 * or 1.6 seconds, with a one-second minimum, tweens Target below the screen and closes. Close only
 * records a touch, so it shortens the wait instead of closing at once.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

using ProjectN.Game;
using ProjectN.GameData;
using ProjectN.Helper;

namespace ProjectN.Window
{
    public class GameResultBarWindow : Window
    {
		const float delayTime_s = 0.2f;
        const float waitTime_s = 1.6f;
        
        public BoxCollider2D TouchArea;
        public Transform Target;
        public UISprite Background;
        public UISprite ResultImage;
        public OUILabel ResultMessage;

        protected bool hasTouch = false;

        public override void Show(params object[] args)
        {
            base.Show(args);

            bool success = (bool)args[0];

            OOO.DimensionX(Background, (WindowSize.Width + 100));
            // The touch area stays off until Begin runs, so taps made while the window is opening
            // reach nothing.
            OOO.Active(TouchArea, false);
            OOO.ColliderSize(TouchArea, WindowSize.Width, WindowSize.Height);
            OOO.Active(Target, false);

            StartCoroutine(Begin(success));
        }

        public override void Close()
        {
            OnTouch();
        }

        public IEnumerator Begin(bool success)
        {
            this.hasTouch = false;

            // 화면 설정
            OOO.Set (ResultImage, success ? "stage_clear_bar" : "stage_fail_bar");
            OOO.Set(ResultMessage, success ? "스테이지 성공!" : "스테이지 실패");
            OOO.Active(TouchArea, true);
            OOO.Active(Target, true);
            // Target starts one window height above center, off screen, and is then tweened down
            // to the center.
            OOO.Position(Target, 0, WindowSize.Height);
            OOO.PlaySound(success ? SoundType.stage_clear : SoundType.stage_fail);

            yield return new WaitForSeconds (delayTime_s);

            OOO.PlaySound (SoundType.stage_goal);
            HOTween.To(Target, 0.6f, "localPosition", new Vector3(0,0), false, EaseType.EaseOutBack, 0f);
            
            // 결과 노출 대기
            yield return StartCoroutine (this.WaitTouchOrTime (waitTime_s));

            OOO.PlaySound (SoundType.stage_goal);
            HOTween.To(Target, tweenTime_s, "localPosition", new Vector3(0,-WindowSize.Height));

            // The code waits only delayTime_s after starting the exit tween before it hides Target
            // and closes.
            yield return new WaitForSeconds (delayTime_s);

            OOO.Active(Target, false);
            base.Close ();
        }

		protected IEnumerator WaitTouchOrTime(float time_s)
		{			
			float beginTime_s = Time.time;

			// 최소 터치 시간
			yield return new WaitForSeconds(1.0f);

			// With waitTime_s at 1.6, the banner holds for 1 to 1.6 seconds after the slide-in
			// starts, depending on when the touch comes.
			while(!hasTouch && (Time.time - beginTime_s) < time_s) {
				yield return null;
			}
		}

		public void OnTouch()
		{
			this.hasTouch = true;
		}
    }
}
