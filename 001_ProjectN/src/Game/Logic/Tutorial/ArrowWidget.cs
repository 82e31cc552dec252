/*
 * Tutorial step that points a flipped arrow at a named UI widget in the game window and finishes
 * on the tutorial window's touch callback. Begin fails if the window is closed or no widget has
 * that name; otherwise the first match is used.
 */
using ProjectN.Game.StageMaker;
using ProjectN.Window;
using System.Linq;
using UnityEngine;

namespace ProjectN.Game.Logic.Tutorial
{
    public class ArrowWidget : TutorialModule
    {
        protected string widgetName;

        protected bool isTouchInput;

        public ArrowWidget(TutorialWindow window, TutorialData data, string widgetName)
            : base(window, data, true)
        {
            this.isTouchInput = false;
            this.widgetName = widgetName;
        }

        public override bool Begin()
        {
            var gameWindow = WindowManager.Instance.Get<GameWindow>();

            // 没打开游戏窗口
            if (gameWindow == null)
            {
                return false;
            }

            // 游戏窗口内部
            var widgets = gameWindow.GetComponentsInChildren<UIWidget>();

            var matches = widgets.Where(x => x.name == widgetName);

            if (matches.Count() <= 0)
            {
                return false;
            }

            var widget = matches.First();

            if (widget == null)
            {
                return false;
            }

            OOO.GlobalPosition(arrow, widget.transform.position);
            // The arrow is turned 180 degrees about the z axis, so it faces the other way from the
            // ArrowButton arrow.
            OOO.Rotation(arrow, 0f, 0f, 180f);

            return true;
        }

        public override bool Loop()
        {
            return isTouchInput;
        }

        public override void OnWindowCallback(TutorialWindow.ClickTypes type)
        {
            switch (type)
            {
                // Any touch reported by the tutorial window completes the step; press callbacks
                // are ignored.
                case TutorialWindow.ClickTypes.touch:
                    isTouchInput = true;
                    break;
            }
        }
    }
}
