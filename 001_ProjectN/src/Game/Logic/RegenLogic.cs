/*
 * Refills empty cells after matches, running as a coroutine on the stage. Each pass walks the
 * board row by row and, for every empty, buildable and passable cell, pulls a block through a warp
 * point, creates a new one at an entry point, or slides one in from row + 1 or a diagonal
 * neighbour. Passes repeat once per frame until no block on the board is moving. Init must run
 * before RunRegen, because it builds the column order and the per-cell flipSide table that
 * alternates diagonal sources between passes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace ProjectN.Game.Logic
{
    public class RegenLogic
    {
        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;

        /// <summary>
        /// All even columns come before all odd ones, so within a row the even columns are filled
        /// first.
        /// </summary>
        protected List<int> columnSeq;
        /// <summary>
        /// Per-cell toggle that picks which diagonal neighbour is tried first; it is kept across
        /// passes and across runs.
        /// </summary>
        protected bool[,] flipSide;

        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;

            InitColumnSequence();

            flipSide = new bool[BlockConfig.Column, BlockConfig.Row];
        }

        protected void InitColumnSequence()
        {
            columnSeq = Enumerable.Range(0, BlockConfig.Column).ToList();

            // Comparing col % 2 puts even columns first; for example, with 6 columns, 0, 2 and 4
            // precede 1, 3 and 5. The order inside each group is not fixed by this comparer.
            columnSeq.Sort((x, y) =>
            {
                return (x % 2).CompareTo(y % 2);
            });
        }

        public Coroutine RunRegen()
        {
            // The returned Coroutine lets the caller yield until every block has settled.
            return stage.StartCoroutine(RegenLogicCoroutine());
        }


        private IEnumerator RegenLogicCoroutine()
        {
            // Cell weights are computed once per run and reused by every pass.
            logic.UpdateCellWeight();

            while (true)
            {
                for (int row = 0; row < BlockConfig.Row; ++row)
                {
                    foreach (var col in columnSeq)
                    {
                        // Only empty cells that are buildable and passable are filled; occupied
                        // cells are left alone.
                        if (!logic.IsBuildable(col, row))
                        {
                            continue;
                        }

                        // 如果没问题，就不进来了
                        if (!logic.IsPassable(col, row))
                        {
                            continue;
                        }

                        Block block = container.GetBlock(col, row);
                        if (block != null)
                        {
                            continue;
                        }

                        Block swapBlock = null;
                        // The weight of the cell at row + 1 decides below between a straight pull
                        // along the column (nonzero) and a diagonal one (zero).
                        var up = logic.GetCellWeight(col, row + 1);

                        // 传送门
                        if (logic.GetWarpPoint(col, row) != null)
                        {
                            BlockPos wp = logic.GetWarpPoint(col, row);
                            swapBlock = container.GetBlock(wp.Column, wp.Row);

                            // A block that is already moving on the warp target is skipped this
                            // pass and retried on the next one.
                            if (swapBlock != null && !swapBlock.IsMove)
                            {
                                logic.WarpPointAnimation(col, row);
                                logic.WarpPointAnimation(swapBlock.Column, swapBlock.Row);
                                container.SwapBlock(col, row, swapBlock.Column, swapBlock.Row);
                                swapBlock.SetPos(col, row + 1);
                                logic.move2(col, row, swapBlock);
                                logic.WarpFakeBlock(swapBlock, wp.Column, wp.Row, -1);
                            }
                        }
                        else if (logic.IsEntryPoint(col, row))
                        {
                            // Entry points always get a fresh random block from the pool, set one
                            // row off so it animates into place, and the stage is told a block was
                            // created.
                            swapBlock = GetNewBlock(col, row);
                            swapBlock.SetPos(col, row + 1);
                            container.SetBlock(col, row, swapBlock);
                            stage.InvokeCreateBlockEvent(swapBlock);
                        }
                        else
                        {
                            if (state.data.ModeType == ModeTypes.Collect)
                            {
                                // flipSide flips for each cell once a pass, so diagonal refills
                                // alternate left and right instead of always favouring one side.
                                // radd corrects the row for the offset of odd columns.
                                var radd = col % 2;
                                var cadd = flipSide[col, row] ? 1 : -1;
                                flipSide[col, row] = !flipSide[col, row];

                                // Where GetWarpPoint2 reports a point for this cell, neither the
                                // collection shortcut nor the diagonal shortcut is taken.
                                if (logic.GetWarpPoint2(col, row) == null)
                                {
                                    var up1 = container.GetBlock(col, row + 1);

                                    if (up1 != null)
                                    {
                                        // Collection items at row + 1 are pulled straight in
                                        // before any diagonal neighbour is tried.
                                        if (up1.Type == Block.Types.collection1 || up1.Type == Block.Types.collection2)
                                        {
                                            swapBlock = up1;
                                        }
                                    }

                                    // Diagonal neighbours only count when IsFlowable holds. For
                                    // example, col 3 row 2 gives radd 1 and tries (2, 3) and (4,
                                    // 3); col 2 row 2 tries (1, 2) and (3, 2).
                                    if (swapBlock == null && logic.IsFlowable(col + cadd, row + radd))
                                    {
                                        swapBlock = GetBlock(col + cadd, row + radd);
                                    }

                                    if (swapBlock == null && logic.IsFlowable(col - cadd, row + radd))
                                    {
                                        swapBlock = GetBlock(col - cadd, row + radd);
                                    }
                                }
                            }

                            if (swapBlock == null)
                            {
                                // With nonzero weight, the search walks further along the column
                                // past empty cells until it finds a block, reaches a zero-weight
                                // cell or runs past the last row. The block found may be moving,
                                // and the check at the end then rejects it for this pass.
                                if (up != 0)
                                {
                                    var candrow = row;

                                    do
                                    {
                                        candrow += 1;
                                        swapBlock = container.GetBlock(col, candrow);
                                        up = logic.GetCellWeight(col, candrow);
                                    }
                                    while (swapBlock == null && candrow < BlockConfig.Row && up != 0);
                                }
                                else
                                {
                                    var radd = col % 2;
                                    var cadd = flipSide[col, row] ? 1 : -1;
                                    // In Collect mode the toggle was already flipped above, so it
                                    // is not flipped twice in one visit.
                                    if (state.data.ModeType != ModeTypes.Collect)
                                    {
                                        flipSide[col, row] = !flipSide[col, row];
                                    }

                                    if (swapBlock == null)
                                    {
                                        // GetBlock skips blocks that are ribbon-covered or moving,
                                        // so a blocked straight source falls through to the
                                        // diagonals.
                                        swapBlock = GetBlock(col, row + 1);
                                    }

                                    if (swapBlock == null)
                                    {
                                        swapBlock = GetBlock(col + cadd, row + radd);
                                    }

                                    if (swapBlock == null)
                                    {
                                        swapBlock = GetBlock(col - cadd, row + radd);
                                    }
                                }
                            }
                        }

                        // Every source ends here: the found block swaps into the empty cell and
                        // move2 animates it, with lr telling whether it came straight along the
                        // column or diagonally.
                        if (swapBlock != null && !swapBlock.IsMove)
                        {
                            var lr = col == swapBlock.Column;
                            
                            container.SwapBlock(col, row, swapBlock.Column, swapBlock.Row);
                            logic.move2(col, row, lr, swapBlock);
                        }
                    }
                }

                // After each full pass, another pass follows on the next frame while any block is
                // still animating; the coroutine ends on the first pass that leaves nothing
                // moving.
                bool isMoving = false;

                logic.Foreach((col, _, block) =>
                {
                    if (block != null && block.IsMove)
                    {
                        isMoving = true;
                    }
                });

                if (!isMoving)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }
        }


        protected Block GetBlock(int col, int row)
        {
            // A cell covered by a ribbon cannot give up its block.
            var ribbon = container.GetTopObstacle(col, row);

            if (ribbon != null && ribbon.Type == Block.Types.ribbon)
            {
                return null;
            }

            var block = container.GetBlock(col, row);

            if (block != null && !block.IsMove)
            {
                return block;
            }

            return null;
        }

        protected Block GetNewBlock(int col, int row)
        {
            // The block is pulled from the container's pool and reset to a plain block of random
            // colour; the caller positions it.
            var block = container.PullBlock();
            block.Init(Block.Types.block, BlockUtil.RandomColor);

            return block;
        }
    }
}
