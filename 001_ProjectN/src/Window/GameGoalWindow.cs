/*
 * Stage intro banner that shows the goal icon and description for the stage's mode and then closes
 * itself. After the opening tween, TweenFin plays the intro sound and starts a coroutine. The
 * coroutine waits at least one second, then until a touch or three seconds from its start,
 * whichever comes first; only then does it call base.Close. Close is routed to OnTouch, so a close
 * request only ends the wait early.
 */
using System.Collections;
using UnityEngine;

using ProjectN.Game;
using ProjectN.GameData;
using ProjectN.Helper;

namespace ProjectN.Window
{
    public class GameGoalWindow : Window
    {
        const float WaitTime_s = 3.0f;

        public BoxCollider2D TouchArea;
        public UISprite Background;
        public OUILabel GoalMessage;
        public UISprite GoalIcon;

        protected bool hasTouch = false;


        public override void Show(params object[] args)
        {
            base.Show(args);

            StageData data = (StageData)args[0];

            OOO.DimensionX(Background, (WindowSize.Width + 100));
            // The collider spans the whole window, so a tap anywhere counts as a touch.
            OOO.ColliderSize(TouchArea, WindowSize.Width, WindowSize.Height);
            OOO.Set(GoalIcon, WindowHelper.GetGoalIcon(data.ModeType));

            // For modes not listed here, GoalMessage keeps its previous text.
            switch (data.ModeType)
            {
                case ModeTypes.Time:
                    OOO.Set(GoalMessage, "시간모드 설명");
                    break;

                case ModeTypes.Score:
                    OOO.Set(GoalMessage, "점수모드 설명");
                    break;

                case ModeTypes.Jelly:
                    OOO.Set(GoalMessage, "젤리모드 설명");
                    break;

                case ModeTypes.Mouse:
                    OOO.Set(GoalMessage, "쥐모드 설명");
                    break;

                case ModeTypes.Collect:
                    OOO.Set(GoalMessage, "수집모드 설명");
                    break;
            }
        }

        public override void Close()
        {
            OnTouch();
        }

        public override void TweenFin()
        {
            base.TweenFin();
            OOO.PlaySound(SoundType.stage_intro);
            StartCoroutine(BeginWaitTouchOrTime());
        }

        public IEnumerator BeginWaitTouchOrTime()
        {
            // Cleared here, so a touch that came before TweenFin does not cut the wait short.
            this.hasTouch = false;
            yield return StartCoroutine(this.WaitTouchOrTime());
            base.Close();
        }

		protected IEnumerator WaitTouchOrTime()
		{			
			float beginTime_s = Time.time;

			// 최소 터치 시간
			yield return new WaitForSeconds(1.0f);

			// The time is measured from before the one-second minimum, so the three seconds
			// include it: untouched, the window closes about 3 seconds after TweenFin, and touched
			// at once, after about 1.
			while(!hasTouch && (Time.time - beginTime_s) < WaitTime_s) {
				yield return null;
			}
		}

		public void OnTouch()
		{
			this.hasTouch = true;
		}
    }
}
