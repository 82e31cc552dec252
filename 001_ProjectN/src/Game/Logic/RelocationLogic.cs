/*
 * Shuffles the board when no move is left. NeedRelocation checks for a draggable move, and
 * RunRelocation plays a fade-out, shuffle and pop-in sequence around Relocate. Relocate only
 * permutes plain blocks without effect among the cells they already hold, so other blocks stay
 * put. If the shuffle still leaves no move, ChangeBlockColor recolours one connected group of
 * draggable blocks to a common colour.
 */
using Holoville.HOTween;
using ProjectN.Game.StageMaker;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Extension;

namespace ProjectN.Game.Logic
{
    public class RelocationLogic
    {
        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;

        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
        }

        public bool NeedRelocation()
        {
            // A null result from BlockUtil.FindDraggableBlockList means no move is available.
            return BlockUtil.FindDraggableBlockList(logic) == null;
        }


        public Coroutine RunRelocation()
        {
            return stage.StartCoroutine(RelocationCoroutine());
        }

        private IEnumerator RelocationCoroutine()
        {
            var transTime_s = 0.6f;
            var waitTime_s = 1.6f;
            // The fade and pop-in are staggered per column; for example, with 9 columns each
            // column waits 0.6 / 9, about 0.067 s.
            var sliceTime_s = transTime_s / BlockConfig.Column;

            OOO.PlaySound(SoundType.shuffle);
            view.FxLayer.AddText("text_shuffling", transTime_s, waitTime_s);

            // The shuffle text shows first, and blocks start fading only once the transition time
            // has passed.
            yield return new WaitForSeconds(transTime_s);

            for (int col = 0; col < BlockConfig.Column; ++col)
            {
                for (int row = 0; row < BlockConfig.Row; ++row)
                {
                    var block = container.GetBlock(col, row);

                    // Only plain blocks without effect fade, which are the same blocks Relocate
                    // moves.
                    if (block != null && block.Type == Block.Types.block && block.Effect == Block.Effects.None)
                    {
                        HOTween.To(block, 0.2f, new TweenParms().Prop("Alpha", 0f).Ease(EaseType.Linear));
                    }
                }

                yield return new WaitForSeconds(sliceTime_s);
            }

            // The extra 0.2 s lets the last column's 0.2 s fade finish before the blocks are
            // moved.
            yield return new WaitForSeconds(0.2f);

            Relocate();

            for (int col = 0; col < BlockConfig.Column; ++col)
            {
                for (int row = 0; row < BlockConfig.Row; ++row)
                {
                    var block = container.GetBlock(col, row);
                    if (block != null && block.Type == Block.Types.block && block.Effect == Block.Effects.None)
                    {
                        // Alpha is restored at once and the block pops up from zero scale, since
                        // the fade left it invisible.
                        block.Alpha = 1f;
                        block.Scale = 0;
                        HOTween.To(block, 0.4f, new TweenParms().Prop("Scale", 1f).Ease(EaseType.EaseOutBack));
                    }
                }

                yield return new WaitForSeconds(sliceTime_s);
            }
        }

        public void Relocate()
        {
            var blocks = new List<Block>();
            // mark records which cells held a plain block, and those same cells receive the
            // shuffled blocks, so the marked count equals blocks.Count and cur never runs past the
            // list.
            var mark = new bool[BlockConfig.Column, BlockConfig.Row];

            logic.Foreach((col, row, block) =>
            {
                if (block != null && block.Type == Block.Types.block && block.Effect == Block.Effects.None)
                {
                    blocks.Add(block);
                    mark[col, row] = true;
                }
            });

            var cur = 0;

            blocks.Shuffle(1);

            for (int col = 0; col < BlockConfig.Column; ++col)
            {
                for (int row = 0; row < BlockConfig.Row; ++row)
                {
                    if (mark[col, row])
                    {
                        // Cells are refilled in column-major order, the same order they are read
                        // in here; each block snaps to its new cell without animation.
                        var block = blocks[cur++];
                        container.SetBlock(col, row, block);
                        block.SetPos(col, row);
                    }
                }
            }

            // The board is checked again after the shuffle, and recolouring is the fallback.
            if (NeedRelocation())
            {
                ChangeBlockColor();
            }
        }

        public void ChangeBlockColor()
        {
            List<Block> collection = new List<Block>();
            // Grid of candidate blocks. FindNearBlock clears cells as it visits them, so each
            // later search skips blocks an earlier search already reached.
            Block[,] draggableBlocks = new Block[BlockConfig.Column, BlockConfig.Row];

            logic.Foreach((col, row, block) =>
            {
                // Colourless blocks and ribbon-covered blocks are left out.
                if (block != null && block.CanDrag && block.Color != Block.Colors.none && !logic.IsThereRibbon(col, row))
                {
                    collection.Add(block);
                    draggableBlocks[col, row] = block;
                }
            });


            foreach (var block in collection)
            {
                var list = FindNearBlocks(block, draggableBlocks);

                // The first block whose connected group reaches BlockConfig.Match has that whole
                // group recoloured to its own colour, and then the search stops; smaller groups
                // are skipped.
                if (list != null && list.Count >= BlockConfig.Match)
                {
                    list.ForEach(b =>
                    {
                        b.Init(b.Type, block.Color);
                        b.Effect = b.Effect;
                    });

                    break;
                }
            }
        }

        protected List<Block> FindNearBlocks(Block block, Block[,] con)
        {
            if (block == null)
            {
                return null;
            }

            var col = block.Column;
            var row = block.Row;

            var seq = new List<Block>();

            FindNearBlock(col, row, con, seq);

            return seq;
        }

        /// <summary>
        /// Depth-first walk over the six neighbours of a cell on the offset-column grid, collecting
        /// at most BlockConfig.Match blocks.
        /// </summary>
        protected void FindNearBlock(int column, int row, Block[,] con, List<Block> list)
        {
            if (!BlockUtil.CheckRange(column, row))
            {
                return;
            }

            var block = con[column, row];

            if (block == null)
            {
                return;
            }

            // The cell is cleared before the size check, so a cell reached after the list is full
            // is marked visited without being added.
            con[column, row] = null;

            if (list.Count >= BlockConfig.Match)
            {
                return;
            }

            if (list != null)
            {
                list.Add(block);
            }

            if (list.Count >= BlockConfig.Match)
            {
                return;
            }

            // Odd columns are offset by half a row. For column 3 row 2 (neg 1), the side
            // neighbours are rows 2 and 3 of columns 2 and 4; for column 2 row 2 (neg 0), they are
            // rows 1 and 2.
            var neg = column % 2;

            FindNearBlock(column - 1, row + neg, con, list);
            FindNearBlock(column - 1, row - 1 + neg, con, list);
            FindNearBlock(column, row - 1, con, list);
            FindNearBlock(column, row + 1, con, list);
            FindNearBlock(column + 1, row + neg, con, list);
            FindNearBlock(column + 1, row - 1 + neg, con, list);

        }
    }
}
