/*
 * Turns a random share of newly created plain blocks into cream blocks, using windows of 15 plain
 * blocks with a random quota each and no limit on how many are on screen. Init resets both
 * counters, so the first created block opens a window. The rule never fails the stage or holds
 * back its goal.
 */
namespace ProjectN.Game.Logic
{
	using System;
	using UnityEngine;
	
	public class CreamLogic : BaseLogic
	{
		protected StageLogic stage;
		protected BlockContainer container;
		protected BlockLogic logic;
		protected StageView view;
		protected StageState state;
		
		protected bool active;
		protected ModeDifficultys difficulty;

		protected int createCount;
		protected int totalCount;
		
		
		public CreamLogic()
		{

		}
		
		public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, ModeDifficultys difficulty)
		{	
			this.stage = stage;
			this.container = container;
			this.logic = logic;
			this.view = view;
			this.state = state;
			
			this.active = difficulty != ModeDifficultys.None;
			this.difficulty = difficulty;
			
			stage.CreateBlockEvent += CreateBlock;
			
			createCount = 0;
			totalCount = 0;
		}

		
		public void CreateBlock(Block block)
		{
			int n = 0;
			int total = 15;		// 15Î≤àÏóê Ìïú Î≤àÏùÑ ÌÅ¨Î¶ºÏù¥ ÏÉùÏÑ±Îê† Ïàò ÏûàÎäî Í∏∞ÌöåÍ∞Ä Ï£ºÏñ¥ÏßÑÎã§.
			
			switch(difficulty)
			{
			case ModeDifficultys.Easy: 	n = 2; break;
			case ModeDifficultys.Medium: n = 3; break;
			case ModeDifficultys.Hard: n = 5; break;
			}
			
			// Example: Hard gives n = 5, and integer Random.Range excludes the top, so 0 to 5 of
			// each 15 plain blocks become cream, always the first ones of the window.
			if(this.totalCount == 0)
			{
				this.totalCount = total;
				this.createCount = UnityEngine.Random.Range(0, n + 1);
			}
			
			if(block.Type == Block.Types.block)
			{		
				// Read before the decrements, so a dead block still uses up one conversion of the
				// quota.
				bool isActive = this.active && this.createCount > 0;
				
				this.totalCount--;
				this.createCount--;
				
				if(isActive == false)
					return;
					
				if(block != null && block.IsDie == false)
				{
					block.Init(Block.Types.cream, Block.Colors.none, 1);		// ÌÅ¨Î¶º
				}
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
