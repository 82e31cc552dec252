/*
 * Turns touch input into a drag path over neighbouring blocks and reports the finished path
 * through dragCallback. The path is a stack of committed cells plus pressedCell, the current head
 * kept off the stack; moving onto the cell on top of the stack steps back, and moving onto a fresh
 * neighbour pushes the head and presses the new block. Init must run before input; Press starts a
 * path in BeginDrag, Drag grows or shortens it, and Release or DragEnd finish it in DragEnd. A
 * two-block path whose effects can mix is reported as a Mix, and a same-colour path of at least
 * BlockConfig.Match blocks as a Drag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectN.Game.Logic
{
    public class DragLogic
    {
        public enum DragTypes
        {
            Touch,
            Mix,
            Normal
        }

        //logic
        protected Stack<DraggedCell> draggedCells;
        /// <summary>
        /// Head of the path: the last block pressed, kept off the stack until another cell is added
        /// or the drag ends.
        /// </summary>
        protected DraggedCell pressedCell;
        /// <summary>
        /// Colour of the first block; every later normal step needs a colour whose Contain accepts
        /// it.
        /// </summary>
        protected Block.Colors draggedBlockColor;
        /// <summary>
        /// Cell the pointer was last accepted on; a move counts only if it reaches a different,
        /// adjacent cell.
        /// </summary>
        protected int prevCol;
        protected int prevRow;
        protected bool isBegin;
        /// <summary>
        /// True once a mix pair is formed; it blocks further cells until the path steps back or a
        /// new drag begins.
        /// </summary>
        private bool isMixedDrag = true;

        /// <summary>
        /// numDragged counts pressed cells in the path, numValidDragged those that are plain blocks
        /// without an effect; stepping back lowers both.
        /// </summary>
        protected int numDragged;
        protected int numValidDragged;


        // reference
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageLogic stage;
        protected StageView view;
        protected StageState state;

        //callback
        public System.Action<DraggedCellData> dragCallback;

        //Init
        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
            numDragged = 0;
            numValidDragged = 0;
            isBegin = false;
            draggedCells = new Stack<DraggedCell>();
        }

        // Input
        public void ProcessInput(InputReceiver.InputState input, Vector3 pos)
        {
            // Input is ignored outside play and while a boost is being chosen.
            if (state == null || !state.IsPlaying || state.HasState(StageState.States.BoostSelect))
            {
                return;
            }

            // The position is truncated to integers and mapped to a board cell, which may be off
            // the board, so each handler checks the range.
            BlockPos p = BlockUtil.Pos2Unit((int)pos.x, (int)pos.y);
            int col = p.Column;
            int row = p.Row;
            switch (input)
            {
                case InputReceiver.InputState.Press:
                    BeginDrag(col, row);
                    break;
                case InputReceiver.InputState.Release:
                    DragEnd();
                    break;
                case InputReceiver.InputState.Click:
                    break;
                case InputReceiver.InputState.DragStart:
                    break;
                case InputReceiver.InputState.Drag:
                    Drag(col, row);
                    break;
                case InputReceiver.InputState.DragEnd:
                    DragEnd();
                    break;
            }
        }

        public void BeginDrag(int col, int row)
        {
            if (!BlockUtil.CheckRange(col, row))
            {
                return;
            }
            // The previous path is cleared before the other checks, so a press on an undraggable
            // cell still discards it.
            draggedCells.Clear();
            numDragged = 0;
            numValidDragged = 0;
            if (!stage.CanDrag(col, row)) return;

            bool ribbon = logic.IsThereRibbon(col, row);
            if (ribbon)
            {
                return;
            }
            var block = container.GetBlock(col, row);
            if (IsTouchableBlock(block))
            {
                InvokeTouch(block);
                return;
            }
            else if (block != null && block.CanDrag)
            {
                draggedBlockColor = block.Color;
                // The cell records prevCol and prevRow as they stood before this press; they move
                // to the pressed cell only afterwards.
                DraggedCell cell = new DraggedCell() { block = block, col = prevCol, row = prevRow };
                pressedCell = cell;
                PressedBlock(cell, true);
                prevCol = col;
                prevRow = row;
                isBegin = true;
                isMixedDrag = false;
            }
        }

        public void Drag(int col, int row)
        {
            if (!BlockUtil.CheckRange(col, row))
            {
                return;
            }

            if (!isBegin)
            {
                // A drag that began off a draggable block starts its path at the first draggable
                // cell it reaches.
                BeginDrag(col, row);
                if (!isBegin)
                    return;
            }

            // same position
            if (col == prevCol && row == prevRow)
            {
                return;
            }

            // not neighbor position
            if (!BlockUtil.IsNear(col, row, prevCol, prevRow))
            {
                return;
            }

            if (!stage.CanDrag(col, row)) return;

            bool ribbon = logic.IsThereRibbon(col, row);
            if (ribbon)
            {
                return;
            }

            var block = container.GetBlock(col, row);

            if (block == null || !block.CanDrag) return;


            // A mix step is possible only while the path holds just the pressed block, and it
            // needs no matching colour.
            if (IsMixDrag(block))
            {
                if (draggedCells.Count > 0 && draggedCells.Peek().block == block)
                {
                    UnpressedBlock(pressedCell);
                    pressedCell = draggedCells.Pop();
                    PressedBlock(pressedCell, false);
                    prevCol = col;
                    prevRow = row;
                    isMixedDrag = false;
                }
                else if (!draggedCells.Any(c => c.block == block))
                {
                    if (isMixedDrag)
                    {
                        return;
                    }
                    // Pushing the head and pressing the new block makes a two-cell path;
                    // isMixedDrag then rejects any third block.
                    draggedCells.Push(pressedCell);
                    DraggedCell cell = new DraggedCell() { block = block, col = prevCol, row = prevRow };
                    pressedCell = cell;
                    PressedBlock(cell, true);
                    prevCol = col;
                    prevRow = row;
                    isMixedDrag = true;
                }
            }
            else
            {
                if (block == null || !block.CanDrag || !block.Color.Contain(draggedBlockColor))
                {
                    return;
                }

                // Moving onto the block on top of the stack steps back: the head is released with
                // its effects, and the popped cell becomes the head again without being counted
                // twice.
                if (draggedCells.Count > 0 && draggedCells.Peek().block == block)
                {
                    UnpressedBlock(pressedCell);
                    pressedCell = draggedCells.Pop();
                    PressedBlock(pressedCell, false);
                    prevCol = col;
                    prevRow = row;
                    isMixedDrag = false;
                }
                else if (!draggedCells.Any(c => c.block == block))
                {
                    // A block already deeper in the path cannot be revisited, and no block joins
                    // once a mix pair is formed.
                    if (isMixedDrag)
                        return;
                    draggedCells.Push(pressedCell);
                    DraggedCell cell = new DraggedCell() { block = block, col = prevCol, row = prevRow };
                    pressedCell = cell;
                    PressedBlock(cell, true);
                    prevCol = col;
                    prevRow = row;
                }
            }
        }

        public void DragEnd()
        {
            if (!isBegin)
            {
                return;
            }

            isBegin = false;
            isMixedDrag = false;
            if (pressedCell != null)
            {
                // Pushing the head lets the stack hold the whole path; e.g. press A, drag to B
                // then C, and the stack reads C, B, A from the top.
                draggedCells.Push(pressedCell);
                pressedCell = null;
            }
            // Two cells mean a mix pair and BlockConfig.Match or more a normal match; other
            // lengths report nothing.
            if (draggedCells.Count == 2)
            {
                InvokeMix();
            }
            if (draggedCells.Count >= BlockConfig.Match)
            {
                InvokeDrag();
            }

            // Only the visual effects are removed; the stack keeps the path until the next
            // BeginDrag clears it, and InvokeDrag hands this same stack to the callback.
            foreach (var cell in draggedCells)
            {
                if (cell != null && cell.fxs != null)
                {
                    cell.fxs.ForEach(fx =>
                    {
                        view.FxLayer.Kill(fx);
                    });
                }
            }
        }

        /// <summary>
        /// Ends the drag like DragEnd but reports nothing and empties the stack, so the path is
        /// dropped.
        /// </summary>
        public void DragRelease()
        {
            isBegin = false;
            isMixedDrag = false;
            if (pressedCell != null)
            {
                draggedCells.Push(pressedCell);
                pressedCell = null;
            }

            draggedCells.ToList().ForEach(cell =>
            {
                if (cell != null && cell.fxs != null)
                {
                    cell.fxs.ForEach(fx => view.FxLayer.Kill(fx));
                }
            });
            draggedCells.Clear();
        }

        protected void PressedBlock(DraggedCell cell, bool newPressedCell)
        {
            Block block = cell.block;
            BlockAnimation.Drag(block);

            // The sound index is the path length including this block, capped at 20; e.g. with
            // four cells on the stack it plays positive_link_5.
            string link = string.Format("positive_link_{0}", Mathf.Min(draggedCells.Count + 1, 20));
            OOO.PlaySound(link);

            // A step back passes false, so the counters and the cell's existing effects stay as
            // they were.
            if (newPressedCell)
            {
                numDragged++;
                numValidDragged += IsValidDrag(block) ? 1 : 0;
                cell.fxs.Add(view.FxLayer.AddBlockCircle(block));
                if (draggedCells.Count > 0)
                {
                    // The connector links the new block to the previous one, which sits on top of
                    // the stack.
                    cell.fxs.Add(view.FxLayer.AddBlockConnect(block, draggedCells.Peek().block));
                }
                if (IsValidDrag(block))
                {
                    // Every tenth valid block is marked to become Rainbow and every other fifth to
                    // become Line; e.g. valid counts 5 and 15 give Line, 10 and 20 give Rainbow.
                    if (numValidDragged > 0 && numValidDragged % 10 == 0)
                    {
                        cell.toConvert = Block.Effects.Rainbow;
                        cell.fxs.Add(view.FxLayer.AddBlockOver(block));
                        cell.fxs.Add(view.FxLayer.AddBlockFake10(block));
                    }
                    else if (numValidDragged > 0 && numValidDragged % 5 == 0)
                    {
                        // EffectY gets 1 or -1, since the assignment takes the whole conditional:
                        // the row difference minus the previous column's parity is compared with
                        // zero; e.g. from (3, 3) to (4, 3) gives 0 - 1 < 0, so -1.
                        int diffC = block.EffectX = block.Column - draggedCells.Peek().block.Column;
                        int diffR = block.EffectY = (block.Row - draggedCells.Peek().block.Row) - (draggedCells.Peek().block.Column % 2) >= 0 ? 1 : -1;
                        cell.toConvert = Block.Effects.Line;
                        cell.fxs.Add(view.FxLayer.AddBlockOver(block));
                        cell.fxs.Add(view.FxLayer.AddBlockFake(block, diffC, diffR, Block.Effects.Line));
                    }
                }
            }

        }

        protected void UnpressedBlock(DraggedCell cell)
        {
            if (cell.block != null)
            {
                // Undoes the counts added when this cell was pressed.
                numDragged--;
                numValidDragged -= IsValidDrag(cell.block) ? 1 : 0;
            }

            if (cell != null && cell.fxs != null)
            {
                cell.fxs.ForEach(fx => view.FxLayer.Kill(fx));
            }
        }

        protected bool IsValidDrag(Block block)
        {
            Block.Types type = block.Type;
            Block.Effects effect = block.Effect;
            // Only plain blocks without an effect count toward the Line and Rainbow conversions.
            return effect == Block.Effects.None && type == Block.Types.block;
        }

        protected bool IsMixDrag(Block block)
        {
            // Mix applies only to the second block of a path, paired with the pressed first block.
            if (draggedCells.Count != 0)
            {
                return false;
            }

            if (pressedCell == null || block == null)
            {
                return false;
            }

            return LogicUtil.IsMixDrag(block.Effect, pressedCell.block.Effect);
        }

        protected bool IsTouchableBlock(Block block)
        {
            return false;
        }

        protected void InvokeTouch(Block b)
        {
            DraggedCellData cells = new DraggedCellData()
            {
                color = b.Color,
                list = new List<Block>() { b },
                numDragged = 1,
                numValidDragged = 1,
                matchingType = MatchingTypes.Touch
            };
            if (dragCallback != null)
            {
                dragCallback(cells);
            }
        }

        protected void InvokeDrag()
        {
            // The list reverses the stack so blocks run from first pressed to last; the stack
            // itself is also passed on.
            DraggedCellData cells = new DraggedCellData()
            {
                draggedCells = draggedCells,
                color = draggedBlockColor,
                list = draggedCells.Select(cell => cell.block).Reverse().ToList(),
                numDragged = numDragged,
                numValidDragged = numValidDragged,
                matchingType = MatchingTypes.Drag
            };
            if (dragCallback != null)
            {
                dragCallback(cells);
            }
        }

        protected void InvokeMix()
        {
            // Counts are fixed at 2 and no colour is set, since a mix pair need not share a
            // colour.
            DraggedCellData cells = new DraggedCellData()
            {
                list = draggedCells.Select(cell => cell.block).Reverse().ToList(),
                numDragged = 2,
                numValidDragged = 2,
                matchingType = MatchingTypes.Mix
            };
            if (dragCallback != null)
            {
                dragCallback(cells);
            }
        }
    }
}
