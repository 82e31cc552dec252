/*
 * Tutorial step that points an arrow at the block of the first entry in the step's drag list and
 * finishes once the player presses that cell. Begin places the arrow and subscribes to stage
 * input, Loop reports completion, and End unsubscribes.
 */
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using ProjectN.Window;
using UnityEngine;

namespace ProjectN.Game.Logic.Tutorial
{
    public class ArrowBlock : TutorialModule
    {
        protected StageLogic stage;
        protected BlockContainer container;
        
        protected bool isPressed;
        protected TutorialData.SkipTypes type;

        public ArrowBlock(TutorialWindow window, TutorialData data, StageLogic stage, BlockContainer container)
            : base(window, data, true)
        {
            this.stage = stage;
            this.container = container;
            this.isPressed = false;
        }

        public override bool Begin()
        {
            // Begin fails without subscribing when there is no drag action or no block at its
            // cell.
            if (data.dragList == null || data.dragList.Count <= 0)
            {
                return false;
            }

            var action = data.dragList[0];
            var block = container.GetBlock(action.col, action.row);

            if (block == null)
            {
                return false;
            }

            // The block's world position is mapped through viewport space from the tk2d camera to
            // the UI camera, so the arrow lines up with it on screen.
            var cam = tk2dCamera.Instance.camera;
            var pos = cam.WorldToViewportPoint(block.transform.position);
            var gpos = UICamera.currentCamera.ViewportToWorldPoint(pos);

            OOO.GlobalPosition(arrow, gpos);

            stage.InputEvent += OnPress;

            return true;
        }

        public override bool Loop()
        {
            return isPressed;
        }

        public override void End()
        {
            stage.InputEvent -= OnPress;
        }

        public void OnPress(InputReceiver.InputState input, BlockPos pos)
        {
            if (data.dragList != null && data.dragList.Count > 0)
            {
                var action = data.dragList[0];

                // Only a press on the exact target cell completes the step.
                if (action.col == pos.Column && action.row == pos.Row)
                {
                    isPressed = true;
                }
            }
        }
    }
}
