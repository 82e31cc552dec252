/*
 * Runs the mouse goal mode. Mice are placed on the first buildable row (lowest row index) of
 * random columns. After every matching round each mouse moves one buildable cell further along its
 * column, and a mouse counts as caught when it is deleted or runs past its column's last buildable
 * cell. Init must run first: it caches each column's first and last buildable rows and hooks three
 * StageLogic events, and after that UpdateState, UpdateLogic and OnContinue drive all state. The
 * counters numMouse, remainMouse and curNumMouseOnScreen are shared by the placing, moving and
 * catching paths.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace ProjectN.Game.Logic
{
    public class MouseLogic : ModeLogic 
    {
        // 过了指定回合后尽快投放生鼠
        protected const int ensureLastTurn = 4;

        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;

        protected bool active;
        /// <summary>
        /// Per column, the lowest buildable row index, where new mice are placed, or -1 if the
        /// column has no buildable cell.
        /// </summary>
        protected int[] beginRow;
        /// <summary>
        /// Per column, the highest buildable row index, or -1 if the column has none; a mouse whose
        /// next cell would lie past it is caught.
        /// </summary>
        protected int[] endRow;
        /// <summary>
        /// Mice caught so far; Achieved compares this with numRequiredMouse.
        /// </summary>
        protected int numMouse;
        protected int numRequiredMouse;
        protected int maxMouse;
        protected int createMousePerTurn;
        /// <summary>
        /// Mice still to be placed; it starts at maxMouse, drops by one per placement and rises by
        /// one on a mouse-related continue.
        /// </summary>
        protected int remainMouse;
        /// <summary>
        /// Cap on mice on the board at once; curNumMouseOnScreen is the live count, raised on
        /// placement and lowered in UpdateState.
        /// </summary>
        protected int numMouseOnScreen;
        protected int curNumMouseOnScreen;
        /// <summary>
        /// The value of state.Moves at the last placement, used to force a placement when too many
        /// moves pass without one.
        /// </summary>
        protected int lastCreateMouseTurn;

        public MouseLogic()
        {
        }

        public override void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;

            active = true;
            beginRow = new int[BlockConfig.Column];
            endRow = new int[BlockConfig.Column];
            numMouse = 0;
            maxMouse = data.MouseNumMax;
            remainMouse = maxMouse;
            numRequiredMouse = data.MouseNum;
            numMouseOnScreen = data.MouseNumOnScreen;
            createMousePerTurn = data.MousePerTurn;
            curNumMouseOnScreen = 0;
            lastCreateMouseTurn = 0;

            // Each column is scanned from both ends for its first buildable cell; for example, if
            // rows 0 and 1 are not buildable and the rest are, begin is 2 and end is Row - 1.
            for (int col = 0; col < BlockConfig.Column; ++col)
            {
                int begin = 0;
                int end = BlockConfig.Row - 1;

                while (begin < BlockConfig.Row && !logic.IsBuildable(col, begin))
                {
                    ++begin;
                }

                while (end >= 0 && !logic.IsBuildable(col, end))
                {
                    --end;
                }

                beginRow[col] = begin < BlockConfig.Row ? begin : -1;
                endRow[col] = end >= 0 ? end : -1;
            }

            this.stage.DeleteBlockEvent += UpdateState;
            this.stage.EndMatchingEvent += UpdateLogic;
            this.stage.Event.ContinueEvent += OnContinue;

            // Tutorial stages get no initial mice; elsewhere the first placement is forced, so a
            // rate below one per turn is raised to one for this call.
            if (!stage.InTutorial)
            {
                CreateMouseLogic(true);
            }

            // The mouse counter is only bound when the stage requires mice; with a required count
            // of 0, Achieved is true from the start.
            if (numRequiredMouse > 0)
            {
                stage.BindMaterial(Block.Types.mouse, 0, numRequiredMouse);
            }
        }

        /// <summary>
        /// Called for deleted blocks and also directly for mice that leave the board in
        /// MoveMouseLogic; non-mouse blocks are ignored. The top-bar animation starts from the
        /// block's current viewport position.
        /// </summary>
        public void UpdateState(Block block)
        {
            if (block.Type == Block.Types.mouse)
            {
                ++numMouse;
                --curNumMouseOnScreen;
                
                var cam = tk2dCamera.Instance.camera;
                var pos = cam.WorldToViewportPoint(block.transform.position);
                var name = BlockUtil.SpriteName(block);

                view.TopBar.BeginMaterialAnimation(Block.Types.mouse, name, pos);
                stage.UpdateMaterial(Block.Types.mouse, numMouse);
            }
        }

        /// <summary>
        /// Runs after every matching round, but only in Mouse mode; moving before creating means
        /// newly placed mice do not move in the round they appear.
        /// </summary>
        public void UpdateLogic()
        {
            if (state.data.ModeType == ModeTypes.Mouse)
            {
                MoveMouseLogic();
                CreateMouseLogic();
            }
        }

        // 撤销增加God Hand后，没收鼠的情况下，增加最大鼠的出现机会
        private void OnContinue(StageLogic.FailReasons reason)
        {
            if (reason != StageLogic.FailReasons.Mouse)
            {
                return;
            }

            // Both the pool and its maximum grow by one, so after a mouse failure one more mouse
            // can still be placed.
            ++remainMouse;
            ++maxMouse;
        }


        // 老鼠移动
        protected void MoveMouseLogic()
        {
            // Mice are gathered first and moved afterward, so swaps made while moving cannot
            // change which blocks the board walk visits.
            List<Block> mouses = new List<Block>();

            logic.ForeachDown((col, row, block) =>
            {
                if (block != null && block.Type == Block.Types.mouse)
                {
                    mouses.Add(block);
                }
            });

            foreach (var mouse in mouses)
            {
                var col = mouse.Column;
                var row = mouse.Row;

                // 判断老鼠有没有传送门
                if (logic.GetWarpPoint(col, row) != null)
                {
                    var warp = logic.GetWarpPoint(col, row);
                    var block = container.GetBlock(warp.Column, warp.Row);

                    // The swap through a warp only happens when the block on the warp target is
                    // not already moving; otherwise the mouse waits a round. Both blocks are set
                    // one row off and then slide into their new cells over 0.4 s.
                    if (block != null && !block.IsMove)
                    {
                        container.SwapBlock(col, row, warp.Column, warp.Row);
                        logic.WarpFakeBlock(mouse, col, row, 1);
                        logic.WarpFakeBlock(block, warp.Column, warp.Row, -1);
                        mouse.StopAnimation();
                        mouse.IsComplete = false;
                        mouse.SetPos(mouse.Column, mouse.Row - 1);
                        mouse.SetPos(mouse.Column, mouse.Row, 0.4f);
                        block.StopAnimation();
                        block.IsComplete = false;
                        block.SetPos(block.Column, block.Row + 1);
                        block.SetPos(block.Column, block.Row, 0.4f);
                    }
                }
                else
                {
                    // r skips cells that are not buildable, so a mouse can cross a gap in one
                    // move; for example, a mouse at row 3 with row 4 unbuildable tries row 5.
                    var c = mouse.Column;
                    var r = mouse.Row + 1;

                    // 没有传送门的情况
                    // 下一个能放砖块的位置
                    while (r < BlockConfig.Row && !logic.IsBuildable(c, r))
                    {
                        ++r;
                    }


                    // Past the last buildable cell the mouse leaves the board and counts as caught:
                    // it returns to the pool and a fresh random block drops into its old cell.
                    if (r > endRow[c])
                    {
                        // 到最底端
                        UpdateState(mouse);
                        // UpdateState runs before the mouse leaves the container, so the catch
                        // animation reads its board position; the replacement block then starts at
                        // row + 1 and moves into the old cell.
                        container.DeleteBlock(mouse);
                        container.PushBlock(mouse);

                        var block = container.PullBlock();
                        block.Init(Block.Types.block, BlockUtil.RandomColor);
                        block.SetPos(c, row + 1);
                        block.Move2(c, row, false);
                        container.SetBlock(c, row, block);
                        OOO.PlaySound(SoundType.mouse_catch);
                    }
                    else
                    {
                        // Here r is at most endRow[c], so the target cell is on the board.
                        var oldc = mouse.Column;
                        var oldr = mouse.Row;

                        var block = container.GetBlock(c, r);

                        // The mouse only advances by swapping with a live, movable, non-mouse
                        // block; otherwise it stays put this round, which also keeps two mice from
                        // swapping with each other.
                        if (block != null && !block.IsDie && block.CanMovable && block.Type != Block.Types.mouse)
                        {
                            block.SetPos(oldc, oldr, 0.4f);
                            mouse.SetPos(c, r, 0.4f);
                            container.SwapBlock(oldc, oldr, c, r);
                        }
                    }
                }
            }
        }


        // 投放老鼠
        protected void CreateMouseLogic(bool force = false)
        {
            // Nothing is placed while the board already holds numMouseOnScreen mice.
            var genMouse = active && curNumMouseOnScreen < numMouseOnScreen;

            if (genMouse)
            {
                // Columns are tried in random order. curSeqIndex is shared by every placement in
                // this call, so each column is tried at most once per call.
                var seq = OUtil.GenerateRandomPermutation(BlockConfig.Column);
                int curSeqIndex = 0;

                // 计步器
                int deltaTurn = state.EndRemainVolume - ensureLastTurn;

                // Placements per turn are the pool divided by the turns left before the last
                // ensureLastTurn moves. For example, 3 mice and 10 moves left give 3 / 6 = 0.5;
                // with 4 or fewer moves left the divisor is 1, giving 3.
                float numPerTurn = (float)remainMouse / (float)(deltaTurn > 0 ? deltaTurn : 1);

                int curColumn = 0;
                int curRow = 0;

                if (force)
                {
                    force = false;

                    // 第一次投放一视同仁
                    if (numPerTurn < 1)
                    {
                        numPerTurn = 1;
                    }
                }

                // 剩余老鼠不足
                if (remainMouse <= 0)
                {
                    return;
                }

                // 最后几步改为每步固定生成
                if (numPerTurn < 1)
                {
                    // When the rate is below one and more than createMousePerTurn moves have
                    // passed since the last placement, it is raised to one; for example, a last
                    // placement at move 5 with createMousePerTurn 3 forces one from move 9.
                    if (lastCreateMouseTurn + createMousePerTurn < state.Moves)
                    {
                        numPerTurn = 1;
                    }
                }

                // numPerTurn drops by one on each pass before OOO.Probability1 is checked again,
                // and the on-screen cap is rechecked on every pass.
                while (OOO.Probability1(numPerTurn) && curNumMouseOnScreen < numMouseOnScreen)
                {
                    --numPerTurn;

                    do
                    {
                        curColumn = seq[curSeqIndex];
                        curRow = beginRow[curColumn];
                        ++curSeqIndex;

                        // 这一列没有老鼠放的地方
                        if (curRow == -1)
                        {
                            // In a do-while, continue jumps to the loop test, so the next column
                            // in the sequence is tried.
                            continue;
                        }

                        var block = container.GetBlock(curColumn, curRow);

                        // 这个位置没有可替换的
                        if (block == null || block.IsDie  || block.Type != Block.Types.block)
                        {
                            continue;
                        }

                        // Only a live plain block on the column's first buildable row is turned
                        // into a mouse; the same block object is reinitialised rather than
                        // replaced.
                        --remainMouse;
                        ++curNumMouseOnScreen;
                        lastCreateMouseTurn = state.Moves;

                        // 切割安放老鼠的砖块
                        view.FxLayer.AddBlockPiece(block);
                        view.FxLayer.AddBlockPiece(block);
                        view.FxLayer.AddBlockPiece(block);
                        view.FxLayer.AddBlockPiece(block);
                        block.Init(Block.Types.mouse, BlockUtil.RandomColor);
                        block.Effect = Block.Effects.None;

                        // 老鼠放大动画
                        block.Scale = 0f;
                        // The new mouse starts at zero scale and grows to full size over 0.4 s.
                        HOTween.To(block, 0.4f, new TweenParms().Prop("Scale", 1f).Ease(EaseType.EaseOutBack));
                        OOO.PlaySound(SoundType.mouse_appears);
                        break;
                    }
                    while (curSeqIndex < seq.Length);

                    // Running out of columns ends the call, even if the rate would allow more
                    // placements.
                    if (curSeqIndex >= seq.Length)
                    {
                        break;
                    }
                }
            }
        }

        // ModeLogic interface

        public override bool Achieved(StageState state)
        {
            // Counts every mouse passed to UpdateState, including those that left the board at the
            // end of their column.
            return numMouse >= numRequiredMouse;
        }

        public override bool Fail(StageState state)
        {
            // This mode never reports failure itself.
            return false;
        }
    }
}
