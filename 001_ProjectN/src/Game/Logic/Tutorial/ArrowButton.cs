/*
 * Tutorial step that points an arrow at a named button in the open game window. It finishes when
 * the tutorial window reports a press, which is forwarded to the button as an OnClick message.
 * Begin fails if the game window is closed or no button has that name; otherwise the first match
 * is used.
 */
using ProjectN.Game.StageMaker;
using ProjectN.Window;
using System;
using System.Linq;
using UnityEngine;

namespace ProjectN.Game.Logic.Tutorial
{
    public class ArrowButton : TutorialModule
    {
        protected string buttonName;
        protected OUIButton button;
        protected bool isPressed;

        public ArrowButton(TutorialWindow window, TutorialData data, string buttonName)
            : base(window, data, true)
        {
            this.isPressed = false;
            this.buttonName = buttonName;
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
            var buttons = gameWindow.GetComponentsInChildren<OUIButton>();

            // Buttons are matched by GameObject name.
            var matches = buttons.Where(x => x.name == buttonName);

            if (matches.Count() <= 0)
            {
                return false;
            }

            var found = matches.First();

            if (found == null)
            {
                return false;
            }

            OOO.GlobalPosition(arrow, found.transform.position);

            button = found;

            return true;
        }

        public override bool Loop()
        {
            return isPressed;
        }

        public override void OnWindowCallback(TutorialWindow.ClickTypes type)
        {
            switch (type)
            {
                case TutorialWindow.ClickTypes.press:
                    // The press lands on the tutorial window, so it is passed on to the real
                    // button before the step completes.
                    button.gameObject.SendMessage("OnClick", true);
                    isPressed = true;
                    break;
            }
        }
    }
}
