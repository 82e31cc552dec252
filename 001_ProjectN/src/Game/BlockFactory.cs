/*
 * Makes a block for a stage-maker action: the action is converted to type, color, hp and effect,
 * then a pooled block is positioned and set up with them; it is not placed in the grid.
 */
using UnityEngine;
using ProjectN.Game.StageMaker;

namespace ProjectN.Game
{
	public class BlockFactory
	{
		public static Block CreateBlock(BlockContainer container, ProjectN.Game.StageMaker.Actions action, int col, int row)
		{
			var data = StageMakerActionProvider.GetConvertData(action);

			Block block = container.PullBlock();
			block.SetPos(col, row);
			block.Init(data.type, data.color, data.hp);
			block.Effect = data.effect;

			return block;
		}
	}
}
