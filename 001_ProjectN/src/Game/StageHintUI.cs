/*
 * Shows a hint balloon telling the player how many seconds or moves remain. Begin fills the label
 * according to the stage mode and starts a HOTween sequence. The sequence swings the pivot in from
 * an offset, pops the balloon in and holds briefly. Its two Yoyo loops then play it back in
 * reverse once, and OnComplete hides the pivot.
 */
using UnityEngine;
using Holoville.HOTween;
using Galnovik;
using ProjectN.Game;
using ProjectN.Window;

namespace ProjectN.Game
{
    public class StageHintUI : MonoBehaviour
    {
        public Transform pivot;
        public Transform ballon;
        public UILabel content;

        protected Sequence seq;

        public void Init()
        {
            OOO.Active(pivot, false);
        }

        public void Begin(StageState state)
        {
            // Time mode reads EndRemainVolume as seconds, and every other mode reads it as moves.
            if (state.data.ModeType == ModeTypes.Time)
            {
                OOO.Set(content, L10n._("시간이 {0}초 남았어요!", state.EndRemainVolume));
            }
            else
            {
                OOO.Set(content, L10n._("이동이 {0}회 남았어요!", state.EndRemainVolume));
            }
            PlayAnimation();
        }

        protected void PlayAnimation()
        {
            // An unfinished sequence is killed first, so a repeated Begin restarts the animation
            // rather than running two at once.
            if (seq != null && !seq.isComplete)
            {
                seq.Kill();
            }

            // The pivot sits 50 units in from the left edge and a quarter of the window height
            // below centre. For a 1280 by 720 window that is (-590, -180).
            var pos = new Vector3(-WindowSize.Width * 0.5f + 50, -WindowSize.Height * 0.5f * 0.5f);

            OOO.Active(pivot, true);
            OOO.Position(pivot, pos);
            OOO.Rotation(pivot, 0f, 0f, 0f);

            OOO.Scale(ballon, 1f);
            OOO.Rotation(ballon, 0f, 0f, 0f);

            seq = new Sequence(new SequenceParms()
                .Loops(2, Holoville.HOTween.LoopType.Yoyo)
                .OnComplete(OnComplete));

            // With relative set, the pivot starts offset by (-200,-140) from pos and moves back
            // over 0.6 s while tilting to 10 degrees, then straightens in 0.2 s.
            seq.Insert(0.0f, HOTween.From(pivot, 0.6f, "localPosition", new Vector3(-200.0f, -140.0f), true  ) );
            seq.Insert(0.0f, HOTween.To(pivot, 0.6f, "localRotation", Quaternion.Euler(new Vector3(0.0f, 0.0f, 10.0f))));
            seq.Insert(0.6f, HOTween.To(pivot, 0.2f, "localRotation", Quaternion.Euler(Vector3.zero) ) );

            // The balloon grows from zero scale and a -25 degree tilt between 0.4 s and 0.8 s,
            // while the pivot is still arriving.
            seq.Insert(0.4f, HOTween.From(ballon, 0.4f, new TweenParms()
                .Prop("localRotation", new Vector3(0.0f, 0.0f, -25.0f))
                .Prop("localScale", Vector3.zero)));

            seq.AppendInterval(0.5f);
            seq.Play();
        }

        protected void OnComplete()
        {
            OOO.Active(pivot, false);
        }
    }
}
