/*
 * Tutorial step that completes once the tutorial window reports a touch; other click types are
 * ignored, and it has no target of its own.
 */
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using ProjectN.Window;
using UnityEngine;

namespace ProjectN.Game.Logic.Tutorial
{
    public class Click : TutorialModule
    {
        protected bool isTouchInput;

        public Click(TutorialWindow window, TutorialData data)
            : base(window, data, false)
        {
            this.isTouchInput = false;
        }

        public override bool Loop()
        {
            return isTouchInput;
        }

        public override void OnWindowCallback(TutorialWindow.ClickTypes type)
        {
            switch (type)
            {
                case TutorialWindow.ClickTypes.touch:
                    isTouchInput = true;
                    break;
            }
        }
    }
}
