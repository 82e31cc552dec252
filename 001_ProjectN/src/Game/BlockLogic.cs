/*
 * Builds and maintains the logical state of a hex-offset block board. Stage data first fills the
 * per-cell flag grids and the paired warp cells. Entry points are then derived from those grids,
 * and a fall-path weight map is computed from the entry points. Ordinary blocks fill whatever
 * cells are still free. During play, the attack, explode and move helpers drive blocks through the
 * container's pool and the stage's events. BlockUtil holds the shared coordinate math, sprite
 * naming, neighbour rules and the search for a possible drag move; odd columns sit half a cell
 * higher than even ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using ProjectN.Game.Logic;
using ProjectN.Game.StageMaker;
using UnityEngine;
using Random = System.Random;

namespace ProjectN.Game
{
	/// <summary>
	/// ブロックロジックを扱うクラス
	/// </summary>
	public class BlockLogic
	{
		/// <summary>
		/// Stage, view and container are set only by Init; every method that uses them assumes Init
		/// has already run.
		/// </summary>
		protected  StageLogic stage;
		protected  StageView view;
		protected  BlockContainer container;
		
		/// <summary>
		/// マスに配置可能かどうか
		/// </summary>
		protected bool[,] canBuild;
		
		/// <summary>
		/// このマスを通過できるか
		/// </summary>
		protected bool[,] notPassable;
		
		/// <summary>
		/// このマスは配置禁止
		/// </summary>
		protected bool[,] notPlace;
		
		/// <summary>
		/// 隙間を落ちてくる演出の行数
		/// </summary>
		protected int[,] cellWeight;
		
		/// <summary>
		/// エントリーポイントかどうか
		/// </summary>
		protected bool[,] isEntryPoint;
		
		/// <summary>
		/// エントリーポイントリスト
		/// </summary>
		protected List<BlockPos> entryPointList;
		
		/// <summary>
		/// ワープポイント
		/// </summary>
		protected BlockPos[,] warpPoint;
		
		/// <summary>
		/// ワープポイント2
		/// </summary>
		protected BlockPos[,] warpPoint2;
		
		/// <summary>
		/// ワープポイントのイメージ
		/// </summary>
		public FxObject[,] warpPointImage;
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(StageLogic stage, StageView view, BlockContainer container)
		{
			// Every grid below is allocated here, so any other member called before Init meets
			// null arrays.
			this.stage = stage;
			this.view = view;
			this.container = container;
			
			canBuild = new bool[BlockConfig.Column, BlockConfig.Row];
			notPlace = new bool[BlockConfig.Column, BlockConfig.Row];
			// notPassable has one extra row: index Row stands for the space above the top row, and
			// InitEntryPoint reads it to skip columns that blocks cannot enter from above.
			notPassable = new bool[BlockConfig.Column, BlockConfig.Row + 1];
			cellWeight = new int[BlockConfig.Column, BlockConfig.Row];
			isEntryPoint = new bool[BlockConfig.Column, BlockConfig.Row];
			entryPointList = new List<BlockPos>();
			warpPoint = new BlockPos[BlockConfig.Column, BlockConfig.Row];
			warpPoint2 = new BlockPos[BlockConfig.Column, BlockConfig.Row];
			warpPointImage = new FxObject[BlockConfig.Column, BlockConfig.Row];
		}
		
		/// <summary>
		/// ギミックブロックの準備
		/// </summary>
		public void InitGimmickBlocks(List<ActionData> gimmickInfos, StageData data)
		{
			// The order of calls follows from the data each step reads: this must run after Init
			// and before InitEntryPoint, InitCellWeight and InitBlocks. Those steps read canBuild,
			// warpPoint and the blocks placed here.
			var block = default(Block);
			var prev = default(BlockPos);
			
			foreach (var gimmickInfo in gimmickInfos)
			{
				var col = gimmickInfo.col;
				var row = gimmickInfo.row;
				
				switch (gimmickInfo.action)
				{
					case Actions.none:
						break;
						
					// 通常ブロック
					case Actions.back:
						canBuild[col, row] = true;
						break;
						
					// 生成禁止
					case Actions.notplace:
						notPlace[col, row] = true;
						break;
						
					// 通過禁止
					case Actions.notpass:
						notPassable[col, row] = true;
						break;
						
					// ワープ
					case Actions.warp:
						// Warp actions pair up in list order. The first one is remembered in prev,
						// and the next one completes the pair and resets prev. If the count is
						// odd, the last warp stays unpaired and gets no objects.
						if (prev == null)
						{
							prev = new BlockPos(col, row);
						}
						else
						{
							// 入り口のマス
							var g1 = container.PullWarp();
							// The object for the second cell sits one row above it, and the object
							// for the first cell one row below it.
							g1.transform.localPosition = BlockUtil.Unit2Pos(col, row + 1);
							
							var img1 = view.FxLayer.AddWarp(col, row, true);
							warpPointImage[col, row] = img1;
							
							// 出口のマス
							var g2 = container.PullWarp();
							g2.transform.localPosition = BlockUtil.Unit2Pos(prev.Column, prev.Row - 1);

							var img2 = view.FxLayer.AddWarp(prev.Column, prev.Row, false);
							warpPointImage[prev.Column, prev.Row] = img2;
							
							// 入出口を登録
							warpPoint[col, row] = prev;
							warpPoint2[prev.Column, prev.Row] = new BlockPos(col, row);
							
							prev = null;
						}
						break;
						
					// 爆弾
					case Actions.bomb:
						block = container.PullBlock();
						block.SetPos(col, row);
						// A bomb gets a random colour and its countdown from the stage data.
						block.Init(Block.Types.bomb, BlockUtil.RandomColor, 1);
						block.Effect = Block.Effects.None;
						block.BombCount = data.BombCount;
						container.InitBlock(col, row, block);
						break;
						
					// 出口
					case Actions.collect_wayin:
						break;
						
					// 回収対象
					case Actions.collect_wayout:
						break;
						
					case Actions.a1:
					case Actions.b1:
						// These two actions get fixed effect directions (1, -1) after the factory
						// builds them.
						block = BlockFactory.CreateBlock(container, gimmickInfo.action, col, row);
						block.EffectX = 1;
						block.EffectY = -1;
						block.Effect = block.Effect;
						container.InitBlock(col, row, block);
						break;
						
					default:
						block = BlockFactory.CreateBlock(container, gimmickInfo.action, col, row);
						container.InitBlock(col, row, block);
						break;
				}
			}
		}
		
		/// <summary>
		/// エントリーポイントを探す
		/// </summary>
		public void InitEntryPoint()
		{
			// Scans each column downward from the top row. At most one entry point is made per
			// column: the first buildable cell reached before any impassable cell.
			for (var col = 0; col < BlockConfig.Column; col++)
			{
				// ブロックが流れてこれない
				if (notPassable[col, BlockConfig.Row])
				{
					continue;
				}
				
				for (var row = BlockConfig.Row - 1; row >= 0; row--)
				{
					if (notPassable[col, row])
					{
						break;
					}
					if (IsBuildable(col, row))
					{
						// A cell fed by a warp is not an entry even if it is topmost, but the scan
						// still stops there.
						if (warpPoint[col, row] == null)
						{
							isEntryPoint[col, row] = true;
							entryPointList.Add(new BlockPos(col, row));
							
							// A warp object one row above the entry marks where new blocks appear.
							var warp = container.PullWarp();
							warp.transform.localPosition = BlockUtil.Unit2Pos(col, row + 1);
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// エントリーポイントを元に隙間を通るブロックの演出に利用するためのセルを設定
		/// </summary>
		public void InitCellWeight()
		{
			UpdateCellWeight();
		}
		
		/// <summary>
		/// cellWeightを更新する
		/// ブロックが消えたときに呼ぶ
		/// </summary>
		public void UpdateCellWeight()
		{
			// Reallocating clears every weight before each recomputation; because it uses a fresh
			// array, a zero always means not reached in this pass.
			cellWeight = new int[BlockConfig.Column, BlockConfig.Row];

			// Runs a breadth-first walk from the entry points downward. A cell is marked 1 when it
			// is in range, buildable, passable, not already marked, and not under a ribbon.
			// Rejected or revisited cells are dropped, so the walk ends even though neighbours are
			// enqueued without checks.
			var queue = new Queue<BlockPos>(entryPointList);
			while (queue.Count > 0)
			{
				var entry = queue.Dequeue();
				
				var col = entry.Column;
				var row = entry.Row;
				
				// add is the hex offset, 1 for odd columns. The two lower diagonal neighbours of
				// (col,row) are (col±1, row-1+add); for example, (3,4) leads to (2,4) and (4,4),
				// and (2,4) leads to (1,3) and (3,3).
				var add = col % 2;
				
				if (!BlockUtil.CheckRange(col, row))
				{
					continue;
				}
				
				if (!IsBuildable(col, row))
				{
					continue;
				}
				
				if (!IsPassable(col, row))
				{
					continue;
				}
				
				if (cellWeight[col, row] != 0)
				{
					continue;
				}
				
				// リボンの上に乗っている場合は無視する
				var top = container.GetTopObstacle2(col, row);
				if (top != null && top.Type == Block.Types.ribbon)
				{
					continue;
				}
				
				cellWeight[col, row] = 1;

				// 上にブロックがあるかチェック
				if (warpPoint2[col, row] != null)
				{
					queue.Enqueue(new BlockPos(warpPoint2[col, row].Column, warpPoint2[col, row].Row));
				}
				
				else if (IsBuildable(col, row - 1))
				{
					queue.Enqueue(new BlockPos(col, row - 1));
				}
				else
				{
					// Walks down until it reaches a buildable cell or a cell that is not passable.
					// IsPassable is false below row 0, so the walk stops at -1 at the latest.
					var i = row;
					while (true)
					{
						i--;
						if (IsBuildable(col, i) || !IsPassable(col, i))
						{
							break;
						}
					}
					
					// 最上段まで探索できなかった
					if (IsBuildable(col, i) && IsPassable(col, i))
					{
						if (warpPoint[col, i] == null)
						{
							for (var j = i + 1; j < row; j++)
							{
								cellWeight[col, j] = 1;
							}

							queue.Enqueue(new BlockPos(col, i));
						}
					}
				}
	
				// The diagonals are enqueued even after a gap or a warp, so the flow also spreads
				// sideways.
				queue.Enqueue(new BlockPos(col - 1, row - 1 + add));
				queue.Enqueue(new BlockPos(col + 1, row - 1 + add));
			}
		}
		
		/// <summary>
		/// 通常ブロックの準備
		/// </summary>
		public void InitBlocks()
		{
			// Run this after InitGimmickBlocks: a cell that already holds a gimmick block is kept,
			// and only empty cells get a random-colour normal block.
			var block = default(Block);
			for (var col = 0; col < BlockConfig.Column; col++)
			{
				for (var row = 0; row < BlockConfig.Row; row++)
				{
					if (notPlace[col, row])
					{
						continue;
					}
					if (!IsBuildable(col, row))
					{
						continue;
					}
					if (!IsPassable(col, row))
					{
						continue;
					}

					// ギミックブロックが配置済みの可能性があるので取得して、未配置の場合のみ配置する
					block = container.GetBlock(col, row);
					if (block == null)
					{
						block = container.PullBlock();
						block.Init(Block.Types.block, BlockUtil.RandomColor, 1);
						block.Effect = Block.Effects.None;
						block.SetPos(col, row);
						
						container.SetBlock(col, row, block);
					}
				}
			}
		}
		
		/// <summary>
		/// ブロックが爆発
		/// </summary>
		public void ExplodeBlock(Block block)
		{
			// The delete event fires before any animation starts, so listeners see the block while
			// it is still on the grid.
			var tween = block.tween;
			
			stage.InvokeDeleteBlockEvent(block);
			
			// Every path except immediate removes the block from the grid at once but returns it
			// to the pool only after BlockExplodeTimes_s. This keeps the cell free while the
			// animation plays.
			switch (tween)
			{
				case Block.Tweens.alpha:
					stage.StartCoroutine(ExplodeBlockAlpha(block));
					break;
					
				case Block.Tweens.normal:
					stage.StartCoroutine(ExplodeBlockNormal(block));
					break;
					
				case Block.Tweens.scale:
					stage.StartCoroutine(ExplodeBlockScale(block));
					break;
					
				case Block.Tweens.scaleBack:
					stage.StartCoroutine(ExplodeBlockScaleBack(block));
					break;
					
				case Block.Tweens.immediate:
				default:
					ExplodeBlockImmediate(block);
					break;
			}
		}
		
		/// <summary>
		/// ブロックが爆発 即除去
		/// </summary>
		public void ExplodeBlockImmediate(Block block)
		{
			container.DeleteBlock(block);
			container.PushBlock(block);
		}
		
		/// <summary>
		/// ブロックが爆発 透明にする
		/// </summary>
		IEnumerator ExplodeBlockAlpha(Block block)
		{
			container.DeleteBlock(block);
			// Fades the Alpha property to 0 over the same time the coroutine waits, so the block
			// is pooled just as the fade ends.
			HOTween.To(block, BlockConfig.BlockExplodeTimes_s, "Alpha", 0f);
			yield return new WaitForSeconds(BlockConfig.BlockExplodeTimes_s);
			container.PushBlock(block);
		}
				
		/// <summary>
		/// ブロックが爆発 即除去
		/// </summary>
		IEnumerator ExplodeBlockNormal(Block block)
		{
			container.DeleteBlock(block);
			// This path hides the block at once instead of tweening it; the wait only delays the
			// return to the pool.
			OOO.Active(block, false);
			yield return new WaitForSeconds(BlockConfig.BlockExplodeTimes_s);
			container.PushBlock(block);
		}
		
		/// <summary>
		/// ブロックが爆発 除去
		/// </summary>
		IEnumerator ExplodeBlockScale(Block block)
		{	
			container.DeleteBlock(block);
			HOTween.To(block, BlockConfig.BlockExplodeTimes_s, "Scale", 0f);
			yield return new WaitForSeconds(BlockConfig.BlockExplodeTimes_s);
			container.PushBlock(block);
		}
		
		/// <summary>
		/// ブロックが爆発 弾む除去
		/// </summary>
		IEnumerator ExplodeBlockScaleBack(Block block)
		{
			container.DeleteBlock(block);
			// EaseInBack pulls the scale slightly outward before it shrinks to 0.
			HOTween.To(block, BlockConfig.BlockExplodeTimes_s,  new TweenParms().Prop("Scale", 0f).Ease(EaseType.EaseInBack));
			yield return new WaitForSeconds(BlockConfig.BlockExplodeTimes_s);
			container.PushBlock(block);
		}
		
		/// <summary>
		/// FakeBlockを一段上から落とす
		/// </summary>
		public void WarpFakeBlock(Block origin, int col, int row, int add)
		{
			// Draws a pooled copy of origin and drops it from (col,row) to (col,row+add), then
			// pools it again on arrival; origin itself is never moved.
			var fake = container.PullBlock();
			BlockUtil.Clone(fake, origin);
			fake.SetPos(col, row);
			fake.Move(col, row + add, false, () =>
			{
				fake.OnMoveComplete();
				container.PushBlock(fake);
			});
		}
		
		/// <summary>
		/// 　アニメーション付きで目的地へ移動
		/// </summary>
		public void move2(int col, int row, Block block)
		{
			block.Move(col, row, false, () => {block.OnMoveComplete();});
		}
		
		
		/// <summary>
		/// アニメーション付きで目的地へ移動
		/// </summary>
		public void move2(int col, int row, bool lr, Block block)
		{
			// Same as the other overload, but it passes lr to Move, and after arrival a
			// collection1 or collection2 block raises the collect event.
			block.Move(col, row, lr, () =>
			{
				block.OnMoveComplete();
				
				if (block.Type == Block.Types.collection1 ||
				    block.Type == Block.Types.collection2)
				{
					stage.InvokeCollectBlockEvent(block);
				}
			});
		}

		/// <summary>
		/// コンボ攻撃
		/// </summary>
		public void Attack(int col, int row, int type)
		{
			// まずは上に乗ってるブロックに攻撃
			var top = container.GetTopObstacle(col, row);
			if (top != null && !top.IsDie && top.TryAttack(type))
			{
				stage.InvokeAttackBlockEvent(top);
				view.FxLayer.Add(top);
				top.Attack(type);
				
				if (top != null && top.IsDie)
				{
					ExplodeBlock(top);
				}
			}
		}
		
		/// <summary>
		/// 障害物のコンボ攻撃
		/// </summary>
		public void AttackObstacle(int col, int row, int type)
		{
			// Same flow as Attack(col,row,type), but the target comes from GetTopObstacle2.
			var obs = container.GetTopObstacle2(col, row);
			if (obs != null && !obs.IsDie && obs.TryAttack(type))
			{
				stage.InvokeAttackBlockEvent(obs);
				view.FxLayer.Add(obs);
				obs.Attack(type);
				
				if (obs != null && obs.IsDie)
				{
					ExplodeBlock(obs);
				}
			}
		}
		
		/// <summary>
		/// 直接指定でのコンボ攻撃
		/// </summary>
		public void Attack(Block block, int type)
		{
			// まずは上に乗ってるブロックに攻撃
			if (block != null && !block.IsDie && block.TryAttack(type))
			{
				stage.InvokeAttackBlockEvent(block);
				view.FxLayer.Add(block);
				block.Attack(type);
				
				if (block != null && block.IsDie)
				{
					ExplodeBlock(block);
				}
			}
		}
		
		
		
		/// <summary>
		/// ワープポイントを踏んでいる時の専用演出
		/// </summary>
		public void WarpPointAnimation(int col, int row)
		{
			var img = warpPointImage[col, row];
			if (img != null)
			{
				// Killing a running tween lets repeated calls restart the pulse instead of
				// stacking. Each pulse lasts 0.08 s out and 0.08 s back to (1.4, 1.1).
				if (HOTween.IsTweening(img))
				{
					HOTween.Kill(img);
				}
				
				HOTween.To(img, 0.08f, new TweenParms().Prop("scale", new Vector3(1.4f, 1.1f)).Loops(2, LoopType.Yoyo));
			}
		}
		
		
		/// <summary>
		/// 有効なマスか
		/// </summary>
		public bool IsBuildable(int column, int row)
		{
			// Out-of-range cells count as not buildable, so neighbour probes at the board edge
			// need no extra checks.
			if (!BlockUtil.CheckRange(column, row))
			{
				return false;
			}
			return canBuild[column, row];
		}
		
		public bool IsThereRibbon(int column, int row)
		{
			// Returns true only when the top obstacle from GetTopObstacle2 is a ribbon.
			// FindDraggableBlockList uses this to leave such cells out.
			Block ob = container.GetTopObstacle2(column, row);
			
			return ob == null ? false : ob.Type == Block.Types.ribbon;
		}
		
		
		/// <summary>
		/// 下の行に行けるか
		/// 行っても大丈夫か
		/// </summary>
		public bool IsFlowable(int column, int row)
		{
			// Looks at the cell below (row-1). Below the bottom edge counts as flowable; otherwise
			// the result is true when that cell is not buildable or is marked impassable.
			if (!BlockUtil.CheckRange(column, row - 1))
			{
				return true;
			}
			return !canBuild[column, row - 1] || notPassable[column, row - 1];
		}
		
		/// <summary>
		/// 通過可能マスか
		/// </summary>
		public bool IsPassable(int column, int row)
		{
			// A cell is passable when it is in range, not marked notpass, and has either no top
			// obstacle or one whose CanPassThrough is set.
			if (!BlockUtil.CheckRange(column, row))
			{
				return false;
			}
			if (notPassable[column, row])
			{
				return false;
			}

			var top = container.GetTopObstacle2(column, row);
			return top == null ? true : top.CanPassThrough;
		}

		/// <summary>
		/// ブロックが上から落ちてくる演出の行数を取得
		/// </summary>
		public int GetCellWeight(int column, int row)
		{
			// Returns 0 off the board and for cells the last UpdateCellWeight did not reach;
			// otherwise it returns the stored weight.
			if (!BlockUtil.CheckRange(column, row))
			{
				return 0;
			}
			var w = cellWeight[column, row];
			if (w == 0 && !canBuild[column, row])
			{
				return 0;
			}
			return cellWeight[column, row];
		}
		
		/// <summary>
		/// エントリーポイントかどうか
		/// </summary>
		public bool IsEntryPoint(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return false;
			}
			return isEntryPoint[column, row];
		}
		
		/// <summary>
		/// ワープポイント
		/// </summary>
		public BlockPos GetWarpPoint(int column, int row)
		{
			// Returns the paired first warp cell for a second warp cell, or null. GetWarpPoint2
			// gives the reverse direction.
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}
			return warpPoint[column, row];
		}
		
		/// <summary>
		/// ワープポイント2
		/// </summary>
		public BlockPos GetWarpPoint2(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}
			return warpPoint2[column, row];
		}

		/// <summary>
		/// 全マスのブロックを探索
		/// </summary>
		public void Foreach(Action<int, int, Block> callback)
		{
			// Visits columns in order with rows ascending, and passes null for empty cells.
			for (var column = 0; column < BlockConfig.Column; column++)
			{
				for (var row = 0; row < BlockConfig.Row; row++)
				{
					callback(column, row, container.GetBlock(column, row));
				}
			}
		}
		
		/// <summary>
		/// 下から順にした探索
		/// </summary>
		public void ForeachDown(Action<int, int, Block> callback)
		{
			for (var column = 0; column < BlockConfig.Column; column++)
			{
				// Same as Foreach, but rows go from the top index down to 0 within each column.
				for (var row = BlockConfig.Row - 1; row >= 0; row--)
				{
					callback(column, row, container.GetBlock(column, row));
				}
			}
		}
	}

	/// <summary>
	/// Holds a read-only column/row pair. It is a class, so the warp grids use null for no warp.
	/// </summary>
	public class BlockPos
	{
		protected int column;
		protected int row;

		public BlockPos(int column, int row)
		{
			this.column = column;
			this.row = row;
		}
		
		public int Column
		{
			get{ return column; }
		}
		
		public int Row
		{
			get{ return row; }
		}
	}

	public static class BlockUtil
	{
		/// <summary>
		/// RandomColor draws from 0 to NumColor-1. With 3, only colours a, b and c occur; d and e
		/// need NumColor 4 or 5.
		/// </summary>
		public static int NumColor = 3;
		
		/// <summary>
		/// マスが範囲内かどうか
		/// </summary>
		public static bool CheckRange(int column, int row)
		{
			return column >= 0 && column < BlockConfig.Column && row >= 0 && row < BlockConfig.Row;
		}
		
		/// <summary>
		/// ブロックのスプライトの名前を取得
		/// </summary>
		public static string SpriteName(Block block)
		{
			return SpriteName(block.Type, block.Color, block.Hp);
		}

		/// <summary>
		/// ブロックのスプライトの名前を取得
		/// </summary>
		public static string SpriteName(Block.Types type, Block.Colors color, int hp)
		{
			// Appends enum names to "block_". For example, jelly, colour a and hp 2 give
			// "block_jellya2", and a plain block of colour b gives "block_b". Only jelly and rock
			// add hp.
			var sn = "block_";
			
			if (type != Block.Types.block)
			{
				sn += type;
			}
			if (color != Block.Colors.none)
			{
				sn += color;
			}
			if (type == Block.Types.jelly || type == Block.Types.rock)
			{
				sn += hp;
			}
			return sn;
		}

		/// <summary>
		/// ブロックのスプライトの名前を取得
		/// </summary>
		public static string SpriteName(Block.Effects effect, Block.Colors color)
		{
			// Builds on the plain-block name. For example, Line with colour a gives "block_a1" and
			// Auto with colour a gives "block_a_auto"; any other effect returns the plain name.
			var sn = SpriteName(Block.Types.block, color, 1);
			switch (effect)
			{
				case Block.Effects.Auto:
					sn += "_auto";
					break;
					
				case Block.Effects.Line:
					sn += "1";
					break;
					
				case Block.Effects.Rainbow:
					sn += "rainbow";
					break;
			}
			return sn;
		}
		
		/// <summary>
		/// ランダムカラー
		/// </summary>
		public static Block.Colors RandomColor
		{
			get
			{
				var color = UnityEngine.Random.Range(0, NumColor);
				switch (color)
				{
					case 0:
						return Block.Colors.a;
						
					case 1:
						return Block.Colors.b;
						
					case 2:
						return Block.Colors.c;
						
					case 3:
						return Block.Colors.d;
						
					case 4:
						return Block.Colors.e;
						
					default:
						return Block.Colors.none;
				}
			}
		}
		
		/// <summary>
		/// ブロックが障害物となるブロックか
		/// </summary>
		public static bool IsObstacle(Block.Types type)
		{
			// Every type except block and mouse counts as an obstacle.
			return type != Block.Types.block && type != Block.Types.mouse;
		}
		
		/// <summary>
		/// 隣接セルかどうか
		/// </summary>
		public static bool IsNear(int col1, int row1, int col2, int row2)
		{
			// Uses the offset-column hex rule, where add is 1 for odd col1. For (3,2), the
			// neighbours are (2,3), (2,2), (3,1), (3,3), (4,3) and (4,2); for (2,2) they are
			// (1,2), (1,1), (2,1), (2,3), (3,2) and (3,1).
			var add = col1 % 2;
			
			//左上
			return (col1 - 1 == col2 && row1 + add == row2)
				
				//左下
				|| (col1 - 1 == col2 && row1 - 1 + add == row2)
					
				//左びったし
				|| (col1 == col2 && row1 - 1 == row2)
			
				//右びったし
				|| (col1 == col2 && row1 + 1 == row2)
				
				//右上
				|| (col1 + 1 == col2 && row1 + add == row2)
					
					//右下
					|| (col1 + 1 == col2 && row1 - 1 + add == row2);
		}
		
		/// <summary>
		/// 角度取得
		/// </summary>
		public static float GetAngle(int dx, int dy)
		{
			// The vertical step is weighted by half of Height, against the full Width for the
			// horizontal step, and the result is in degrees.
			return Mathf.Atan2((dy * BlockConfig.Height) * 0.5f, dx * BlockConfig.Width) * Mathf.Rad2Deg;
		}
		
		/// <summary>
		/// ブロックのコピー
		/// </summary>
		public static void Clone(this Block block, Block target)
		{
			// Copies type, colour, hp and effect direction and kind. Init runs first, so the
			// copied effect fields are not reset by it.
			block.Init(target.Type, target.Color, target.Hp);
			block.EffectX = target.EffectX;
			block.EffectY = target.EffectY;
			block.Effect = target.Effect;
		}
		
		/// <summary>
		/// ブロックの型を変換
		/// </summary>
		public static void ConvertType(Block block, Block.Types type, bool tween)
		{
			// Takes the colour from the type's definition and clears any effect. With tween set,
			// the block pops from scale 0 to 1 over 0.4 s.
			var def = BlockDefProvider.Get(type);
			block.Init(type, def.color, 1);
			block.Effect = Block.Effects.None;
			
			if (tween)
			{
				block.Scale = 0;

				HOTween.To(block, 0.4f, new TweenParms().Prop("Scale", 1f).Ease(EaseType.EaseOutBack));
			}
		}
		
		/// <summary>
		/// ブロックのエフェクトを変換
		/// </summary>
		public static void ConvertEffect(Block block, Block.Effects effect, bool tween = false)
		{
			// The integer Range has an exclusive upper bound, so x is -1, 0 or 1 and y is -1 or 1.
			var x = UnityEngine.Random.Range(-1, 2);
			var y = UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1;
			ConvertEffect(block, effect, x, y, tween);
		}

		/// <summary>
		/// ブロックのエフェクトを変換
		/// </summary>
		public static void ConvertEffect(Block block, Block.Effects effect, int effectX, int effectY, bool tween)
		{
			block.EffectX = effectX;
			block.EffectY = effectY;
			block.Effect = effect;

			if (tween)
			{
				// Only the tweened path animates and plays a creation sound; Line, Auto and
				// Rainbow each have their own sound.
				BlockAnimation.Pop(block);
				switch(effect)
				{
					case Block.Effects.Line:
						OOO.PlaySound(SoundType.line_created);
						break;
						
					case Block.Effects.Auto:
						OOO.PlaySound(SoundType.star6_created);
						break;
						
					case Block.Effects.Rainbow:
						OOO.PlaySound(SoundType.rainbow_created);
						break;
						
					default:
						break;
				}
			}
		}
		
		/// <summary>
		/// マスを座標に変換
		/// </summary>
		public static Vector3 Unit2Pos(int column, int row)
		{
			// Cells are centred on the board. Odd columns are raised 47 units and get z 5 instead
			// of 10.
			var add = column % 2 == 1 ? 47f : 0;
			return new Vector3(BlockConfig.Width * (column + 0.5f) - BlockConfig.BoardWidth * 0.5f, BlockConfig.Height * (row + 0.5f) - BlockConfig.BoardHeight * 0.5f + add, column % 2 == 1 ? 5 : 10);
		}
		
		/// <summary>
		/// マスを座標に変換
		/// </summary>
		public static Vector3 Unit2Pos(BlockPos pos)
		{
			return Unit2Pos(pos.Column, pos.Row);
		}
		
		/// <summary>
		/// 座標をマスに変換
		/// </summary>
		public static BlockPos Pos2Unit(int x, int y)
		{
			// This is the inverse of Unit2Pos: the column comes from x first, and that column's
			// 47-unit offset is removed from y before the row is computed.
			var col = Mathf.FloorToInt((x + BlockConfig.BoardWidth * 0.5f) / BlockConfig.Width);
			var add = col % 2 == 1 ? 47 : 0;
			var row = Mathf.FloorToInt((y + BlockConfig.BoardHeight * 0.5f - add) / BlockConfig.Height);
			
			return new BlockPos(col, row);
		}
		
		/// <summary>
		/// 指定のブロックと隣り合ったブロックを列挙する
		/// </summary>
		public static List<BlockProxy> FindNearBlockList(List<Block> list)
		{
			// Returns the in-range hex neighbours of the given blocks as positions. No cell
			// appears twice, and cells holding the input blocks are excluded.
			var ret = new List<BlockProxy>();
			
			var add = 0;
			
			var isChecked = new bool[BlockConfig.Column, BlockConfig.Row];
			
			// Pre-marking the input cells keeps them out of the result even when they neighbour
			// each other.
			list.ForEach(x =>
			{
				isChecked[x.Column, x.Row] = true;
			});
			
			list.ForEach(b =>
			{
				add = b.Column % 2;
				FindNearBlockList(b.Column - 1, b.Row + add, ret, isChecked);
				FindNearBlockList(b.Column - 1, b.Row - 1 + add, ret, isChecked);
				FindNearBlockList(b.Column, b.Row - 1, ret, isChecked);
				FindNearBlockList(b.Column, b.Row + 1, ret, isChecked);
				FindNearBlockList(b.Column + 1, b.Row + add, ret, isChecked);
				FindNearBlockList(b.Column + 1, b.Row - 1 + add, ret, isChecked);
			});
			
			
			return ret;
		}
		
		
		static void FindNearBlockList(int column, int row, List<BlockProxy> near, bool[,] isChecked)
		{
			if (!CheckRange(column, row))
			{
				return;
			}
			if (isChecked[column, row])
			{
				return;
			}
			
			isChecked[column, row] = true;
			
			near.Add(new BlockProxy(){Column = column, Row = row});
		}
		
		/// <summary>
		/// ドラッグで消せるブロックの組み合わせを探す
		/// </summary>
		public static List<Block> FindDraggableBlockList(BlockLogic logic)
		{
			// 全部のブロックを判定対象にする
			var draggableBlocks = new Block[BlockConfig.Column, BlockConfig.Row];
			// Only non-null blocks that can be dragged and have no ribbon on top are considered.
			logic.Foreach((col, row, block) =>
			{
				if (block != null && block.CanDrag && !logic.IsThereRibbon(col, row))
				{
					draggableBlocks[col, row] = block;
				}
			});
			
			// あり得る組み合わせがないか調べる
			var block1 = default(Block);
			var block2 = default(Block);
			var neighbourRow = 0;
			
			// Each cell checks up to three directions: up in its own column and the two cells in
			// the next column. Together these cover every adjacent pair once. The first pair that
			// IsMixDrag accepts is returned before any colour match is tried.
			for (var col = 0; col < BlockConfig.Column; col++)
			{
				for (var row = 0; row < BlockConfig.Row; row++)
				{
					// 隣り合うもの
					block1 = draggableBlocks[col, row];
					block2 = CheckRange(col, row + 1) ? draggableBlocks[col, row + 1] : null;
					if (block1 != null && block2 != null && LogicUtil.IsMixDrag(block1.Effect, block2.Effect))
					{
						return new List<Block>(){block1, block2};
					}
					
					
					// 左上
					block1 = draggableBlocks[col, row];
					block2 = CheckRange(col + 1, row + (col % 2)) ? draggableBlocks[col + 1, row + (col % 2)] : null;
					if (block1 != null && block2 != null && LogicUtil.IsMixDrag(block1.Effect, block2.Effect))
					{
						return new List<Block>(){block1, block2};
					}
					
					// 右上
					block1 = draggableBlocks[col, row];
					neighbourRow = row - 1 + (col % 2);
					// A neighbour off the board is out of range, so it is treated as empty.
					block2 = CheckRange(col + 1, neighbourRow) ? draggableBlocks[col + 1, neighbourRow] : null;
					if (block1 != null && block2 != null && LogicUtil.IsMixDrag(block1.Effect, block2.Effect))
					{
						return new List<Block>(){block1, block2};
					}
				}
			}
			
			// 色の一致を調べる
			for (var col = 0; col < BlockConfig.Column; col++)
			{
				for (var row = 0; row < BlockConfig.Row; row++)
				{
					var block = draggableBlocks[col, row];
					if (block != null)
					{
						// GetDraggableBlockChain clears the cells it visits in draggableBlocks, so
						// each block joins at most one chain and later start cells skip it.
						var chain = GetDraggableBlockChain(col, row, draggableBlocks, block.Color);
						if (chain.Count >= BlockConfig.Match)
						{
							return chain;
						}
					}
				}
			}
			
			return null;
		}
		
		static List<Block> GetDraggableBlockChain(int column, int row, Block[,] blocks, Block.Colors color)
		{
			var ret = new List<Block>();
			GetDraggableBlockChain(column, row, blocks, color, ret);
			return ret;
		}
		
		/// <summary>
		/// Flood fill over the six hex neighbours. It stops at out-of-range cells, empty cells, and
		/// blocks whose colour does not Contain the target colour. Setting the cell to null before
		/// recursing prevents revisits.
		/// </summary>
		static void GetDraggableBlockChain(int column, int row, Block[,] blocks, Block.Colors color, List<Block> ret)
		{
			if (!CheckRange(column, row))
			{
				return;
			}
			
			var block = blocks[column, row];
			if (block == null || !block.Color.Contain(color))
			{
				return;
			}
			
			blocks[column, row] = null;
			ret.Add(block);
			
			var add = column % 2;
			
			// 全方位を調べる
			GetDraggableBlockChain(column - 1, row + add, blocks, color, ret);
			GetDraggableBlockChain(column - 1, row - 1 + add, blocks, color, ret);
			GetDraggableBlockChain(column, row - 1, blocks, color, ret);
			GetDraggableBlockChain(column, row + 1, blocks, color, ret);
			GetDraggableBlockChain(column + 1, row + add, blocks, color, ret);
			GetDraggableBlockChain(column + 1, row - 1 + add, blocks, color, ret);
		}
	}
}
