/*
 * State of one drag: cells visited in stack order, the drag color, counts of dragged and valid
 * cells, a block list and the matching type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectN.Game
{
    public class DraggedCellData
    {
        public Stack<DraggedCell> draggedCells = null;

        public Block.Colors color = Block.Colors.none;

        public int numDragged = 0;

        public int numValidDragged = 0;

        public List<Block> list = null;

        public MatchingTypes matchingType = MatchingTypes.None;
    }
}
