/*
 * Turns some newly created plain blocks into bombs whose counter drops by one at each start of
 * matching, and reports a failure once any bomb's counter is zero. Init hooks the stage's create,
 * delete, start-of-matching and continue events and counts the bombs already on the board, so it
 * must run before play. Conversions follow a quota per window of plain blocks and pause while the
 * bombs on screen are at the configured limit. A continue after a bomb failure adds five to every
 * bomb's counter.
 */
namespace ProjectN.Game.Logic
{
	using System;
	using System.Linq;
	using UnityEngine;
	
	public class BombLogic : BaseLogic
	{
		protected StageLogic stage;
		protected BlockContainer container;
		protected BlockLogic logic;
		protected StageView view;
		protected StageState state;
		
		protected bool active;
		protected ModeDifficultys difficulty;
		protected int BombCount;
		protected int numOnScreen;	// ÌòÑÏû¨ ÌôîÎ©¥ ÏúÑÏóê ÏÉùÏÑ±ÎêòÏñ¥ ÏûàÎäî Ìè≠ÌÉÑÏùò Í∞úÏàò.
		
		/// <summary>
		/// Bombs currently on the board: raised for each live bomb found in Init and each
		/// conversion, lowered by every deleted bomb.
		/// </summary>
		protected int curNumOnScreen;

		/// <summary>
		/// createCount is how many plain blocks of the current window still become bombs, and
		/// totalCount how many plain blocks remain in it; a totalCount of zero starts a new window.
		/// </summary>
		protected int createCount;
		protected int totalCount;
	
		public BombLogic()
		{

		}
		
		public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
		{
			this.stage = stage;
			this.container = container;
			this.logic = logic;
			this.view = view;
			this.state = state;
			
			this.active = data.BombDifficulty != ModeDifficultys.None;
			this.difficulty = data.BombDifficulty;
			this.BombCount = data.BombCount;
			this.numOnScreen = data.BombNumOnScreen;
			
			this.curNumOnScreen = 0;
			
			stage.CreateBlockEvent += CreateBlock;
			stage.DeleteBlockEvent += OnDeleteBlock;
			stage.StartMatchingEvent += UpdateBlockCount;
			stage.Event.ContinueEvent += OnContinue;
			
			logic.Foreach((col, row, block) => 
			{
				if(block != null && block.Type == Block.Types.bomb && block.BombCount > 0)
				{
					this.curNumOnScreen++;
				}	
			});
		}
		
		private void UpdateBlockCount()
		{
			logic.Foreach((col, row, block) => 
			{
				// Only positive counters are lowered, so a bomb stops at zero and stays there for
				// Fail to find.
				if(block != null && block.Type == Block.Types.bomb && block.BombCount > 0)
				{
					block.BombCount--;
				}	
			});				
		}
		
		private void OnDeleteBlock(Block block)
		{
			if(block.Type == Block.Types.bomb)
			{
				this.curNumOnScreen--;
			}
		}
		
		private void OnContinue(StageLogic.FailReasons reason)
		{
			if(reason == StageLogic.FailReasons.Bomb)
			{
				// Every bomb gets five more rounds, lifting the zero that caused the loss.
				container
					.Where(b => b.Type == Block.Types.bomb)
					.ForEach(b => b.BombCount += 5);
			}
		}
		
		public void CreateBlock(Block block)
		{
			int n = 0;
			int total = 17;		// 17Î≤àÏóê Ìïú Î≤àÏùÑ Ìè≠ÌÉÑÏù¥ ÏÉùÏÑ±Îê† Ïàò ÏûàÎäî Í∏∞ÌöåÍ∞Ä Ï£ºÏñ¥ÏßÑÎã§.
			switch(difficulty)
			{
			case ModeDifficultys.Easy: 	n = 1; break;
			case ModeDifficultys.Medium: n = 3; break;
			case ModeDifficultys.Hard: n = 4; break;
			}
			
			// Example: Medium gives n = 3, and Unity's integer Random.Range excludes its upper
			// bound, so 0 to 3 of the next 17 counted plain blocks become bombs, always the first
			// ones of the window.
			if(this.totalCount == 0)
			{
				this.totalCount = total;
				this.createCount = UnityEngine.Random.Range(0, n + 1);
			}
			
			// At the limit the block is neither converted nor counted against the window.
			if(this.numOnScreen <= this.curNumOnScreen)
				return;
							
			if(block.Type == Block.Types.block)
			{		
				// Read before the decrements; afterwards createCount may go negative, which keeps
				// the rest of the window unconverted.
				bool isActive = this.active && this.createCount > 0;
				
				this.totalCount--;
				this.createCount--;
				
				if(isActive == false)
					return;
				
				if(block != null && block.IsDie == false)
				{
					block.Init(Block.Types.bomb, block.Color, 1);		// Ìè≠ÌÉÑ
					block.Effect = Block.Effects.None;
					block.BombCount = this.BombCount;
					this.curNumOnScreen++;
				}
			}
		}
		
		public override bool Achieved(StageState state)
		{
			return true;
		}
		
		public override bool Fail(StageState state)
		{
			bool isExplode = false;
			
			// Every bomb at zero gets its own effect and sound, and any one of them is enough to
			// fail and set the reason to Bomb.
			logic.Foreach((col, row, block) => 
			{
				if(block != null && block.Type == Block.Types.bomb && block.BombCount == 0)
				{
					isExplode = true;
					view.FxLayer.AddCircleEffect(block);
					OOO.PlaySound(SoundType.bomb_failed);
				}	
			});
			
			if(isExplode)
			{
				stage.failReason = StageLogic.FailReasons.Bomb;
			}
			
			return isExplode;
		}
	}
}
