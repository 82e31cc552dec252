/*
 * Shows an idle hint on the board: when the player has left it alone for over three seconds, a
 * coroutine picks a group of blocks and makes them pulse in transparency. Init must run first,
 * since it starts the once-per-second check on the stage and subscribes ProcessState to the
 * stage's relocation-end event. ProcessInput and ProcessState update the timer and the flags the
 * check reads, and a Press stops any running pulse. The hint is the highest-scoring same-colour
 * chain found by flood fill, or else a neighbouring pair whose effects can mix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Holoville.HOTween;


namespace ProjectN.Game.Logic
{
    public class DragHelpLogic
    {
        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;
        /// <summary>
        /// Time of the last release or relocation end; a hint may appear once more than three
        /// seconds have passed since it.
        /// </summary>
        protected float lastReleaseTime_s;
        /// <summary>
        /// Set once a hint has been attempted; only a Release or DragEnd clears it.
        /// </summary>
        protected bool isTweening;
        protected bool isDragging;
        /// <summary>
        /// False from a release until EndRelocationEvent calls ProcessState, so no hint shows in
        /// between.
        /// </summary>
        protected bool isIdle;
        /// <summary>
        /// Tweens and blocks of the current hint, kept so a Press can stop the pulse and restore
        /// full alpha.
        /// </summary>
        protected List<Tweener> tweenerList;
        protected List<Block> blockList;
        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
            lastReleaseTime_s = Time.time;
            tweenerList = new List<Tweener>();
            blockList = new List<Block>();
            isTweening = false;
            isDragging = false;
            isIdle = true;
            stage.StartCoroutine(UpdateLogic());
            stage.EndRelocationEvent += ProcessState;
        }

        public void ProcessInput(InputReceiver.InputState input, Vector3 pos)
        {
            if (input == InputReceiver.InputState.Release
                || input == InputReceiver.InputState.DragEnd)
            {
                // A release restarts the wait and holds off hints until the relocation event calls
                // ProcessState.
                lastReleaseTime_s = Time.time;
                isTweening = false;
                isDragging = false;
                isIdle = false;
            }
            if (input == InputReceiver.InputState.Press)
            {
                // A new touch removes any running hint: tweens are killed and every hinted block
                // goes back to full alpha.
                if (tweenerList != null && tweenerList.Count > 0)
                {
                    tweenerList.ForEach(t => HOTween.Kill(t));
                    tweenerList.Clear();
                }
                if (blockList != null && blockList.Count > 0)
                {
                    blockList.ForEach(b => b.Alpha = 1f);
                    blockList.Clear();
                }
                // Stays true until a Release or DragEnd arrives.
                isDragging = true;
            }
        }

        public void ProcessState()
        {
            lastReleaseTime_s = Time.time;
            isIdle = true;
        }

        IEnumerator UpdateLogic()
        {
            while (true)
            {
                // game ended
                if (state != null && state.isEnd)
                {
                    // Ends the coroutine for good once the stage has ended.
                    yield break;
                }
                // state not playing or in tutorial
                if (state == null || !state.IsPlaying || stage.InTutorial)
                {
                    // pass
                }
                else if (lastReleaseTime_s + 3f < Time.time && !isTweening && !isDragging && isIdle)
                {
                    // With a release at 10.0 s, a check at exactly 13.0 s fails because the test
                    // is strictly greater, so the hint appears at the first check after that.
                    ShowHint();
                    // Set even when no hint was found, so no further attempt is made until the
                    // next Release or DragEnd.
                    isTweening = true;
                }
                // The check runs about once per second, so the hint can appear up to a second
                // after the three-second mark.
                yield return new WaitForSeconds(1);
            }
        }

        public void ShowHint()
        {
            var list = FindDraggableBlockList();
            if (list != null)
            {
                list.ForEach(b =>
                {
                    b.Alpha = 1f;
                    // Each block loops its Alpha between 1 and 0.2 in 0.4 s legs, back and forth
                    // without end, until a Press kills the tween.
                    Tweener t = HOTween.To(b, 0.4f, new TweenParms().Prop("Alpha", 0.2f).Loops(-1, LoopType.Yoyo));
                    blockList.Add(b);
                    tweenerList.Add(t);
                });
                OOO.PlaySound(SoundType.hint_link);
            }
        }

        public List<Block> FindDraggableBlockList()
        {
            // Both grids hold draggable blocks not under a ribbon; the underscored copy is emptied
            // by the chain search, while draggableBlocks stays whole for the pair search.
            Block[,] draggableBlocks = new Block[BlockConfig.Column, BlockConfig.Row];
            Block[,] _draggableBlocks = new Block[BlockConfig.Column, BlockConfig.Row];
            logic.Foreach((col, row, block) =>
            {
                if (block != null && block.CanDrag && !logic.IsThereRibbon(col, row))
                {
                    draggableBlocks[col, row] = block;
                    _draggableBlocks[col, row] = block;
                }
            });

            List<Block> biggestList = null;
            int max = 0;
            for (int col = 0; col < BlockConfig.Column; col++)
            {
                for (int row = 0; row < BlockConfig.Row; row++)
                {
                    Block startBlock = _draggableBlocks[col, row];
                    // Blocks already taken into an earlier chain were nulled, so each chain is
                    // scored once, from its first cell in column-then-row order.
                    if (startBlock != null)
                    {
                        var list = GetDraggableBlockChain(col, row, _draggableBlocks, startBlock.Color);
                        // A chain must reach BlockConfig.Match and beat the best score strictly,
                        // so among equal scores the first found wins.
                        if (list.Count >= BlockConfig.Match && GetBlockChainScore(list) > max)
                        {
                            biggestList = list;
                            max = GetBlockChainScore(list);
                        }
                    }
                }
            }

            // Scores are 1 per plain block, 10 per mouse and 100 per block under jelly; e.g. four
            // plain blocks score 4 and fall through to the pair search, while three blocks and a
            // mouse score 13 and return here.
            if (max >= 10)
            {
                return biggestList;
            }

            Block b1 = null;
            Block b2 = null;
            // Every cell is checked; a neighbour off the board (col + 1 or row + 1 past the last)
            // counts as empty.
            for (int col = 0; col < BlockConfig.Column; col++)
            {
                for (int row = 0; row < BlockConfig.Row; row++)
                {
                    b1 = draggableBlocks[col, row];
                    // Three neighbours of each cell are tried in order and the first pair whose
                    // effects can mix is returned, so such a pair beats a low-scoring chain.
                    b2 = BlockUtil.CheckRange(col, row + 1) ? draggableBlocks[col, row + 1] : null;
                    if (b1 != null && b2 != null && LogicUtil.IsMixDrag(b1.Effect, b2.Effect))
                    {
                        return new List<Block>(){b1, b2};
                    }

                    b1 = draggableBlocks[col, row];
                    // First next-column neighbour: on even columns the same row, on odd columns
                    // row + 1, matching the hex offsets of the chain search.
                    b2 = BlockUtil.CheckRange(col + 1, row + col % 2) ? draggableBlocks[col + 1, row + col % 2] : null;
                    if (b1 != null && b2 != null && LogicUtil.IsMixDrag(b1.Effect, b2.Effect))
                    {
                        return new List<Block>(){b1, b2};
                    }

                    b1 = draggableBlocks[col, row];
                    // Checks the other next-column neighbour: on even columns it sits one row
                    // higher (row - 1), on odd columns it shares the row. An index off the board
                    // yields no neighbour.
                    int index = (col % 2 == 0 ? row - 1 : row);
                    b2 = BlockUtil.CheckRange(col + 1, index) ? draggableBlocks[col + 1, index] : null;
                    if (b1 != null && b2 != null && LogicUtil.IsMixDrag(b1.Effect, b2.Effect))
                    {
                        return new List<Block>(){b1, b2};
                    }
                }
            }

            // Null when nothing qualifies; ShowHint then shows no hint.
            return biggestList;
        }

        /// <summary>
        /// Returns the connected chain from the given cell; cells it takes are nulled in con, so
        /// the caller's grid is changed.
        /// </summary>
        List<Block> GetDraggableBlockChain(int column, int row, Block[,] con, Block.Colors color)
        {
            List<Block> ret = new List<Block>();
            GetDraggableBlockChain(column, row, con, color, ret);
            return ret;
        }

        void GetDraggableBlockChain(int column, int row, Block[,] con, Block.Colors color, List<Block> ret)
        {
            if (!BlockUtil.CheckRange(column, row))
            {
                return;
            }

            var block = con[column, row];
            // Each neighbour is matched against the start block's colour through Contain, not
            // against the block just left.
            if (block == null || !block.Color.Contain(color))
            {
                return;
            }

            // Nulling before recursing marks the cell visited, so the depth-first search ends and
            // no block is added twice.
            con[column, row] = null;
            ret.Add(block);

            // Six hex neighbours: above and below in the same column, and two in each side column
            // whose rows shift by one on odd columns; e.g. from (2, 4) the side rows are 4 and 3,
            // from (3, 4) they are 5 and 4.
            int offset = column % 2;
            GetDraggableBlockChain(column - 1, row + offset, con, color, ret);
            GetDraggableBlockChain(column - 1, row - 1 + offset, con, color, ret);
            GetDraggableBlockChain(column, row - 1, con, color, ret);
            GetDraggableBlockChain(column, row + 1, con, color, ret);
            GetDraggableBlockChain(column + 1, row + offset, con, color, ret);
            GetDraggableBlockChain(column + 1, row - 1 + offset, con, color, ret);
        }

        int GetBlockChainScore(List<Block> list)
        {
            return list.Sum(x => GetBlockScore(x));
        }

        int GetBlockScore(Block block)
        {
            // Jelly on top outweighs block type, so any block under jelly scores 100 whatever its
            // type.
            var top = container.GetTopObstacle2(block.Column, block.Row);
            if (top != null && top.Type == Block.Types.jelly)
            {
                return 100;
            }

            switch (block.Type)
            {
                case Block.Types.mouse:
                    return 10;

                default:
                    return 1;
            }
        }
    }
}
