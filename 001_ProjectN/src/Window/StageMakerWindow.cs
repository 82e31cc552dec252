/*
 * Builds the stage editor palette. Init fills five grids with one button per editing action, and
 * pressing a button makes that button's action the current tool. The chosen action is stored in
 * StageMaker.curAction and its name is shown on curCursorLbl. SetMode switches between the gimmick
 * panel and the tutorial panel.
 */
using Galnovik.Util;
using ProjectN.Builder;
using ProjectN.Client.Network;
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using ProjectN.Window;
using UnityEngine;

namespace ProjectN.Window
{
    public class StageMakerWindow : Window
    {
        public Transform gimmickSet;
        public Transform tutorialSet;
        public UILabel curCursorLbl;
        public StageMakerButton buttonPrefab;
        public UIGrid view0;	// 블럭
        public UIGrid view1;	// 캔디
        public UIGrid view2;	// 장애물
        public UIGrid view3;	// 배경
		public UIGrid view4;	// TutorialMode

        public override void Init()
        {
            base.Init();

            // Every palette except the tutorial one starts with Actions.remove, so remove gets
            // index 0 in those grids.
            SetupView(view0,
                      Actions.remove,
                      Actions.notpass, Actions.notplace, Actions.back);

            SetupView(view1,
                      Actions.remove,
                      Actions.a, Actions.b, Actions.c, Actions.d, Actions.e, Actions.a_auto,
                      Actions.a1, Actions.b1, Actions.rainbow,
                      Actions.mousea, Actions.collection1, Actions.collection2);

            SetupView(view2,
                      Actions.remove,
                      Actions.back,
                      Actions.jelly1, Actions.jelly2,
                      Actions.rock1, Actions.rock2, Actions.bomb,
                      Actions.choco, Actions.cream, Actions.ribbon);

            SetupView(view3,
                      Actions.remove,
                      Actions.back,
                      Actions.removeWarp, Actions.warp, Actions.collect_wayin, Actions.collect_wayout
                     );

			SetupView(view4,
					  Actions.removeTutorial, Actions.tutorial);
        }

        public override void Show(params object[] args)
        {
            base.Show();

            // Both panels are repositioned on every Show.
            WindowGadget.RepositionTopBottom(null, gimmickSet);
            WindowGadget.RepositionTopBottom(null, tutorialSet);
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Uses the first UIGrid found under view, inactive ones included. Buttons are indexed from
        /// 0 in list order; a button that fails to be created uses up no index.
        /// </summary>
        protected void SetupView(MonoBehaviour view, params Actions[] actions)
        {
            UIGrid grid = view.GetComponentsInChildren<UIGrid>(true)[0];

            int index = 0;
            foreach (Actions action in actions)
            {
                StageMakerButton button = OOO.Create<StageMakerButton>(buttonPrefab.gameObject, grid.gameObject);
                if (button != null)
                {
                    button.Setup(index++, action, OnChangeAction);
                }
            }

            if (grid != null)
            {
                grid.Reposition();
            }

        }

        /// <summary>
        /// Mode 0 shows only the gimmick set and mode 1 only the tutorial set; any other value
        /// hides both.
        /// </summary>
        public void SetMode(int mode)
        {
            OOO.Active(gimmickSet, mode == 0);
            OOO.Active(tutorialSet, mode == 1);
        }

        public void OnChangeAction()
        {
            // Finds the pressed button through OUIButton.current, so this handler depends on being
            // called during a button click.
            StageMakerButton icon = OUIButton.current.GetComponent<StageMakerButton>();
            if (icon != null)
            {
                ChangeAction(icon.action);
            }
        }

        private void ChangeAction(Actions action)
        {
            // Sets the editor's current tool, then shows the action's enum name on the cursor
            // label.
            StageMaker.curAction = action;

            OOO.Set(curCursorLbl, action.ToString());
        }

    }
}
