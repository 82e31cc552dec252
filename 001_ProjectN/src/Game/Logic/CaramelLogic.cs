/*
 * Grows chocolate: after a matching round in which no chocolate was hit, one plain block next to
 * existing chocolate becomes chocolate. A flag is set at the start of matching, cleared by any
 * attack on a chocolate block and read at the end of matching, so the three stage events must
 * arrive in that order. Neighbours follow a hex layout whose row offset depends on column parity,
 * and a live ribbon keeps chocolate out of its cell. The rule never fails the stage or holds back
 * its goal.
 */
namespace ProjectN.Game.Logic
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class CaramelLogic : BaseLogic
	{
		protected BlockContainer container;
		protected BlockLogic logic;
		protected StageLogic stage;
		protected StageView view;
		protected StageState state;
		
		/// <summary>
		/// True only between a start of matching and the first hit on chocolate in that round.
		/// </summary>
		protected bool canBuildCaramel;

		public CaramelLogic()
		{

		}
		
		public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
		{	
			this.stage = stage;
			this.container = container;
			this.logic = logic;
			this.view = view;
			this.state = state;
			
			this.canBuildCaramel = false;
			
			stage.StartMatchingEvent += OnStartMatching;
			stage.EndMatchingEvent += UpdateChocolateBlock;			
			stage.AttackBlockEvent += OnAttackBlock;
		}
		
		private void OnStartMatching()
		{
			canBuildCaramel = true;
		}
		
		private void OnAttackBlock(Block block)
		{
			if(block.Type == Block.Types.choco)
			{
				this.canBuildCaramel = false;
			}
		}
		
		private void UpdateChocolateBlock()
		{
			if(this.canBuildCaramel == false)
				return;
			
			
			var list = new List<Block>();
			
			// Collects every live chocolate obstacle, scanning columns left to right and rows by
			// index.
			for(int col=0; col<BlockConfig.Column; col++)
			{
				for(int row=0; row<BlockConfig.Row; row++)
				{
					Block block = container.GetTopObstacle(col, row);
					if(block && block.IsDie == false && block.Type == Block.Types.choco)
					{
						list.Add(block);
					}
				}
			}
			
			var blocks = GetBlocksNearbyCaramels(list);
			// The pick is not random: the first eligible neighbour of the first chocolate in scan
			// order wins.
			if(blocks.Count > 0)
			{
				Block newChoco = blocks[0];
				
				newChoco.Init(Block.Types.choco, Block.Colors.none, 1);	// Ï¥àÏΩúÎ¶ø
				newChoco.Effect = Block.Effects.None;
		
				// The block slot is cleared before InitBlock registers the converted object again
				// at the same cell.
				container.SetBlock(newChoco.Column, newChoco.Row, null);
				container.InitBlock(newChoco.Column, newChoco.Row, newChoco);
				
				BlockAnimation.Pop(newChoco);
				OOO.PlaySound(SoundType.chocolate_grow);
			}
		}
		
		private List<Block> GetBlocksNearbyCaramels(List<Block> list)
		{
			List<Block> ret = new List<Block>();
			int add = 0;
			
			bool[,] isChecked = new bool[BlockConfig.Column, BlockConfig.Row];
			
			// Chocolate cells are pre-marked so they are never candidates; every later visit marks
			// its cell too, so each cell is examined once and appears at most once in the result.
			list.ForEach(x => isChecked[x.Column, x.Row] = true);
			
			list.ForEach(b => {
				// Odd columns shift the side neighbours by one row index. Example: chocolate at
				// (2,4) checks (1,4),(1,3),(2,3),(2,5),(3,4),(3,3); at (3,4) it checks
				// (2,5),(2,4),(3,3),(3,5),(4,5),(4,4).
				add = b.Column % 2;
				
				GetBlockNearbyCaramel(b.Column - 1, b.Row 		+ add, ret, isChecked);
				GetBlockNearbyCaramel(b.Column - 1, b.Row - 1	+ add, ret, isChecked);
				
				GetBlockNearbyCaramel(b.Column, b.Row - 1, ret, isChecked);
				GetBlockNearbyCaramel(b.Column, b.Row + 1, ret, isChecked);
				
				GetBlockNearbyCaramel(b.Column + 1, b.Row 		+ add, ret, isChecked);
				GetBlockNearbyCaramel(b.Column + 1, b.Row - 1 	+ add, ret, isChecked);	
			});
			
			return ret;
		}
		
		private void GetBlockNearbyCaramel(int column, int row, List<Block> ret, bool[,] isChecked)
		{
			// Out-of-range cells are skipped before the array is indexed.
			if(BlockUtil.CheckRange(column, row) == false)
				return;
			
			if(isChecked[column, row] == true)
				return;
		
			isChecked[column, row] = true;
			
			Block ribbon = container.GetTopObstacle2(column, row);
			// A live ribbon stops the spread at this cell even if a plain block sits under it.
			if(ribbon != null && ribbon.IsDie == false && ribbon.Type == Block.Types.ribbon)
			{
				return;
			}
			
			Block block = container.GetBlock(column, row);
			if(block == null || block.IsDie == true)
				return;
			
			if(block.Type == Block.Types.block)
			{
				ret.Add(block);
			}
		}
		
		public override bool Achieved(StageState state)
		{
			return true;
		}
		
		public override bool Fail(StageState state)
		{
			return false;
		}
	}
}
