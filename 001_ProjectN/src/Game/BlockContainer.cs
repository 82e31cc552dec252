/*
 * Keeps the board grid, where each cell holds one movable block slot plus a stack of fixed blocks,
 * and pools Block and warp objects for reuse. Init builds the Column by Row grid and refills the
 * warp pool, and Initialize, a coroutine, refills the block pool; PullBlock and PushWarp need
 * these to have run first, since the stacks are null until then. Blocks are taken with PullBlock,
 * placed with InitBlock or SetBlock, removed with DeleteBlock and returned with PushBlock. Grid
 * lookups check coordinates with BlockUtil.CheckRange and give null out of range, and the
 * top-block queries choose by Order between the movable block and the top fixed block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProjectN.Game.StageMaker;
using Extension;

namespace ProjectN.Game
{
	// BlockContainer
	public class BlockContainer : IInitializer
	{
		/// <summary>
		/// Parent of every pooled block and warp; Init and Initialize also scan its children to
		/// take existing objects back into the pools.
		/// </summary>
		protected Transform blockParent = null;
	
		/// <summary>
		/// Indexed [column, row]; rebuilt by Init.
		/// </summary>
		protected BlockCell[,] container = null;

		/// <summary>
		/// Inactive blocks ready for PullBlock; null until Initialize runs.
		/// </summary>
		protected Stack<Block> deletedStack;

		/// <summary>
		/// Inactive warp objects ready for PullWarp; null until Init runs.
		/// </summary>
		protected Stack<GameObject> warpStack;

		public BlockContainer(Transform blockParent)
		{
			this.blockParent = blockParent;
		}

		/// <summary>
		/// Reuses a pooled block if there is one, else builds one under blockParent; either way
		/// every visual and state flag is reset, so nothing from a previous use carries over.
		/// </summary>
		public Block PullBlock()
		{
			Block block = null;

			if (deletedStack.Count == 0){
				block = OOO.Create<Block>(BlockConfig.BlockPrefabPath);
				block.Setup(blockParent);
			}else{
				block = deletedStack.Pop();
			}

			OOO.Active(block, true);

			block.IsDie = false;
			block.Alpha = 1.0f;
			block.Scale = 1.0f;
			block.Rotation = 0.0f;
			block.Effect = Block.Effects.None;
			block.IsMove = false;

			block.Image.renderer.sortingLayerName = "Block";
			block.llock = false;

			return block;
		}

		/// <summary>
		/// Only deactivates and pools the block; its grid cell is left as is, which DeleteBlock
		/// handles.
		/// </summary>
		public void PushBlock(Block block)
		{
			block.StopAnimation();
			OOO.Active(block, false);
			deletedStack.Push(block);
		}

		public GameObject PullWarp()
		{
			GameObject warp = null;
			
			if (warpStack.Count == 0){
				warp = OOO.Create(BlockConfig.WarpPrefabPath);
				warp.transform.parent = blockParent;
				warp.transform.localScale = Vector3.one;
			}else{
				warp = warpStack.Pop();
			}

			OOO.Active(warp, true);

			return warp;
		}

		public void PushWarp(GameObject warp)
		{
			OOO.Active(warp, false);
			warpStack.Push(warp);
		}

		public void Init()
		{
			if (warpStack == null){
				warpStack = new Stack<GameObject>();
			}
			warpStack.Clear();

			
			// Any tk2dUIMask already under the parent, pooled or not, is taken back into the warp
			// pool so a restart neither leaves stale warps active nor loses the pooled ones.
			blockParent.GetComponentsInChildren<tk2dUIMask>(true).ToList().ForEach(w => {
				PushWarp(w.gameObject);
			});

			// The grid is rebuilt empty, so any blocks placed before are dropped from it.
			this.container = new BlockCell[BlockConfig.Column, BlockConfig.Row];
			
			for (int col = 0; col < BlockConfig.Column; ++col) {
				for (int row = 0; row < BlockConfig.Row; ++row) {
					this.container[col, row] = new BlockCell();
				}
			}
		}

		/// <summary>
		/// Takes every Block under blockParent back into the pool, then tops it up to 60, yielding
		/// a frame whenever about 1/60 s of real time is used. With 45 reclaimed, n starts at 15
		/// and 15 are made; with 70, n is negative and none are.
		/// </summary>
		public IEnumerator Initialize()
		{
			if (deletedStack == null){
				deletedStack = new Stack<Block>();
			}
			deletedStack.Clear();

			blockParent.GetComponentsInChildren<Block>(true).ToList().ForEach(x => {
				PushBlock(x);
			});

			Block block = null;

			float start_s = Time.realtimeSinceStartup;
			for(int n = 60 - deletedStack.Count; n --> 0; ) {
				block = OOO.Create<Block>(BlockConfig.BlockPrefabPath);
				block.Setup(blockParent);
				PushBlock(block);
				if(Time.realtimeSinceStartup - start_s > (1.0f / 60.0f)) {
					yield return null;
					start_s = Time.realtimeSinceStartup;
				}
			}
		}

		/// <summary>
		/// Movable blocks replace the single movable slot; others are pushed onto FixedBlocks, so
		/// the last fixed block added is the top one.
		/// </summary>
		public void InitBlock(int column, int row, Block block)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return;
			}

			if (block.CanMovable)
			{
				block.SetCR(column, row);
				container[column, row].MovableBlock = block;
			}
			else
			{
				block.SetCR(column, row);
				container[column, row].FixedBlocks.Push(block);
			}
		}

		/// <summary>
		/// Writes only the movable slot, whatever the block kind; null empties it, otherwise the
		/// block's column and row are updated to match.
		/// </summary>
		public void SetBlock(int column, int row, Block block)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return;
			}

			if (block == null)
			{
				container[column, row].MovableBlock = null;
			}
			else
			{
				container[column, row].MovableBlock = block;
				container[column, row].MovableBlock.SetCR(column, row);
			}
		}

		public Block GetTopObstacle2(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}

			// obstacle type을 체크하는거여서 non-movable 을 뿌려준다.
			return container[column, row].FixedBlocks.SafePeek();
		}

		/// <summary>
		/// Like GetTopBlock, but the movable block counts only if BlockUtil.IsObstacle accepts its
		/// type.
		/// </summary>
		public Block GetTopObstacle(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}

			Block movableBlock = container[column, row].MovableBlock;
			Block fixedBlockTop = container[column, row].FixedBlocks.SafePeek();

			if (movableBlock != null)
			{
				if (!BlockUtil.IsObstacle(movableBlock.Type))
				{
					movableBlock = null;
				}
			}

			if (movableBlock != null && fixedBlockTop != null)
			{
				return fixedBlockTop.Order < movableBlock.Order ? movableBlock : fixedBlockTop;
			}
			else if (movableBlock != null)
			{
				return movableBlock;
			}
			else if (fixedBlockTop != null)
			{
				return fixedBlockTop;
			}

			return null;
		}

		/// <summary>
		/// Higher Order wins, ties going to the fixed block: fixed 2 vs movable 2 gives fixed,
		/// fixed 2 vs movable 3 gives movable.
		/// </summary>
		public Block GetTopBlock(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}

			Block movableBlock = container[column, row].MovableBlock;
			Block fixedBlockTop = container[column, row].FixedBlocks.SafePeek();

			if (movableBlock != null && fixedBlockTop != null)
			{
				return fixedBlockTop.Order < movableBlock.Order ? movableBlock : fixedBlockTop;
			}
			// movable만 입력
			else if (movableBlock != null)
			{
				return movableBlock;
			}
			// fixed만 입력
			else if (fixedBlockTop != null)
			{
				return fixedBlockTop;
			}

			return null;
		}

		public Block GetBlock(int column, int row)
		{
			if (!BlockUtil.CheckRange(column, row))
			{
				return null;
			}

			return container[column, row].MovableBlock;
		}

		/// <summary>
		/// Both blocks are read before either write, so no temporary is needed. If one side is out
		/// of range it reads as null and its write is skipped, so the in-range cell ends up empty.
		/// </summary>
		public void SwapBlock(int col0, int row0, int col1, int row1)
		{
			Block block0 = this.GetBlock(col0, row0);
			Block block1 = this.GetBlock(col1, row1);

			this.SetBlock(col1, row1, block0);
			this.SetBlock(col0, row0, block1);
		}

		/// <summary>
		/// Finds the cell from the block's own Column and Row, so these must be current; for a
		/// fixed block it pops whatever is on top of the stack.
		/// </summary>
		public void DeleteBlock(Block block)
		{
			BlockCell cell = container[block.Column, block.Row];

			if (block.CanMovable)
			{
				cell.MovableBlock = null;
			}
			else
			{
				cell.FixedBlocks.SafePop();
			}
		}

		/// <summary>
		/// Visits each cell's movable slot, which may be null, then its fixed blocks from top to
		/// bottom; the column and row passed to the callback are 0.
		/// </summary>
		public void ForeachAllBlocks(Action<int, int, Block> callback)
		{
			BlockCell[,] array = container;

			for (int column = 0, columnMax = array.GetLength(0); column < columnMax; ++column)
			{
				for (int row = 0, rowMax = array.GetLength(1); row < rowMax; ++row)
				{
					BlockCell cell = array[column, row];
					if (cell != null)
					{
						callback.Invoke(0, 0, cell.MovableBlock);
					}

					foreach (var item in cell.FixedBlocks)
					{
						callback.Invoke(0, 0, item);
					}
				}
			}
		}

		/// <summary>
		/// Counts movable and fixed blocks alike, dead ones included, since ForeachAllBlocks does
		/// not filter.
		/// </summary>
		public int Count(Block.Types type)
		{
			int ret = 0;

			ForeachAllBlocks((col, row, block) =>
			{
				if (block != null && block.Type == type)
				{
					++ret;
				}
			});

			return ret;
		}

		/// <summary>
		/// Tests only live movable blocks, in column-major order; fixed blocks are never returned.
		/// </summary>
		public List<Block> Where(Func<Block, bool> predicate)
		{
			List<Block> list = new List<Block>();
			
			Block block = null;
			
			BlockCell[,] array = container;
			
			for (int i = 0, imax = array.GetLength(0); i < imax; ++i) {
				
				for (int j = 0, jmax = array.GetLength(1); j < jmax; ++j) {
					var cell = array[i, j];
					if(cell == null) {
						continue;
					}
					
					block = cell.MovableBlock;
					if(block != null && !block.IsDie)
				    {
						if(predicate(block)) {
							list.Add(block);
						}
					}
				}
			}
			
			return list;
		}
	}



}
