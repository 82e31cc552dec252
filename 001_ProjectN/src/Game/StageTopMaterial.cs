/*
 * One collection-goal slot in the top bar shows a block icon and either the remaining count or a
 * check mark. It can give the icon a short pulse when the count changes.
 */
namespace ProjectN.Game
{
    using Helper;
    using Holoville.HOTween;
    using System.Linq;
    using UnityEngine;

    public class StageTopMaterial : MonoBehaviour
    {
        public UISprite IconSpr;
        public UILabel  CountLbl;
        public UISprite CheckSpr;

        /// <summary>
        /// Cached in Awake and null when IconSpr is unassigned, which disables the pulse tween.
        /// </summary>
        protected Transform IconTrans;

        public StageTopMaterial()
        {
        }

        private void Awake()
        {
            IconTrans = IconSpr ? IconSpr.transform : null;
        }
        
        public void SetImage(string spriteName)
        {
            OOO.Set(IconSpr, spriteName);
        }

        /// <summary>
        /// Shows the remaining count goal - current until current reaches goal, then a check mark
        /// instead. With current=3, goal=5 it shows 2.
        /// </summary>
        public void UpdateUI(int current, int goal, bool tween)
        {
            // Reaching the goal exactly counts as done, so current=5 with goal=5 shows the check
            // mark.
            bool isGoal = current >= goal;

            if (isGoal)
            {
                OOO.Active(CountLbl, false);
                OOO.Active(CheckSpr, true);
            }
            else
            {
                OOO.Active(CountLbl, true);
                OOO.Active(CheckSpr, false);
                OOO.Set(CountLbl, Mathf.Max(goal - current, 0));
            }

            // Pulses only when asked, only with an icon, and only when no tween is already running
            // on it, so rapid updates do not stack. The scale goes to 1.2 over 0.1 seconds and
            // yoyos back, two loops in total.
            if(tween && IconTrans && !HOTween.IsTweening(IconTrans))
            {
                HOTween.To(IconTrans, 0.1f,
                    new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f) ).Loops(2, LoopType.Yoyo));
            }
        }
    }
}
