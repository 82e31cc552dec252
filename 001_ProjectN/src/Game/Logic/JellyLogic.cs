/*
 * Jelly-clearing goal: Init keeps the stage references and hooks AttackBlockEvent, so hits on
 * jelly start a top-bar popup. Achieved scans the board and passes once no live jelly is left.
 */
using ProjectN.UI;

namespace ProjectN.Game.Logic
{
    public class JellyLogic : ModeLogic
    {
        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;
        protected StageData data;
        protected int chain;

        public JellyLogic()
        {
        }

        public override void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
            this.data = data;
            this.chain = 0;
            this.stage.AttackBlockEvent += OnAttackJelly;
        }

        /// <summary>
        /// Reacts only to jelly blocks; any other attacked block is ignored.
        /// </summary>
        private void OnAttackJelly(Block block)
        {
            if (block.Type == Block.Types.jelly)
                view.TopBar.BeginMaterialAnimation(FlyingObject.Types.PopUp, block);
        }

        /// <summary>
        /// Scans every cell via ForeachAllBlocks and clears the flag on any jelly not marked IsDie,
        /// so a dying jelly already counts as gone. Fail always returns false.
        /// </summary>
        public override bool Achieved(StageState state)
        {
            bool noObstacle = true;
            container.ForeachAllBlocks((col, row, block) =>
                {
                    if (block != null && !block.IsDie && block.Type == Block.Types.jelly)
                        noObstacle = false;
                }
            );
            return noObstacle;
        }

        public override bool Fail(StageState state)
        {
            return false;
        }
    }

}
