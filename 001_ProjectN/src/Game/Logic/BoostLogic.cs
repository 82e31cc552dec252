/*
 * Runs booster items: pre-game boosts applied to the board at once, and in-game boosts that wait
 * for the player to tap a target block and then play out as a coroutine. Init stores the stage
 * objects; InitBoost enters the BoostSelect state and listens for clicks, and each accepted click
 * stores the target and calls the caller's callback. TryBoost tells whether a target exists,
 * GetBoostLogic returns the effect for the selected type, and EndBoost leaves the state and stops
 * listening. InitBoost and EndBoost must be paired, since each InitBoost adds another click
 * handler.
 */
namespace ProjectN.Game.Logic
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using FiveRocks;
	using UnityEngine;
	using Consts = ProjectN.Consts;
	using Extension;
	
	/// <summary>
	/// Boost item.
	/// </summary>
	public class BoostLogic
	{
		protected StageLogic stage;
		protected BlockContainer container;
		protected BlockLogic logic;
		protected StageView view;
		protected StageState state;

		protected Consts.ITEM_TYPE selectedType;
		protected Block selectedBlock;
		/// <summary>
		/// Called for each accepted target; EndBoost clears it.
		/// </summary>
		protected Action OnSelect;
	
		public BoostLogic()
		{

		}
		
		public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
		{	
			this.stage = stage;
			this.container = container;
			this.logic = logic;
			this.view = view;
			this.state = state;
		}
		
		public void InitBoost(Consts.ITEM_TYPE type, Action OnSelect)
		{
			this.selectedType = type;
			// Clearing the previous target keeps TryBoost false until a click in this session
			// picks one.
			this.selectedBlock = null;
			this.OnSelect = OnSelect;

			state.AddState(StageState.States.BoostSelect);
			view.TouchInput.OnInput += OnInput;
		}
		
		public bool TryBoost()
		{
			return this.selectedBlock != null;
		}
		
		public bool RunBoost(Consts.ITEM_TYPE type)
		{
			return false;
		}
		
		public void EndBoost()
		{
			this.OnSelect = null;
			
			state.DelState(StageState.States.BoostSelect);
			view.TouchInput.OnInput -= OnInput;
			view.Touch.Active(false);
		}
		
		private void OnInput(InputReceiver.InputState input, Vector3 pos)
		{
			switch(input)
			{
			case InputReceiver.InputState.Click: 
			{
				// Converts the screen position into a grid cell.
				var unit = BlockUtil.Pos2Unit((int)pos.x, (int)pos.y);
				int col = unit.Column;
				int row = unit.Row;
				Vector3 dest = BlockUtil.Unit2Pos(col, row);
				Block block = null;
				
				// Spoon and stick accept the top block of the cell; the arrow conversion accepts
				// only a plain block that does not already carry the Line effect. Any other type
				// leaves block null.
				switch(selectedType)
				{
				case Consts.ITEM_TYPE.INBOOST1:
				case Consts.ITEM_TYPE.INBOOST2:
					block = container.GetTopBlock(col, row);
					break;
				case Consts.ITEM_TYPE.INBOOST3:
					block = container.GetBlock(col, row);
					block = block != null && block.Type == Block.Types.block && block.Effect != Block.Effects.Line ? block : null;
					break;
				}
				
				// A click that finds no eligible block changes nothing and keeps any earlier
				// target; a later valid click replaces it.
				if(block != null)
				{
					this.selectedBlock = block;
					
					if(OnSelect != null)
					{
						OnSelect();
					}
				}
				
				break;
			}
			}
		}
		
		public IEnumerator GetBoostLogic()
		{
			// Expects a selected block, which TryBoost confirms; types without an in-game effect
			// give null.
			switch(this.selectedType)
			{
			case Consts.ITEM_TYPE.INBOOST1:			
				return Inboost1Logic(this.selectedBlock);
			case Consts.ITEM_TYPE.INBOOST3:			
				return Inboost3Logic(this.selectedBlock);
			case Consts.ITEM_TYPE.INBOOST2:			
				return Inboost2Logic(this.selectedBlock);
			}
			
			return null;
		}
		
		public void RunPreBoost(List<Consts.ITEM_TYPE> boostTypes)
		{
			if(boostTypes == null || boostTypes.Count == 0)
				return;
				
			// Candidates are plain blocks with no effect, in shuffled order; each boost takes from
			// the front and removes what it takes, so no block is converted twice.
			var list = container
				.Where(x => x.Type == Block.Types.block && x.Effect == Block.Effects.None)
				.Shuffle(1);

			// Plus 3 moves
			if(boostTypes.Contains (Consts.ITEM_TYPE.BOOST1))
			{
				state.BonusMoves += 3;
			}
			
			// Set random line two
			if(boostTypes.Contains (Consts.ITEM_TYPE.BOOST2))
			{
				// Example: with one candidate and both BOOST2 and BOOST3, the line boost takes it
				// and the rainbow boost gets n = 0 and does nothing.
				int n = Mathf.Min(list.Count, 2);
				while(n-- > 0)
				{
					var block = list[0];
					list.RemoveAt(0);
					
					BlockUtil.ConvertEffect(block, Block.Effects.Line);
				}
			}

			// Set random rainbow one
			if(boostTypes.Contains (Consts.ITEM_TYPE.BOOST3))
			{ 
				int n = Mathf.Min(list.Count, 1);
				while(n-- > 0)
				{
					var block = list[0];
					list.RemoveAt(0);
					
					BlockUtil.ConvertEffect(block, Block.Effects.Rainbow);
				}
			}
		}
		
		
		// Spoon
		private IEnumerator Inboost1Logic(Block block)
		{
			var col = block.Column;
			var row = block.Row;
			
			view.FxLayer.AddSpoonEffect(col, row);
			// The explosion comes half a second after the spoon effect starts, and the coroutine
			// keeps running 0.7 seconds after it.
			yield return new WaitForSeconds(.5f);
			
			stage.matchLogic.ExplodeBlock(block);
			
			OOO.PlaySound(SoundType.booster1_use);
			yield return new WaitForSeconds(0.7f);
		}
		
		// Arrow conversion
		private IEnumerator Inboost3Logic(Block block)
		{
			var col = block.Column;
			var row = block.Row;
			
			view.FxLayer.AddMagicEffect(col, row);
			OOO.PlaySound(SoundType.booster2_use);
			// The conversion happens 1.1 seconds after the effect and sound start.
			yield return new WaitForSeconds(1.1f);
			
			BlockUtil.ConvertEffect(block, Block.Effects.Line, true);
		}
		
		// Smash column
		private IEnumerator Inboost2Logic(Block block)
		{
			// Only the column of the selected block matters; rows are exploded in index order from
			// 0, one per StickEffectFactor seconds, so the coroutine spans Row such waits.
			int col = block.Column;
		
			view.FxLayer.AddStickEffect(col);
			OOO.PlaySound(SoundType.booster3_use);
			
			for(int row=0; row<BlockConfig.Row; row++)
			{
				stage.matchLogic.ExplodeBlock(container.GetTopBlock(col, row));
				yield return new WaitForSeconds(BlockConfig.StickEffectFactor);
			}
		}
	}
}
