/*
 * One grid cell's contents: a single movable block and a stack of fixed blocks, created empty.
 */
using System.Collections.Generic;

namespace ProjectN.Game
{
    public class BlockCell
    {
        public Block MovableBlock;
        public Stack<Block> FixedBlocks;

        public BlockCell()
        {
            FixedBlocks = new Stack<Block>();
        }
    }
}
